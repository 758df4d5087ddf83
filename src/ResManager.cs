using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// Loads art from StreamingAssets: sprite sheets (an .xml naming rectangles of the image beside
/// it), single images as one Sprite, and textures. Every asset loaded stays cached by url, so
/// GetAsset finds it from any later screen.
/// </summary>
public class ResManager : MonoBehaviour
{
    public enum AssetType
    {
        Sprites,
        Sprite,
        Texture2D
    }

    public enum AssetPath
    {
        StreamingAssets
    }

    /// <summary>
    /// Sprites by name; an unknown name gives null.
    /// </summary>
    public class SpriteTable
    {
        private Dictionary<string, Sprite> m_sprites = new Dictionary<string, Sprite>();

        public Sprite this[string key]
        {
            get
            {
                Sprite sprite;
                if (key != null && m_sprites.TryGetValue(key, out sprite))
                {
                    return sprite;
                }
                return null;
            }
            internal set
            {
                m_sprites[key] = value;
            }
        }
    }

    /// <summary>
    /// One file to load. Sprites fills sprites from the sheet; Sprite and Texture2D fill texture and
    /// sprite (the whole image, also in sprites under the file name without extension).
    /// </summary>
    [Serializable]
    public class Asset
    {
        public string url;
        public AssetType type;
        public AssetPath path;
        /// <summary>
        /// Set while the asset is held for the next screen.
        /// </summary>
        public bool cached;
        public Texture2D texture;
        public Sprite sprite;
        private SpriteTable m_sprites = new SpriteTable();

        public Asset(string url, AssetType type, AssetPath path, bool cached)
        {
            this.url = url;
            this.type = type;
            this.path = path;
            this.cached = cached;
        }

        public SpriteTable sprites
        {
            get
            {
                return m_sprites;
            }
        }

        internal void ShareFrom(Asset other)
        {
            texture = other.texture;
            sprite = other.sprite;
            m_sprites = other.m_sprites;
        }
    }

    private static ResManager m_instance;

