// Level 5 (pool clean-up): the pool with its side list and drop targets, the chair, juice and
// flamingo pop-ups, and the ending with the grey flashback.
using StubEngine;
using UnityEngine;
using UnityEngine.UI;

namespace Example.Scenes
{
    public static class Level5
    {
        /// <summary>
        /// Dir is the folder prefix shared by the banner and by the three sprite sheets built
        /// through Sheet.
        /// </summary>
        const string Dir = "levels/level5/";
        static readonly string[] Items = { "chair", "broom", "flamingo", "bbq", "juice" };
        /// <summary>
        /// Nine fruits in this order; JuiceGame spaces them by index, so adding one moves the row.
        /// </summary>
        static readonly string[] Fruits = { "apple", "avocados", "banana", "cherry", "kiwifruit", "lemon", "orange", "strawberry", "watermelon" };

        public static void Register()
        {
            Engine.RegisterScene("Level5", Scene);
            Engine.RegisterScene("Level5EndingScene", Ending);
            Engine.RegisterPrefab("prefeb/ChairGame", ChairGame);
            Engine.RegisterPrefab("prefeb/JuiceGame", JuiceGame);
            Engine.RegisterPrefab("prefeb/FlamingoGame", FlamingoGame);
        }

        static void Scene()
        {
            var canvas = B.Stage();
            var gameLayer = B.Obj("GameLayer");
            var content = B.Obj("content", gameLayer);
            B.Art(B.Spr("bg", content).gameObject, "bg/swimmingpool.jpg");
            var layer = gameLayer.AddComponent<Level5Layer>();
            layer.garbages = new SpriteRenderer[3];
            for (int i = 0; i < 3; i++)
            {
                // With x = -2.6 + 1.2 * i the garbage sits at -2.6, -1.4 and -0.2; the middle one
                // (i == 1) is lower, at y -1 against -0.5.
                layer.garbages[i] = B.Spr("garbage" + (i + 1), content, -2.6f + 1.2f * i, i == 1 ? -1f : -0.5f);
            }
            layer.broom = B.Spr("broom", content);
            // The broom starts hidden at its default position.
            layer.broom.enabled = false;
            layer.box = B.Spr("box", content, -0.6f, -3.2f);
            layer.meats = new SpriteRenderer[3];
            for (int i = 0; i < 3; i++)
            {
                // The meats sit close together at x 0.3, 0.5 and 0.7, y -2.5, and all start
                // hidden.
                layer.meats[i] = B.Spr("meat" + (i + 1), content, 0.3f + 0.2f * i, -2.5f);
                layer.meats[i].enabled = false;
            }
            layer.fire = B.Spr("fire", content, 0.5f, -2.9f);
            // The fire is enabled but fully transparent (alpha 0), so it takes up its place yet
            // shows nothing until its colour alpha is raised.
            layer.fire.color = new Color(1, 1, 1, 0);

            var level = B.Rect("level", canvas, 0, 0, 768, 1136);
            var controller = level.AddComponent<Level5Controller>();
            controller.content = content.transform;
            // The chair and the flamingo are built with the sprite names chair_broken and
            // flamingo_flat as their starting look.
            controller.chair = B.Spr("chair", content, -2.2f, 1.5f, "chair_broken");
            controller.flamingo = B.Spr("flamingo", content, 1.8f, 2.8f, "flamingo_flat");
            controller.juices = new SpriteRenderer[3];
            for (int i = 0; i < 3; i++)
            {
                // Juice glasses go at x 1.9, 2.2 and 2.5 on y -0.7, and all start hidden.
                controller.juices[i] = B.Spr("juice" + (i + 1), content, 1.9f + 0.3f * i, -0.7f);
                controller.juices[i].enabled = false;
            }
            // scroll1 gets the five Items in order, with the level5_banner1.xml art; scroll2 gets
            // null.
            LevelCommon.List(level, "scroll1", Items, Dir + "level5_banner1.xml");
            LevelCommon.List(level, "scroll2", null);
            // Broom targets end in the garbage's number; each target's name holds its list item's.
            LevelCommon.CollisionLayer(canvas, ("chair", -220, 150, 200, 200), ("flamingo", 180, 280, 220, 160),
                ("broom1", -260, -60, 100, 80), ("broom2", -140, -100, 100, 80), ("broom3", -20, -40, 100, 80),
                ("bbq", 50, -260, 200, 160), ("juice", 220, -80, 220, 160));
            var hand = B.Img("hand", canvas, -288, -272, 80, 80);
            hand.enabled = false;
            // With raycastTarget off, the hand image never catches pointer input meant for objects
            // under it.
            hand.raycastTarget = false;
            // Only the hand's transform is kept; it also starts disabled.
            controller.hand = hand.transform;
            B.Rect("Indicators", canvas, 0, 0, 768, 1136).AddComponent<Indicators>();

            var manager = B.Obj("Level5Manager").AddComponent<Level5Manager>();
            // The manager loads three sheets from Dir: the level's own sheet, the juice game's and
            // the swimring game's.
            manager.newAssets = new[] { Sheet("level5_use.xml"), Sheet("juice_game.xml"), Sheet("swimring_game.xml") };
            // Both the world GameLayer and the UI level rect are handed to showObject.
            manager.showObject = new[] { gameLayer, level };
        }

