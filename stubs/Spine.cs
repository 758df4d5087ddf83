// Stands in for the Spine skeleton runtime (Spine, Spine.Unity): a blank skeleton whose slots hold alpha and an attachment, and timed animation tracks.
using System;
using System.Collections.Generic;
using StubEngine;
using UnityEngine;

namespace Spine
{
    /// <summary>
    /// A SkeletonAnimation lazily makes a Skeleton, whose slots come into being on first lookup,
    /// and an AnimationState, whose tracks advance each Update by frame time times timeScale. Every
    /// animation counts as one second long, so Complete fires at each whole-second boundary.
    /// </summary>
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

        public RegionAttachment(string name) : base(name)
        {
            ScaleX = 1;
            ScaleY = 1;
        }

        public object RendererObject { get; set; }
        public string Path { get; set; }
        public float X { get; set; }
        public float Y => y;
        public float Rotation { get; set; }
        public float ScaleX { get; set; }
        public float ScaleY { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }

        // Texture coordinates only matter for drawing, which the blank skeleton does not do.
        public void SetUVs(float u, float v, float u2, float v2, bool rotate)
        {
        }
    }

    public partial class MeshAttachment : Attachment
    {
        public int[] triangles;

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

        // Texture coordinates only matter for drawing, which the blank skeleton does not do.
        public void UpdateUVs()
        {
        }
    }

    // A slot starts opaque, showing a placeholder region attachment named after it.
    public partial class Slot
    {
        public float a = 1;

        internal Slot(string name)
        {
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
            // Unlike Spine, whose FindSlot gives null for a name the skeleton lacks, this one
            // never returns null.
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
            // Any animation name is accepted here, whereas Spine's SetAnimation throws when the
            // skeleton data has no animation of that name.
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
