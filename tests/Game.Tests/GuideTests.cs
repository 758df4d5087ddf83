// The guide: narrated pages then the level; for levels 2 to 6 the lock screen and the mini shop.
using StubEngine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test starts from the map, checks scene names, sprite names and engine log lines, and
    /// ends by finding no error line in the log.
    /// </summary>
    public class GuideTests
    {
        const string Shop = "Canvas/MiniIapPopup(Clone)";
        const string Lock = "Canvas/ScreenLock(Clone)";

        static string Background() => TestHost.Need("backGround").GetComponent<SpriteRenderer>().sprite.name;

        [Fact]
        public void LevelOneGuideNarratesThenOpensLevelOne()
        {
            TestHost.ToMap();
            TestHost.Tap("Canvas/MapUI/levels/level1");
            // Four tenths of a second after the tap the map is still the active scene; the guide
            // scene comes within one more second.
            TestHost.Run(0.4f);
            Assert.Equal("MapScene", Engine.ActiveScene);
            TestHost.RunUntilScene("GuideScene", 1);
            TestHost.Run(0.5f);
            Assert.Equal("1_1", TestHost.Need("Canvas/page").GetComponent<Image>().sprite.name);
            Assert.Equal("guide/g1", Background());
            Assert.True(TestHost.Logged("[sound] sounds/guide/LV.1/1"));
            // Level 1 opens with no lock screen.
            Assert.Null(Engine.Find(Lock));
            TestHost.RunUntilScene("Level1", 2);
            Assert.DoesNotContain(Engine.Log, l => l.StartsWith("[error]"));
        }

        [Fact]
        public void LockedLevelStaysLockedUnpaidAndOpensOncePaid()
        {
            TestHost.ToMap(4, 4);
            TestHost.Tap("Canvas/MapUI/levels/level4");
            TestHost.RunUntilScene("GuideScene");
            TestHost.Run(1.5f);
            Assert.True(TestHost.Need(Lock).activeSelf);
            Assert.Equal(IapPopUp.IapShopType.Full_Level, TestHost.Need(Shop).GetComponent<IapPopUp>().shopType);

            // Tapping the level offer, the video offer and then close leaves the level locked: the
            // shop is gone, the lock stays and no level 4 narration has played.
            TestHost.Tap(Shop + "/container/content/btn_level");
            TestHost.Run(2);
            TestHost.Tap(Shop + "/container/content/btn_video");
            TestHost.Run(1);
            TestHost.Tap(Shop + "/container/content/btn_close");
            TestHost.Run(1.5f);
            Assert.Null(Engine.Find(Shop));
            Assert.True(TestHost.Need(Lock).activeSelf);
            Assert.False(TestHost.Logged("sounds/guide/LV.4"));

            // A tap on the lock opens the shop a second time; after it closes, the lock's map
            // button goes back to the map.
            TestHost.Tap(Lock + "/lock");
            TestHost.Run(1.5f);
            Assert.Equal(2, TestHost.Count("[prefab] MiniIapPopup"));
            TestHost.Tap(Shop + "/container/content/btn_close");
            TestHost.Run(1.5f);
            TestHost.Tap(Lock + "/map");
            TestHost.RunUntilScene("MapScene", 2);

            TestHost.Tap("Canvas/MapUI/levels/level4");
            TestHost.RunUntilScene("GuideScene");
            TestHost.Run(1.5f);
            Assert.True(TestHost.Need(Lock).activeSelf);
            // A completed purchase of the level product hides the lock within 0.1 s; the guide
            // then shows pages g4_1 and g4_2 and plays five level 4 clips before the level opens.
            PluginManager.Instance.SucceedPurchase(AppConfigs.Iapid_level);
            TestHost.Run(0.1f);
            Assert.False(TestHost.Need(Lock).activeSelf);
            TestHost.Run(2.5f);
            Assert.Equal("guide/g4_1", Background());
            TestHost.Run(2);
            Assert.Equal("guide/g4_2", Background());
            TestHost.RunUntilScene("Level4", 3);
            Assert.Equal(5, TestHost.Count("[sound] sounds/guide/LV.4/"));
            Assert.DoesNotContain(Engine.Log, l => l.StartsWith("[error]"));
        }
    }
}
