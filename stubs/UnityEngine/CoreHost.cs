// Stand-in for Unity's engine: the host API (registrations, frames, reset, find, tree and the report log).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace StubEngine
{
    public static partial class Engine
    {
        public static string DataPath;
        public static string PrefsPath;
        public static int ScreenWidth = 1334, ScreenHeight = 750;
        public static bool QuitRequested;
        public static Action<string> Output = Console.WriteLine;
        public static readonly List<string> Log = new List<string>();
        static bool resetting;

        // Each frame step, after coroutines and Invoke, before the end of the frame.
        internal static event Action FrameTick;

        // Engine.Reset, after every object is gone (tweens, timers... drop their state here).
        internal static event Action Resetting;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            prefabs[path] = build;
            templates.Remove(path);
        }

        public static string ActiveScene => activeScene;

        public static void Report(string line)
        {
            if (resetting)
            {
                return;
            }
            Log.Add(line);
            Output?.Invoke(line);
        }

        // Loads now (the host starts the game this way); the game's own loads wait for the end of the frame.
        public static void LoadScene(string name)
        {
            pendingScene = null;
            DoLoadScene(name);
        }

        public static void Step() => FrameStep(1f / 60f);

        public static void Run(float seconds)
        {
            int steps = (int)Math.Ceiling(seconds * 60f - 1e-3f);
            for (int i = 0; i < steps && !QuitRequested; i++)
            {
                Step();
            }
        }

        // Destroys everything at once (DontDestroyOnLoad objects and prefab templates too) and clears all
        // pending work; registrations stay.
        public static void Reset()
        {
            resetting = true;
            try
            {
                foreach (GameObject r in roots.ToArray().Concat(templates.Values.ToArray()))
                {
                    DestroyNow(r, false);
                }
                Resetting?.Invoke();
            }
            finally
            {
                resetting = false;
            }
            roots.Clear();
            templates.Clear();
            placeholders.Clear();
            pendingAwake.Clear();
            routines.Clear();
            invokes.Clear();
            destroys.Clear();
            pendingOps.Clear();
            pendingScene = activeScene = null;
            inEndOfFrame = false;
            templateDepth = deferDepth = frame = 0;
            Time.time = Time.deltaTime = 0;
            Time.frameCount = 0;
            Input.Clear();
            PlayerPrefs.data = null;
            RenderTexture.active = null;
            UnityEngine.Random.rng = new System.Random(1);
            Log.Clear();
            QuitRequested = false;
        }

        // "Canvas/playBtn": a scene root by name, then child names; inactive objects count.
        public static GameObject Find(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject r in roots.ToArray())
            {
                if (r.name == parts[0])
                {
                    Transform hit = Transform.FindPath(r.tr, parts, 1, false);
                    if (hit != null)
                    {
                        return hit.go;
                    }
                }
            }
            return null;
        }

        // One line per object: indent, name, "(inactive)", then its enabled components (with what Describe adds).
        public static string Tree(string path = null)
        {
            var sb = new StringBuilder();
            if (path == null)
            {
                foreach (GameObject r in roots.ToArray())
                {
                    WriteTree(sb, r, 0);
                }
            }
            else
            {
                GameObject go = Find(path);
                if (go == null)
                {
                    return "no object at " + path;
                }
                WriteTree(sb, go, 0);
            }
            return sb.ToString().TrimEnd('\n');
        }

        static void WriteTree(StringBuilder sb, GameObject go, int depth)
        {
            sb.Append(' ', depth * 2).Append(go.name);
            if (!go.activeSelf)
            {
                sb.Append(" (inactive)");
            }
            var parts = new List<string>();
            foreach (Component c in go.components)
            {
                if (!(c is Transform) && !c.destroyed && c.Enabled)
                {
                    string d = c.Describe();
                    parts.Add(d == null ? c.GetType().Name : c.GetType().Name + "(" + d + ")");
                }
            }
            if (parts.Count > 0)
            {
                sb.Append(": ").Append(string.Join(", ", parts));
            }
            sb.Append('\n');
            foreach (Transform t in go.tr.children)
            {
                WriteTree(sb, t.go, depth + 1);
            }
        }
    }
}
