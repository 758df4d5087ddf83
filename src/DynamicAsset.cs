using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a StreamingAssets sprite on this object's Image (or SpriteRenderer) once the screen's
/// assets are in: key names the sprite of a sheet (type Sprites); Sprite and Texture2D show the
/// whole image.
/// </summary>
public class DynamicAsset : MonoBehaviour
{
    public string url;
    public ResManager.AssetType type = ResManager.AssetType.Sprites;
    public string key;

    /// <summary>
    /// Loads the urls not yet cached, shows every asset, then calls onComplete (at once when all
    /// were cached).
    /// </summary>
    public static void Init(DynamicAsset[] list, Action onComplete)
    {
        List<ResManager.Asset> missing = new List<ResManager.Asset>();
        List<string> urls = new List<string>();
        foreach (DynamicAsset item in list)
        {
            if (item && !string.IsNullOrEmpty(item.url) && !urls.Contains(item.url)
                && ResManager.Instance.Find(item.url, ResManager.AssetPath.StreamingAssets) == null)
            {
                urls.Add(item.url);
                missing.Add(new ResManager.Asset(item.url, item.type, ResManager.AssetPath.StreamingAssets, false));
            }
        }
        if (missing.Count == 0)
        {
            ShowAll(list, onComplete);
        }
        else
        {
            ResManager.Instance.LoadGroup(missing.ToArray(), (ResManager.Asset[] a) => ShowAll(list, onComplete));
        }
    }

    static void ShowAll(DynamicAsset[] list, Action onComplete)
    {
        foreach (DynamicAsset item in list)
        {
            if (item)
            {
                item.Show();
            }
        }
        if (onComplete != null)
        {
            onComplete();
        }
    }

    void Show()
    {
        ResManager.Asset asset = ResManager.Instance.Find(url, ResManager.AssetPath.StreamingAssets);
        Sprite sprite = null;
        if (asset != null)
        {
            sprite = type == ResManager.AssetType.Sprites ? asset.sprites[key] : asset.sprite;
        }
        if (sprite == null)
        {
            Debug.LogWarning("DynamicAsset: no sprite " + url + " " + key);
            return;
        }
        Image image = GetComponent<Image>();
        if (image)
        {
            image.sprite = sprite;
            return;
        }
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer)
        {
            spriteRenderer.sprite = sprite;
        }
    }
}
