// Parts no scene of the code places, each on a small scene built here.
using System;
using Example;
using StubEngine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestHost;

namespace Game.Tests
{
    /// <summary>
    /// Tests components on small scenes that each test builds itself with the B helpers, under the
    /// scene name "Parts". Scene resets the host, registers a builder that runs on B.Stage's canvas
    /// and loads it. Each test therefore wires the component and its references by hand, then
    /// drives it with taps, drags, notifications, direct calls and timed runs. Assertions read the
    /// engine log, PlayerPrefs and the built objects' state.
    /// </summary>
    public class PartsTests
    {
        const string Juice = "Canvas/JuiceLayer/content/";

        /// <summary>
        /// The builder runs on every load of "Parts", so reloading rebuilds the scene fresh while
        /// PlayerPrefs persist. The 0.1 s run gives the built objects a short run before the test
        /// acts.
        /// </summary>
        static void Scene(Action<GameObject> build)
        {
            Fresh();
            Engine.RegisterScene("Parts", () => build(B.Stage()));
            Engine.LoadScene("Parts");
            Run(0.1f);
        }

        static void NoErrors() => Assert.DoesNotContain(Engine.Log, l => l.StartsWith("[error]"));

        /// <summary>
        /// Each icon is a 100 x 100 image at x. Its click listener logs "clicked &lt;name&gt;", so
        /// counting that line counts clicks that got past the lock.
        /// </summary>
        static ToolIconButton Icon(GameObject canvas, string name, float x, ToolIconButton.LockType type)
        {
            var icon = B.Img(name, canvas, x, 0, 100, 100).gameObject.AddComponent<ToolIconButton>();
            icon.id = name;
            icon.lockType = type;
            icon.iapUnlockSprite = B.Blank("iapLock");
            icon.adUnlockSprite = B.Blank("adLock");
            icon.onClickEvent.AddListener(() => Debug.Log("clicked " + name));
            return icon;
        }

        [Fact]
        public void ToolIconLockedUntilUnlocked()
        {
            // The Shop prefab is what the iap icon opens.
            Engine.RegisterPrefab("Shop", () => B.Rect("Shop", null));
            ToolIconButton video = null, iap = null;
            Toggle toggle = null;
            Scene(c =>
            {
                video = Icon(c, "video", -250, ToolIconButton.LockType.Video);
                iap = Icon(c, "iap", -80, ToolIconButton.LockType.Iap);
                Icon(c, "plain", 80, ToolIconButton.LockType.None);
                toggle = Icon(c, "toggle", 250, ToolIconButton.LockType.None).gameObject.AddComponent<Toggle>();
            });
            // A video icon shows adLock and an iap icon shows iapLock in its lockImg child.
            Assert.Equal(("adLock", "iapLock"), (Need("Canvas/video/lockImg").GetComponent<Image>().sprite.name, Need("Canvas/iap/lockImg").GetComponent<Image>().sprite.name));
            Tap("Canvas/video");
            Run(1.5f);
            // The popup's video button asks the SDK for a reward ad. Closing the popup after that
            // leaves the icon locked.
            Tap("Canvas/MiniIapPopup(Clone)/container/content/btn_video");
            Run(2);
            Assert.True(Logged("[sdk] ShowRewardAdOrShowCrossIfRewardNotReady"));
            Tap("Canvas/MiniIapPopup(Clone)/container/content/btn_close");
            Run(1.5f);
            Assert.NotNull(Engine.Find("Canvas/video/lockImg"));
            Tap("Canvas/iap");
            Need("Canvas/Shop(Clone)");
            Tap("Canvas/plain");
            Tap("Canvas/toggle");
            Tap("Canvas/toggle");
            Assert.False(toggle.isOn);
            // Locked icons fire nothing and the plain icon fires once. The toggle logs one click
            // for its two taps and ends off.
            Assert.Equal(new[] { 0, 0, 1, 1 }, Array.ConvertAll(new[] { "video", "iap", "plain", "toggle" }, n => Count("clicked " + n)));

            // Unlock(false) removes the lock only for now: after the reload the iap icon is locked
            // again and no "iap" key exists. The video icon's Unlock() survives the reload.
            iap.Unlock(false);
            video.Unlock();
            Run(0.1f);
            Assert.Null(Engine.Find("Canvas/iap/lockImg"));
            Tap("Canvas/video");
            Assert.True(Count("clicked video") == 1 && !PlayerPrefs.HasKey("iap"));
            Engine.LoadScene("Parts");
            Run(0.1f);
            Assert.Null(Engine.Find("Canvas/video/lockImg"));
            Assert.NotNull(Engine.Find("Canvas/iap/lockImg"));
            NoErrors();
        }

