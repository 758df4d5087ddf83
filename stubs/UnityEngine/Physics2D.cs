// Stand-in for Unity's 2D physics: box and circle colliders and the overlap queries (world space, z ignored).
using System;
using System.Collections.Generic;
using StubEngine;

namespace UnityEngine
{
    public abstract partial class Collider2D : Behaviour
    {
        public abstract Bounds bounds { get; }

        internal abstract bool OverlapPoint(Vector2 p);

        internal abstract bool OverlapCircle(Vector2 c, float r);

        // Against the collider's bounding box (exact unless the box is rotated).
        internal bool OverlapArea(Vector2 min, Vector2 max)
        {
            Bounds b = bounds;
            Vector3 bMin = b.center - b.size * 0.5f, bMax = b.center + b.size * 0.5f;
            // A circle collider also goes through this box test, so an area that reaches only a
            // corner of its bounds counts as a hit, where Unity tests the circle's own shape.
            return bMin.x <= max.x && bMax.x >= min.x && bMin.y <= max.y && bMax.y >= min.y;
        }
    }

    public partial class BoxCollider2D : Collider2D
    {
        private Vector2 m_Size = new Vector2(1, 1);

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        public override Bounds bounds
        {
            get
            {
                float hx = m_Size.x / 2, hy = m_Size.y / 2;
                float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
                for (int i = 0; i < 4; i++)
                {
                    Vector2 w = UiGeometry.ToWorld(transform, new Vector2(i < 2 ? -hx : hx, i % 2 == 0 ? -hy : hy));
                    minX = Math.Min(minX, w.x);
                    minY = Math.Min(minY, w.y);
                    maxX = Math.Max(maxX, w.x);
                    maxY = Math.Max(maxY, w.y);
                }
                return new Bounds(new Vector3((minX + maxX) / 2, (minY + maxY) / 2, transform.position.z), new Vector3(maxX - minX, maxY - minY, 0));
            }
        }

        internal override bool OverlapPoint(Vector2 p)
        {
            Vector2 l;
            return UiGeometry.ToLocal(transform, p, out l) && Math.Abs(l.x) <= m_Size.x / 2 && Math.Abs(l.y) <= m_Size.y / 2;
        }

        internal override bool OverlapCircle(Vector2 c, float r)
        {
            Vector3 s = transform.lossyScale;
            Vector3 centre = transform.position;
            Vector2 d = UiGeometry.Rotate(new Vector2(c.x - centre.x, c.y - centre.y), -transform.rotation.eulerAngles.z);
            float hx = Math.Abs(m_Size.x * s.x) / 2, hy = Math.Abs(m_Size.y * s.y) / 2;
            float dx = d.x - Math.Max(-hx, Math.Min(hx, d.x)), dy = d.y - Math.Max(-hy, Math.Min(hy, d.y));
            return dx * dx + dy * dy <= r * r;
        }
    }

    public partial class CircleCollider2D : Collider2D
    {
        private float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        // Unity scales the radius by the larger of the x and y scales.
        private float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return m_Radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }

        public override Bounds bounds
        {
            get
            {
                float d = WorldRadius * 2;
                return new Bounds(transform.position, new Vector3(d, d, 0));
            }
        }

        internal override bool OverlapPoint(Vector2 p)
        {
            return OverlapCircle(p, 0);
        }

        internal override bool OverlapCircle(Vector2 c, float r)
        {
            Vector3 o = transform.position;
            float dx = c.x - o.x, dy = c.y - o.y, R = WorldRadius + r;
            return dx * dx + dy * dy <= R * R;
        }
    }

    public partial class Physics2D
    {
        /// <summary>
        /// Unlike Unity's versions, these queries take no layer mask or depth range, so the Ignore
        /// Raycast layer is not left out and every enabled collider on an active object can be hit.
        /// </summary>
        public static Collider2D[] OverlapPointAll(Vector2 point)
        {
            return Query(c => c.OverlapPoint(point));
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            return Query(c => c.OverlapCircle(point, radius));
        }

        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB)
        {
            Vector2 min = new Vector2(Math.Min(pointA.x, pointB.x), Math.Min(pointA.y, pointB.y));
            Vector2 max = new Vector2(Math.Max(pointA.x, pointB.x), Math.Max(pointA.y, pointB.y));
            return Query(c => c.OverlapArea(min, max));
        }

        // Enabled colliders on active objects, in hierarchy order.
        private static Collider2D[] Query(Func<Collider2D, bool> test)
        {
            List<Collider2D> hits = new List<Collider2D>();
            foreach (GameObject go in UiGeometry.ActiveObjects())
            {
                foreach (Collider2D c in go.GetComponents<Collider2D>())
                {
                    if (c.enabled && test(c))
                    {
                        hits.Add(c);
                    }
                }
            }
            return hits.ToArray();
        }
    }
}
