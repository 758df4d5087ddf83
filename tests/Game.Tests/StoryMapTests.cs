// The loading screen, the narrated opening and the map: its icons and the head marker's walk.
using System.Collections.Generic;
using System.Linq;
using StubEngine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class StoryMapTests
    {
        /// <summary>
        /// The Image of the map icon for the given level.
        /// </summary>
        static Image Icon(int level) => TestHost.Need("Canvas/MapUI/levels/level" + level).GetComponent<Image>();

        /// <summary>
        /// The local position of the head marker on the map.
        /// </summary>
        static Vector3 Head() => TestHost.Need("Canvas/MapUI/head").transform.localPosition;

        [Fact]
        public void PlayLeadsThroughTheStoryToTheMapWithLevelOneCurrent()
        {
            TestHost.StartGame();
            TestHost.RunUntilScene("HomeScene");
            TestHost.Run(2);
            // Set after the home screen loads but before Play, so the scenes that follow read 4.
            AppConfigs.levelCount = 4;
            TestHost.Tap("Canvas/playBtn");
            TestHost.RunUntilScene("LoadingScene", 3);
            // The loading scene must still be active 4.3 seconds after it appears, and the opening
            // must follow within 0.5 seconds more.
            TestHost.Run(4.3f);
            Assert.Equal("LoadingScene", Engine.ActiveScene);
            TestHost.RunUntilScene("OpeningScene", 0.5f);
            TestHost.RunUntilScene("MapScene");

            var voices = Engine.Log.Where(l => l.StartsWith("[sound] sounds/openning/")).ToList();
            // The opening plays eleven voice clips in order, 1 to 11, and shows eleven text lines.
            Assert.Equal(Enumerable.Range(1, 11).Select(i => "[sound] sounds/openning/" + i), voices);
            Assert.Equal(11, TestHost.Count("[text] "));
            var map = Engine.Log.IndexOf("[scene] MapScene");
            // Only log lines written after the map scene started are searched.
            Assert.Contains("[music] sounds/bg/home+map", Engine.Log.Skip(map));
            TestHost.Run(1);
            Assert.Contains("[prefab] RateUsWhy", Engine.Log.Skip(map));
            Assert.Equal("1_1", Icon(1).sprite.name);
            Assert.Equal(new[] { "3_2", "3_3", "3_4", "3_5", "3_6" }, Enumerable.Range(2, 5).Select(i => Icon(i).sprite.name));
            // The marker stands 60 units above the icon of level 1.
            Assert.Equal(Icon(1).transform.localPosition + new Vector3(0, 60, 0), Head());

            TestHost.Tap("Canvas/MapUI/levels/level2");
            TestHost.Run(1);
            // A tap on the still-locked level 2 must not log the shop popup and must cause no
            // errors.
            Assert.False(TestHost.Logged("UI/button_shop_pop"));
            Assert.DoesNotContain(Engine.Log, l => l.StartsWith("[error]"));
        }

        [Fact]
        public void IconsShowSavedProgressAndTheMarkerStandsOnTheHeadLevel()
        {
            TestHost.ToMap(3, 2);
            // Expected sprites and tap targets for the progress set up by ToMap(3, 2). Only the
            // first three icons take raycasts.
            Assert.Equal(new[] { "2_1", "2_2", "1_3", "3_4", "3_5", "3_6" }, Enumerable.Range(1, 6).Select(i => Icon(i).sprite.name));
            Assert.Equal(new[] { true, true, true, false, false, false }, Enumerable.Range(1, 6).Select(i => Icon(i).raycastTarget));
            Assert.Equal(Icon(2).transform.localPosition + new Vector3(0, 60, 0), Head());
        }

        [Fact]
        public void TheMarkerWalksBackOneIconAStepBeforeTheGuide()
        {
            TestHost.ToMap(6, 5);
            Assert.Equal(Icon(5).transform.localPosition + new Vector3(0, 60, 0), Head());
            TestHost.Tap("Canvas/MapUI/levels/level2");
            var visits = new List<int>();
            var arrivals = new List<float>();
            // The loop steps one 1/60-second frame at a time, for at most 4 seconds, and stops
            // early once the scene leaves the map.
            for (float t = 0; t < 4 && Engine.ActiveScene == "MapScene"; t += 1f / 60)
            {
                for (int level = 1; level <= 6; level++)
                {
                    var point = Icon(level).transform.localPosition + new Vector3(0, 60, 0);
                    // A level is recorded when the marker is within 2 units of the point above its
                    // icon. A level equal to the last one recorded is skipped, so a marker resting
                    // there counts once.
                    if (Vector3.Distance(point, Head()) < 2 && (visits.Count == 0 || visits[visits.Count - 1] != level))
                    {
                        visits.Add(level);
                        arrivals.Add(t);
                    }
                }
                Engine.Step();
            }
            // Starting from level 5, the marker passes 4 and 3 and stops on 2. It reaches 3
            // between 1.4 and 1.7 seconds after the tap.
            Assert.Equal(new[] { 4, 3, 2 }, visits);
            Assert.InRange(arrivals[1], 1.4f, 1.7f);
            Assert.Equal(2, AppConfigs.levelNum);
            // The walk saves level 2 as both the picked level and the head level, then the guide
            // scene opens within 1 second.
            Assert.Equal(2, PlayerPrefs.GetInt(AppConfigs.headLevel, 1));
            TestHost.RunUntilScene("GuideScene", 1);
        }
    }
}