        [Fact]
        public void JuiceBottlePoursAndLockedOneUnlocks()
        {
            JuiceLayer juice = null;
            Scene(c =>
            {
                B.Rect("Indicators", c, 0, 0, 768, 1136).AddComponent<Indicators>();
                var root = B.Rect("JuiceLayer", c, 0, 0, 768, 1136);
                juice = root.AddComponent<JuiceLayer>();
                // The juice layer loads the level-2 sprite sheet, which holds the water, bottle
                // and pour frames named below.
                juice.newAssets = new[] { new ResManager.Asset("levels/level2/level2_use.xml", ResManager.AssetType.Sprites, ResManager.AssetPath.StreamingAssets, false) };
                var content = B.Rect("content", root, 0, 0, 640, 960);
                juice.content = content.transform;
                juice.closeBtn = B.Btn("close", content, 280, 440, 80, 80, null);
                // The glass's box collider is the only collider both tools test against, and water
                // sits inside the glass.
                var glass = B.Box(B.Img("glass", content, 0, 150, 200, 260).gameObject, 200, 260);
                juice.water = B.Img("water", glass.gameObject, 0, 0, 180, 240);
                juice.bottle = B.Img("bottle", content, 120, 300, 160, 240);
                juice.liquid = B.Img("liquid", content, 40, 200, 40, 200);
                juice.bottle.enabled = juice.liquid.enabled = false;
                juice.drags = new UGUIDrag[2];
                for (int i = 0; i < 2; i++)
                {
                    var bottle = B.Img("drag" + (i + 1), content, -150 + 300 * i, -300, 100, 200).gameObject;
                    juice.drags[i] = bottle.AddComponent<UGUIDrag>();
                    var tool = bottle.AddComponent<CollisionTriggerTool>();
                    tool.id = bottle.name;
                    // drag1 is free, while drag2 is locked behind a video and stays disabled until
                    // an unlock.
                    tool.lockType = i == 0 ? BaseTool.LockType.None : BaseTool.LockType.Video;
                    tool.IsShowToolTips = false;
                    tool.colliders = new Collider2D[] { glass };
                    tool.onHoverCollisionsEvt.AddListener(juice.onSpriteEnterRect);
                }
                // The close action logs done and its second argument, so the test reads both from
                // the log.
                juice.closeAction = (done, k) => Debug.Log("juice closed " + done + " " + k);
            });
            Run(1.5f);
            var home = Need(Juice + "drag1").transform.localPosition;
            Drag(Juice + "drag1", Juice + "glass");
            Run(0.5f);
            // Dropping drag1 hides it and disables both drags, with water frame 1 and bottle frame
            // guozhi_1_1.
            Assert.False(Need(Juice + "drag1").GetComponent<Image>().enabled);
            Assert.All(juice.drags, d => Assert.False(d.enabled));
            Assert.Equal(("water_1", "guozhi_1_1"), (juice.water.sprite.name, juice.bottle.sprite.name));
            Run(0.8f);
            // 0.8 s later the bottle is tilted to 90 degrees and pouring shuiliu_1_1 with the
            // pour1 sound.
            Assert.Equal(90, juice.bottle.transform.eulerAngles.z, 1);
            Assert.True(juice.liquid.enabled && juice.liquid.sprite.name == "shuiliu_1_1" && Logged("pour1"));
            Run(1);
            Assert.Equal("guozhi_1_5", juice.bottle.sprite.name);
            Run(3);
            // Once the pour ends, bottle and liquid hide, drag1 is back at its start and usable,
            // and close is enabled again.
            Assert.False(juice.bottle.enabled || juice.liquid.enabled || juice.drags[1].enabled);
            Assert.True(juice.drags[0].enabled && juice.closeBtn.enabled);
            Assert.Equal(home, juice.drags[0].transform.localPosition);

            SingleTon<NotificationCenter>.Instance.postNotificationEvent("event_unlock_level");
            // The unlock notification removes drag2's lock child, enables it and stores a
            // PlayerPrefs key under its id.
            Assert.True(juice.drags[1].transform.childCount == 0 && juice.drags[1].enabled && PlayerPrefs.HasKey("drag2"));
            Tap(Juice + "close");
            Run(1.2f);
            Assert.True(Logged("juice closed True 1"));
            NoErrors();
        }

