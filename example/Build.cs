// Small helpers the scene and prefab builders use to lay out objects as the Unity editor would.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static class B
    {
        /// <summary>Pixels of the 768 x 1136 design per world unit (canvas scale 0.01).</summary>
        public const float PixelsPerUnit = 100f;

        /// <summary>A plain object; x, y are local units (pixels under the Canvas).</summary>
        public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0)
        {
            var go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent.transform, false);
            }
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        /// <summary>A UI object with a RectTransform of size w x h.</summary>
        public static GameObject Rect(string name, GameObject parent, float x = 0, float y = 0, float w = 100, float h = 100)
        {
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null)
            {
                go.transform.SetParent(parent.transform, false);
            }
            var rt = (RectTransform)go.transform;
            rt.localPosition = new Vector3(x, y, 0);
            rt.sizeDelta = new Vector2(w, h);
            return go;
        }

        /// <summary>A UI image showing a blank sprite named <paramref name="sprite"/>.</summary>
        public static Image Img(string name, GameObject parent, float x = 0, float y = 0, float w = 100, float h = 100, string sprite = null)
        {
            var image = Rect(name, parent, x, y, w, h).AddComponent<Image>();
            image.sprite = Blank(sprite ?? name);
            return image;
        }

        public static Button Btn(string name, GameObject parent, float x, float y, float w, float h, UnityAction onClick)
        {
            var button = Img(name, parent, x, y, w, h).gameObject.AddComponent<Button>();
            if (onClick != null)
            {
                button.onClick.AddListener(onClick);
            }
            return button;
        }

        public static Text Txt(string name, GameObject parent, float x = 0, float y = 0, float w = 600, float h = 100)
        {
            return Rect(name, parent, x, y, w, h).AddComponent<Text>();
        }

        public static SpriteRenderer Spr(string name, GameObject parent, float x = 0, float y = 0, string sprite = null)
        {
            var sr = Obj(name, parent, x, y).AddComponent<SpriteRenderer>();
            sr.sprite = Blank(sprite ?? name);
            return sr;
        }

        /// <summary>
        /// The object shows a StreamingAssets sprite once the screen's assets are in: sprite
        /// <paramref name="key"/> of a sheet, or the whole image when no key is given.
        /// </summary>
        public static DynamicAsset Art(GameObject go, string url, string key = null)
        {
            var asset = go.AddComponent<DynamicAsset>();
            asset.url = url;
            asset.key = key;
            asset.type = key == null ? ResManager.AssetType.Sprite : ResManager.AssetType.Sprites;
            return asset;
        }

        public static BoxCollider2D Box(GameObject go, float w, float h)
        {
            var box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(w, h);
            return box;
        }

        /// <summary>A blank sprite, as the art is missing.</summary>
        public static Sprite Blank(string name)
        {
            var tex = new Texture2D(64, 64);
            tex.name = name;
            var sprite = Sprite.Create(tex, new UnityEngine.Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        /// <summary>The orthographic main camera showing the 768 x 1136 design.</summary>
        public static Camera Camera()
        {
            var go = Obj("Main Camera", null, 0, 0);
            go.tag = "MainCamera";
            go.transform.position = new Vector3(0, 0, -10);
            var cam = go.AddComponent<Camera>();
            cam.orthographic = true;
            cam.orthographicSize = StubEngine.Engine.ScreenHeight / 2f / PixelsPerUnit;
            return cam;
        }

        /// <summary>The "Canvas" root (tag Canvas), scaled so one local unit is one screen pixel.</summary>
        public static GameObject Canvas()
        {
            var go = Rect("Canvas", null, 0, 0, StubEngine.Engine.ScreenWidth, StubEngine.Engine.ScreenHeight);
            go.tag = "Canvas";
            go.transform.localScale = Vector3.one / PixelsPerUnit;
            return go;
        }

        public static GameObject EventSystem()
        {
            var go = Obj("EventSystem");
            go.AddComponent<EventSystem>();
            return go;
        }

        /// <summary>The usual scene frame: camera, canvas and event system; returns the canvas.</summary>
        public static GameObject Stage()
        {
            Camera();
            EventSystem();
            return Canvas();
        }
    }
}
