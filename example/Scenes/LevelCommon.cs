// Prefabs every level shares (map and next buttons, particles, hints, list containers, the drag
// image) and the two side lists the level controllers find as children "scroll1" and "scroll2".
using System.Collections.Generic;
using StubEngine;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example.Scenes
{
    public static class LevelCommon
    {
        public static void Register()
        {
            Engine.RegisterPrefab("prefeb/map", () => TouchButton("map"));
            Engine.RegisterPrefab("prefeb/next", () => TouchButton("next"));
            foreach (var path in new[] { "prefeb/dressParticle", "prefeb/smallParticle", "prefeb/tip" })
            {
                var name = path.Substring(7);
                Engine.RegisterPrefab(path, () => B.Rect(name, null).AddComponent<Particle2DUGUI>().gameObject);
            }
            Engine.RegisterPrefab("prefeb/particles_finishlevel", () => B.Obj("particles_finishlevel").AddComponent<ParticleSystem>().gameObject);
            Engine.RegisterPrefab("prefeb/ToolTips", () => B.Img("ToolTips", null, 0, 0, 60, 60).gameObject.AddComponent<ToolTips>().gameObject);
            Engine.RegisterPrefab("prefeb/normalImage", () => B.Img("normalImage", null).gameObject);
            Engine.RegisterPrefab("prefeb/ScrollViewContainer", () =>
            {
                var container = B.Rect("ScrollViewContainer", null, 0, 0, 120, 120);
                B.Img("ItemBg", container, 0, 0, 120, 120);
                B.Img("ScrollViewItem", container, 0, 0, 120, 120).gameObject.AddComponent<ScrollViewItem>();
                return container;
            });
            Engine.RegisterPrefab("prefeb/dragImage", () =>
            {
                var image = B.Img("dragImage", null, 0, 0, 120, 120);
                image.raycastTarget = false;
                image.gameObject.AddComponent<UGUIDrag>();
                image.gameObject.AddComponent<CollisionTriggerTool>().toolTipsPrefabPath = "";
                return image.gameObject;
            });
        }

        /// <summary>The map and next buttons: a Button whose UITouchScale the level listens to.</summary>
        static GameObject TouchButton(string name)
        {
            var button = B.Btn(name, null, 300, 480, 100, 100, null);
            var touch = button.gameObject.AddComponent<UITouchScale>();
            touch.target = button.transform;
            touch.onTouchClick = new UnityEvent();
            return button.gameObject;
        }

        /// <summary>
        /// A vertical side list under the level controller: content with a layout group holding one
        /// container per item (the item named after its sprite key), a lock manager, and for scroll2 a
        /// "back" button at its foot, under a bottom padding, so that scrolled to the end the last entry
        /// stands above it. The list starts off screen on the left; the level slides it in by 134.
        /// </summary>
        public static TouchScrollRect List(GameObject controller, string name, IList<string> items, string sheet = null)
        {
            var list = B.Rect(name, controller, -384 - 67 + 10, 0, 134, 900);
            list.AddComponent<Image>().sprite = B.Blank(name);
            list.AddComponent<Mask>();
            var scroll = list.AddComponent<TouchScrollRect>();
            scroll.horizontal = false;
            scroll.vertical = true;
            var content = B.Rect("content", list, 0, 450, 134, 900);
            ((RectTransform)content.transform).pivot = new Vector2(0.5f, 1);
            var layout = content.AddComponent<VerticalLayoutGroup>();
            layout.spacing = 10;
            layout.padding.bottom = name == "scroll2" ? 80 : 0;
            scroll.content = (RectTransform)content.transform;
            foreach (var item in items ?? new string[0])
            {
                var container = B.Rect(item + "Container", content, 0, 0, 120, 120);
                B.Img("ItemBg", container, 0, 0, 120, 120);
                var image = B.Img(item, container, 0, 0, 120, 120).gameObject;
                image.AddComponent<ScrollViewItem>();
                if (sheet != null)
                {
                    B.Art(image, sheet, item);
                }
            }
            var locks = list.AddComponent<ScrollViewLockManager>();
            locks.lockedIndexes = new int[0];
            if (name == "scroll2")
            {
                B.Btn("back", list, 0, -410, 80, 60, null);
            }
            return scroll;
        }

        /// <summary>Canvas/collisionLayer with one box collider per name (world units from pixels).</summary>
        public static GameObject CollisionLayer(GameObject canvas, params (string name, float x, float y, float w, float h)[] boxes)
        {
            var layer = B.Rect("collisionLayer", canvas, 0, 0, 768, 1136);
            foreach (var box in boxes)
            {
                B.Box(B.Rect(box.name, layer, box.x, box.y, box.w, box.h), box.w, box.h);
            }
            return layer;
        }
    }
}
