// Walks the player from the start through the home screen and the map, as other tests' setup.
using Example;
using StubEngine;
using UnityEngine;

namespace Game.Tests
{
    public static partial class TestHost
    {
        /// <summary>From a fresh start: home, Play, the loading screen and the story, to the map.</summary>
        public static void ToMap()
        {
            StartGame();
            PlayToMap();
        }

        /// <summary>
        /// Saved progress makes the level current; the player picks it on the map and, for levels 2 to 6,
        /// the test's own call pays in the mini shop; runs until the level's scene is active.
        /// </summary>
        public static void ToLevel(int level)
        {
            ToMap(level, 1);
            Tap("Canvas/MapUI/levels/level" + level);
            RunUntilScene("GuideScene");
            if (level > 1)
            {
                for (float t = 0; t < 5 && Engine.Find("Canvas/MiniIapPopup(Clone)") == null; t += 0.1f)
                {
                    Run(0.1f);
                }
                Need("Canvas/MiniIapPopup(Clone)");
                Run(1);
                PluginManager.Instance.SucceedPurchase(AppConfigs.Iapid_level);
            }
            RunUntilScene(level == 6 ? MyScenesConfigs.Level6OpenningScene : MyScenesConfigs.LevelScenes[level - 1], 60);
        }

        /// <summary>As ToMap, with saved progress: levels unlocked up to <paramref name="unlocked"/>, the marker at <paramref name="head"/>.</summary>
        public static void ToMap(int unlocked, int head)
        {
            Fresh();
            PlayerPrefs.SetInt(AppConfigs.keyForMapLock, unlocked);
            PlayerPrefs.SetInt(AppConfigs.headLevel, head);
            PlayerPrefs.Save();
            Host.Start();
            PlayToMap();
        }

        static void PlayToMap()
        {
            RunUntilScene("HomeScene");
            Run(2);
            Tap("Canvas/playBtn");
            RunUntilScene("MapScene");
        }
    }
}