        static ResManager.Asset Sheet(string file)
        {
            // Every sheet is a Sprites asset under StreamingAssets with the final flag false; only
            // the file name changes.
            return new ResManager.Asset(Dir + file, ResManager.AssetType.Sprites, ResManager.AssetPath.StreamingAssets, false);
        }

        static void Ending()
        {
            var canvas = B.Stage();
            canvas.AddComponent<LevelEndingManager>();
            var ending = B.Rect("GameLayer", canvas, 0, 0, 768, 1136).AddComponent<Level5EndingController>();
            // The background sprite starts with the sprite name h1 and has no parent.
            ending.background = B.Spr("background", null, 0, 0, "h1");
            // Shader.Find looks the shader up by the name Sprites/Gray; the resulting material is
            // kept by the ending controller.
            ending.mat = new Material(Shader.Find("Sprites/Gray"));
            var box = B.Img("textBox", canvas, 0, 400, 700, 200);
            B.Txt("text", box.gameObject, 0, 0, 660, 180);
            // The TextManager sits on the text box, which holds a child named text.
            ending.textManager = box.gameObject.AddComponent<TextManager>();
        }

        /// <summary>A pop-up root: the game on a full-screen rect, its content and close button.</summary>
        static GameObject PopUp<T>(string name, out T game, out GameObject content) where T : BasePopManager
        {
            // Each pop-up root is full screen (768 by 1136) with no parent; the game component
            // goes on that root.
            var root = B.Rect(name, null, 0, 0, 768, 1136);
            game = root.AddComponent<T>();
            content = B.Rect("content", root, 0, 0, 700, 900);
            // The BasePopManager constraint is what lets PopUp set content and closeBtn for any of
            // the three games.
            game.content = content.transform;
            // The close button sits at the content's top-right corner (300, 400) and gets no
            // handler here.
            game.closeBtn = B.Btn("close", content, 300, 400, 80, 80, null);
            return root;
        }

        /// <summary>A draggable piece whose hover on one of the targets calls onHover once per drag.</summary>
        static Image Piece(string name, GameObject parent, float x, float y, float w, float h, UnityEngine.Events.UnityAction onHover, params Collider2D[] targets)
        {
            var image = B.Img(name, parent, x, y, w, h);
            image.gameObject.AddComponent<UGUIDrag>();
            var tool = image.gameObject.AddComponent<CollisionTriggerTool>();
            // sendHoverEvtOnce gives one call of onHover per drag, and the params targets become
            // the only colliders the piece tests.
            tool.sendHoverEvtOnce = true;
            tool.IsShowToolTips = false;
            tool.toolTipsPrefabPath = "";
            tool.colliders = targets;
            // onHover is added as a listener, so any listeners attached later run alongside it.
            tool.onHoverCollisionsEvt.AddListener(onHover);
            return image;
        }

        /// <summary>big1..5 make the chair over its shadow; small1..5 are the broken pieces, each dropped on its own big.</summary>
        static GameObject ChairGame()
        {
            var root = PopUp("ChairGame", out ChairGame game, out GameObject content);
            game.shadow = B.Img("shadow", content, 0, 100, 320, 360);
            // The whole chair uses the same rect as its shadow (0, 100, 320, 360) and starts
            // hidden over it.
            game.chair = B.Img("chairWhole", content, 0, 100, 320, 360);
            game.chair.enabled = false;
            // The big positions run from the top (0, 220) down in pairs: (-90, 120) and (90, 120),
            // then (-60, 0) and (60, 0).
            var at = new[] { (0f, 220f), (-90f, 120f), (90f, 120f), (-60f, 0f), (60f, 0f) };
            var bigs = new Collider2D[5];
            for (int i = 0; i < 5; i++)
            {
                // Each big gets a 120 by 120 box matching its image size, kept in bigs at the same
                // index.
                bigs[i] = B.Box(B.Img("big" + (i + 1), content, at[i].Item1, at[i].Item2, 120, 120).gameObject, 120, 120);
            }
            for (int i = 0; i < 5; i++)
            {
                // small i targets only bigs[i], so small1 counts only on big1; the pieces sit at x
                // -240 to 240 along y -260 and start hidden.
                Piece("small" + (i + 1), content, -240 + 120 * i, -260, 100, 100, game.onToolEnterRect, bigs[i]).enabled = false;
            }
            return root;
        }

