// The loading screen (LoadingScene) and the narrated opening story (OpeningScene).
using StubEngine;
using UnityEngine;

namespace Example.Scenes
{
    /// <summary>
    /// Registers two scene builders by name. The loading builder puts a LoadingLayer on an image
    /// and hands it to a LoadingSceneManager on the canvas. The opening builder gives an
    /// OpeningController a sprite background drawn from openning.xml, five more backgrounds and a
    /// TextManager. It gives an OpeningManager that background as the one object in showObject.
    /// </summary>
    public static class Story
    {
        public static void Register()
        {
            Engine.RegisterScene("LoadingScene", BuildLoading);
            Engine.RegisterScene("OpeningScene", BuildOpening);
        }

        static void BuildLoading()
        {
            var canvas = B.Stage();
            // The LoadingLayer goes on the image's own GameObject, while the manager that receives
            // it is added to the canvas, so the two components live on different objects.
            var layer = B.Img("LoadingLayer", canvas, 0, 0, 768, 1136).gameObject.AddComponent<LoadingLayer>();
            canvas.AddComponent<LoadingSceneManager>().loadingLayer = layer;
        }

        /// <summary>The background starts with openning.xml's "bg"; lines 2, 4, 5, 7 and 9 swap in bgs[0..4].</summary>
        static void BuildOpening()
        {
            var canvas = B.Stage();
            var background = B.Obj("background").AddComponent<SpriteRenderer>();
            B.Art(background.gameObject, "openning/openning.xml", "bg");
            var controller = canvas.AddComponent<OpeningController>();
            controller.background = background.transform;
            controller.bgs = new[] { B.Blank("story2"), B.Blank("story4"), B.Blank("story5"), B.Blank("story7"), B.Blank("story9") };
            controller.textManager = B.Txt("words", canvas, 0, -450, 700, 200).gameObject.AddComponent<TextManager>();
            canvas.AddComponent<OpeningManager>().showObject = new[] { background.gameObject };
        }
    }
}
