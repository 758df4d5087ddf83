// Level 2 (ice cream) from the guide through the talk and the letter to the map, and the gesture
// rules of the side lists.
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using Example.Scenes;
using StubEngine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestHost;

namespace Game.Tests
{
    /// <summary>
    /// One test plays level 2 from the guide to the map; the rest build a bare nine-item list to
    /// check how TouchScrollRect reads a touch.
    /// </summary>
    public class Level2Tests
    {
        const string Ctl = "Canvas/Level2Controller/";

        /// <summary>
        /// Items sit at content/&lt;name&gt;Container/&lt;name&gt; in scroll1; options sit under
        /// the container prefab made inside scroll2.
        /// </summary>
        static string Item(string name) => Ctl + "scroll1/content/" + name + "Container/" + name;

        static string Option(string name) => Ctl + "scroll2/content/ScrollViewContainer(Clone)/" + name;

        static float X(string list) => Need(Ctl + list).transform.localPosition.x;

        static Sprite Shown(string part) => Need("GameLayer/" + part).GetComponent<SpriteRenderer>().sprite;

        /// <summary>
        /// A done child marks an item as used; the found Transform converts to bool, so a missing
        /// child gives false.
        /// </summary>
        static bool Ticked(string item) => Need(Item(item)).transform.Find("done");

        [Fact]
        public void IceCreamFromTheGuideThroughTheTalkAndTheLetterToTheMap()
        {
            ToLevel(2);
            Run(1);
            // The level's own sheet, then what the guide cached for it.
            Assert.Equal(new[] { "levels/level2/level2_use.xml", "levels/level2/level2_banner1.xml", "levels/level2/level2_banner2.xml", "SpineRes/elissa/skeleton.png", "bg/icecreamvan_inside1.jpg" },
                Need("Level2Manager").GetComponent<Level2Manager>().assets.Select(a => a.url));
            // At the start the item list is in view at x -307 and the option list is out at -441.
            Assert.Equal(-307, X("scroll1"), 1);
            // The roll pulled out sideways and dropped near the top, away from the ice cream, does nothing.
            var from = Engine.ScreenPointOf(Need(Item("danjuan")));
            Engine.PointerDown(from);
            for (int i = 1; i <= 4; i++)
            {
                Engine.PointerMove(from + new Vector2(15 * i, 0));
            }
            Engine.PointerMove(new Vector2(from.x + 60, 1000));
            // Mid-pull a copy of the roll is on the canvas.
            Assert.NotNull(Engine.Find("Canvas/danjuan"));
            Engine.PointerUp(new Vector2(from.x + 60, 1000));
            Run(1);
            // The drop makes no options list, which stays out at -441.
            Assert.False(Logged("[prefab] prefeb/ScrollViewContainer"));
            Assert.Equal(-441, X("scroll2"), 1);

            Drag(Item("guozhi"), "Canvas/collisionLayer/guozhi");
            var bottle = Need("Canvas/bottle").GetComponent<Image>();
            var frames = new List<string>();
            // Sampling every 0.05 s for 6 s records each bottle frame once, in the order it first
            // shows, so the pour must play frames 1 to 5 in that order.
            for (var t = 0f; t < 6; t += 0.05f)
            {
                Run(0.05f);
                if (bottle.enabled && !frames.Contains(bottle.sprite.name))
                {
                    frames.Add(bottle.sprite.name);
                }
            }
            Assert.Equal(new[] { "guozhi_1_1", "guozhi_1_2", "guozhi_1_3", "guozhi_1_4", "guozhi_1_5" }, frames);
            Assert.True(Logged("[sound] sounds/levels/level1/pour1"));
            Assert.Equal("cream_1", Shown("cream").name);
            Assert.True(Ticked("guozhi"));
            // A used item swaps the lists: items slide out to -441 and options in to -307.
            Assert.Equal(-441, X("scroll1"), 1);
            Assert.Equal(-307, X("scroll2"), 1);
            Assert.Equal("cream_8", Need(Option("cream_2_8")).GetComponent<Image>().sprite.name);
            // Scrolled to its end, the list shows its last option above the back button.
            var top = Engine.ScreenPointOf(Need(Option("cream_2_1")));
            Engine.Drag(Need(Option("cream_2_1")), top + new Vector2(0, 300));
            Tap(Option("cream_2_8"));
            Run(1);
            Assert.Equal("cream_8", Shown("cream").name);
            Assert.True(Logged("[sound] sounds/levels/level2/choose/"));

            // Each remaining part goes back to the item list, is dragged onto its target and takes
            // option k, so the roll gets option 1, the sprinkle 2, the spoon 3 and the paper 4.
            var parts = new[] { ("danjuan", "roll"), ("peiliao", "sprinkle"), ("shaozi", "spoon"), ("baozhuang", "papper") };
            var k = 0;
            foreach (var (item, part) in parts)
            {
                k++;
                // The next button stays hidden until all five parts are chosen.
                Assert.False(Need("Canvas/next(Clone)").GetComponent<Image>().enabled);
                Tap(Ctl + "scroll2/back");
                Run(1);
                Assert.Equal(-307, X("scroll1"), 1);
                Drag(Item(item), "Canvas/collisionLayer/" + item);
                Run(1);
                Assert.Equal(-307, X("scroll2"), 1);
                Assert.Equal(item + "_8", Need(Option(item + "_2_8")).GetComponent<Image>().sprite.name);
                Tap(Option(item + "_2_" + k));
                Run(1);
                Assert.Equal(item + "_" + k, Shown(part).name);
                Assert.True(Ticked(item));
            }
            Assert.True(Need("Canvas/next(Clone)").GetComponent<Image>().enabled);

            // The log size here marks where the talk starts, so only its lines are counted.
            var talk = Engine.Log.Count;
            Tap("Canvas/next(Clone)");
            Run(3);
            Assert.Equal(2, Need("GameLayer/thomas").transform.localPosition.x, 1);
            RunUntilScene("Level2EndingScene", 30);
            var lines = Engine.Log.Skip(talk).ToList();
            Assert.Equal(11, lines.Count(l => l.StartsWith("[text] ")));
            // The thomas animation line is the second entry after that text line.
            Assert.Equal("[anim] thomas: lv2_4", lines[lines.FindIndex(l => l.StartsWith("[text] Nice to meet you too")) + 2]);
            Assert.Contains("[sound] sounds/levels/level2/remember", lines);
            Assert.Equal(3, PlayerPrefs.GetInt(AppConfigs.keyForMapLock));

            // Eight seconds on, the black cover is gone and the hand is shown; the question line
            // waits for a tap on touch.
            Run(8);
            Assert.Null(Engine.Find("Canvas/black"));
            Assert.True(Need("Canvas/hand").GetComponent<Image>().enabled);
            Assert.False(Logged("[text] What is this?"));
            Tap("Canvas/touch");
            RunUntilScene("MapScene", 15);
            Assert.True(Logged("[sound] sounds/levels/level2/what"));
            Assert.True(Logged("[particles] particles_finishlevel"));
            Assert.DoesNotContain(Engine.Log, l => l.StartsWith("[error]"));
        }

