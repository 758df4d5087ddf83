// Stand-in for Unity's engine: Transform and RectTransform (parent chains; rotation turns about z only).
using System;
using System.Collections.Generic;
using StubEngine;

namespace UnityEngine
{
    public partial class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos, localEuler, localScl = Vector3.one;

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get => localPos;
            set => localPos = value;
        }

        public Vector3 localScale
        {
            get => localScl;
            set => localScl = value;
        }

        public Vector3 localEulerAngles
        {
            get => Normalize(localEuler);
            set => localEuler = value;
        }

        public Vector3 eulerAngles
        {
            get => Normalize(new Vector3(localEuler.x, localEuler.y, WorldZ()));
            set => localEuler = new Vector3(value.x, value.y, value.z - (parentT != null ? parentT.WorldZ() : 0));
        }

        public Quaternion rotation => Quaternion.Euler(eulerAngles);

        public Vector3 position
        {
            get => parentT == null ? localPos : parentT.TransformPoint(localPos);
            set => localPos = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        public Vector3 lossyScale => parentT == null ? localScl : Mul(parentT.lossyScale, localScl);

        public Transform parent
        {
            get => parentT;
            set => SetParent(value, true);
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        internal float WorldZ() => localEuler.z + (parentT != null ? parentT.WorldZ() : 0);

        static Vector3 Normalize(Vector3 e) => new Vector3(Wrap(e.x), Wrap(e.y), Wrap(e.z));

        static float Wrap(float a)
        {
            a %= 360f;
            return a < 0 ? a + 360f : a;
        }

        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        static Vector3 RotZ(Vector3 p, float degrees)
        {
            if (degrees == 0)
            {
                return p;
            }
            double r = degrees * Math.PI / 180;
            float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
            return new Vector3(p.x * c - p.y * s, p.x * s + p.y * c, p.z);
        }

        /// <summary>
        /// Only the z Euler angle takes part in TransformPoint and InverseTransformPoint, so
        /// turning an object about x or y never moves its children's world positions here, unlike
        /// Unity, which applies the full rotation.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = RotZ(Mul(p, localScl), localEuler.z) + localPos;
            return parentT == null ? q : parentT.TransformPoint(q);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = RotZ((parentT == null ? p : parentT.InverseTransformPoint(p)) - localPos, -localEuler.z);
            return new Vector3(Div(q.x, localScl.x), Div(q.y, localScl.y), Div(q.z, localScl.z));
        }

        static float Div(float a, float b) => b == 0 ? a : a / b;

        public void Rotate(Vector3 eulers) => localEuler += eulers;

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (Dead(p))
            {
                p = null;
            }
            for (Transform t = p; t != null; t = t.parentT)
            {
                if (t == this)
                {
                    return;
                }
            }
            Vector3 wp = position, ws = lossyScale;
            float wz = WorldZ();
            if (parentT != null)
            {
                parentT.children.Remove(this);
            }
            else
            {
                Engine.roots.Remove(go);
            }
            parentT = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            else if (!go.template && !go.destroyed)
            {
                Engine.roots.Add(go);
            }
            if (worldPositionStays)
            {
                position = wp;
                localEuler.z = wz - (p != null ? p.WorldZ() : 0);
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                localScl = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            Engine.RefreshTree(go);
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> list = parentT != null ? parentT.children : null;
            if (list == null)
            {
                Engine.roots.Remove(go);
                Engine.roots.Insert(Math.Max(0, Math.Min(index, Engine.roots.Count)), go);
                return;
            }
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        // "a/b": child a, then its child b; includes inactive children.
        public Transform Find(string n) => FindPath(this, n.Split('/'), 0, false);

        internal static Transform FindPath(Transform t, string[] parts, int i, bool activeOnly)
        {
            if (i == parts.Length)
            {
                return t;
            }
            foreach (Transform child in t.children)
            {
                if (child.go.name == parts[i] && (!activeOnly || child.go.activeSelf))
                {
                    Transform hit = FindPath(child, parts, i + 1, activeOnly);
                    if (hit != null)
                    {
                        return hit;
                    }
                }
            }
            return null;
        }
    }

    // anchoredPosition is localPosition's x and y.
    public partial class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPos.x, localPos.y);
            set => localPos = new Vector3(value.x, value.y, localPos.z);
        }
    }
}
