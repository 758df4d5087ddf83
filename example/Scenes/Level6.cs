// Level 6: the opening talk, the book game (join the six dots), the second talk, the necklace
// (chain, crystal drilled with the drill, base, sandpaper on the dirt) and the ending.
using Spine.Unity;
using StubEngine;
using UnityEngine;
using UnityEngine.UI;

namespace Example.Scenes
{
    public static class Level6
    {
        /// <summary>
        /// These four names fill scroll1; moshazhi appears there once but has three targets in the
        /// collision layer.
        /// </summary>
        static readonly string[] Tools = { "chain", "crystal", "dizuo", "moshazhi" };

        public static void Register()
        {
            Engine.RegisterScene(MyScenesConfigs.Level6OpenningScene, BuildOpening);
            Engine.RegisterScene(MyScenesConfigs.BookScene, BuildBook);
            Engine.RegisterScene(MyScenesConfigs.Level6OpenningScene1, BuildOpening1);
            // Index 5 is the sixth entry of MyScenesConfigs.LevelScenes.
            Engine.RegisterScene(MyScenesConfigs.LevelScenes[5], BuildLevel);
            Engine.RegisterScene(MyScenesConfigs.Level6EndingScene, BuildEnding);
        }

        static void BuildOpening()
        {
            var canvas = Room(out var game, out var elissa, out var rebecca);
            // Only the world GameLayer goes to showObject; the canvas with the dialog is not
            // listed.
            B.Obj("Manager").AddComponent<Level6OpenningManager>().showObject = new[] { game };
            var ui = canvas.AddComponent<Level6OpenningUI>();
            ui.elissa = elissa;
            ui.rebbeca = rebecca;
            ui.textManager = Dialog(canvas);
        }

        static void BuildOpening1()
        {
            var canvas = Room(out var game, out var elissa, out var rebecca);
            // This second talk differs from BuildOpening only in the manager type and the UI type.
            B.Obj("Manager").AddComponent<Level6OpenningManager1>().showObject = new[] { game };
            var ui = canvas.AddComponent<Level6OpenningUI1>();
            ui.elissa = elissa;
            ui.rebbeca = rebecca;
            ui.textManager = Dialog(canvas);
        }

        /// <summary>Elissa (dressed from GameConfigs) and Rebecca in the room; returns the canvas.</summary>
        static GameObject Room(out GameObject game, out SkeletonAnimation elissa, out SkeletonAnimation rebecca)
        {
            var canvas = B.Stage();
            game = B.Obj("GameLayer");
            B.Art(B.Spr("bg", game).gameObject, "bg/necklace.jpg");
            // Elissa and Rebecca mirror each other at x -1.5 and 1.5, both at y -3.
            elissa = B.Obj("elissa", game, -1.5f, -3f).AddComponent<SkeletonAnimation>();
            rebecca = B.Obj("rebecca", game, 1.5f, -3f).AddComponent<SkeletonAnimation>();
            // The layer is given the same Elissa skeleton that the callers hand to their UI, so
            // both work on one object.
            game.AddComponent<Level6OpenningLayer>().elissa = elissa;
            return canvas;
        }

        /// <summary>The magic book: six dots (each with its collider) round a hexagon, the five lines joining them, the hand.</summary>
        static void BuildBook()
        {
            var canvas = B.Stage();
            var root = B.Rect("BookGame", canvas, 0, 0, 768, 1136);
            var game = root.AddComponent<BookGame>();
            var content = B.Rect("content", root, 0, 0, 700, 900);
            game.content = content.transform;
            game.book = B.Img("book", content, 0, 0, 700, 900);
            // The six dots run round the hexagon in order, starting at the upper left (-200, 150)
            // and going clockwise.
            var at = new[] { (-200f, 150f), (0f, 250f), (200f, 150f), (200f, -100f), (0f, -200f), (-200f, -100f) };
            game.dots = new Image[6];
            game.colliders = new CircleCollider2D[6];
            game.lines = new Image[5];
            for (int i = 0; i < 6; i++)
            {
                game.dots[i] = B.Img("dot" + (i + 1), content, at[i].Item1, at[i].Item2, 60, 60);
                game.dots[i].enabled = false;
                game.colliders[i] = game.dots[i].gameObject.AddComponent<CircleCollider2D>();
                // A radius of 40 makes each circle slightly larger than the 60 by 60 dot image.
                game.colliders[i].radius = 40;
            }
            // Only five lines join dots in order (1 to 2 up to 5 to 6); no line joins dot 6 back
            // to dot 1.
            for (int i = 0; i < 5; i++)
            {
                // Each line is centred on the midpoint of its two dots: line1 lies between (-200,
                // 150) and (0, 250), so it sits at (-100, 200). Every line is 200 by 10 and no
                // rotation is set here.
                game.lines[i] = B.Img("line" + (i + 1), content, (at[i].Item1 + at[i + 1].Item1) / 2, (at[i].Item2 + at[i + 1].Item2) / 2, 200, 10);
                game.lines[i].enabled = false;
            }
            game.hand = B.Img("hand", content, 0, 0, 80, 80);
            // The hand ignores raycasts so it never blocks touches on the dots under it, and it
            // starts hidden.
            game.hand.raycastTarget = false;
            game.hand.enabled = false;
        }

