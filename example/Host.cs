// The host: does Unity's part for the game's scripts. It registers a builder for every scene and
// Resources prefab the scripts load, starts the launch scene and runs the player's commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using StubEngine;
using UnityEngine;

namespace Example
{
    public static class Host
    {
        public const string FirstScene = "LaunchScene";

        /// <summary>The folder that holds StreamingAssets/, found upward from here.</summary>
        public static string FindDataPath()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    if (Directory.Exists(Path.Combine(dir.FullName, "StreamingAssets")))
                    {
                        return dir.FullName;
                    }
                }
            }
            throw new DirectoryNotFoundException("StreamingAssets not found");
        }

        /// <summary>
        /// Registers every builder: each static class in Example.Scenes has a
        /// <c>public static void Register()</c>.
        /// </summary>
        public static void Init(string dataPath, string prefsPath)
        {
            Engine.DataPath = dataPath;
            Engine.PrefsPath = prefsPath;
            Engine.ScreenWidth = 768;
            Engine.ScreenHeight = 1136;
            var registers = typeof(Host).Assembly.GetTypes()
                .Where(t => t.Namespace == "Example.Scenes")
                .Select(t => t.GetMethod("Register", BindingFlags.Public | BindingFlags.Static))
                .Where(m => m != null)
                .OrderBy(m => m.DeclaringType.Name);
            foreach (var register in registers)
            {
                register.Invoke(null, null);
            }
        }

        /// <summary>Starts the game as the phone would: the launch page first.</summary>
        public static void Start()
        {
            Engine.Reset();
            Engine.LoadScene(FirstScene);
        }

        /// <summary>Runs one command line; false once the game has quit.</summary>
        public static bool Execute(string line)
        {
            var parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#"))
            {
                return !Engine.QuitRequested;
            }
            switch (parts[0])
            {
                case "wait":
                    Engine.Run(float.Parse(parts[1], CultureInfo.InvariantCulture));
                    break;
                case "click":
                    Engine.Tap(Need(parts[1]));
                    break;
                case "drag":
                    var from = Need(parts[1]);
                    var to = parts.Length > 3
                        ? new Vector2(float.Parse(parts[2], CultureInfo.InvariantCulture), float.Parse(parts[3], CultureInfo.InvariantCulture))
                        : Engine.ScreenPointOf(Need(parts[2]));
                    Engine.Drag(from, to);
                    break;
                case "key":
                    Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), parts[1]));
                    Engine.Step();
                    break;
                case "tree":
                    Engine.Output(Engine.Tree(parts.Length > 1 ? parts[1] : null));
                    break;
                case "prefs":
                    Engine.Output(File.Exists(Engine.PrefsPath) ? File.ReadAllText(Engine.PrefsPath) : "(no prefs saved)");
                    break;
                default:
                    Engine.Output("unknown command: " + parts[0]);
                    break;
            }
            return !Engine.QuitRequested;
        }

        static GameObject Need(string path)
        {
            var go = Engine.Find(path);
            if (go == null)
            {
                throw new ArgumentException("no object at " + path);
            }
            return go;
        }
    }
}
