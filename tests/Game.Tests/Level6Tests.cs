// Level 6: the openings, the book game, the necklace and the ending, from the guide to the map;
// the book's dot order and the map button.
using System.Linq;
using Spine;
using Spine.Unity;
using StubEngine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestHost;

namespace Game.Tests
{
    /// <summary>
    /// Runs level 6 from the guide through the book scene, the necklace tools and the ending scene
    /// to the map. It also tests the book's dot rule and the map button on their own. Join draws
    /// one stroke across the book's dots. The second test traces how only a step from the current
    /// dot to the next one counts as a line. Drill works the electrodrill back and forth on the
    /// crystal target, while Use, Pick and Back drive the two tool lists. The picks land in
    /// GameConfigs.necklaceData and show on Elissa in the ending scene.
    /// </summary>
    public class Level6Tests
    {
        const string Book = "Canvas/BookGame/content/";
        const string L2 = "Canvas/level/scroll2/content/ScrollViewContainer(Clone)/";

        static Vector2 At(string path) => Engine.ScreenPointOf(Need(path));

        /// <summary>
        /// The object path is a parameter because both Elissa's and the necklace's skeletons are
        /// read.
        /// </summary>
        static Slot Slot(string path, string slot) => Need(path).GetComponent<SkeletonAnimation>().skeleton.FindSlot(slot);

        static string Page(string path, string slot) => ((AtlasRegion)((RegionAttachment)Slot(path, slot).Attachment).RendererObject).page.name;

        static bool Shown(string path) => Need(path).GetComponent<Image>().enabled;

        /// <summary>Presses on the first dot, moves over the others one frame each, lets go on the last.</summary>
        static void Join(params int[] dots)
        {
            // The last dot gets both a move and the release at the same point.
            Engine.PointerDown(At(Book + "dot" + dots[0]));
            foreach (var d in dots.Skip(1)) Engine.PointerMove(At(Book + "dot" + d));
            Engine.PointerUp(At(Book + "dot" + dots.Last()));
        }

        /// <summary>
        /// target defaults to the tool's own name; moshazhi uses the separate targets moshazhi_1 to
        /// moshazhi_3.
        /// </summary>
        static void Use(string tool, string target = null)
        {
            Drag("Canvas/level/scroll1/content/" + tool + "Container/" + tool, "Canvas/collisionLayer/" + (target ?? tool));
            Run(1);
        }

        /// <summary>
        /// Pick does not leave the list, so the crystal can be drilled between Pick and Back.
        /// </summary>
        static void Pick(string option) { Tap(L2 + option); Run(1); }

        static void Back() { Tap("Canvas/level/scroll2/back"); Run(1); }

        static bool Ticked(string tool) => Engine.Find("Canvas/level/scroll1/content/" + tool + "Container/" + tool + "/done") != null;

        /// <summary>Grabs the drill and works it to and fro on the crystal.</summary>
        static void Drill(int moves)
        {
            // The press is on the drill object in the level, and the moves alternate between the
            // crystal's centre and 20 pixels to its right (i = 0 gives +0, i = 1 gives +20).
            var c = At("Canvas/collisionLayer/electrodrill");
            Engine.PointerDown(At("Canvas/level/electrodrill"));
            for (int i = 0; i < moves; i++) Engine.PointerMove(c + new Vector2(i % 2 * 20, 0));
            Engine.PointerUp(c);
            Run(0.5f);
        }