        // TouchScrollRect: what a touch on an item becomes.

        static readonly List<string> seen = new List<string>();

        /// <summary>
        /// Each call builds a fresh stage holding a nine-item list, a to i, and records clicks,
        /// pulls and drag ends by item index; seen is static and cleared here, so each test reads
        /// only its own results.
        /// </summary>
        static TouchScrollRect List()
        {
            Fresh();
            seen.Clear();
            var list = LevelCommon.List(B.Rect("level", B.Stage(), 134, 0), "scroll1", "abcdefghi".Select(c => c.ToString()).ToArray());
            list.clickEvent = (i, d) => seen.Add("click " + i);
            list.dragBeginEvent = (i, d) => seen.Add("pull " + i);
            list.dragEndEvent = (i, d) => seen.Add("end " + i);
            Run(0.1f);
            return list;
        }

        /// <summary>Press on the item, pass the 10 px drag threshold, go on by length px at degrees from the list's axis, release.</summary>
        static void Gesture(string item, float degrees, float length)
        {
            var p = Engine.ScreenPointOf(Need("Canvas/level/scroll1/content/" + item + "Container/" + item));
            // The direction is a unit vector measured from the list's vertical axis: 0 degrees
            // points along it and 90 straight across; at 55 degrees it is about (0.82, 0.57).
            var dir = new Vector2(MathF.Sin(degrees * MathF.PI / 180), MathF.Cos(degrees * MathF.PI / 180));
            Engine.PointerDown(p);
            // The first move of 10.5 px only passes the threshold; the second adds length px more.
            Engine.PointerMove(p + dir * 10.5f);
            Engine.PointerMove(p + dir * (10.5f + length));
            Engine.PointerUp(p + dir * (10.5f + length));
        }

        [Fact]
        public void ATouchIsATapUnder12PxAScrollWithin60DegreesOfTheListAndElseAPull()
        {
            var list = List();
            Tap("Canvas/level/scroll1/content/bContainer/b");
            // 11 px past the threshold is still under 12, so this is a second click on b, index 1.
            Gesture("b", 90, 11);
            Assert.Equal(new[] { "click 1", "click 1" }, seen);
            var y = list.content.localPosition.y;
            // At 55 degrees, within 60 of the axis, the gesture scrolls and records nothing; the
            // content moves by the part past the threshold along the axis, 13 × cos 55° ≈ 7.46 px.
            Gesture("c", 55, 13);
            Assert.Equal(2, seen.Count);
            Assert.Equal(y + 13 * MathF.Cos(55 * MathF.PI / 180), list.content.localPosition.y, 1);
            y = list.content.localPosition.y;
            // At 65 degrees the same move pulls c, index 2, ends on release and leaves the content
            // where it was.
            Gesture("c", 65, 13);
            Assert.Equal(new[] { "click 1", "click 1", "pull 2", "end 2" }, seen);
            Assert.Equal(y, list.content.localPosition.y);
        }

        [Fact]
        public void ADisabledItemNeitherClicksNorPulls()
        {
            var list = List();
            list.setItemEnabled("b", false);
            Tap("Canvas/level/scroll1/content/bContainer/b");
            // Neither the tap nor a 40 px sideways pull on the disabled b reaches a callback; each
            // only logs, while c still pulls.
            Gesture("b", 90, 40);
            Assert.Empty(seen);
            Assert.True(Logged("U cant click it") && Logged("U cant drag it"));
            Gesture("c", 90, 40);
            Assert.Equal(new[] { "pull 2", "end 2" }, seen);
        }

        [Fact]
        public void OneItemIsReplacedByItsZeroBasedIndex()
        {
            var list = List();
            var sprite = B.Blank("maojin");
            // Index 0 addresses the first item, a: its image takes the sprite and its object gets
            // the name given as the third argument.
            list.setData(sprite, 0, "towel");
            Assert.Equal("maojin", Need("Canvas/level/scroll1/content/aContainer/towel").GetComponent<Image>().sprite.name);
            // Index 9 is one past the last of nine items, so it writes the log line checked below.
            list.setData(sprite, 9);
            Assert.True(Logged("你的下标已经越界"));
        }
    }
}
