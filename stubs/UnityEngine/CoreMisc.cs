// Stand-in for Unity's engine: Application, Debug, PlayerPrefs, Input, Screen, Camera, AndroidJavaObject, attributes, UnityEvent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StubEngine;

namespace UnityEngine
{
    public partial class Application
    {
        /// <summary>
        /// This is fixed at false, so editor-only branches never run here, whereas Unity returns
        /// true when the code runs inside the Editor.
        /// </summary>
        public static bool isEditor => false;
        /// <summary>
        /// This always reports Android, whatever the host machine is, unlike Unity, which reports
        /// the platform it actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string streamingAssetsPath => Path.Combine(Engine.DataPath ?? "", "StreamingAssets");

        /// <summary>
        /// The URL is only written to the engine report, whereas Unity hands it to the system to
        /// open.
        /// </summary>
        public static void OpenURL(string url) => Engine.Report("[url] " + url);

        public static void Quit()
        {
            Engine.Report("[quit]");
            // This only raises a flag for the host to read, whereas Unity's player shuts down.
            Engine.QuitRequested = true;
        }
    }

    public partial class Debug
    {
        public static void Log(object message) => Engine.Report("[log] " + message);
        public static void LogWarning(object message) => Engine.Report("[warn] " + message);
        public static void LogError(object message) => Engine.Report("[error] " + message);
    }

    // Kept in memory, read lazily from Engine.PrefsPath; Save() writes it (one "kind<TAB>key<TAB>value" a line).
    public partial class PlayerPrefs
    {
        internal static Dictionary<string, object> data;

        static Dictionary<string, object> Data
        {
            get
            {
                if (data == null)
                {
                    data = new Dictionary<string, object>();
                    if (Engine.PrefsPath != null && File.Exists(Engine.PrefsPath))
                    {
                        foreach (string line in File.ReadAllLines(Engine.PrefsPath))
                        {
                            string[] p = line.Split('\t');
                            if (p.Length == 3)
                            {
                                data[p[1]] = p[0] == "int" ? int.Parse(p[2]) : (object)p[2];
                            }
                        }
                    }
                }
                return data;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => Data[key] = value;
        public static string GetString(string key) => Data.TryGetValue(key, out object v) && v is string s ? s : "";
        public static void SetString(string key, string value) => Data[key] = value ?? "";
        public static bool HasKey(string key) => Data.ContainsKey(key);

        public static void Save()
        {
            if (Engine.PrefsPath == null)
            {
                return;
            }
            var lines = Data.OrderBy(kv => kv.Key, StringComparer.Ordinal)
                .Select(kv => (kv.Value is int ? "int" : "string") + "\t" + kv.Key + "\t" + kv.Value);
            File.WriteAllLines(Engine.PrefsPath, lines);
        }
    }

    // The host's input (Engine.Tap/Drag/PressKey...) sets this state; the Down/Up flags last one frame.
    public partial class Input
    {
        internal static readonly bool[] buttons = new bool[3], buttonsDown = new bool[3], buttonsUp = new bool[3];
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButton(int button) => buttons[button];
        public static bool GetMouseButtonDown(int button) => buttonsDown[button];
        public static bool GetMouseButtonUp(int button) => buttonsUp[button];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        internal static void EndFrame()
        {
            Array.Clear(buttonsDown, 0, 3);
            Array.Clear(buttonsUp, 0, 3);
            keysDown.Clear();
        }

        internal static void Clear()
        {
            EndFrame();
            Array.Clear(buttons, 0, 3);
            mousePosition = Vector3.zero;
        }
    }

    public partial class Screen
    {
        public static int width => Engine.ScreenWidth;
        public static int height => Engine.ScreenHeight;
    }

    // Orthographic only: orthographicSize world units from the centre to the top of the screen.
    public partial class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        public RenderTexture targetTexture { get; set; }

        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main => Engine.AllObjects()
            .Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
            .Select(g => g.GetComponent<Camera>())
            .FirstOrDefault(c => c != null && c.enabled);

        /// <summary>
        /// The orthographic field is never read, so this always uses the orthographic mapping and
        /// ignores camera rotation, whereas Unity uses a perspective projection when orthographic
        /// is false.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 cam = transform.position;
            float k = Screen.height / (2f * orthographicSize);
            return new Vector3((world.x - cam.x) * k + Screen.width / 2f, (world.y - cam.y) * k + Screen.height / 2f, world.z - cam.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 cam = transform.position;
            float k = 2f * orthographicSize / Screen.height;
            // The returned z is the input z as given, whereas in Unity it is a distance in front
            // of the camera, so for an unrotated camera the result's z would be the camera's z
            // plus screen.z.
            return new Vector3((screen.x - Screen.width / 2f) * k + cam.x, (screen.y - Screen.height / 2f) * k + cam.y, screen.z);
        }

        /// <summary>
        /// This draws nothing and writes nothing to targetTexture, unlike Unity, which renders the
        /// camera's view.
        /// </summary>
        public void Render()
        {
        }
    }

    // The phone's Java side: static fields answer what the SDK stand-in put in.
    public partial class AndroidJavaObject
    {
        internal readonly Dictionary<string, object> statics = new Dictionary<string, object>();

        internal static AndroidJavaObject WithStatic(string field, object value)
        {
            var o = new AndroidJavaObject();
            o.statics[field] = value;
            return o;
        }

        /// <summary>
        /// A field that was never put into statics gives default(T), and the Java side is never
        /// consulted.
        /// </summary>
        public T GetStatic<T>(string fieldName) => statics.TryGetValue(fieldName, out object v) ? (T)v : default(T);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public partial class RequireComponent : Attribute
    {
        internal readonly Type type;

        public RequireComponent(Type requiredComponent)
        {
            type = requiredComponent;
        }
    }

    public partial class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public partial class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public partial class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }

    public partial class SerializeField : Attribute
    {
    }

    public partial class HideInInspector : Attribute
    {
    }

    public partial class ExecuteInEditMode : Attribute
    {
    }

    public partial class DisallowMultipleComponent : Attribute
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public partial class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }
    }

    public partial class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.Assertions
{
    // Only named by a using line.
    internal static partial class Assert
    {
    }
}
