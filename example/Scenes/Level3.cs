// Level 3: make-up on Elissa's face (lipstick, eyeshadow, sponge, brow knife, soap and towel), then dress-up.
using Qarth;
using Spine.Unity;
using StubEngine;
using UnityEngine;
using UnityEngine.UI;

namespace Example.Scenes
{
    public static class Level3
    {
        public static void Register()
        {
            Engine.RegisterScene("Level3", Build);
            Engine.RegisterPrefab("prefeb/MakeBubble", () => B.Spr("MakeBubble", null).gameObject);
        }

        static void Build()
        {
            var canvas = B.Stage();
            B.Obj("Manager").AddComponent<BaseLevelManager>().newAssets = new[]
            {
                new ResManager.Asset("levels/level3/level3_use.xml", ResManager.AssetType.Sprites, ResManager.AssetPath.StreamingAssets, false),
            };
            // The world layer: Elissa zoomed on her face (scale 2) as BackScale puts it back.
            var layer = B.Obj("GameLayer");
            var content = B.Obj("content", layer, -1.3f, -5.58f);
            content.transform.localScale = new Vector3(2, 2, 1);
            var elissa = B.Obj("elissa", content).AddComponent<SkeletonAnimation>();
            B.Obj("bubbleLayer", content);
            var view = layer.AddComponent<Level3Layer>();
            view.elissa = elissa;
            view.sound = layer.AddComponent<AudioSource>();

            // Targets in canvas pixels: the face parts, then for the dress-up each piece on the whole figure.
            var boxes = LevelCommon.CollisionLayer(canvas,
                ("soap", 80, 80, 400, 520), ("xiumeidao", 80, 250, 120, 30), ("eyeshadow", 80, 170, 240, 60),
                ("fendi", 80, 60, 260, 80), ("lip", 80, -60, 200, 100),
                ("hair", 80, 0, 360, 1000), ("glass", 80, 0, 360, 1000), ("top", 80, 0, 360, 1000),
                ("bottom", 80, 0, 360, 1000), ("shoes", 80, 0, 360, 1000));
            boxes.transform.Find("xiumeidao").localScale = new Vector3(2, 2, 1);
            B.Rect("Indicators", canvas, 0, 0, 768, 1136).AddComponent<Indicators>();

            var ui = B.Rect("level", canvas, 0, 0, 768, 1136);
            var level = ui.AddComponent<Level3Controller>();
            level.elissa = elissa;
            level.content = content.transform;
            // The checker rects lie where each tool's strokes land (lips +40,+40; eyes -50,+70).
            level.lipPainter = Painter("lipPainter", canvas, 120, -20, 100, 50);
            level.eyeshadowPainter = Painter("eyeshadowPainter", canvas, 30, 240, 160, 40);
            var progress = B.Img("progress", canvas, 0, 480, 280, 24);
            level.mask = progress.gameObject.AddComponent<Mask>();
            level.mask.showMaskGraphic = false;
            level.progressBar = B.Img("bar", progress.gameObject, -285, 0, 290, 24);
            level.progressBar.enabled = false;
            LevelCommon.List(ui, "scroll1", new[] { "xiumeidao", "soap", "eyeshadow", "fendi", "lip" });
            // The looks are decorations; the last two colours of each make-up list stay locked
            // until all content is bought.
            var looks = LevelCommon.List(ui, "scroll2", null).GetComponent<ScrollViewLockManager>();
            looks.isDecoration = true;
            looks.lockedIndexes = new[] { 6, 7 };
            looks.lockSprite = B.Blank("lock");
        }

        static RenderTexturePainter Painter(string name, GameObject canvas, float x, float y, float w, float h)
        {
            var go = B.Rect(name, canvas, x, y, w, h);
            go.AddComponent<PaintCompleteChecker>();
            return go.AddComponent<RenderTexturePainter>();
        }
    }
}
