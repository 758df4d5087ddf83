// The start: launch page to the home screen, its buttons and the quit prompt.
using StubEngine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class HomeTests
    {
        [Fact]
        public void LaunchReachesHomeAndEscapeThenYesQuits()
        {
            TestHost.StartGame();
            // At 4.5 seconds the launch scene is still active; home follows within two more
            // seconds.
            Engine.Run(4.5f);
            Assert.Equal(TestHost.FirstScene, Engine.ActiveScene);
            TestHost.RunUntilScene("HomeScene", 2);
            Engine.Run(2.5f);
            Assert.True(TestHost.Logged("[music] sounds/bg/home+map"));
            Assert.True(TestHost.Logged("EnterModule(osalon2.0_cover, ad)"));
            // After 2.5 s on the home screen the logo sits at about y 295 and the play button's
            // scale lies between 0.85 and 1.1.
            Assert.InRange(TestHost.Need("Canvas/logo").transform.localPosition.y, 289.9f, 300.1f);
            Assert.InRange(TestHost.Need("Canvas/playBtn").transform.localScale.x, 0.85f, 1.1f);

            // Two taps on the logo give two logo sounds, and the privacy button logs a url line.
            TestHost.Tap("Canvas/logo");
            TestHost.Tap("Canvas/logo");
            Assert.Equal(2, TestHost.Count("[sound] sounds/home/logo"));
            TestHost.Tap("Canvas/privacyBtn");
            Assert.True(TestHost.Logged("[url] "));

            // Escape pressed twice, one frame apart, brings up only one confirm prompt; YES on it
            // requests quitting and logs the SDK quit call.
            Engine.PressKey(KeyCode.Escape);
            Engine.Step();
            Engine.PressKey(KeyCode.Escape);
            Engine.Step();
            Engine.Run(1.5f);
            Assert.Equal(1, TestHost.Count("[prefab] prefeb/ConfirmPopUp"));
            TestHost.Tap("Canvas/ConfirmPopUp(Clone)/container/YES");
            Engine.Run(2);
            Assert.True(Engine.QuitRequested);
            Assert.True(TestHost.Logged("[sdk] QuitGame"));
            Assert.DoesNotContain(Engine.Log, l => l.StartsWith("[error]"));
        }

        [Fact]
        public void PlayBlocksTapsAndAsksForTheLoadingScreen()
        {
            TestHost.StartGame();
            TestHost.RunUntilScene("HomeScene");
            Engine.Run(2.5f);
            TestHost.Tap("Canvas/playBtn");
            // Once play is tapped, a tap on the shop button loads no shop layer, and the loading
            // scene comes within two seconds.
            Assert.True(TestHost.Logged("[particles]"));
            TestHost.Tap("Canvas/shopBtn");
            Assert.False(TestHost.Logged("prefeb/shopLayer"));
            TestHost.RunUntilScene("LoadingScene", 2);
        }

        [Fact]
        public void ConfirmPopUpAnswersOnceThenGoes()
        {
            TestHost.StartGame();
            TestHost.RunUntilScene("HomeScene");
            var answers = new System.Collections.Generic.List<bool>();
            ConfirmPopUpController.CreateAlert().Show("endgame", answers.Add);
            Engine.Run(1.5f);
            // NO and YES tapped back to back: only NO reaches the callback, the popup is gone two
            // seconds later and nothing quits.
            TestHost.Tap("Canvas/ConfirmPopUp(Clone)/container/NO");
            TestHost.Tap("Canvas/ConfirmPopUp(Clone)/container/YES");
            Engine.Run(2);
            Assert.Equal(new[] { false }, answers);
            Assert.Null(Engine.Find("Canvas/ConfirmPopUp(Clone)"));
            Assert.False(Engine.QuitRequested);
        }
    }
}