        /// <summary>
        /// Nine fruits for the bowl, three wanted ones shown in small1..3; the blender (lid, mix and
        /// bowl contents on it) is tapped when full, then dragged to the cups' targets cup1..3.
        /// </summary>
        static GameObject JuiceGame()
        {
            var root = PopUp("JuiceGame", out JuiceGame game, out GameObject content);
            game.small = new Image[3];
            for (int i = 0; i < 3; i++)
            {
                // The wanted-fruit slots go across the top at x -250, -140 and -30, y 350.
                game.small[i] = B.Img("small" + (i + 1), content, -250 + 110 * i, 350, 100, 100);
            }
            // The bowl is an empty rect with a 200 by 200 box and is the one shared target of all
            // nine fruits.
            var bowl = B.Box(B.Rect("bowl", content, -150, 50, 200, 200), 200, 200);
            for (int i = 0; i < Fruits.Length; i++)
            {
                // The expression -280 + 70 * i spreads the nine 64 by 64 fruits from x -280 to 280
                // on y -350.
                Piece(Fruits[i], content, -280 + 70 * i, -350, 64, 64, game.onToolEnterRect, bowl);
            }
            var cupTargets = new Collider2D[3];
            game.cups = new Image[3];
            game.juices = new Image[3];
            for (int i = 0; i < 3; i++)
            {
                // The glasses sit at x 80, 190 and 300; each cup target below uses the same rect
                // as its glass.
                game.cups[i] = B.Img("glass" + (i + 1), content, 80 + 110 * i, -150, 90, 140);
                // Each juice image is a child of its glass, 75 units below the glass centre.
                game.juices[i] = B.Img("juice", game.cups[i].gameObject, 0, -75, 80, 120);
                // The targets are separate rects, not the glass images, so their boxes do not
                // depend on the glass objects.
                cupTargets[i] = B.Box(B.Rect("cup" + (i + 1), content, 80 + 110 * i, -150, 90, 140), 90, 140);
            }
            // The blender is placed on the bowl at (-150, 50). Its drop callback is
            // OnSpriteEnterRect, where the fruits use onToolEnterRect.
            game.blender = Piece("blender", content, -150, 50, 200, 260, game.OnSpriteEnterRect, cupTargets);
            game.blender.GetComponent<UGUIDrag>().enabled = false;
            // Dragging and the trigger both start off, so the blender stays put until the game
            // enables them.
            game.blender.GetComponent<CollisionTriggerTool>().enabled = false;
            game.inBowl = new Image[3];
            for (int i = 0; i < 3; i++)
            {
                // The bowl contents are children of the blender at x -50, 0 and 50, so they move
                // with it when it is dragged.
                game.inBowl[i] = B.Img("inBowl" + (i + 1), game.blender.gameObject, -50 + 50 * i, -40, 60, 60);
                game.inBowl[i].enabled = false;
            }
            game.mix = B.Img("mix", game.blender.gameObject, 0, 0, 160, 200);
            game.mix.enabled = false;
            // The lid sits 140 units above the blender's centre and is the only blender child left
            // visible at the start.
            game.lid = B.Img("lid", game.blender.gameObject, 0, 140, 200, 40);
            game.pourCup = B.Img("pourCup", content, 0, 0, 100, 100);
            game.pourCup.enabled = false;
            // The pour liquid is a child of the pour cup, and both start hidden.
            game.pourLiquid = B.Img("pourLiquid", game.pourCup.gameObject, -30, -60, 30, 80);
            game.pourLiquid.enabled = false;
            // The arrow starts hidden; only its transform is kept by the game.
            var arrow = B.Img("arrow", content, 10, 50, 80, 60);
            arrow.enabled = false;
            game.arrow = arrow.transform;
            return root;
        }

        /// <summary>The flat float (its target), the pump to drag onto it and the fitted pump (big) to tap.</summary>
        static GameObject FlamingoGame()
        {
            var root = PopUp("FlamingoGame", out FlamingoGame game, out GameObject content);
            game.flamingo = B.Img("flamingo", content, 0, 100, 360, 300, "flamingo1");
            // The collider is sized to the flamingo image (360 by 300) and is the only target of
            // the pump.
            var ring = B.Box(game.flamingo.gameObject, 360, 300);
            game.big = B.Img("big", content, 200, 60, 160, 240, "pump1_u");
            // The fitted pump, built with the sprite name pump1_u, starts hidden beside the float
            // at (200, 60).
            game.big.enabled = false;
            // The pump starts at (-200, -300), and dropping it on the float calls
            // onSpriteEnterRect once per drag.
            game.small = Piece("small", content, -200, -300, 160, 240, game.onSpriteEnterRect, ring);
            var arrow = B.Img("arrow", content, 330, 60, 80, 60);
            arrow.enabled = false;
            game.arrow = arrow.transform;
            return root;
        }
    }
}
