// Stands in for the Spine skeleton runtime (Spine, Spine.Unity): a blank skeleton whose slots hold colour and an attachment, and timed animation tracks.
using System;
using System.Collections.Generic;
using StubEngine;
using UnityEngine;

namespace Spine
{
    public enum TextureWrap { ClampToEdge }

    public partial class AtlasPage
    {
        public string name;
        public int width, height;
        public TextureWrap uWrap, vWrap;
        public object rendererObject;
    }

    public partial class AtlasRegion
    {
        public AtlasPage page;
        public int width, height, originalWidth, originalHeight;
        public bool rotate;
    }

    public abstract partial class Attachment
    {
        public string Name { get; private set; }

        protected Attachment(string name)
        {
            Name = name;
        }
    }

    public partial class RegionAttachment : Attachment
    {
        public float y;
        public float[] offset = new float[8];
        internal float[] uvs = new float[8];

        public RegionAttachment(string name) : base(name)
        {
            ScaleX = 1;
            ScaleY = 1;
        }

        public object RendererObject { get; set; }
        public string Path { get; set; }
        public float X { get; set; }
        public float Y { get { return y; } set { y = value; } }
        public float Rotation { get; set; }
        public float ScaleX { get; set; }
        public float ScaleY { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }

        // Corners in the order bottom-left, top-left, top-right, bottom-right.
        public void SetUVs(float u, float v, float u2, float v2, bool rotate)
        {
            uvs = rotate
                ? new[] { u2, v2, u, v2, u, v, u2, v }
                : new[] { u, v2, u, v, u2, v, u2, v2 };
        }
    }

    public partial class MeshAttachment : Attachment
    {
        public int[] triangles;
        internal float[] uvs;

        public MeshAttachment(string name) : base(name)
        {
        }

        public object RendererObject { get; set; }
        public string Path { get; set; }
        public int[] Bones { get; set; }
        public int[] Edges { get; set; }
        public int[] Triangles { get { return triangles; } set { triangles = value; } }
        public float[] Vertices { get; set; }
        public int WorldVerticesLength { get; set; }
        public int HullLength { get; set; }
        public float[] RegionUVs { get; set; }
        public bool RegionRotate { get; set; }
        public float RegionU { get; set; }
        public float RegionV { get; set; }
        public float RegionU2 { get; set; }
        public float RegionV2 { get; set; }

        // Maps the 0..1 region coordinates into the U/V rectangle of the region on its page.
        public void UpdateUVs()
        {
            float[] region = RegionUVs ?? new float[0];
            float w = RegionU2 - RegionU, h = RegionV2 - RegionV;
            uvs = new float[region.Length];
            for (int i = 0; i + 1 < region.Length; i += 2)
            {
                if (RegionRotate)
                {
                    uvs[i] = RegionU + region[i + 1] * w;
                    uvs[i + 1] = RegionV + h - region[i] * h;
                }
                else
                {
                    uvs[i] = RegionU + region[i] * w;
                    uvs[i + 1] = RegionV + region[i + 1] * h;
                }
            }
        }
    }

    // A slot starts white and opaque, showing a placeholder region attachment named after it.
    public partial class Slot
    {
        public float r = 1, g = 1, b = 1, a = 1;
        internal readonly string name;

        internal Slot(string name)
        {
            this.name = name;
            Attachment = new RegionAttachment(name) { Path = name };
        }

        public Attachment Attachment { get; set; }
    }

    // The skeleton data is missing, so every slot name asked for exists, made on first use.
    public partial class Skeleton
    {
        internal readonly Dictionary<string, Slot> slots = new Dictionary<string, Slot>();

        public Slot FindSlot(string slotName)
        {
            Slot slot;
            if (!slots.TryGetValue(slotName, out slot))
            {
                slots[slotName] = slot = new Slot(slotName);
            }
            return slot;
        }
    }

    public partial class TrackEntry
    {
        // Every animation lasts this long, as the animation data is missing.
        internal const float Length = 1f;
        internal readonly string animation;
        internal float time;
        internal bool done;

        internal TrackEntry(string animation, bool loop)
        {
            this.animation = animation;
            Loop = loop;
        }

        public bool Loop { get; set; }

        public event AnimationState.TrackEntryDelegate Complete;

        // Complete fires at the end of every cycle; a non-looping entry stops there.
        internal void Advance(float delta)
        {
            if (done || delta <= 0)
            {
                return;
            }
            float before = time;
            time += delta;
            if (Math.Floor(time / Length) > Math.Floor(before / Length))
            {
                done = !Loop;
                if (Complete != null)
                {
                    Complete(this);
                }
            }
        }
    }

    public partial class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        internal readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();
        readonly Component owner;

        internal AnimationState(Component owner)
        {
            this.owner = owner;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Engine.Report("[anim] " + (owner ? owner.gameObject.name : "?") + ": " + animationName);
            TrackEntry entry = new TrackEntry(animationName, loop);
            tracks[trackIndex] = entry;
            return entry;
        }

        internal void Update(float delta)
        {
            foreach (TrackEntry entry in new List<TrackEntry>(tracks.Values))
            {
                entry.Advance(delta);
            }
        }
    }
}

namespace Spine.Unity
{
    [RequireComponent(typeof(MeshRenderer))]
    public partial class SkeletonAnimation : MonoBehaviour
    {
        public float timeScale = 1;
        Skeleton m_skeleton;
        Spine.AnimationState m_state;

        public Skeleton skeleton
        {
            get { return m_skeleton ?? (m_skeleton = new Skeleton()); }
        }

        public Spine.AnimationState AnimationState
        {
            get { return m_state ?? (m_state = new Spine.AnimationState(this)); }
        }

        void Update()
        {
            AnimationState.Update(Time.deltaTime * timeScale);
        }

        internal override string Describe()
        {
            TrackEntry entry;
            return m_state != null && m_state.tracks.TryGetValue(0, out entry) ? entry.animation : null;
        }
    }
}