        [Fact]
        public void ScreenCaptureGivesRectTextureOnceScaled()
        {
            ScreenCaptureRect cap = null;
            Scene(c =>
            {
                // The capture camera is inactive, with orthographic size 5.68. The picture and its
                // child frame sit at x = 1.
                var cam = B.Obj("CaptureCamera", null, 0, 0).AddComponent<Camera>();
                cam.orthographicSize = 5.68f;
                cam.gameObject.SetActive(false);
                var picture = B.Spr("picture", null, 1, 0);
                B.Spr("frame", picture.gameObject);
                cap = B.Obj("capture", null, 1, 0).AddComponent<ScreenCaptureRect>();
                cap.renderCamera = cam;
                cap.captureSize = new Vector2(2, 1);
                cap.captureList = new[] { picture.transform };
                cap.outPutSprite = B.Spr("out", null);
            });
            // The main camera's orthographic size is doubled before any capture.
            Camera.main.orthographicSize *= 2;
            int shot = LayerMask.NameToLayer("ScreenShot");
            var tex = cap.Capture();
            // A capture of size 2 x 1 gives a 200 x 100 texture.
            Assert.Equal((200, 100), (tex.width, tex.height));
            // During the capture frame is moved to the ScreenShot layer, and afterwards it is back
            // on layer 0.
            Assert.True(Logged("======setLayer =======frame======" + shot));
            Assert.Equal(0, Need("picture/frame").layer);
            Assert.Same(tex, cap.outPutSprite.sprite.texture);
            cap.Capture();
            // After the second capture the output sprite's scale is (2, 2, 1), within 1e-4.
            Assert.InRange((cap.outPutSprite.transform.localScale - new Vector3(2, 2, 1)).magnitude, 0, 1e-4f);

            var shown = cap.outPutSprite.sprite;
            // The first call for key "k" returns 1. A second call logs a stored value of 0 for the
            // key and leaves the shown sprite as it was.
            Assert.Equal(1f, cap.CaculateTransparentPercent("k"));
            cap.CaculateTransparentPercent("k");
            Assert.True(Logged("_alphaDic [key]: 0"));
            Assert.Same(shown, cap.outPutSprite.sprite);

            // A zone's first child is its bottom-left corner, the second its top-right one.
            cap.m_camereZone = B.Obj("zone");
            B.Obj("bottomLeft", cap.m_camereZone, -1, -0.5f);
            B.Obj("topRight", cap.m_camereZone, 1, 0.5f);
            // The zone spans (-1, -0.5) to (1, 0.5), 2 x 1 world units, which again gives 200 x
            // 100.
            tex = cap.Capture(false);
            Assert.Equal((200, 100), (tex.width, tex.height));
            cap.ClearAllCaptureTarget();
            // After the capture targets are cleared, the percentage is 0.
            Assert.Equal(0f, cap.CaculateTransparentPercent("k"));
            NoErrors();
        }

        [Fact]
        public void APointerShownAgainFacesTheNewWay()
        {
            ToolTips tips = null;
            Scene(c => tips = B.Obj("tips").AddComponent<ToolTips>());
            tips.showIndicator(Vector3.zero, ToolTips.Direction.FACE_RIGHT, "a");
            tips.showIndicator(Vector3.zero, ToolTips.Direction.FACE_LEFT, "b");
            // The second call's direction wins: FACE_LEFT leaves the pointer at 270 degrees.
            Assert.Equal(270, tips.transform.eulerAngles.z, 1);
        }

