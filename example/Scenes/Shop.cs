// The rate pop-ups (RateUsWhy, RateUs), the full shop (prefeb/shopLayer), the single-purpose shop
// (MiniIapPopup) and the overlay shown while a billing request runs (BlockLayer).
using StubEngine;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example.Scenes
{
    public static class Shop
    {
        public static void Register()
        {
            Engine.RegisterPrefab("RateUsWhy", () => Rate<RateUsWhy>("RateUsWhy", "btn_why"));
            Engine.RegisterPrefab("RateUs", () => Rate<RateUS>("RateUs", "btn_cancel"));
            Engine.RegisterPrefab("prefeb/shopLayer", () => IapShop("shopLayer", IapPopUp.IapShopType.All, false));
            Engine.RegisterPrefab("MiniIapPopup", () => IapShop("MiniIapPopup", IapPopUp.IapShopType.Full_Level, true));
            Engine.RegisterPrefab("BlockLayer", () =>
            {
                var block = B.Img("BlockLayer", null, 0, 0, Engine.ScreenWidth, Engine.ScreenHeight);
                block.transform.localScale = Vector3.one / B.PixelsPerUnit;
                block.color = new Color(0, 0, 0, 0);
                return block.gameObject.AddComponent<BlockLayer>().gameObject;
            });
        }

        /// <summary>
        /// A rate pop-up: a full-screen backdrop (the ViewEffect mask) and a content panel with two
        /// buttons; the ViewEffect slides the content, and on its way out destroys the root.
        /// </summary>
        static GameObject Rate<T>(string name, string leftButton) where T : Component
        {
            var root = B.Rect(name, null, 0, 0, Engine.ScreenWidth, Engine.ScreenHeight);
            var effect = root.AddComponent<ViewEffect>();
            root.AddComponent<T>();
            effect.mask = B.Img("mask", root, 0, 0, Engine.ScreenWidth, Engine.ScreenHeight);
            effect.mask.color = Color.black;
            var content = B.Img("content", root, 0, 0, 560, 400).gameObject;
            effect.effectTarget = content.transform;
            B.Img(leftButton, content, -130, -110, 220, 100);
            B.Img("btn_ok", content, 130, -110, 220, 100);
            return root;
        }

        /// <summary>
        /// A shop: backdrop root holding the IapPopUp, a container that scales in, and the content
        /// panel with the buy buttons wired to the pop-up's click methods.
        /// </summary>
        static GameObject IapShop(string name, IapPopUp.IapShopType type, bool mini)
        {
            var root = B.Img(name, null, 0, 0, Engine.ScreenWidth, Engine.ScreenHeight).gameObject;
            root.GetComponent<Image>().color = new Color(0, 0, 0, 0.5f);
            var popup = root.AddComponent<IapPopUp>();
            popup.shopType = type;
            popup.onStartEvent = new UnityEvent();
            popup.onShowEvent = new UnityEvent();
            popup.onCloseEvent = new UnityEvent();
            var container = B.Rect("container", root, 0, 0, 640, 960);
            popup.container = (RectTransform)container.transform;
            var content = B.Img("content", container, 0, 0, 640, 960).gameObject;
            popup.content = content.transform;
            popup.closeBtn = B.Btn("btn_close", content, 280, 440, 80, 80, null);
            popup.btnFullVersion = B.Btn("btn_full", content, 0, 300, 400, 120, popup.OnClickGetFullVersion);
            popup.btnAllLevel = B.Btn("btn_level", content, 0, 150, 400, 120, popup.OnClickGetAllLevel);
            popup.btnAllContent = B.Btn("btn_content", content, 0, 0, 400, 120, popup.OnClickGetAllContent);
            popup.btnNoAds = B.Btn("btn_noads", content, 0, -150, 400, 120, popup.OnClickGetNoAds);
            B.Btn("btn_video", content, 150, -330, 220, 90, popup.OnClickVideo);
            if (mini)
            {
                B.Btn("btn_store", content, -150, -330, 220, 90, popup.OnClickStore);
            }
            else
            {
                B.Btn("btn_restore", content, -150, -330, 220, 90, popup.OnClickRestore);
            }
            return root;
        }
    }
}
