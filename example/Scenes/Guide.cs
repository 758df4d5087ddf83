// The level guide (GuideScene) and the lock screen over it for unpaid levels (prefeb/ScreenLock).
using StubEngine;
using UnityEngine;

namespace Example.Scenes
{
    public static class Guide
    {
        public static void Register()
        {
            Engine.RegisterScene("GuideScene", Build);
            Engine.RegisterPrefab("prefeb/ScreenLock", BuildLock);
        }

        static void Build()
        {
            var canvas = B.Stage();
            var background = B.Obj("backGround").AddComponent<SpriteRenderer>();
            var ui = canvas.AddComponent<GuideUI>();
            ui.backGround = background.transform;
            var page = B.Img("page", canvas, 0, 0, 700, 900);
            page.raycastTarget = false;
            ui.manager = page.gameObject.AddComponent<TextManager>();
            B.Obj("GuideManager").AddComponent<GuideManager>();
        }

        /// <summary>A dark cover with the lock (opens the mini shop) and map buttons; GuideUI wires both.</summary>
        static GameObject BuildLock()
        {
            var cover = B.Img("ScreenLock", null, 0, 0, 768, 1136);
            cover.color = new Color(0, 0, 0, 0.6f);
            B.Btn("lock", cover.gameObject, 0, 0, 240, 240, null);
            B.Btn("map", cover.gameObject, 0, 0, 100, 100, null);
            return cover.gameObject;
        }
    }
}
