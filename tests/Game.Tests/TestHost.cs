// Starts the example host from code, each test on fresh saved progress.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using StubEngine;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public static partial class TestHost
    {
        public const string FirstScene = Example.Host.FirstScene;
        /// <summary>
        /// Host.Init runs once per process. Later Fresh calls only wipe the prefs, the engine and
        /// the statics.
        /// </summary>
        static bool initialised;

        /// <summary>Nothing saved, no objects, the game's statics as at a cold start.</summary>
        public static void Fresh()
        {
            // The process id in the file name keeps separate test processes from sharing one prefs
            // file.
            var prefs = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + ".prefs");
            if (!initialised)
            {
                Host.Init(Host.FindDataPath(), prefs);
                initialised = true;
            }
            // File.Delete does not throw when the file is missing, so the first Fresh works too.
            File.Delete(prefs);
            Engine.Reset();
            ResetStatics();
        }

        /// <summary>The launch page, as the phone starts the game.</summary>
        public static void StartGame()
        {
            Fresh();
            Host.Start();
        }

        /// <summary>A restart of the program: objects and statics go, saved progress stays.</summary>
        public static void Restart()
        {
            // Saving before the reset keeps the progress written so far, since Host.Start reads it
            // back from the prefs file.
            PlayerPrefs.Save();
            Engine.Reset();
            ResetStatics();
            Host.Start();
        }

        public static void Run(float seconds) => Engine.Run(seconds);

        public static void Tap(string path) => Engine.Tap(Need(path));

        /// <summary>
        /// Drags the first object to the screen point of the second.
        /// </summary>
        public static void Drag(string path, string to) => Engine.Drag(Need(path), Engine.ScreenPointOf(Need(to)));

        public static GameObject Need(string path)
        {
            var go = Engine.Find(path);
            // A missing object fails the test right here, naming the path, instead of causing a
            // null dereference later.
            Xunit.Assert.True(go != null, "no object at " + path);
            return go;
        }

        /// <summary>
        /// Matches a substring anywhere in any log line. Count counts the lines that contain it.
        /// </summary>
        public static bool Logged(string text) => Engine.Log.Any(l => l.Contains(text));

        public static int Count(string text) => Engine.Log.Count(l => l.Contains(text));

        /// <summary>Runs until the scene is active, at most the given seconds.</summary>
        public static void RunUntilScene(string scene, float seconds = 30)
        {
            // Polls in 0.1-second steps. The Equal below fails with both scene names if the scene
            // never came.
            for (float t = 0; t < seconds && Engine.ActiveScene != scene; t += 0.1f)
            {
                Engine.Run(0.1f);
            }
            Xunit.Assert.Equal(scene, Engine.ActiveScene);
        }

        static void ResetStatics()
        {
            var game = typeof(AppConfigs).Assembly;
            // These are the values tests see right after Fresh. Tests that depend on levelNum or
            // levelCount set them again themselves.
            AppConfigs.levelNum = 3;
            AppConfigs.levelCount = 0;
            UnlockManager.currentLv = 1;
            BaseSceneManager.prevSceneName = string.Empty;
            foreach (var type in game.GetTypes())
            {
                // Fields of an open generic type cannot be set by reflection, so those types are
                // skipped here and SingleTon is handled below.
                if (type.IsGenericTypeDefinition)
                {
                    continue;
                }
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Singletons and the scene cache start empty, as in a new process.
                    if (!field.IsLiteral && !field.IsInitOnly && (field.FieldType == type || field.Name == "cacheAssets"))
                    {
                        // Constants and readonly fields are left alone, because they cannot be
                        // reset this way.
                        field.SetValue(null, null);
                    }
                }
            }
            // Each closed SingleTon<T> has its own static instance field. These four are closed
            // and nulled one by one.
            foreach (var t in new[] { typeof(NotificationCenter), typeof(GameHelper), typeof(CollisionManager), typeof(GameConfigs) })
            {
                var single = typeof(SingleTon<>).MakeGenericType(t);
                foreach (var field in single.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (field.FieldType == t)
                    {
                        field.SetValue(null, null);
                    }
                }
            }
        }
    }
}
