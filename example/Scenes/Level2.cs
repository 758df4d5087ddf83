// Level 2 (the ice cream van) and its ending with the letter.
using Spine.Unity;
using StubEngine;
using UnityEngine;
using UnityEngine.UI;

namespace Example.Scenes
{
    public static class Level2
    {
        /// <summary>
        /// The order of Items sets both the list order in scroll1 and the order of the collision
        /// targets built from it.
        /// </summary>
        static readonly string[] Items = { "guozhi", "danjuan", "peiliao", "shaozi", "baozhuang" };

        public static void Register()
        {
            Engine.RegisterScene("Level2", Build);
            Engine.RegisterScene("Level2EndingScene", BuildEnding);
        }

        static void Build()
        {
            var canvas = B.Stage();
            var game = B.Obj("GameLayer");
            var layer = game.AddComponent<Level2Layer>();
            // The AudioSource is added to the GameLayer object itself and shared through
            // layer.sound.
            layer.sound = game.AddComponent<AudioSource>();
            B.Art(B.Spr("bg", game).gameObject, "bg/icecreamvan_inside1.jpg");
            var elissa = B.Obj("elissa", game, -1.5f, -2.5f).AddComponent<SkeletonAnimation>();
            var thomas = B.Obj("thomas", game, 6f, -2.5f).AddComponent<SkeletonAnimation>();
            layer.cream = B.Spr("cream", game, 1.5f, -1.5f);
            // Hidden switches off each renderer and returns it, so these four sprites exist but
            // are not drawn at the start.
            layer.roll = Hidden(B.Spr("roll", game, 1.5f, -1.5f));
            layer.sprinkle = Hidden(B.Spr("sprinkle", game, 1.5f, -1.3f));
            layer.spoon = Hidden(B.Spr("spoon", game, 1.9f, -1.2f));
            layer.papper = Hidden(B.Spr("papper", game, 1.5f, -2.2f));

            // Every item gets a target with the same rect (150, -150, 200, 300), so all five names
            // cover one area. The f suffixes make the lambda's tuple elements floats, because
            // ConvertAll takes its output type from the lambda.
            LevelCommon.CollisionLayer(canvas, System.Array.ConvertAll(Items, n => (n, 150f, -150f, 200f, 300f)));
            var controllerGo = B.Rect("Level2Controller", canvas, 0, 0, 768, 1136);
            LevelCommon.List(controllerGo, "scroll1", Items, "levels/level2/level2_banner1.xml");
            // The second list gets null in place of item names.
            LevelCommon.List(controllerGo, "scroll2", null);
            var controller = controllerGo.AddComponent<Level2Controller>();
            controller.elissa = elissa;
            controller.thomas = thomas;
            // The controller and the layer hold the same SpriteRenderer, so a change made through
            // either is seen by both.
            controller.cream = layer.cream;
            // The bottle is built with the sprite name guozhi_1_1 and then disabled, as is the
            // liquid below it; both start hidden.
            controller.bottle = B.Img("bottle", canvas, 150, 120, 160, 240, "guozhi_1_1");
            controller.bottle.enabled = false;
            controller.liquid = B.Img("liquid", canvas, 150, -20, 40, 200);
            controller.liquid.enabled = false;
            controller.textManager = Dialog(canvas);
            B.Rect("Indicators", canvas, 0, 0, 768, 1136).AddComponent<Indicators>();

            var manager = B.Obj("Level2Manager").AddComponent<Level2Manager>();
            // The manager's asset list names level2_use.xml as a Sprites asset under
            // StreamingAssets.
            manager.newAssets = new[] { new ResManager.Asset("levels/level2/level2_use.xml", ResManager.AssetType.Sprites, ResManager.AssetPath.StreamingAssets, false) };
            // Both the world GameLayer and the UI canvas go to showObject, unlike the ending,
            // which sets no showObject.
            manager.showObject = new[] { game, canvas };
        }

        static void BuildEnding()
        {
            var canvas = B.Stage();
            B.Obj("LevelEndingManager").AddComponent<LevelEndingManager>();
            var controller = B.Rect("Level2EndingController", canvas, 0, 0, 768, 1136).AddComponent<Level2EndingController>();
            controller.elissa = B.Obj("elissa", null, 5f, -2.5f).AddComponent<SkeletonAnimation>();
            controller.mail = B.Obj("mail", null, 0.5f, -1f).AddComponent<SkeletonAnimation>();
            // A Spine timeScale of 0 freezes the mail animation until something sets a non-zero
            // scale.
            controller.mail.timeScale = 0;
            // The touch area is a 300 by 300 image carrying an EventTriggerListener, which the
            // controller keeps as its touch input.
            controller.touch = B.Img("touch", canvas, 50, -100, 300, 300).gameObject.AddComponent<EventTriggerListener>();
            controller.hand = B.Img("hand", canvas, 120, -160, 80, 80);
            // The hand image starts disabled; black is created without an explicit colour, unlike
            // the Level 6 ending, which sets it to black.
            controller.hand.enabled = false;
            controller.textManager = Dialog(canvas);
            controller.black = B.Img("black", canvas, 0, 0, 768, 1136);
        }

        static SpriteRenderer Hidden(SpriteRenderer sr)
        {
            // Hidden changes the renderer in place and returns that same object, so it can wrap
            // the B.Spr call inline.
            sr.enabled = false;
            return sr;
        }

        /// <summary>The line shown under the speakers, read by a TextManager.</summary>
        static TextManager Dialog(GameObject canvas)
        {
            // The dialog rect sits at y 400, near the top, with the text 20 units narrower on each
            // axis (560 by 140 inside 600 by 160).
            var dialog = B.Rect("dialog", canvas, 0, 400, 600, 160);
            B.Txt("text", dialog, 0, 0, 560, 140);
            return dialog.AddComponent<TextManager>();
        }
    }
}
