// Level 3: the make-up tools and the dress-up, from the guide after the purchase.
using System.Collections.Generic;
using System.Linq;
using Spine;
using Spine.Unity;
using StubEngine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Plays level 3 through simulated pointer input and checks the scene objects, Elissa's Spine
    /// slots and the choices stored in GameConfigs. Each tool stroke goes through Stroke. Stroke
    /// first pulls the list item sideways, then follows a path that Rub or Sweep builds around the
    /// tool's target in the collision layer. Pick taps an option in the second list and then leaves
    /// it. The first test runs soap, which is what enables lip and fendi, then the colour tools,
    /// the brow tools, five dress-up parts and Next to the map. The second test shows that tapping
    /// a locked lip colour opens the decoration shop and that only a completed purchase removes the
    /// lock.
    /// </summary>
    public class Level3Tests
    {
        /// <summary>
        /// List1 holds first-list items, each nested under a "&lt;name&gt;Container" child; List2
        /// holds the options that a tool opens.
        /// </summary>
        const string List1 = "Canvas/level/scroll1/content/";
        const string List2 = "Canvas/level/scroll2/content/ScrollViewContainer(Clone)/";
        const string Targets = "Canvas/collisionLayer/";

        static Vector2 At(string path) => Engine.ScreenPointOf(TestHost.Need(path));

        /// <summary>
        /// ScrollViewItem.isEnabled is what the tests read to see whether a tool can be used yet.
        /// </summary>
        static ScrollViewItem Item(string name) => TestHost.Need(List1 + name + "Container/" + name).GetComponent<ScrollViewItem>();

        /// <summary>Pulls a list item out sideways, moves through the points (one frame each) and lets go.</summary>
        static void Stroke(string item, IEnumerable<Vector2> points)
        {
            // The press starts on the item itself, so the item is what gets dragged.
            var from = At(item);
            Engine.PointerDown(from);
            // Four moves to offsets of 15, 30, 45 and 60 pixels to the right make the sideways
            // pull before any path point is visited.
            for (int i = 1; i <= 4; i++)
            {
                Engine.PointerMove(from + new Vector2(15 * i, 0));
            }
            // If points is empty, the release happens at from, not at the 60-pixel offset where
            // the pointer last moved.
            var last = from;
            foreach (var p in points)
            {
                // Each point is one move, and last keeps the final one so the release lands where
                // the stroke ended.
                Engine.PointerMove(last = p);
            }
            Engine.PointerUp(last);
            // Half a second lets the tool's reaction play out before the caller asserts.
            TestHost.Run(0.5f);
        }

        /// <summary>
        /// For "soap" this strokes "Canvas/level/scroll1/content/soapContainer/soap".
        /// </summary>
        static void Use(string tool, IEnumerable<Vector2> points) => Stroke(List1 + tool + "Container/" + tool, points);

        /// <summary>Back and forth in a w x h box around the target's centre plus offset.</summary>
        static IEnumerable<Vector2> Rub(string target, int moves, float w = 40, float h = 20, float dx = 0, float dy = 0)
        {
            // The centre is read when Rub is called, before Stroke presses anything.
            var c = At(Targets + target) + new Vector2(dx, dy);
            // x flips on every move and y on every second move, so moves cycle through four
            // corners. With w = h = 200 they are c+(-100,-100), c+(100,-100), c+(-100,100),
            // c+(100,100), then the cycle repeats.
            return Enumerable.Range(0, moves).Select(i => c + new Vector2(i % 2 == 0 ? -w / 2 : w / 2, i / 2 % 2 == 0 ? -h / 2 : h / 2));
        }

        /// <summary>Row by row over a w x h box around the target, 10 pixels apart.</summary>
        static IEnumerable<Vector2> Sweep(string target, float w, float h)
        {
            // Because this is an iterator, the centre is read only when Stroke enumerates it,
            // which is after the press and the sideways pull.
            var c = At(Targets + target);
            // Rows run from -h/2 to +h/2. For h = 80, rows 0 to 8 give nine rows at y offsets -40
            // to +40.
            for (int row = 0; row * 10 <= h; row++)
            {
                for (int col = 0; col * 10 <= w; col++)
                {
                    // Even rows go left to right and odd rows right to left, so the path never
                    // jumps. For w = 180, col 0 to 18 gives x = -90 to 90 on even rows and 90 to
                    // -90 on odd rows.
                    yield return c + new Vector2((row % 2 == 0 ? col : w / 10 - col) * 10 - w / 2, row * 10 - h / 2);
                }
            }
        }

        /// <summary>Taps an option of the second list, then its back button.</summary>
        static void Pick(string option)
        {
            // A second after each tap lets the choice apply and the list close before the next
            // step.
            TestHost.Tap(List2 + option);
            TestHost.Run(1);
            TestHost.Tap("Canvas/level/scroll2/back");
            TestHost.Run(1);
        }

        static Slot Slot(string name) => TestHost.Need("GameLayer/content/elissa").GetComponent<SkeletonAnimation>().skeleton.FindSlot(name);

        /// <summary>The texture on Elissa's slot.</summary>
        static string Shown(string slot) => ((AtlasRegion)((RegionAttachment)Slot(slot).Attachment).RendererObject).page.name;

        static bool NextShown() => TestHost.Need("Canvas/next(Clone)").GetComponent<Image>().enabled;

        /// <summary>
        /// Transform.Find returns null when there is no "done" child, and Unity's bool conversion
        /// turns that null into false.
        /// </summary>
        static bool Ticked(string item) => TestHost.Need(List1 + item).transform.Find("done");

        /// <summary>
        /// Soap is rubbed for 430 moves in all, until no bubbles remain.
        /// </summary>
        [Fact]
        public void MakeUpThenDressUpThenBackToTheMap()
        {
            TestHost.ToLevel(3);
            TestHost.Run(2);
            var elissa = GameConfigs.Instance.elissaData;

            // After 30 moves the progress bar is shown, lip is still disabled and bubbleLayer
            // holds ten bubbles.
            Use("soap", Rub("soap", 30, 200, 200));
            Assert.True(TestHost.Need("Canvas/progress/bar").GetComponent<Image>().enabled);
            Assert.False(Item("lip").isEnabled());
            Assert.Equal(10, TestHost.Need("GameLayer/content/bubbleLayer").transform.childCount);
            // After 180 more moves the soap item's sprite has changed to "maojin".
            Use("soap", Rub("soap", 180, 200, 200));
            Assert.Equal("maojin", Item("soap").GetComponent<Image>().sprite.name);
            for (int i = 0; i < 2; i++)
            {
                Use("soap", Rub("soap", 110, 200, 200));
            }
            // After 220 further moves the bubbles are gone, soap is ticked and disabled, and lip
            // and fendi are enabled.
            Assert.Equal(0, TestHost.Need("GameLayer/content/bubbleLayer").transform.childCount);
            Assert.True(Ticked("soapContainer/soap"));
            Assert.False(Item("soap").isEnabled());
            Assert.True(Item("lip").isEnabled() && Item("fendi").isEnabled());

            // A 180 x 80 sweep is 9 rows of 19 points, 171 moves. After it the lip painter is gone
            // and eight lip options are listed.
            Use("lip", Sweep("lip", 180, 80));
            Assert.Null(Engine.Find("Canvas/lipPainter"));
            Assert.Equal(8, TestHost.Need("Canvas/level/scroll2/content").transform.childCount);
            // The last number of the option name is the choice: "lip_3_3" stores 3 and shows page
            // "levels/level3/lip/3".
            Pick("lip_3_3");
            Assert.Equal(3, elissa["lip"]);
            Assert.Equal("levels/level3/lip/3", Shown("lip"));
            Assert.True(Ticked("lipContainer/lip"));
            // A 220 x 40 sweep is 5 rows of 23 points, 115 moves.
            Use("eyeshadow", Sweep("eyeshadow", 220, 40));
            Assert.Null(Engine.Find("Canvas/eyeshadowPainter"));
            Pick("eyeshadow_3_5");
            Assert.Equal(5, elissa["eyeshadow"]);
            Assert.Equal("levels/level3/eyeshadow/5", Shown("eyeshadow"));

            Assert.False(NextShown());
            // Both brow tools rub the default 40 x 20 box.
            Use("fendi", Rub("fendi", 110));
            Use("xiumeidao", Rub("xiumeidao", 120));
            // One 120-move rub on xiumeidao leaves the meimao slot only partly visible and the
            // tool unticked; a second rub finishes it.
            Assert.InRange(Slot("meimao").a, 0.3f, 0.6f);
            Assert.False(Ticked("xiumeidaoContainer/xiumeidao"));
            Use("xiumeidao", Rub("xiumeidao", 120));
            Assert.True(Ticked("fendiContainer/fendi") && Ticked("xiumeidaoContainer/xiumeidao"));
            // Finished tools also lose their targets in the collision layer.
            Assert.Null(Engine.Find(Targets + "fendi"));
            Assert.Null(Engine.Find(Targets + "xiumeidao"));

            Assert.True(NextShown());
            TestHost.Tap("Canvas/next(Clone)");
            TestHost.Run(2);
            // Each part takes option 5 - i, so hair gets 5, glass 4, top 3, bottom 2 and shoes 1.
            var parts = new[] { "hair", "glass", "top", "bottom", "shoes" };
            for (int i = 0; i < parts.Length; i++)
            {
                // A single-point stroke pulls the part out and drops it straight on its target.
                Stroke(List1 + "ScrollViewContainer(Clone)/" + parts[i], new[] { At(Targets + parts[i]) });
                Assert.Equal(5, TestHost.Need("Canvas/level/scroll2/content").transform.childCount);
                Pick(parts[i] + "_3_" + (5 - i));
                Assert.Equal(5 - i, elissa[parts[i]]);
                Assert.True(Ticked("ScrollViewContainer(Clone)/" + parts[i]));
            }
            // Shoes choice 1 shows page "1_2" on slot shoes_3, and hair choice 5 shows "5_2" on
            // hair_2.
            Assert.Equal("levels/level3/shoes/1_2", Shown("shoes_3"));
            Assert.Equal("levels/level3/hair/5_2", Shown("hair_2"));
            TestHost.Tap("Canvas/next(Clone)");
            TestHost.RunUntilScene("MapScene", 10);
            // Finishing level 3 leaves the map lock at 4.
            Assert.Equal(4, PlayerPrefs.GetInt(AppConfigs.keyForMapLock));
            Assert.DoesNotContain(Engine.Log, l => l.StartsWith("[error]"));
        }

        [Fact]
        public void LockedColoursOpenTheDecorationShopAndOnlyAllContentUnlocksThem()
        {
            const string Mini = "Canvas/MiniIapPopup(Clone)/container/content/";
            TestHost.ToLevel(3);
            TestHost.Run(2);
            Use("lip", Sweep("lip", 180, 80));
            // Among the lip colours, 6 has no lock while 7 and 8 do.
            Assert.Null(Engine.Find(List2 + "lip_3_6/lock"));
            Assert.NotNull(Engine.Find(List2 + "lip_3_7/lock"));
            TestHost.Need(List2 + "lip_3_8/lock");

            TestHost.Tap(List2 + "lip_3_8");
            TestHost.Run(1.5f);
            // The shop opens with the Full_Decora type, and its level button is hidden.
            Assert.Equal(IapPopUp.IapShopType.Full_Decora, TestHost.Need("Canvas/MiniIapPopup(Clone)").GetComponent<IapPopUp>().shopType);
            Assert.False(TestHost.Need(Mini + "btn_level").activeSelf);
            // Video and then content are tapped; the purchase ends unpaid, so the lock stays and
            // lip keeps its starting value 1.
            TestHost.Tap(Mini + "btn_video");
            TestHost.Tap(Mini + "btn_content");
            TestHost.Run(2);
            Assert.True(TestHost.Logged("[sdk] purchase " + AppConfigs.Iapid_decoration_GOOGLEPLAY + " ended, not paid"));
            TestHost.Need(List2 + "lip_3_8/lock");
            Assert.Equal(1, GameConfigs.Instance.elissaData["lip"]);

            // A successful decoration purchase closes the popup and removes the lock, after which
            // lip_3_8 can be picked and stores 8.
            PluginManager.Instance.SucceedPurchase(AppConfigs.Iapid_decoration);
            TestHost.Run(1.5f);
            Assert.Null(Engine.Find("Canvas/MiniIapPopup(Clone)"));
            Assert.Null(Engine.Find(List2 + "lip_3_8/lock"));
            TestHost.Tap(List2 + "lip_3_8");
            TestHost.Run(1);
            Assert.Equal(8, GameConfigs.Instance.elissaData["lip"]);
            Assert.DoesNotContain(Engine.Log, l => l.StartsWith("[error]"));
        }
    }
}
