// Level 4 (Thomas): every tool on Thomas, the flower game, Next to the map; the flower game's count.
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
    /// Plays level 4 by dragging each tool from the first list onto its target and checking
    /// Thomas's Spine slots, the "done" ticks and the times at which changes appear. The flower
    /// tool opens FlowerGame, where pieces small1 to small5 are dragged one by one onto the shadow.
    /// The first test uses every tool, finishes the flower game and takes Next to the map. The
    /// second test shows that four drops leave the game open and that closing early ticks nothing
    /// and keeps the target. It also shows that the fifth drop disables the close button and
    /// finishes the game.
    /// </summary>
    public class Level4Tests
    {
        /// <summary>
        /// Game prefixes the pieces, the shadow and the close button inside the flower game popup.
        /// </summary>
        const string Game = "Canvas/FlowerGame(Clone)/content/";

        /// <summary>
        /// Use itself does not wait, so each caller runs the engine for as long as that tool's
        /// animation needs.
        /// </summary>
        static void Use(string tool) => Drag("Canvas/level/scroll1/content/" + tool + "Container/" + tool, "Canvas/collisionLayer/" + tool);

        static bool Ticked(string tool) => Engine.Find("Canvas/level/scroll1/content/" + tool + "Container/" + tool + "/done") != null;

        static Slot Slot(string name) => Need("GameLayer/content/thomas").GetComponent<SkeletonAnimation>().skeleton.FindSlot(name);

        static string Page(string slot) => ((AtlasRegion)((RegionAttachment)Slot(slot).Attachment).RendererObject).page.name;

        /// <summary>
        /// first and last are inclusive. Each piece gets 0.4 s so the drops are handled one at a
        /// time.
        /// </summary>
        static void DropPieces(int first, int last)
        {
            for (int i = first; i <= last; i++)
            {
                Engine.Drag(Need(Game + "small" + i), Engine.ScreenPointOf(Need(Game + "shadow")));
                Run(0.4f);
            }
        }

        /// <summary>
        /// 3.2 s is the 3 s of timings below plus 0.2 s to spare, so the pieces are in place before
        /// DropPieces.
        /// </summary>
        static void OpenFlowerGame()
        {
            Use("flower");
            // 1 s opening, 1.5 s wait, the pieces fly out in 0.5 s.
            Run(3.2f);
        }

        [Fact]
        public void ThomasGetsEveryToolAndNextGoesToTheMap()
        {
            ToLevel(4);
            Run(1);
            Assert.EndsWith("hair1", Page("t/hair"));
            Use("top");
            // The top change is immediate (top2 shown, top_1 hidden), while the shoes page changes
            // only after 0.2 s.
            Assert.Equal(1f, Slot("t/top2").a);
            Assert.Equal(0f, Slot("t/top_1").a);
            Run(0.2f);
            Assert.EndsWith("shoes_2", Page("t/shoes_1"));
            Assert.True(Ticked("top"));
            Use("dryer");
            // The dryer reaches hair2 by 2.6 s but is not ticked. It reaches hair3, and is ticked,
            // by 6.1 s.
            Run(2.6f);
            Assert.EndsWith("hair2", Page("t/hair"));
            Assert.False(Ticked("dryer"));
            Run(3.5f);
            Assert.EndsWith("hair3", Page("t/hair"));
            Assert.True(Ticked("dryer"));
            Use("clipper");
            // The clipper shows beard2 fully by 1.6 s, and the slot has faded to 0 by 4.1 s.
            Run(1.6f);
            Assert.EndsWith("beard2", Page("t/beard3"));
            Assert.Equal(1f, Slot("t/beard3").a);
            Run(2.5f);
            Assert.Equal(0f, Slot("t/beard3").a);
            Assert.True(Ticked("clipper"));
            Use("fragrance");
            // The smoke shows as soon as the fragrance lands, and the "fresh" sound and tick come
            // within 3.2 s.
            Assert.True(Need("GameLayer/content/smoke").GetComponent<SpriteRenderer>().enabled);
            Run(3.2f);
            Assert.True(Logged("[sound] sounds/levels/level4/choose/fresh"));
            Assert.True(Ticked("fragrance"));
            Assert.False(Need("Canvas/next(Clone)").GetComponent<Image>().enabled);
            OpenFlowerGame();
            DropPieces(1, 5);
            // 2.5 s after the fifth drop the game is gone, the flower shows and Next is offered.
            Run(2.5f);
            Assert.Null(Engine.Find("Canvas/FlowerGame(Clone)"));
            Assert.True(Need("GameLayer/content/flower").GetComponent<SpriteRenderer>().enabled);
            Assert.True(Ticked("flower"));
            Assert.True(Need("Canvas/next(Clone)").GetComponent<Image>().enabled);
            Tap("Canvas/next(Clone)");
            RunUntilScene("MapScene", 5);
            // Finishing level 4 makes the map lock number 5.
            Assert.Equal(5, AppConfigs.getLevelLockNum());
            Assert.DoesNotContain(Engine.Log, l => l.StartsWith("[error]"));
        }

        [Fact]
        public void FlowerGameIsDoneOnTheFifthDropAndAnEarlyCloseTicksNothing()
        {
            // The level scene is loaded directly with levelNum 4 rather than through ToLevel.
            Fresh();
            AppConfigs.levelNum = 4;
            Engine.LoadScene("Level4");
            Run(1);
            OpenFlowerGame();
            DropPieces(1, 4);
            Run(1);
            Assert.NotNull(Engine.Find("Canvas/FlowerGame(Clone)"));
            Tap(Game + "close");
            Run(1.2f);
            Assert.Null(Engine.Find("Canvas/FlowerGame(Clone)"));
            Assert.False(Ticked("flower"));
            Assert.False(Need("GameLayer/content/flower").GetComponent<SpriteRenderer>().enabled);
            // After an early close the flower target is still there, so the game can be opened
            // again.
            Assert.NotNull(Engine.Find("Canvas/collisionLayer/flower"));
            OpenFlowerGame();
            DropPieces(1, 4);
            Run(1);
            Assert.True(Need(Game + "close").GetComponent<Button>().enabled);
            DropPieces(5, 5);
            // The fifth drop disables close at once, within DropPieces' 0.4 s, before the game
            // finishes.
            Assert.False(Need(Game + "close").GetComponent<Button>().enabled);
            Run(2.5f);
            Assert.True(Ticked("flower"));
            Assert.Null(Engine.Find("Canvas/collisionLayer/flower"));
        }
    }
}
