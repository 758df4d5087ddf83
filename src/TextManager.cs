using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Narrated pages, either lines of text or sprites, each played with its voice clip. Page 0 shows
/// first; when a page's clip has ended the next page i shows and onTextEnd(false, i) is called;
/// after the last page's clip onTextEnd(true, page count) is called.
/// </summary>
public class TextManager : MonoBehaviour
{
    /// <summary>
    /// A page with no clip stays this long.
    /// </summary>
    private const float SilentPageTime = 3f;

    /// <summary>
    /// Shows the lines; found in this object's children when not set.
    /// </summary>
    public Text text;
    /// <summary>
    /// Shows the sprite pages; found on this object when not set.
    /// </summary>
    public Image image;
    public Action<bool, int> onTextEnd;

    private string[] m_words;
    private Sprite[] m_pages;
    private string[] m_sounds;
    private AudioSource m_voice;
    private int m_run;

    void Awake()
    {
        if (text == null)
        {
            text = GetComponentInChildren<Text>();
        }
        if (image == null)
        {
            image = GetComponent<Image>();
        }
        if (text)
        {
            text.text = string.Empty;
        }
    }

    /// <summary>
    /// Text pages: words[i] is read with the clip at sounds[i]. Stops what is playing.
    /// </summary>
    public void setData(string[] words, string[] sounds)
    {
        Stop();
        m_words = words;
        m_pages = null;
        m_sounds = sounds;
    }

    /// <summary>
    /// Sprite pages: pages[i] is shown with the clip at sounds[i]. Stops what is playing.
    /// </summary>
    public void setData(Sprite[] pages, string[] sounds)
    {
        Stop();
        m_words = null;
        m_pages = pages;
        m_sounds = sounds;
    }

    /// <summary>
    /// Plays the pages from page 0, restarting if they are already playing.
    /// </summary>
    public void showText()
    {
        Stop();
        StartCoroutine(Play(m_run));
    }

    /// <summary>
    /// Moves this object to the local position, then plays the pages.
    /// </summary>
    public void showText(Vector3 position)
    {
        transform.localPosition = position;
        showText();
    }

    void Stop()
    {
        m_run++;
        if (m_voice)
        {
            m_voice.Stop();
        }
    }

    IEnumerator Play(int run)
    {
        int count = m_words != null ? m_words.Length : (m_pages != null ? m_pages.Length : 0);
        for (int i = 0; i < count; i++)
        {
            ShowPage(i);
            if (i > 0 && onTextEnd != null)
            {
                onTextEnd(false, i);
                if (run != m_run)
                {
                    yield break;
                }
            }
            yield return new WaitForSeconds(PlayVoice(i));
            if (run != m_run)
            {
                yield break;
            }
        }
        if (onTextEnd != null)
        {
            onTextEnd(true, count);
        }
    }

    void ShowPage(int i)
    {
        if (m_words != null)
        {
            if (text)
            {
                text.text = m_words[i];
                text.enabled = true;
            }
        }
        else if (image)
        {
            image.sprite = m_pages[i];
            image.enabled = true;
        }
    }

    /// <summary>
    /// Starts the page's clip and returns how long the page lasts.
    /// </summary>
    float PlayVoice(int i)
    {
        string path = m_sounds != null && i < m_sounds.Length ? m_sounds[i] : null;
        AudioClip clip = string.IsNullOrEmpty(path) ? null : Resources.Load<AudioClip>(path);
        if (clip == null)
        {
            return SilentPageTime;
        }
        if (m_voice == null)
        {
            m_voice = gameObject.AddComponent<AudioSource>();
        }
        m_voice.Stop();
        m_voice.clip = clip;
        m_voice.loop = false;
        m_voice.volume = 1f;
        m_voice.Play();
        return clip.length;
    }
}