    public static ResManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject go = new GameObject("ResManager");
                DontDestroyOnLoad(go);
                m_instance = go.AddComponent<ResManager>();
            }
            return m_instance;
        }
    }

    private Dictionary<string, Asset> m_cache = new Dictionary<string, Asset>();

    /// <summary>
    /// Loads every asset of the group (one already in the cache shares the cached data) and calls
    /// onLoaded with the same array a frame later, after the Starts of a newly loaded screen.
    /// </summary>
    public void LoadGroup(Asset[] assets, Action<Asset[]> onLoaded)
    {
        StartCoroutine(LoadGroupLater(assets, onLoaded));
    }

    IEnumerator LoadGroupLater(Asset[] assets, Action<Asset[]> onLoaded)
    {
        yield return null;
        if (assets != null)
        {
            foreach (Asset asset in assets)
            {
                if (asset != null)
                {
                    Load(asset);
                }
            }
        }
        if (onLoaded != null)
        {
            onLoaded(assets);
        }
    }

    /// <summary>
    /// The cached asset for url, or null when it was never loaded.
    /// </summary>
    public Asset GetAsset(string url, AssetPath path = AssetPath.StreamingAssets)
    {
        Asset asset = Find(url, path);
        if (asset == null)
        {
            Debug.LogWarning("ResManager: not loaded " + url);
        }
        return asset;
    }

    internal Asset Find(string url, AssetPath path)
    {
        Asset asset;
        if (url != null && m_cache.TryGetValue(path + ":" + url, out asset))
        {
            return asset;
        }
        return null;
    }

    /// <summary>
    /// Reads StreamingAssets/path into a new Texture2D named after path (without extension). With
    /// sync the callback runs at once, otherwise a frame later; a missing file goes to onError, or
    /// to a warning when there is none.
    /// </summary>
    public void LoadTexture2DFromStreamingAsset(string path, Action<Texture2D> onLoaded, bool linear = false, bool mipmaps = false, Action<string> onError = null, bool sync = false)
    {
        if (sync)
        {
            LoadTexture(path, onLoaded, linear, mipmaps, onError);
        }
        else
        {
            StartCoroutine(LoadTextureLater(path, onLoaded, linear, mipmaps, onError));
        }
    }

    IEnumerator LoadTextureLater(string path, Action<Texture2D> onLoaded, bool linear, bool mipmaps, Action<string> onError)
    {
        yield return null;
        LoadTexture(path, onLoaded, linear, mipmaps, onError);
    }

    void LoadTexture(string path, Action<Texture2D> onLoaded, bool linear, bool mipmaps, Action<string> onError)
    {
        string file = Path.Combine(Application.streamingAssetsPath, path);
        if (!File.Exists(file))
        {
            string message = "ResManager: no file StreamingAssets/" + path;
            if (onError != null)
            {
                onError(message);
            }
            else
            {
                Debug.LogWarning(message);
            }
            return;
        }
        Texture2D texture = ReadTexture(file, StripExtension(path), linear, mipmaps);
        if (onLoaded != null)
        {
            onLoaded(texture);
        }
    }

    void Load(Asset asset)
    {
        Asset known = Find(asset.url, asset.path);
        if (known == asset)
        {
            return;
        }
        if (known != null)
        {
            asset.ShareFrom(known);
            return;
        }
        string file = Path.Combine(Application.streamingAssetsPath, asset.url);
        if (!File.Exists(file))
        {
            Debug.LogWarning("ResManager: no file StreamingAssets/" + asset.url);
            return;
        }
        if (asset.type == AssetType.Sprites)
        {
            if (!LoadSheet(asset, file))
            {
                return;
            }
        }
        else
        {
            string name = Path.GetFileNameWithoutExtension(asset.url);
            asset.texture = ReadTexture(file, StripExtension(asset.url), false, false);
            asset.sprite = Sprite.Create(asset.texture, new Rect(0, 0, asset.texture.width, asset.texture.height), new Vector2(0.5f, 0.5f));
            asset.sprite.name = name;
            asset.sprites[name] = asset.sprite;
        }
        m_cache[asset.path + ":" + asset.url] = asset;
    }

    /// <summary>
    /// Sheet format: &lt;TextureAtlas imagePath="x.png"&gt; with one &lt;sprite n="name" x="" y="" w="" h=""/&gt;
    /// per sprite, in pixels of the image (beside the .xml), x and y from its bottom left corner.
    /// </summary>
    bool LoadSheet(Asset asset, string file)
    {
        XmlDocument doc = new XmlDocument();
        doc.Load(file);
        XmlElement root = doc.DocumentElement;
        string imageFile = Path.Combine(Path.GetDirectoryName(file), root.GetAttribute("imagePath"));
        if (!File.Exists(imageFile))
        {
            Debug.LogWarning("ResManager: no image " + root.GetAttribute("imagePath") + " for " + asset.url);
            return false;
        }
        string imageUrl = Path.Combine(Path.GetDirectoryName(asset.url), root.GetAttribute("imagePath")).Replace('\\', '/');
        asset.texture = ReadTexture(imageFile, StripExtension(imageUrl), false, false);
        foreach (XmlElement e in root.GetElementsByTagName("sprite"))
        {
            Rect rect = new Rect(Number(e, "x"), Number(e, "y"), Number(e, "w"), Number(e, "h"));
            Sprite sprite = Sprite.Create(asset.texture, rect, new Vector2(0.5f, 0.5f));
            sprite.name = e.GetAttribute("n");
            asset.sprites[sprite.name] = sprite;
        }
        return true;
    }

    static float Number(XmlElement e, string attribute)
    {
        string value = e.GetAttribute(attribute);
        return value.Length == 0 ? 0f : float.Parse(value, CultureInfo.InvariantCulture);
    }

    static Texture2D ReadTexture(string file, string name, bool linear, bool mipmaps)
    {
        Texture2D texture = new Texture2D(2, 2, TextureFormat.RGBA32, mipmaps, linear);
        if (!texture.LoadImage(File.ReadAllBytes(file)))
        {
            Debug.LogWarning("ResManager: not an image " + name);
        }
        texture.name = name;
        return texture;
    }

    static string StripExtension(string path)
    {
        string ext = Path.GetExtension(path);
        return ext.Length > 0 ? path.Substring(0, path.Length - ext.Length) : path;
    }
}
