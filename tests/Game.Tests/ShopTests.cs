// The rate prompts and the shop from the home screen, and the shop's rules (buttons by shop type,
// restore, the paid path through the test-only billing call).
using System;
using System.Reflection;
using StubEngine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestHost;

namespace Game.Tests
{
    /// <summary>
    /// No constructor reset is needed: every test goes through Home or OpenShop, which call
    /// StartGame, and StartGame calls Fresh.
    /// </summary>
    public class ShopTests
    {
        const string Shop = "Canvas/shopLayer(Clone)/container/content/";
        const string Mini = "Canvas/MiniIapPopup(Clone)/container/content/";

        /// <summary>
        /// Starts the game, waits for the home scene, then runs 2.5 more seconds before any tap.
        /// </summary>
        static void Home() { StartGame(); RunUntilScene("HomeScene"); Run(2.5f); }

        static void OpenShop() { Home(); Tap("Canvas/shopBtn"); Run(1.5f); }

        /// <summary>
        /// The shop type is set on the returned popup before the 1.5-second run, so the checks that
        /// follow see the buttons for that type.
        /// </summary>
        static IapPopUp OpenMini(IapPopUp.IapShopType type)
        {
            var popup = BasePopUp.Show<IapPopUp>("MiniIapPopup");
            popup.shopType = type;
            Run(1.5f);
            return popup;
        }

        /// <summary>
        /// A button counts as grey only if its image is gray and its Button is disabled. A button
        /// that is only tinted, or only disabled, does not count.
        /// </summary>
        static bool Grey(string path) => Need(path).GetComponent<Image>().color.Equals(Color.gray) && !Need(path).GetComponent<Button>().enabled;

        /// <summary>
        /// The content's local y tells whether a popup is still sliding. Near 0 means it has come
        /// to rest.
        /// </summary>
        static float ContentY(string popup) => Need("Canvas/" + popup + "(Clone)/content").transform.localPosition.y;

        // The store answers a restore query with these ids (the stand-in itself always finds nothing).
        static void StoreRestores(params string[] ids)
        {
            // Reads the private event field by reflection and invokes it with the given ids, as
            // the store's answer to a restore query.
            var field = typeof(PluginManager).GetField("OnRestoreQuerySuccessEvent", BindingFlags.Instance | BindingFlags.NonPublic);
            ((Action<string[]>)field.GetValue(PluginManager.Instance))(ids);
        }

        [Fact]
        public void RatePromptFromHome()
        {
            Home();
            Tap("Canvas/rateBtn");
            Run(0.1f);
            Assert.Equal(1, PopUpManager.Instance.getViewCount());
            // After 0.1 seconds the prompt is still sliding in, with y between 100 and 900. After
            // one more second it rests near 0.
            Assert.InRange(ContentY("RateUsWhy"), 100, 900);
            Run(1);
            Assert.InRange(ContentY("RateUsWhy"), -1, 1);
            Tap("Canvas/RateUsWhy(Clone)/content/btn_why");
            Run(1);
            Assert.Null(Engine.Find("Canvas/RateUsWhy(Clone)"));
            Assert.Equal(1, PopUpManager.Instance.getViewCount());
            Assert.InRange(ContentY("RateUs"), -1, 1);
            Tap("Canvas/RateUs(Clone)/content/btn_cancel");
            Run(0.2f);
            Assert.InRange(ContentY("RateUs"), 50, 900);
            Run(0.5f);
            Assert.Null(Engine.Find("Canvas/RateUs(Clone)"));
            Assert.Equal(0, PopUpManager.Instance.getViewCount());
            // The first pass goes through "why" and then cancel, so the rating call must never be
            // made.
            Assert.False(Logged("[sdk] RateUs"));

            Tap("Canvas/rateBtn");
            Run(1);
            Tap("Canvas/RateUsWhy(Clone)/content/btn_ok");
            Run(0.1f);
            Assert.Equal(1, Count("[sdk] RateUs"));
            Assert.Equal(1, PlayerPrefs.GetInt("isClickRateUs", 0));
            Assert.Null(Engine.Find("Canvas/RateUsWhy(Clone)"));
            // Across the whole log the RateUs prefab was loaded only once, by the first pass, so
            // OK on the first prompt skips it.
            Assert.Single(Engine.Log, l => l == "[prefab] RateUs");

            Tap("Canvas/rateBtn");
            Run(1);
            Tap("Canvas/RateUsWhy(Clone)/content/btn_why");
            Run(1);
            Tap("Canvas/RateUs(Clone)/content/btn_ok");
            // OK and cancel are tapped with no frame between them. The total of two calls means
            // this pass adds only one rating call.
            Tap("Canvas/RateUs(Clone)/content/btn_cancel");
            Run(1);
            Assert.Equal(2, Count("[sdk] RateUs"));
            Assert.Equal(0, PopUpManager.Instance.getViewCount());
            Assert.DoesNotContain(Engine.Log, l => l.StartsWith("[error]"));
        }

