// Stand-in for Unity's input module and raycasters: the host's pointer and key input, delivered as UI events.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace StubEngine
{
    public static partial class Engine
    {
        // Centre of the object's rect, else of its collider, else its position, in screen pixels.
        public static Vector2 ScreenPointOf(GameObject go)
        {
            if (go == null)
            {
                throw new ArgumentNullException(nameof(go));
            }
            UiGeometry.LayoutAll();
            RectTransform rt = go.transform as RectTransform;
            Collider2D col = go.GetComponent<Collider2D>();
            Vector3 world = go.transform.position;
            if (rt != null)
            {
                Vector2 min, max;
                UiGeometry.WorldRect(rt, out min, out max);
                world = (Vector3)((min + max) * 0.5f);
            }
            else if (col != null)
            {
                world = col.bounds.center;
            }
            return UiGeometry.WorldToScreen(world);
        }

        // Press and release at the object's screen point, one frame each.
        public static void Tap(GameObject go)
        {
            Vector2 s = ScreenPointOf(go);
            PointerDown(s);
            PointerUp(s);
        }

        // Press on the object, move to toScreen in steps (one frame each), release there.
        public static void Drag(GameObject go, Vector2 toScreen, int steps = 10)
        {
            Vector2 from = ScreenPointOf(go);
            steps = Math.Max(1, steps);
            PointerDown(from);
            for (int i = 1; i <= steps; i++)
            {
                PointerMove(from + (toScreen - from) * ((float)i / steps));
            }
            PointerUp(toScreen);
        }

        public static void PointerDown(Vector2 s)
        {
            SetMouse(s, true);
            UiPointer.Press(s);
            Step();
        }

        public static void PointerMove(Vector2 s)
        {
            SetMouse(s, Input.buttons[0]);
            UiPointer.Move(s);
            Step();
        }

        public static void PointerUp(Vector2 s)
        {
            SetMouse(s, false);
            UiPointer.Release(s);
            Step();
        }

        // Input.GetKeyDown(key) is true during the next frame.
        public static void PressKey(KeyCode key)
        {
            Input.keysDown.Add(key);
            Step();
        }

        // Left button state for the next frame (the frame step clears the down/up flags at its end).
        static void SetMouse(Vector2 s, bool held)
        {
            Input.mousePosition = new Vector3(s.x, s.y, 0);
            Input.buttonsDown[0] = held && !Input.buttons[0];
            Input.buttonsUp[0] = !held && Input.buttons[0];
            Input.buttons[0] = held;
        }
    }

    // One pointer (touch or left mouse button), processed as Unity's input module does.
    internal static class UiPointer
    {
        private static PointerEventData s_Data;

        static UiPointer()
        {
            Engine.Resetting += () => s_Data = null;
        }

        internal static void Press(Vector2 s)
        {
            PointerEventData d = new PointerEventData();
            s_Data = d;
            d.position = s;
            d.pressPosition = s;
            d.eligibleForClick = true;
            GameObject hit = UiGeometry.Raycast(s);
            if (hit == null)
            {
                return;
            }
            GameObject pressed = ExecuteHierarchy<IPointerDownHandler>(hit, h => h.OnPointerDown(d));
            d.pointerPress = pressed != null ? pressed : GetHandler<IPointerClickHandler>(hit);
            // Unity's input module also sends IInitializePotentialDragHandler to the drag target
            // at this point; this stub sends no such event.
            d.pointerDrag = GetHandler<IDragHandler>(hit);
        }

        internal static void Move(Vector2 s)
        {
            PointerEventData d = s_Data;
            if (d == null)
            {
                return;
            }
            d.position = s;
            if (d.pointerDrag == null)
            {
                return;
            }
            // Unity skips drag handling on a frame where the pointer has not moved, but here every
            // Move that gets this far sends OnDrag, even one to the same position.
            if (!d.dragging)
            {
                EventSystem es = EventSystem.current;
                float threshold = es != null ? es.pixelDragThreshold : 5;
                if ((s - d.pressPosition).sqrMagnitude < threshold * threshold)
                {
                    return;
                }
                Execute<IBeginDragHandler>(d.pointerDrag, h => h.OnBeginDrag(d));
                d.dragging = true;
            }
            // A drag taken by another object than the pressed one cancels the press (no click).
            if (d.pointerPress != d.pointerDrag)
            {
                d.eligibleForClick = false;
                d.pointerPress = null;
            }
            Execute<IDragHandler>(d.pointerDrag, h => h.OnDrag(d));
        }

        // Click if released over the pressed click handler, then end-drag.
        internal static void Release(Vector2 s)
        {
            PointerEventData d = s_Data;
            if (d == null)
            {
                return;
            }
            s_Data = null;
            d.position = s;
            // Unlike Unity's input module, release sends no IPointerUpHandler to the pressed
            // object and no IDropHandler to the object under the pointer; only click and end-drag
            // are delivered.
            GameObject clickHandler = GetHandler<IPointerClickHandler>(UiGeometry.Raycast(s));
            if (d.pointerPress != null && d.pointerPress == clickHandler && d.eligibleForClick)
            {
                Execute<IPointerClickHandler>(d.pointerPress, h => h.OnPointerClick(d));
            }
            d.eligibleForClick = false;
            d.pointerPress = null;
            if (d.pointerDrag != null && d.dragging)
            {
                Execute<IEndDragHandler>(d.pointerDrag, h => h.OnEndDrag(d));
            }
            d.dragging = false;
            d.pointerDrag = null;
        }

        private static List<T> Handlers<T>(GameObject go) where T : class
        {
            List<T> list = new List<T>();
            if (go == null || !go.activeInHierarchy)
            {
                return list;
            }
            foreach (Component c in go.GetComponents<Component>())
            {
                Behaviour b = c as Behaviour;
                if (c is T && c != null && (b == null || b.enabled))
                {
                    list.Add(c as T);
                }
            }
            return list;
        }

        private static void Execute<T>(GameObject go, Action<T> f) where T : class
        {
            foreach (T h in Handlers<T>(go))
            {
                try
                {
                    f(h);
                }
                catch (Exception e)
                {
                    Engine.ReportError(e, h.GetType().Name + " " + typeof(T).Name);
                }
            }
        }

        private static GameObject GetHandler<T>(GameObject go) where T : class
        {
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Count > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        private static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> f) where T : class
        {
            GameObject h = GetHandler<T>(go);
            Execute(h, f);
            return h;
        }
    }

    // Scene walk, screen/world mapping (main camera) and the UI-then-Collider2D raycast.
    internal static class UiGeometry
    {
        // Active objects of the scene, depth-first, parents before children, siblings in order.
        internal static IEnumerable<GameObject> ActiveObjects()
        {
            Stack<Transform> stack = new Stack<Transform>();
            for (int i = Engine.roots.Count - 1; i >= 0; i--)
            {
                if (Engine.roots[i] != null && Engine.roots[i].activeSelf)
                {
                    stack.Push(Engine.roots[i].transform);
                }
            }
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                yield return t.gameObject;
                for (int i = t.childCount - 1; i >= 0; i--)
                {
                    Transform c = t.GetChild(i);
                    if (c.gameObject.activeSelf)
                    {
                        stack.Push(c);
                    }
                }
            }
        }

        internal static Vector3 ScreenToWorld(Vector2 s)
        {
            Camera cam = Camera.main;
            return cam != null ? cam.ScreenToWorldPoint(new Vector3(s.x, s.y, 0)) : new Vector3(s.x, s.y, 0);
        }

        internal static Vector2 WorldToScreen(Vector3 w)
        {
            Camera cam = Camera.main;
            return cam != null ? (Vector2)cam.WorldToScreenPoint(w) : new Vector2(w.x, w.y);
        }

        // Local point (units of the transform) to world and back; false when the scale is zero.
        internal static Vector2 ToWorld(Transform t, Vector2 local)
        {
            return t.TransformPoint(new Vector3(local.x, local.y, 0));
        }

        internal static bool ToLocal(Transform t, Vector2 world, out Vector2 local)
        {
            Vector3 s = t.lossyScale;
            local = t.InverseTransformPoint(new Vector3(world.x, world.y, t.position.z));
            return s.x != 0 && s.y != 0;
        }

        internal static Vector2 Rotate(Vector2 v, float degrees)
        {
            if (degrees == 0)
            {
                return v;
            }
            double r = degrees * Math.PI / 180;
            float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
            return new Vector2(v.x * c - v.y * s, v.x * s + v.y * c);
        }

        // Local rect of a RectTransform: sizeDelta around the pivot.
        internal static void LocalRect(RectTransform rt, out Vector2 min, out Vector2 max)
        {
            Vector2 size = rt.sizeDelta, pivot = rt.pivot;
            min = new Vector2(-pivot.x * size.x, -pivot.y * size.y);
            max = new Vector2((1 - pivot.x) * size.x, (1 - pivot.y) * size.y);
        }

        // World-space bounding box of the rect.
        internal static void WorldRect(RectTransform rt, out Vector2 min, out Vector2 max)
        {
            Vector2 a, b;
            LocalRect(rt, out a, out b);
            Vector2[] corners = { ToWorld(rt, a), ToWorld(rt, b), ToWorld(rt, new Vector2(a.x, b.y)), ToWorld(rt, new Vector2(b.x, a.y)) };
            min = corners[0];
            max = corners[0];
            foreach (Vector2 c in corners)
            {
                min = new Vector2(Math.Min(min.x, c.x), Math.Min(min.y, c.y));
                max = new Vector2(Math.Max(max.x, c.x), Math.Max(max.y, c.y));
            }
        }

        internal static bool Contains(RectTransform rt, Vector2 world)
        {
            Vector2 min, max, p;
            LocalRect(rt, out min, out max);
            return ToLocal(rt, world, out p) && p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y;
        }

        // Lays out every active layout group whose children or sizes changed (Unity's canvas rebuild).
        internal static void LayoutAll()
        {
            foreach (GameObject go in new List<GameObject>(ActiveObjects()))
            {
                HorizontalOrVerticalLayoutGroup g = go.GetComponent<HorizontalOrVerticalLayoutGroup>();
                if (g != null && g.enabled)
                {
                    g.Rebuild();
                }
            }
        }

        // Topmost (last drawn) raycast-target Image/Text under the point, not clipped by a Mask;
        // else the last enabled Collider2D holding the point.
        internal static GameObject Raycast(Vector2 screen)
        {
            LayoutAll();
            Vector2 world = ScreenToWorld(screen);
            GameObject ui = null, col = null;
            foreach (GameObject go in ActiveObjects())
            {
                foreach (Graphic g in go.GetComponents<Graphic>())
                {
                    // Only Image and Text count as hits here, while Unity's GraphicRaycaster tests
                    // every Graphic with raycastTarget set, RawImage among them.
                    if ((g is Image || g is Text) && g.enabled && g.raycastTarget && Contains(g.rectTransform, world) && !Masked(go, world))
                    {
                        ui = go;
                    }
                }
                foreach (Collider2D c in go.GetComponents<Collider2D>())
                {
                    if (c.enabled && c.OverlapPoint(world))
                    {
                        col = go;
                    }
                }
            }
            // A UI hit always wins over a collider hit here, whereas Unity's EventSystem sorts the
            // results of all raycasters and reaches 2D colliders only through a Physics2DRaycaster
            // on the camera.
            return ui != null ? ui : col;
        }

        private static bool Masked(GameObject go, Vector2 world)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                Mask m = t.GetComponent<Mask>();
                if (m != null && m.enabled && t is RectTransform && !Contains((RectTransform)t, world))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
