/*
 * Simpler base layer that loads textures into Spine slots through GameHelper, keeping one texture
 * per slot that is destroyed on replacement and in OnDestroy. It also plays a random clip from a
 * list on its AudioSource.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Spine.Unity;
using DG.Tweening;
using Spine;

public class LevelLayer : BaseLayer
{
    public AudioSource sound;
    private Dictionary<Slot, Texture2D> _cache = new Dictionary<Slot, Texture2D>();

	protected override void OnDestroy()
	{
        base.OnDestroy();
		foreach(var texture in _cache.Values)
		{
			Texture.DestroyImmediate(texture);
		}
	}

    /// <summary>
    /// Overridden with an empty body, so nothing from the base version runs.
    /// </summary>
    protected override void OnLoadedComplete()
	{
	}

	protected void CreateAttachmentByTexture(Slot slot, string path)
	{
        print("path = _______"+path);
        
        ResManager.Instance.LoadTexture2DFromStreamingAsset(path + ".png", texture =>
        {        

            if (_cache.ContainsKey(slot))
            {
                Texture.DestroyImmediate(_cache[slot]);
            }

            SingleTon<GameHelper>.Instance.CreateAttachmentByTexture(slot, texture);

            _cache[slot] = texture;

        }, linear: true, mipmaps: true);
	}

    protected void playRandomSound(string[] names)
    {
        // A new clip starts only when sound is set and idle, so calls made during playback are
        // dropped. names must hold at least one entry.
        if ((sound != null) && !sound.isPlaying)
        {
            var lenth = names.Length;
            var index = UnityEngine.Random.Range(0, lenth);

            var clip = Resources.Load<AudioClip>(names[index]);
            sound.clip = clip;
            sound.Play();
        }
    }
}
