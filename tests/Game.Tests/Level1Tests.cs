// Level 1 (potion) through its ending to the map, and the drag rules the cups rest on.
using Example;
using Example.Scenes;
using StubEngine;
using UnityEngine;
using Xunit;
using static Game.Tests.TestHost;

namespace Game.Tests
{
    /// <summary>
    /// Two tests play level 1 through the real scene flow; the other two build a bare stage to
    /// check the drag rules on their own.
    /// </summary>
    public class Level1Tests
    {
        const string Cups = "Canvas/GameLayer/content/";

        static void Enter()
        {
            ToLevel(1);
            Run(0.5f);
        }

        /// <summary>
        /// Drags a cup from the game layer onto the collision target that has the same name.
        /// </summary>
        static void Pour(int cup) => Drag(Cups + "cup" + cup, "Canvas/collisionLayer/cup" + cup);

        [Fact]
        public void PotionToTheEndingAndBackToTheMapWithLevel2Open()
        {
            Enter();
            // The first pour plays water1, hides the jar and removes cup 1's target.
            Pour(1);
            Assert.True(Logged("[anim] water1: 药水倒入"));
            Assert.False(Need(Cups + "jar").activeSelf);
            Assert.Null(Engine.Find("Canvas/collisionLayer/cup1"));
            // A pour straight after another does nothing; after 1.1 s the same drag pours.
            Pour(2);
            Assert.False(Logged("[anim] water2"));
            Run(1.1f);
            Pour(2);
            Run(1.1f);
            Pour(3);
            RunUntilScene("Level1EndingScene", 15);
            Assert.True(Logged("[anim] putOut: jiaoban"));
            // Reaching the ending raises the stored map lock to 2.
            Assert.Equal(2, PlayerPrefs.GetInt(AppConfigs.keyForMapLock));
            RunUntilScene("MapScene", 15);
            // The log places each animation at a fixed distance after its text line: one entry for
            // elissa's, two for rebecca's.
            var lines = Engine.Log.FindIndex(l => l.StartsWith("[text] No!"));
            Assert.Equal("[anim] elissa: lv1_2", Engine.Log[lines + 1]);
            lines = Engine.Log.FindIndex(l => l.StartsWith("[text] Oh, dear"));
            Assert.Equal("[anim] rebecca: lv1_2", Engine.Log[lines + 2]);
            Assert.True(Logged("[sound] sounds/levels/level1/oh"));
            Assert.True(Logged("[particles] particles_finishlevel"));
            Assert.DoesNotContain(Engine.Log, l => l.StartsWith("[error]"));
            // After a restart the stored lock number still reads 2.
            Restart();
            Assert.Equal(2, AppConfigs.getLevelLockNum());
        }

        [Fact]
        public void TheMapButtonLeavesTheLevelUnfinished()
        {
            Enter();
            Tap("Canvas/map(Clone)");
            RunUntilScene("MapScene", 5);
            // Leaving through the map button keeps the lock at 1 and never loads the ending.
            Assert.Equal(1, AppConfigs.getLevelLockNum());
            Assert.False(Logged("[scene] Level1EndingScene"));
        }

        // The drag rules the cups rest on.

        [Fact]
        public void HoverReachesTheToolOncePerDragWhenSendHoverEvtOnce()
        {
            Fresh();
            var canvas = B.Stage();
            LevelCommon.CollisionLayer(canvas, ("pot", 0, 0, 200, 200));
            var item = B.Img("pot", canvas, 0, -400, 100, 100).gameObject;
            item.AddComponent<UGUIDrag>();
            var tool = item.AddComponent<CollisionTriggerTool>();
            tool.sendHoverEvtOnce = true;
            tool.IsShowToolTips = false;
            tool.layerPath = "Canvas/collisionLayer";
            var hovers = 0;
            tool.onHoverCollisionsEvt.AddListener(() => hovers++);
            Engine.Step();
            // Twenty steps across the target: several moves over it, one event.
            Engine.Drag(item, new Vector2(384, 800), 20);
            Assert.Equal(1, hovers);
            // After half a second a new drag counts again, so the once-only rule applies per drag.
            Run(0.5f);
            Engine.Drag(item, new Vector2(384, 800), 20);
            Assert.Equal(2, hovers);
        }

        [Fact]
        public void ACupDroppedAwayFromTheJarGoesBackAndPoursNothing()
        {
            Enter();
            var cup = Need(Cups + "cup1");
            var start = cup.transform.localPosition;
            Engine.Drag(cup, new Vector2(600, 300));
            // The cup moves while dragged and, dropped away from the jar, is back at its start
            // within half a second.
            Assert.NotEqual(start, cup.transform.localPosition);
            Run(0.5f);
            Assert.True((start - cup.transform.localPosition).sqrMagnitude < 0.01f);
            Assert.True(Need(Cups + "jar").activeSelf);
            Assert.False(Logged("[anim] water1"));
            // The miss left the jar's target off; the next drag turns it on again.
            Pour(1);
            Assert.True(Logged("[anim] water1"));
        }
    }
}