        [Fact]
        public void AToolWhoseTargetsAreAllGoneStillDragsAndResets()
        {
            CollisionTriggerTool tool = null;
            Scene(c =>
            {
                // The collision layer has one target, cup1, and the tool finds its targets through
                // layerPath.
                Example.Scenes.LevelCommon.CollisionLayer(c, ("cup1", 0, 100, 200, 200));
                B.Rect("Indicators", c, 0, 0, 768, 1136).AddComponent<Indicators>();
                var cup = B.Img("cup1", c, 0, -350, 150, 150).gameObject;
                cup.AddComponent<UGUIDrag>();
                tool = cup.AddComponent<CollisionTriggerTool>();
                tool.layerPath = "Canvas/collisionLayer";
                tool.toolTipsPrefabPath = "";
            });
            // The target's collider is removed before the drag, so the tool has nothing left to
            // hit, and dragging and ResetStatus must still log no errors.
            SingleTon<CollisionManager>.Instance.removeCollider("cup1");
            Drag("Canvas/cup1", "Canvas/collisionLayer/cup1");
            tool.ResetStatus();
            NoErrors();
        }

        [Fact]
        public void AutoDestroyAfterDelay()
        {
            AutoDestroy plain = null, fx = null;
            ParticleSystem ps = null;
            Scene(c =>
            {
                plain = B.Obj("plain").AddComponent<AutoDestroy>();
                ps = B.Obj("fx").AddComponent<ParticleSystem>();
                ps.duration = 2;
                ps.Play();
                fx = ps.gameObject.AddComponent<AutoDestroy>();
                plain.delay = fx.delay = 1;
            });
            Run(0.5f);
            // Reset at about 0.6 s restarts plain's 1 s delay. It is still alive 0.6 s later and
            // gone 1.2 s after the reset.
            plain.Reset();
            Run(0.6f);
            // The particle system has already stopped by this point, yet fx is still there.
            Assert.True(plain && fx && !ps.isPlaying);
            Run(0.6f);
            Assert.False(plain);
            // fx outlives its own 1 s delay: it is alive about 1.8 s after load and gone by 2.2 s.
            Assert.True(fx);
            Run(0.4f);
            Assert.False(fx);
            NoErrors();
        }

        [Fact]
        public void ParticlePlayPlacesLoadedParticle()
        {
            Engine.RegisterPrefab("parts/spark", () => B.Obj("spark").AddComponent<ParticleSystem>().gameObject);
            Scene(c => B.Obj("holder", null, 3, 0).transform.localScale = Vector3.one * 2);
            // The holder sits at x = 3 with scale 2, yet the particle ends up at world (1, 2, 0)
            // as a child of the holder.
            var ps = ParticleManager.ParticlePlay("parts/spark", Need("holder").transform, new Vector3(1, 2, 0));
            Assert.Same(Need("holder/spark(Clone)"), ps.gameObject);
            Assert.Equal(new Vector3(1, 2, 0), ps.transform.position);
            Assert.True(Logged("[prefab] parts/spark"));
        }

        [Fact]
        public void BezierGivesQuadraticPoint()
        {
            // Worked example for t = 0.5: 0.25a + 0.5b + 0.25c = (0,0,0) + (0.5,1,0) + (0.5,0,1) =
            // (1,1,1).
            Vector3 a = new Vector3(0, 0, 0), b = new Vector3(1, 2, 0), c = new Vector3(2, 0, 4);
            Assert.Equal(a, Bezier.BezierCurve(a, b, c, 0));
            Assert.Equal(new Vector3(1, 1, 1), Bezier.BezierCurve(a, b, c, 0.5f));
            Assert.Equal(c, Bezier.BezierCurve(a, b, c, 1));
        }

        [Fact]
        public void LevelOpenningLoadsItsLevel()
        {
            Scene(c =>
            {
                // The manager is built while levelNum is 2, and that is the level it loads even
                // though levelNum is 5 when the notification is posted.
                AppConfigs.levelNum = 2;
                B.Obj("LevelOpenningManager").AddComponent<LevelOpenningManager>();
            });
            AppConfigs.levelNum = 5;
            SingleTon<NotificationCenter>.Instance.postNotificationEvent("jumpNextScene");
            // The notification does not switch scenes at once; Level2 arrives within 2 s, with its
            // banner sheet loaded.
            Assert.Equal("Parts", Engine.ActiveScene);
            RunUntilScene("Level2", 2);
            Assert.NotNull(ResManager.Instance.GetAsset("levels/level2/level2_banner2.xml"));
        }
    }
}
