// The map (MapScene): six level icons on a path, the head marker, drifting clouds, home and more games.
using StubEngine;
using UnityEngine;
using UnityEngine.UI;

namespace Example.Scenes
{
    public static class Map
    {
        /// <summary>
        /// The six points zig-zag upward from (-200, -420) to (150, 400); their order gives level1
        /// to level6.
        /// </summary>
        static readonly Vector2[] Points = { new Vector2(-200, -420), new Vector2(160, -260), new Vector2(-160, -80), new Vector2(180, 90), new Vector2(-120, 260), new Vector2(150, 400) };

        public static void Register()
        {
            Engine.RegisterScene("MapScene", Build);
        }

        /// <summary>The layers come before the manager so their Starts run before it posts "LoadedComplate".</summary>
        static void Build()
        {
            var canvas = B.Stage();
            B.Img("bg", canvas, 0, 0, 768, 1136);
            var layer = canvas.AddComponent<MapLayer>();
            var cloud1 = B.Img("cloud1", canvas, 0, 300, 200, 100);
            var cloud2 = B.Img("cloud2", canvas, 0, -100, 200, 100);
            // The clouds ignore raycasts, so they never block taps on the level icons under them.
            cloud1.raycastTarget = cloud2.raycastTarget = false;
            layer.clouds = new[] { cloud1.transform, cloud2.transform };

            var ui = B.Rect("MapUI", canvas, 0, 0, 768, 1136).AddComponent<MapUI>();
            var levels = B.Rect("levels", ui.gameObject, 0, 0, 768, 1136);
            for (int i = 0; i < Points.Length; i++)
            {
                // icon is declared before the button exists so the lambda can capture it; the
                // variable is new each pass, so each button passes its own GameObject.
                GameObject icon = null;
                // The lambda reads icon only when clicked, by which time the assignment on this
                // line has finished.
                icon = B.Btn("level" + (i + 1), levels, Points[i].x, Points[i].y, 120, 120, () => ui.OnClickLevel(icon)).gameObject;
            }
            var head = B.Img("head", ui.gameObject, 0, 0, 80, 80);
            // The head marker ignores raycasts so it does not block the icon under it.
            head.raycastTarget = false;
            ui.head = head.transform;

            var manager = B.Obj("MapManager").AddComponent<MapManager>();
            // Home goes to the manager and more games goes to the UI, at mirrored corners x -310
            // and 310, y 490.
            B.Btn("homeBtn", canvas, -310, 490, 100, 100, manager.OnHomeClicked);
            B.Btn("moreBtn", canvas, 310, 490, 100, 100, ui.onMoreGameClicked);
        }
    }
}