        [Fact]
        public void UnpaidShopFromHome()
        {
            OpenShop();
            Tap(Shop + "btn_full");
            Assert.True(Logged("[sdk] PurchaseById(" + AppConfigs.Iapid_unlockall_GOOGLEPLAY + ")"));
            // While the purchase is pending, a block layer covers the screen. It must still be
            // there just after the not-paid message and gone 0.4 seconds later.
            Assert.NotNull(Engine.Find("BlockLayer(Clone)"));
            Run(1.2f);
            Assert.True(Logged("[sdk] purchase " + AppConfigs.Iapid_unlockall_GOOGLEPLAY + " ended, not paid"));
            Assert.NotNull(Engine.Find("BlockLayer(Clone)"));
            Run(0.4f);
            Assert.Null(Engine.Find("BlockLayer(Clone)"));
            Assert.False(Grey(Shop + "btn_full"));
            Tap(Shop + "btn_restore");
            Run(1.6f);
            Assert.True(Logged("[sdk] restore found nothing"));
            Assert.Null(Engine.Find("BlockLayer(Clone)"));
            // Tapping the video button must write no log line in 0.5 seconds and must save no
            // unlock.
            var lines = Engine.Log.Count;
            Tap(Shop + "btn_video");
            Run(0.5f);
            Assert.Equal(lines, Engine.Log.Count);
            Assert.Equal(0, PlayerPrefs.GetInt(UnlockManager.all_level, 0) + PlayerPrefs.GetInt(UnlockManager.full_version, 0));

            Tap(Shop + "btn_close");
            Run(0.5f);
            // Halfway through closing, the content is shrinking, with a scale strictly between 0
            // and 1. After 1.1 seconds the layer is destroyed.
            Assert.InRange(Need(Shop).transform.localScale.x, 0.01f, 0.99f);
            Run(0.6f);
            Assert.Null(Engine.Find("Canvas/shopLayer(Clone)"));
            Assert.DoesNotContain(Engine.Log, l => l.StartsWith("[error]"));
        }

        [Fact]
        public void ButtonsFollowTheShopTypeAndWhatIsOwned()
        {
            Home();
            // The pref is set after the home screen but before the shop opens, so the shop reads
            // it when it builds its buttons.
            PlayerPrefs.SetInt(UnlockManager.all_level, 1);
            Tap("Canvas/shopBtn");
            Run(1.5f);
            Assert.True(Grey(Shop + "btn_level"));
            Assert.False(Grey(Shop + "btn_full") || Grey(Shop + "btn_content") || Grey(Shop + "btn_noads"));

            var popup = OpenMini(IapPopUp.IapShopType.Full_Level);
            Assert.False(Need(Mini + "btn_content").activeSelf);
            Assert.True(Grey(Mini + "btn_level"));
            // The first mini popup is destroyed, and a frame is run, so the Mini path lookups
            // below cannot land on it.
            UnityEngine.Object.Destroy(popup.gameObject);
            Run(0.1f);

            OpenMini(IapPopUp.IapShopType.Full_Decora);
            Assert.False(Need(Mini + "btn_level").activeSelf);
            Assert.True(Need(Mini + "btn_content").activeSelf);
            Assert.False(Grey(Mini + "btn_content"));
        }

        [Fact]
        public void RestoreStopsAtTheFullVersion()
        {
            OpenShop();
            // All three ids arrive in one answer. Ads removal must be reported only once, and the
            // shop must stay open afterwards.
            StoreRestores(AppConfigs.Iapid_decoration, AppConfigs.Iapid_unlockall, AppConfigs.Iapid_ads);
            Assert.Equal(1, PlayerPrefs.GetInt(UnlockManager.all_content, 0));
            Assert.Equal(1, PlayerPrefs.GetInt(UnlockManager.full_version, 0));
            Assert.Equal(1, Count("[sdk] IsAdRemovedByIAP = true"));
            Assert.True(Grey(Shop + "btn_full") && Grey(Shop + "btn_noads"));
            Assert.NotNull(Engine.Find("Canvas/shopLayer(Clone)"));
        }

        [Fact]
        public void PaidItemsGreyOutAndOwnedItemsAlert()
        {
            OpenShop();
            int notices = 0;
            // The handler goes on the shared hub singleton. Fresh clears that singleton, so
            // handlers from earlier tests are gone.
            SingleTon<NotificationCenter>.Instance.AddNotificationEvent("event_unlock_level", n => notices++);
            Tap(Shop + "btn_level");
            // The purchase is reported as paid right after the tap, without waiting for the
            // store's delay.
            PluginManager.Instance.SucceedPurchase(AppConfigs.Iapid_level);
            Run(0.6f);
            Assert.Null(Engine.Find("BlockLayer(Clone)"));
            Assert.Equal(1, notices);
            Assert.True(Grey(Shop + "btn_level"));
            Assert.False(Grey(Shop + "btn_content"));
            Tap(Shop + "btn_level");
            // The level button is now grey, so the second tap must not reach the store: the count
            // stays at 1.
            Assert.Equal(1, Count("[sdk] PurchaseById"));

            // Buying unlock-all with no tap on the full button greys all four buttons.
            PluginManager.Instance.SucceedPurchase(AppConfigs.Iapid_unlockall);
            foreach (var button in new[] { "btn_full", "btn_level", "btn_content", "btn_noads" })
            {
                Assert.True(Grey(Shop + button));
            }
            Tap(Shop + "btn_restore");
            // With everything owned, restore shows an alert instead of querying the store.
            Assert.True(Logged("[sdk] alert: You've already purchased all items."));
            Assert.False(Logged("[sdk] RestoreAllPurchases"));

            OpenMini(IapPopUp.IapShopType.Full_Level);
            Tap(Mini + "btn_noads");
            // The no-ads button in a mini popup gives the same alert and starts no purchase.
            Assert.Equal(2, Count("[sdk] alert: You've already purchased all items."));
            Assert.Equal(1, Count("[sdk] PurchaseById"));
            Assert.DoesNotContain(Engine.Log, l => l.StartsWith("[error]"));
        }
    }
}
