// Level 4 (Thomas): the scene with its side list of tools and Thomas's drop targets, the flower
// game pop-up and the dryer's wind particles.
using Spine.Unity;
using StubEngine;
using UnityEngine;
using UnityEngine.UI;

namespace Example.Scenes
{
    public static class Level4
    {
        /// <summary>
        /// Use is the sprite sheet loaded by the manager; Banner is the art given to the tool list
        /// in scroll1.
        /// </summary>
        const string Use = "levels/level4/level4_use.xml";
        const string Banner = "levels/level4/level4_banner1.xml";
        /// <summary>
        /// Each tool name also names a collision target in Scene, so the strings must stay
        /// identical across both places.
        /// </summary>
        static readonly string[] Tools = { "flower", "top", "dryer", "clipper", "fragrance" };

        public static void Register()
        {
            Engine.RegisterScene("Level4", Scene);
            Engine.RegisterPrefab("prefeb/FlowerGame", FlowerGame);
            // The wind prefab is a lambda that builds an object named wind carrying a new
            // ParticleSystem and returns it on each call.
            Engine.RegisterPrefab("prefeb/wind", () => B.Obj("wind").AddComponent<ParticleSystem>().gameObject);
        }

        static void Scene()
        {
            var canvas = B.Stage();
            var gameLayer = B.Obj("GameLayer");
            var content = B.Obj("content", gameLayer);
            B.Art(B.Spr("bg", content).gameObject, "bg/Thomas_room.jpg");
            var thomas = B.Obj("thomas", content).AddComponent<SkeletonAnimation>();
            var smoke = B.Spr("smoke", content, 0, 0.6f);
            // Both the smoke and the flower sprite are disabled at the start; their renderers are
            // shared with the controller below.
            smoke.enabled = false;
            var flower = B.Spr("flower", content, 2f, -0.6f);
            flower.enabled = false;
            // Level4Layer is given the same smoke renderer that the controller gets, so either can
            // show it.
            gameLayer.AddComponent<Level4Layer>().smoke = smoke;

            var level = B.Rect("level", canvas, 0, 0, 768, 1136);
            var controller = level.AddComponent<Level4Controller>();
            controller.content = content.transform;
            controller.thomas = thomas;
            controller.smoke = smoke;
            controller.flower = flower;
            LevelCommon.List(level, "scroll1", Tools, Banner);
            LevelCommon.List(level, "scroll2", null);
            // The five targets are stacked down Thomas's body (dryer at y 300 down to top at
            // -120), with the flower target offset to x 200.
            LevelCommon.CollisionLayer(canvas, ("dryer", 0, 300, 220, 120), ("clipper", 0, 160, 160, 100),
                ("fragrance", 0, 60, 160, 80), ("top", 0, -120, 260, 220), ("flower", 200, -60, 100, 100));
            B.Rect("Indicators", canvas, 0, 0, 768, 1136).AddComponent<Indicators>();

            // Level 4 uses the base BaseLevelManager, where the other levels use their own
            // subclasses.
            var manager = B.Obj("Level4Manager").AddComponent<BaseLevelManager>();
            manager.newAssets = new[] { new ResManager.Asset(Use, ResManager.AssetType.Sprites, ResManager.AssetPath.StreamingAssets, false) };
            manager.showObject = new[] { gameLayer, level };
        }

        /// <summary>
        /// The pop-up: big1..5 make the flower over its shadow; small1..5 are the scattered pieces,
        /// each dragged back onto the shadow (its hover event wired to onToolEnterRect).
        /// </summary>
        static GameObject FlowerGame()
        {
            var root = B.Rect("FlowerGame", null, 0, 0, 768, 1136);
            var game = root.AddComponent<FlowerGame>();
            var content = B.Rect("content", root, 0, 0, 600, 700);
            game.content = content.transform;
            game.shadow = B.Img("shadow", content, 0, 100, 300, 300);
            // This collider on the shadow is the only target of every small piece, given directly
            // through colliders, so no layerPath is set.
            var target = B.Box(game.shadow.gameObject, 300, 300);
            game.flower = B.Img("flower", content, 0, 100, 300, 300);
            // The whole flower starts hidden; only the shadow is visible at first.
            game.flower.enabled = false;
            // The five big positions ring the shadow's centre at (0, 100): the top point is (0,
            // 200), then clockwise (95, 130), (60, 20), (-60, 20), (-95, 130).
            var big = new[] { (0f, 200f), (95f, 130f), (60f, 20f), (-60f, 20f), (-95f, 130f) };
            for (int i = 0; i < 5; i++)
            {
                // The big images are not kept on the game component; they are found again only by
                // their names big1 to big5.
                B.Img("big" + (i + 1), content, big[i].Item1, big[i].Item2, 120, 120);
            }
            for (int i = 0; i < 5; i++)
            {
                // The expression -240 + 120 * i lays the small pieces out at x -240, -120, 0, 120
                // and 240 along y -250.
                var small = B.Img("small" + (i + 1), content, -240 + 120 * i, -250, 100, 100);
                // The small pieces start disabled, so they are hidden until the game shows them.
                small.enabled = false;
                small.gameObject.AddComponent<UGUIDrag>();
                var tool = small.gameObject.AddComponent<CollisionTriggerTool>();
                tool.sendHoverEvtOnce = true;
                // IsShowToolTips is off, so no tooltip prefab is needed for these pieces.
                tool.IsShowToolTips = false;
                tool.colliders = new Collider2D[] { target };
                tool.onHoverCollisionsEvt.AddListener(game.onToolEnterRect);
            }
            // The close button is created with no click handler here.
            game.closeBtn = B.Btn("close", content, 260, 310, 80, 80, null);
            return root;
        }
    }
}
