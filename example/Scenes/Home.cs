// The launch page, the home screen and the confirm pop-up (prefeb/ConfirmPopUp).
using StubEngine;
using UnityEngine;
using UnityEngine.UI;

namespace Example.Scenes
{
    public static class Home
    {
        public static void Register()
        {
            // The launch page is registered under whatever scene name Host.FirstScene holds, while
            // the home screen and the pop-up use fixed names; Register must run before either name
            // is requested from Engine.
            Engine.RegisterScene(Host.FirstScene, BuildLaunch);
            Engine.RegisterScene("HomeScene", BuildHome);
            Engine.RegisterPrefab("prefeb/ConfirmPopUp", BuildConfirm);
        }

        static void BuildLaunch()
        {
            var canvas = B.Stage();
            B.Img("launch", canvas, 0, 0, 768, 1136);
            canvas.AddComponent<LaunchPageManager>();
        }

        static void BuildHome()
        {
            var canvas = B.Stage();
            var manager = canvas.AddComponent<HomePageManager>();
            // The manager's showObject list holds only the canvas; every other object in this
            // scene is built under that canvas.
            manager.showObject = new[] { canvas };
            canvas.AddComponent<HomePageGameController>();
            var ui = canvas.AddComponent<HomePageUIController>();
            B.Art(B.Img("bg", canvas, 0, 0, 768, 1136).gameObject, "home/home.xml", "bg");

            var logo = B.Img("logo", canvas, 0, 550, 500, 250);
            B.Art(logo.gameObject, "home/home.xml", "logo");
            ui.logo = logo.transform;
            // The AudioSource lives on the logo object and ui.sound keeps it; Resources.Load
            // returns null if sounds/home/logo is missing, and the source then has no clip.
            ui.sound = logo.gameObject.AddComponent<AudioSource>();
            ui.sound.clip = Resources.Load<AudioClip>("sounds/home/logo");

            var play = B.Btn("playBtn", canvas, 0, -250, 260, 260, ui.OnPlayClick);
            B.Art(play.image.gameObject, "home/home.xml", "play");
            // The play button starts at scale zero, so it is invisible until other code scales it
            // up.
            play.transform.localScale = Vector3.zero;
            ui.playBtn = play.transform;
            // The particle object is a child of the play button, so it moves and scales with the
            // button.
            B.Rect("particle", play.gameObject).AddComponent<Particle2DUGUI>();

            B.Btn("rateBtn", canvas, -280, -480, 120, 120, ui.OnRateClick);
            B.Btn("shopBtn", canvas, 280, -480, 120, 120, ui.OnShopClick);
            B.Btn("privacyBtn", canvas, 0, -480, 160, 60, ui.OnPrivacyClick);
        }

        static GameObject BuildConfirm()
        {
            var root = B.Rect("ConfirmPopUp", null, 0, 0, 768, 1136);
            var mask = root.AddComponent<Image>();
            // Colour (0, 0, 0, 1) is fully opaque black across the whole 768 by 1136 root.
            mask.color = new Color(0, 0, 0, 1);
            var confirm = root.AddComponent<ConfirmPopUpController>();
            confirm.mask = mask;
            var container = B.Img("container", root, 0, 0, 600, 400);
            confirm.container = container.rectTransform;
            // reset and backMap get the same rect (0, 60, 500, 120) inside the container, so they
            // sit in one slot.
            confirm.reset = B.Img("reset", container.gameObject, 0, 60, 500, 120);
            confirm.backMap = B.Img("backMap", container.gameObject, 0, 60, 500, 120);
            // YES and NO mirror each other at x -130 and 130, and each calls its own handler on
            // the controller.
            B.Btn("YES", container.gameObject, -130, -120, 200, 90, confirm.OnClickYES);
            B.Btn("NO", container.gameObject, 130, -120, 200, 90, confirm.OnClickNO);
            return root;
        }
    }
}