        [Fact]
        public void Level6FromTheGuideThroughTheNecklaceToTheMap()
        {
            ToLevel(6);
            Run(1);
            // On entry Elissa wears the level-3 top 1, and the chain slot is hidden.
            Assert.EndsWith("level3/top/1", Page("GameLayer/elissa", "top"));
            Assert.Equal(0f, Slot("GameLayer/elissa", "chain").a);
            // The level goes to the book scene by itself, after the thank sound and the lv6_5
            // animation.
            RunUntilScene(MyScenesConfigs.BookScene);
            Assert.True(Logged("[sound] sounds/levels/level6/thank") && Logged("[anim] elissa: lv6_5"));
            Run(4);
            Assert.Equal("3", Need(Book + "book").GetComponent<Image>().sprite.name);
            Assert.True(Shown(Book + "hand"));
            // All six dots in order complete the book, which leads through the first opening scene
            // back to Level6.
            Join(1, 2, 3, 4, 5, 6);
            RunUntilScene(MyScenesConfigs.Level6OpenningScene1, 5);
            RunUntilScene("Level6");
            Assert.True(Logged("[sound] sounds/levels/level6/great") && Logged("[anim] elissa: lv6_7"));
            Run(2);

            Use("chain");
            Pick("chain_6_3");
            Back();
            Assert.EndsWith("level6/chain/3", Page("GameLayer/necklace", "necklacemaking/2"));
            Use("crystal");
            Pick("crystal_6_2");
            var diamond = Need("GameLayer/diamond").GetComponent<SpriteRenderer>();
            Assert.Equal("crystal_crystal1_2", diamond.sprite.name);
            // 70 moves turn the crystal to its second sprite but do not tick it; 60 more plus a
            // second hide the diamond and tick the tool.
            Drill(70);
            Assert.Equal("crystal_crystal2_2", diamond.sprite.name);
            Assert.False(Ticked("crystal"));
            Drill(60);
            Run(1);
            Assert.False(diamond.enabled);
            Assert.EndsWith("level6/crystal/crystal2", Page("GameLayer/necklace", "necklacemaking/crystal4_2"));
            Assert.True(Ticked("crystal"));
            Back();
            Use("dizuo");
            Pick("dizuo_6_4");
            Back();
            for (int i = 1; i <= 3; i++)
            {
                // Each target gets Use's 1 s plus 3 s, after which dirt slot i is fully
                // transparent.
                Use("moshazhi", "moshazhi_" + i);
                Run(3);
                Assert.Equal(0f, Slot("GameLayer/necklace", "necklacemaking/dirt" + i).a);
            }
            var necklace = SingleTon<GameConfigs>.Instance.necklaceData;
            // The stored necklace values match the picks chain_6_3, crystal_6_2 and dizuo_6_4.
            Assert.Equal((3, 2, 4), (necklace["chain"], necklace["crystal"], necklace["dizuo"]));
            Assert.True(Ticked("chain") && Ticked("dizuo") && Ticked("moshazhi"));
            Assert.True(Shown("Canvas/next(Clone)"));

            Tap("Canvas/next(Clone)");
            RunUntilScene(MyScenesConfigs.Level6EndingScene, 5);
            Run(1);
            // The ending scene shows the same picks on Elissa's own slots.
            Assert.EndsWith("level6/chain_on/3", Page("GameLayer/elissa", "chain"));
            Assert.EndsWith("level6/crystal/crystal2", Page("GameLayer/elissa", "crystal"));
            Assert.EndsWith("level6/dizuo/4", Page("GameLayer/elissa", "dizuo"));
            // Twelve seconds into the ending the finish particles have played and the black screen
            // shows the typed end text.
            Run(12);
            Assert.True(Logged("[particles] particles_finishlevel"));
            Assert.True(Shown("Canvas/black"));
            var typed = Need("Canvas/black/endText").GetComponent<Text>().text;
            Assert.StartsWith("Now Elissa", typed);
            Assert.EndsWith("Story...", typed);
            RunUntilScene("MapScene", 15);
            // Finishing level 6 makes the map lock number 7.
            Assert.Equal(7, AppConfigs.getLevelLockNum());
            Assert.DoesNotContain(Engine.Log, l => l.StartsWith("[error]"));
        }

        [Fact]
        public void BookCountsOnlyAStepFromTheCurrentDotToTheNext()
        {
            Fresh();
            // The book sprites are queued and one engine step is taken before the book scene
            // loads, since the level is skipped.
            ResManager.Instance.LoadGroup(new[] { new ResManager.Asset("levels/level6/book_game.xml", ResManager.AssetType.Sprites, ResManager.AssetPath.StreamingAssets, false) }, null);
            Engine.Step();
            Engine.LoadScene(MyScenesConfigs.BookScene);
            Run(4);
            // Starting on dot 2 counts nothing, because the current dot is still 1.
            Join(2, 3);
            Assert.False(Shown(Book + "line2"));
            // Skipping to dot 3 and going back to dot 1 count nothing; 1-2 and 2-3 count.
            Join(1, 3, 2, 1, 3);
            Assert.Equal(new[] { true, true, false, false, false }, Enumerable.Range(1, 5).Select(i => Shown(Book + "line" + i)));
            // With dot 3 current, a 4-5 stroke counts nothing. The two dings are from the two
            // counted steps.
            Join(4, 5);
            Assert.False(Shown(Book + "line4"));
            Assert.Equal(2, Count("[sound] UI/ding"));
            Join(3, 4, 5, 6);
            Assert.True(Shown(Book + "line5"));
            Assert.True(Logged("[sound] UI/shiny"));
            RunUntilScene(MyScenesConfigs.Level6OpenningScene1, 5);
        }

        [Fact]
        public void MapButtonInLevel6GoesToTheMap()
        {
            Fresh();
            Engine.LoadScene("Level6");
            Run(1);
            Tap("Canvas/map(Clone)");
            RunUntilScene("MapScene", 5);
            // Leaving through the map button never loads the ending scene.
            Assert.False(Logged("[scene] " + MyScenesConfigs.Level6EndingScene));
        }
    }
}
