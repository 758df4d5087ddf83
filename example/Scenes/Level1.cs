// Level 1 (the potion: three cups poured into the jar, stirred, poured out) and its ending.
using Spine.Unity;
using StubEngine;
using UnityEngine;

namespace Example.Scenes
{
    public static class Level1
    {
        public static void Register()
        {
            Engine.RegisterScene("Level1", BuildLevel);
            Engine.RegisterScene("Level1EndingScene", BuildEnding);
        }

        static void BuildLevel()
        {
            var canvas = B.Stage();
            canvas.AddComponent<Level1Manager>();
            var layer = B.Rect("GameLayer", canvas, 0, 0, 768, 1136);
            layer.AddComponent<Level1Layer>();
            var level = layer.AddComponent<Level1Controller>();
            var content = B.Rect("content", layer, 0, 0, 768, 1136);
            level.content = content.transform;
            level.jar = B.Img("jar", content, 0, 100, 300, 300).transform;
            // cups is filled below in the same order as pours, so index i links a cup to its
            // handler.
            level.cups = new Transform[3];
            // Each cup's handler is chosen by its index: cup1 calls onFirstCupIn, cup2
            // onSecondCupIn and cup3 onThirdCupIn.
            UnityEngine.Events.UnityAction[] pours = { level.onFirstCupIn, level.onSecondCupIn, level.onThirdCupIn };
            for (var i = 0; i < 3; i++)
            {
                // The expression -250 + 250 * i gives x values -250, 0 and 250 on one row at y
                // -350. The names cup1 to cup3 match the target names passed to CollisionLayer
                // below.
                var cup = B.Img("cup" + (i + 1), content, -250 + 250 * i, -350, 150, 150).gameObject;
                cup.AddComponent<UGUIDrag>();
                var tool = cup.AddComponent<CollisionTriggerTool>();
                // With sendHoverEvtOnce set, each cup's listener fires once per hover, not on
                // every frame of contact.
                tool.sendHoverEvtOnce = true;
                // The cups find their targets through this path, not through a colliders list like
                // the pop-up pieces in other levels.
                tool.layerPath = "Canvas/collisionLayer";
                tool.toolTipsPrefabPath = "";
                tool.onHoverCollisionsEvt.AddListener(pours[i]);
                level.cups[i] = cup.transform;
            }
            // One target per cup over the jar; a pour removes that cup's.
            LevelCommon.CollisionLayer(canvas, ("cup1", 0, 100, 200, 200), ("cup2", 0, 100, 200, 200), ("cup3", 0, 100, 200, 200));
            B.Rect("Indicators", canvas, 0, 0, 768, 1136).AddComponent<Indicators>();
            // waters follows the cup order: water1 goes with the first pour and water3 with the
            // third.
            level.waters = new SkeletonAnimation[3];
            for (var i = 0; i < 3; i++)
            {
                // Skeleton's active flag defaults to false here, so the three water animations,
                // the stir and the put-out all start inactive.
                level.waters[i] = Skeleton("water" + (i + 1), 0, 1);
            }
            level.stir = Skeleton("stir", 0, 1);
            level.putOut = Skeleton("putOut", 0, 1);
        }

        static void BuildEnding()
        {
            var canvas = B.Stage();
            canvas.AddComponent<LevelEndingManager>();
            var ending = B.Rect("GameLayer", canvas, 0, 0, 768, 1136).AddComponent<Level1EndingController>();
            // Passing true keeps both ending characters active from the start. They mirror each
            // other at x -1.5 and 1.5.
            ending.elissa = Skeleton("elissa", -1.5f, -1, true);
            ending.rebbeca = Skeleton("rebecca", 1.5f, -1, true);
            var box = B.Img("textBox", canvas, 0, 400, 700, 200);
            B.Txt("text", box.gameObject, 0, 0, 660, 180);
            ending.textManager = box.gameObject.AddComponent<TextManager>();
        }

        /// <summary>A Spine skeleton in the world at (x, y) units, hidden until the level shows it.</summary>
        static SkeletonAnimation Skeleton(string name, float x, float y, bool active = false)
        {
            var go = B.Obj(name, null, x, y);
            var skeleton = go.AddComponent<SkeletonAnimation>();
            // SetActive runs only after the SkeletonAnimation is added, so the returned component
            // always exists whether or not the object ends up shown.
            go.SetActive(active);
            return skeleton;
        }
    }
}
