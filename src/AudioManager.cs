using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sound effects, sounds addressed by a GUID, and the one background music. Clips come from
/// Resources; the AudioSources live on a GameObject that survives scene loads.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private const float FadeInTime = 1f;

    private static AudioManager m_instance;

    public static AudioManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                m_instance = go.AddComponent<AudioManager>();
            }
            return m_instance;
        }
    }

    private List<AudioSource> m_sources = new List<AudioSource>();
    private Dictionary<string, AudioSource> m_effects = new Dictionary<string, AudioSource>();
    private Dictionary<string, AudioSource> m_music = new Dictionary<string, AudioSource>();
    private AudioSource m_bg;
    private string m_bgPath;

    /// <summary>
    /// Plays the clip once after delay seconds; with restart, the same clip still playing from an
    /// earlier call is stopped first so it does not stack. An empty path plays nothing.
    /// </summary>
    public void PlaySoundEffect(string path, float volume = 1f, float delay = 0f, bool restart = false)
    {
        if (string.IsNullOrEmpty(path))
        {
            return;
        }
        if (delay > 0)
        {
            StartCoroutine(PlayEffectLater(path, volume, delay, restart));
        }
        else
        {
            PlayEffect(path, volume, restart);
        }
    }

    IEnumerator PlayEffectLater(string path, float volume, float delay, bool restart)
    {
        yield return new WaitForSeconds(delay);
        PlayEffect(path, volume, restart);
    }

    void PlayEffect(string path, float volume, bool restart)
    {
        AudioClip clip = Resources.Load<AudioClip>(path);
        if (clip == null)
        {
            return;
        }
        AudioSource last;
        if (restart && m_effects.TryGetValue(path, out last) && last && last.isPlaying && last.clip && last.clip.name == clip.name)
        {
            last.Stop();
        }
        AudioSource source = FreeSource();
        Play(source, clip, volume, false, false);
        m_effects[path] = source;
    }

    /// <summary>
    /// Starts a sound that StopMusicByGUID can stop; returns its GUID. A sceneOnly sound plays on
    /// an object of the current scene, so it also ends when the scene is left.
    /// </summary>
    public string PlayMusic(string path, float volume = 1f, bool loop = false, bool fadeIn = false, bool sceneOnly = false)
    {
        string guid = Guid.NewGuid().ToString();
        AudioClip clip = string.IsNullOrEmpty(path) ? null : Resources.Load<AudioClip>(path);
        if (clip == null)
        {
            return guid;
        }
        AudioSource source;
        if (sceneOnly)
        {
            GameObject go = new GameObject("Sound " + clip.name);
            source = go.AddComponent<AudioSource>();
            if (!loop)
            {
                Destroy(go, clip.length);
            }
        }
        else
        {
            source = FreeSource();
        }
        Play(source, clip, volume, loop, fadeIn);
        m_music[guid] = source;
        return guid;
    }

    public void StopMusicByGUID(string guid)
    {
        AudioSource source;
        if (guid != null && m_music.TryGetValue(guid, out source))
        {
            m_music.Remove(guid);
            if (source)
            {
                source.Stop();
                if (source.gameObject != gameObject)
                {
                    Destroy(source.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Replaces the background music; the same music still playing is left as it is.
    /// </summary>
    public void PlayBgMusic(string path, bool loop = true, bool fadeIn = false)
    {
        if (m_bg && m_bgPath == path && m_bg.isPlaying)
        {
            return;
        }
        AudioClip clip = string.IsNullOrEmpty(path) ? null : Resources.Load<AudioClip>(path);
        if (clip == null)
        {
            return;
        }
        if (m_bg == null)
        {
            m_bg = gameObject.AddComponent<AudioSource>();
        }
        m_bg.Stop();
        m_bgPath = path;
        Play(m_bg, clip, 1f, loop, fadeIn);
    }

    void Play(AudioSource source, AudioClip clip, float volume, bool loop, bool fadeIn)
    {
        source.clip = clip;
        source.loop = loop;
        source.volume = fadeIn ? 0f : volume;
        source.Play();
        if (fadeIn)
        {
            StartCoroutine(FadeIn(source, clip, volume));
        }
    }

    IEnumerator FadeIn(AudioSource source, AudioClip clip, float volume)
    {
        float t = 0f;
        while (t < FadeInTime)
        {
            yield return null;
            if (!source || source.clip != clip)
            {
                yield break;
            }
            t += Time.deltaTime;
            source.volume = t < FadeInTime ? volume * t / FadeInTime : volume;
        }
    }

    /// <summary>
    /// A source of this object that nothing plays on (finished GUID sounds are forgotten first),
    /// or a new one.
    /// </summary>
    AudioSource FreeSource()
    {
        List<string> done = new List<string>();
        foreach (KeyValuePair<string, AudioSource> pair in m_music)
        {
            if (!pair.Value || !pair.Value.isPlaying)
            {
                done.Add(pair.Key);
            }
        }
        foreach (string guid in done)
        {
            m_music.Remove(guid);
        }
        foreach (AudioSource source in m_sources)
        {
            if (source && !source.isPlaying && !m_music.ContainsValue(source))
            {
                return source;
            }
        }
        AudioSource added = gameObject.AddComponent<AudioSource>();
        m_sources.Add(added);
        return added;
    }
}