        static void BuildLevel()
        {
            var canvas = B.Stage();
            var game = B.Obj("GameLayer");
            var layer = game.AddComponent<Level6Layer>();
            // The AudioSource is added to the GameLayer object itself and shared through
            // layer.sound.
            layer.sound = game.AddComponent<AudioSource>();
            layer.necklace = B.Obj("necklace", game, 0, 1.5f).AddComponent<SkeletonAnimation>();
            // The crystal being drilled; drilling done, it rises 2 units onto the pendant.
            layer.diamond = B.Spr("diamond", game, 0, -3f);
            layer.diamond.enabled = false;

            // Three moshazhi targets (_1, _2 and _3) spread across the pendant, and electrodrill
            // has its own target low at y -300.
            LevelCommon.CollisionLayer(canvas, ("chain", 0, 250, 400, 150), ("dizuo", 0, -20, 200, 100), ("crystal", 0, -100, 150, 150),
                ("moshazhi_1", -150, 80, 80, 80), ("moshazhi_2", 150, 80, 80, 80), ("moshazhi_3", 0, 100, 80, 80),
                ("electrodrill", 0, -300, 250, 250));
            B.Rect("Indicators", canvas, 0, 0, 768, 1136).AddComponent<Indicators>();

            // The tool lists and the drill live under this rect; it is the only object given to
            // showObject.
            var ui = B.Rect("level", canvas, 0, 0, 768, 1136);
            var level = ui.AddComponent<Level6Controller>();
            LevelCommon.List(ui, "scroll1", Tools, "levels/level6/level6_banner1.xml");
            LevelCommon.List(ui, "scroll2", null);
            // The drill waits off screen (x 752) until a crystal is picked.
            var drill = B.Img("electrodrill", ui, 752, -125, 200, 120);
            // The drill starts with raycasts off, dragging off and its trigger off, so it does
            // nothing until all three are switched on.
            drill.raycastTarget = false;
            level.elec = drill.gameObject.AddComponent<UGUIDrag>();
            level.elec.enabled = false;
            var tool = drill.gameObject.AddComponent<CollisionTriggerTool>();
            // Like the cups in Level 1, the drill finds its targets through the collision layer
            // path, and it calls OnDrillEnterRect on a hit.
            tool.layerPath = "Canvas/collisionLayer";
            tool.toolTipsPrefabPath = "";
            tool.onHoverCollisionsEvt.AddListener(level.OnDrillEnterRect);
            tool.enabled = false;

            B.Obj("Manager").AddComponent<Level6Manager>().showObject = new[] { ui };
        }

        static void BuildEnding()
        {
            var canvas = B.Stage();
            // The manager is built but kept in no field; it stays only as a component on the
            // object named Manager.
            B.Obj("Manager").AddComponent<LevelEndingManager>();
            var game = B.Obj("GameLayer");
            var elissa = B.Obj("elissa", game, 0, -3f).AddComponent<SkeletonAnimation>();
            // The layer and the ending controller share one Elissa skeleton.
            game.AddComponent<Level6EndLayer>().elissa = elissa;
            var ending = canvas.AddComponent<Level6EndingController>();
            ending.elissa = elissa;
            ending.textManager = Dialog(canvas);
            ending.black = B.Img("black", canvas, 0, 0, 768, 1136);
            ending.black.color = Color.black;
            // The black cover starts disabled and holds endText as its child.
            ending.black.enabled = false;
            // endText is a child of black, so it moves with it; the text is 640 by 600.
            ending.endText = B.Txt("endText", ending.black.gameObject, 0, 0, 640, 600);
        }

        /// <summary>The line under the speakers, read by a TextManager.</summary>
        static TextManager Dialog(GameObject canvas)
        {
            // The dialog rect sits at y 400 with the text inset to 560 by 140 inside 600 by 160,
            // as in Level 2.
            var dialog = B.Rect("dialog", canvas, 0, 400, 600, 160);
            B.Txt("text", dialog, 0, 0, 560, 140);
            return dialog.AddComponent<TextManager>();
        }
    }
}
