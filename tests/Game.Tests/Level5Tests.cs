/*
 * Plays level 5's pool tasks through their mini-games and follows the ending scene until it
 * reaches the map. Use drags a list item onto a target and waits as long as that task needs. Mend,
 * Pump and Pour drive ChairGame, FlamingoGame and JuiceGame under the C, F and J prefixes. The
 * first test checks that juice stays disabled until the chair, the three brooms, the flamingo and
 * the four bbq uses are done. It then pours three cups and samples the ending every 0.05 s. The
 * second test opens each mini-game prefab directly and checks that closing it early reports not
 * done.
 */
using System.Collections.Generic;
using System.Linq;
using StubEngine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class Level5Tests
    {
        const string List = "Canvas/level/scroll1/content/";
        const string C = "Canvas/ChairGame(Clone)/content/", F = "Canvas/FlamingoGame(Clone)/content/", J = "Canvas/JuiceGame(Clone)/content/";

        /// <summary>
        /// The wait is per call because the tasks differ: 3.5 s for the chair game to open, 4.5 s
        /// per broom, 1 s per bbq use.
        /// </summary>
        static void Use(string item, string target, float wait)
        {
            TestHost.Drag(List + item + "Container/" + item, "Canvas/collisionLayer/" + target);
            TestHost.Run(wait);
        }

        static bool Enabled(string item) => TestHost.Need(List + item + "Container/" + item).GetComponent<ScrollViewItem>().isEnabled();

        static string Sprite(string path) => TestHost.Need(path).GetComponent<SpriteRenderer>().sprite.name;

        /// <summary>
        /// Piece i goes onto big i, from 1 up to pieces; the level needs five.
        /// </summary>
        static void Mend(int pieces)
        {
            for (int i = 1; i <= pieces; i++)
            {
                TestHost.Drag(C + "small" + i, C + "big" + i);
                TestHost.Run(0.5f);
            }
        }

        /// <summary>
        /// The small piece is dragged onto the flamingo once, then each tap on big gets 2.5 s; the
        /// level needs two taps.
        /// </summary>
        static void Pump(int taps)
        {
            TestHost.Drag(F + "small", F + "flamingo");
            for (int i = 0; i < taps; i++)
            {
                TestHost.Run(0.5f);
                TestHost.Tap(F + "big");
                TestHost.Run(2f);
            }
        }

        /// <summary>The three fruits asked for into the bowl, blend, pour into the cup.</summary>
        static void Pour(int cup)
        {
            for (int i = 1; i <= 3; i++)
            {
                // The asked-for fruit is read from the sprite of small i by cutting the
                // "fruit_middle_" prefix. A sprite "fruit_middle_X" makes the drag start from J +
                // "X".
                var fruit = TestHost.Need(J + "small" + i).GetComponent<Image>().sprite.name.Substring("fruit_middle_".Length);
                TestHost.Drag(J + fruit, J + "bowl");
                TestHost.Run(0.5f);
            }
            TestHost.Tap(J + "blender");
            // The blender gets 6.5 s after the tap, and the pour into the cup gets 5 s.
            TestHost.Run(6.5f);
            TestHost.Drag(J + "blender", J + "cup" + cup);
            TestHost.Run(5f);
        }

        [Fact]
        public void FivePoolTasksShowNextAndTheEndingGoesToTheMap()
        {
            TestHost.ToLevel(5);
            TestHost.Run(2);
            Assert.False(Enabled("juice"));
            Use("juice", "juice", 1.5f);
            // While juice is disabled, dropping it loads no JuiceGame prefab.
            Assert.False(TestHost.Logged("[prefab] prefeb/JuiceGame"));

            // The chair game opens within 3.5 s. Four seconds after five mends the chair sprite is
            // whole, the item is ticked and its target is gone.
            Use("chair", "chair", 3.5f);
            Mend(5);
            TestHost.Run(4);
            Assert.Equal("chair", Sprite("GameLayer/content/chair"));
            TestHost.Need(List + "chairContainer/chair/done");
            Assert.Null(Engine.Find("Canvas/collisionLayer/chair"));

            for (int i = 1; i <= 3; i++)
            {
                Use("broom", "broom" + i, 4.5f);
                // Each broom has its own target. The item stays enabled after the first two and
                // turns off after the third, and the sound is logged once per broom.
                Assert.Equal(i < 3, Enabled("broom"));
            }
            Assert.Equal(3, TestHost.Count("[sound] sounds/levels/level5/blusher_use"));
            Assert.True(TestHost.Need("GameLayer/content/garbage1").transform.position.x > 2);

            Use("flamingo", "flamingo", 1.5f);
            Pump(2);
            TestHost.Run(2.5f);
            Assert.Equal("flamingo", Sprite("GameLayer/content/flamingo"));

            for (int i = 1; i <= 4; i++)
            {
                Use("bbq", "bbq", 1f);
            }
            Assert.True(TestHost.Need("GameLayer/content/box").activeSelf);
            Assert.True(TestHost.Need("GameLayer/content/meat3").GetComponent<SpriteRenderer>().enabled);
            // Juice becomes usable only after the four bbq uses, and Next is still hidden until
            // the juice is done.
            Assert.True(Enabled("juice"));
            Assert.False(TestHost.Need("Canvas/next(Clone)").GetComponent<Image>().enabled);

            Use("juice", "juice", 1.5f);
            for (int cup = 1; cup <= 3; cup++)
            {
                Pour(cup);
            }
            TestHost.Run(2.5f);
            for (int i = 1; i <= 3; i++)
            {
                // Each of the three juice sprites must match juice_<letters>_juice, whichever
                // fruits were asked for.
                Assert.Matches("^juice_[a-z]+_juice$", Sprite("GameLayer/content/juice" + i));
            }
            Assert.True(TestHost.Need("Canvas/next(Clone)").GetComponent<Image>().enabled);

            TestHost.Tap("Canvas/next(Clone)");
            TestHost.RunUntilScene("Level5EndingScene", 2);
            // Unity's bool conversion makes ending false once the scene unloads it, so sampling
            // stops without touching a destroyed object.
            var ending = TestHost.Need("Canvas/GameLayer").GetComponent<Level5EndingController>();
            var backgrounds = new List<string>();
            float grey = 0;
            // Sampling runs in 0.05 s steps for at most 30 simulated seconds, or until MapScene is
            // active.
            for (float t = 0; t < 30 && Engine.ActiveScene != "MapScene"; t += 0.05f)
            {
                if (ending)
                {
                    var name = ending.background.sprite.name;
                    // Only changes are recorded, so a background shown for many frames appears
                    // once. h3 appears twice in the expected list because it comes back after the
                    // numbered ones.
                    if (backgrounds.LastOrDefault() != name) backgrounds.Add(name);
                    // A missing "_Gray" reads as 0, so grey holds the highest value seen.
                    grey = System.Math.Max(grey, ending.mat.floats.GetValueOrDefault("_Gray"));
                }
                TestHost.Run(0.05f);
            }
            Assert.Equal("MapScene", Engine.ActiveScene);
            Assert.Equal(new[] { "h1", "levels/level5/h2", "levels/level5/h3", "levels/level5/1", "levels/level5/2", "levels/level5/3", "levels/level5/4", "levels/level5/h3", "levels/level5/h4" }, backgrounds);
            Assert.Equal(1f, grey, 3);
            // Five "[text]" lines must be logged from the ending scene's load onward.
            Assert.Equal(5, Engine.Log.Skip(Engine.Log.IndexOf("[scene] Level5EndingScene")).Count(l => l.StartsWith("[text] ")));
            Assert.True(TestHost.Logged("[particles] particles_finishlevel"));
            // Finishing level 5 makes the map lock 6.
            Assert.Equal(6, PlayerPrefs.GetInt(AppConfigs.keyForMapLock));
            Assert.DoesNotContain(Engine.Log, l => l.StartsWith("[error]"));
        }

        /// <summary>
        /// SetParent keeps the world transform by default, so the local scale is reset to 1
        /// afterwards.
        /// </summary>
        static T Open<T>(string path) where T : BasePopManager
        {
            var game = Object.Instantiate(Resources.Load<T>(path));
            game.transform.SetParent(GameObject.Find("Canvas").transform);
            game.transform.localScale = Vector3.one;
            return game;
        }

        [Fact]
        public void MiniGamesClosedEarlyReportNotDone()
        {
            TestHost.Fresh();
            Engine.LoadScene("Level5");
            // Level5 is loaded directly, and each mini-game is opened on its canvas without using
            // a tool.
            TestHost.Run(1.5f);
            var reports = new List<string>();

            // closeAction is set right after creation, before the game runs. Only 4 of the 5
            // pieces are mended.
            Open<ChairGame>("prefeb/ChairGame").closeAction = done => reports.Add("chair " + done);
            TestHost.Run(3.5f);
            Mend(4);
            TestHost.Tap(C + "close");
            TestHost.Run(1.5f);

            Open<FlamingoGame>("prefeb/FlamingoGame").closeAction = done => reports.Add("flamingo " + done);
            TestHost.Run(1.5f);
            // Only one of the two pumps is done.
            Pump(1);
            TestHost.Tap(F + "close");
            TestHost.Run(1.5f);

            // The juice report lists the colour dictionary's keys. After one cup they are just
            // "0", as the expected "juice False 0" shows.
            Open<JuiceGame>("prefeb/JuiceGame").closeAction = (done, colours) => reports.Add("juice " + done + " " + string.Join(",", colours.Keys));
            TestHost.Run(1.5f);
            Pour(1);
            TestHost.Tap(J + "close");
            TestHost.Run(1.5f);

            Assert.Equal(new[] { "chair False", "flamingo False", "juice False 0" }, reports);
            Assert.DoesNotContain(Engine.Log, l => l.StartsWith("[error]"));
        }
    }
}
