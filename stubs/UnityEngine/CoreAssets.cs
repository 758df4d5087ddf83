// Stand-in for Unity's engine: assets and renderers (textures, sprites, materials, audio, particles) and Resources.Load.
using System;
using System.Collections.Generic;
using StubEngine;

namespace UnityEngine
{
    public partial class Texture : Object
    {
        /// <summary>
        /// Resources.Load first asks the engine for a prefab template built by a registered builder
        /// and returns it or one of its components. Otherwise it makes a cached blank texture,
        /// sprite or clip named after the path. Textures know only their size, which is read from a
        /// PNG header. Audio sources and particle systems only track, by game time, whether they
        /// are still playing.
        /// </summary>
        public int width { get; set; }
        public int height { get; set; }
    }

    // Pixels are not kept: GetPixels gives a transparent image of the texture's size.
    public partial class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height)
        {
        }

        // The linear (colour space) flag that ResManager passes has no effect here.
        public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear) : this(width, height, format, mipChain)
        {
        }

        public Color[] GetPixels() => new Color[width * height];

        /// <summary>
        /// Nothing is copied here, so the texture stays blank afterwards, unlike Unity, which reads
        /// the active render target into it.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
        }

        public void Compress(bool highQuality)
        {
        }

        public void Apply()
        {
        }

        // Takes the size from a PNG (IHDR) header; every image here is PNG data, whatever its name.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24)
            {
                return false;
            }
            // Anything but PNG data gives false here, although Unity's LoadImage also reads JPEG.
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = Big(data, 16, 4);
                height = Big(data, 20, 4);
                return true;
            }
            return false;
        }

        static int Big(byte[] d, int at, int n)
        {
            int v = 0;
            for (int k = 0; k < n; k++)
            {
                v = (v << 8) | d[at + k];
            }
            return v;
        }
    }

    public partial class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture active { get; set; }
    }

    public partial class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        // The name is the texture's; the pivot is not kept, as nothing reads it.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite
            {
                texture = texture,
                rect = rect,
                objName = texture != null ? texture.name : "",
            };
        }
    }

    public partial class Shader : Object
    {
        /// <summary>
        /// Any name gives a Shader here, whereas Unity's Find gives null when no shader has that
        /// name.
        /// </summary>
        public static Shader Find(string name) => new Shader { objName = name };
    }

    public partial class Material : Object
    {
        internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Shader shader)
        {
            objName = shader != null ? shader.name : "";
        }

        public Texture mainTexture { get; set; }

        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public partial class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    // Plays for the clip's length (for ever when looping); each Play is reported.
    public partial class AudioSource : Behaviour
    {
        float startTime;
        bool playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        public bool isPlaying => playing && isActiveAndEnabled && clip != null && (loop || Time.time - startTime < clip.length);

        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            if (!isActiveAndEnabled)
            {
                Engine.Report("[warn] Can not play a disabled audio source (" + name + ")");
                return;
            }
            startTime = Time.time;
            playing = true;
            Engine.Report((loop ? "[music] " : "[sound] ") + clip.name);
        }

        public void Stop() => playing = false;

        void OnDisable() => playing = false;

        internal override string Describe() => clip != null ? clip.name : null;
    }

    // Plays for `duration` seconds; each Play is reported.
    public partial class ParticleSystem : Component
    {
        float startTime;
        bool playing;

        public float duration { get; set; } = 1f;
        public bool enableEmission { get; set; } = true;

        public bool isPlaying => playing && gameObject.activeInHierarchy && Time.time - startTime < duration;

        public void Play()
        {
            startTime = Time.time;
            playing = true;
            Engine.Report("[particles] " + name);
        }

        public void Stop() => playing = false;
    }

    public partial class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        internal override bool Enabled => enabled;
    }

    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        internal override string Describe() => sprite != null ? sprite.name : null;
    }

    public partial class MeshRenderer : Renderer
    {
    }

    public partial class Graphics
    {
        public static void SetRenderTarget(RenderTexture rt)
        {
        }
    }

    public partial class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
        }
    }

    // Prefabs come from the host's builders; missing art and sound get blank placeholders named after the path.
    public partial class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            GameObject root = Engine.Template(path);
            if (root != null)
            {
                if (typeof(T) == typeof(GameObject) || typeof(T) == typeof(Object))
                {
                    return root as T;
                }
                T c = root.GetComponent<T>();
                if (c == null)
                {
                    Engine.Report("[warn] Resources.Load: no " + typeof(T).Name + " on " + path);
                }
                return c;
            }
            Object blank = Placeholder(path, typeof(T));
            if (blank == null)
            {
                Engine.Report("[warn] Resources.Load: no " + path);
            }
            return blank as T;
        }

        static Object Placeholder(string path, Type type)
        {
            string kind = type == typeof(Texture) || type == typeof(Texture2D) ? "tex" : type == typeof(Sprite) ? "sprite" : type == typeof(AudioClip) ? "clip" : null;
            if (kind == null)
            {
                return null;
            }
            if (Engine.placeholders.TryGetValue(kind + ":" + path, out Object made) && !Object.Dead(made))
            {
                return made;
            }
            if (kind == "tex")
            {
                made = new Texture2D(64, 64) { name = path };
            }
            else if (kind == "sprite")
            {
                var tex = (Texture2D)Placeholder(path, typeof(Texture2D));
                made = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            else
            {
                made = new AudioClip { name = path, length = 1f };
            }
            return Engine.placeholders[kind + ":" + path] = made;
        }
    }
}
