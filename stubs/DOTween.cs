// Stands in for DOTween (DG.Tweening): a small tween engine that interpolates on the stand-in engine's frames.
using System;
using System.Collections.Generic;
using StubEngine;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Every tween adds itself to a list when it is constructed. Each engine frame, DOTween.Tick
    /// advances the tweens whose first frame has come. A Tweener reads its start value on its first
    /// step and then applies the eased progress through a callback. A Sequence steps its appended
    /// tweens, which are marked nested, at their recorded offsets. Killed, finished and nested
    /// tweens are dropped from the list at the end of each tick, and Engine.Resetting empties it.
    /// </summary>
    public delegate void TweenCallback();

    public enum Ease { Linear, InBack, OutBack, InQuart, OutQuart, OutElastic }

    public enum RotateMode { FastBeyond360 }

    public abstract partial class Tween
    {
        internal float duration, delay, position;
        internal int loops = 1, cycle;
        internal bool active = true, complete, nested, startedUp;
        internal int firstFrame;
        internal Ease ease = Ease.Linear;
        internal TweenCallback onComplete;

        internal Tween()
        {
            DOTween.Add(this);
        }

        // Puts the tween at `time` seconds into its current cycle (0..duration).
        internal abstract void Goto(float time);

        // Back to the start of a cycle, for restart loops.
        internal abstract void Rewind();

        internal abstract bool TargetGone();

        internal void Advance(float dt)
        {
            if (delay > 0)
            {
                delay -= dt;
                if (delay > 0)
                {
                    return;
                }
                dt = -delay;
                delay = 0;
            }
            position += dt;
            while (position >= duration)
            {
                Goto(duration);
                if (loops >= 0 && ++cycle >= loops)
                {
                    active = false;
                    complete = true;
                    DOTween.Call(onComplete);
                    return;
                }
                Rewind();
                if (duration <= 0)
                {
                    position = 0;
                    return;
                }
                position -= duration;
            }
            Goto(position);
        }
    }

    public partial class Tweener : Tween
    {
        internal UnityEngine.Object target;
        Action startup;
        Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
        }

        internal override void Goto(float time)
        {
            if (!startedUp)
            {
                startedUp = true;
                if (startup != null)
                {
                    startup();
                }
            }
            apply(DOTween.Evaluate(ease, duration > 0 ? Math.Min(time / duration, 1f) : 1f));
        }

        internal override void Rewind()
        {
            Goto(0);
        }

        internal override bool TargetGone()
        {
            return (object)target != null && target == null;
        }
    }

    public sealed partial class Sequence : Tween
    {
        internal readonly List<Tween> items = new List<Tween>();
        internal readonly List<float> starts = new List<float>();

        internal override void Goto(float time)
        {
            for (int i = 0; i < items.Count; i++)
            {
                Tween t = items[i];
                if (time < starts[i])
                {
                    continue;
                }
                float local = Math.Min(time - starts[i], t.duration);
                if (t.startedUp && local == t.position)
                {
                    continue;
                }
                t.position = local;
                t.Goto(local);
                t.startedUp = true;
                if (local >= t.duration)
                {
                    DOTween.Call(t.onComplete);
                }
            }
        }

        internal override void Rewind()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (items[i].startedUp && items[i].position != 0)
                {
                    items[i].position = 0;
                    items[i].Rewind();
                }
            }
        }

        internal override bool TargetGone()
        {
            return items.Exists(t => t.TargetGone());
        }

        internal bool Targets(UnityEngine.Object target)
        {
            return items.Exists(t => t is Tweener tw ? (object)tw.target == target : ((Sequence)t).Targets(target));
        }
    }

    public static partial class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Engine.FrameTick += Tick;
            Engine.Resetting += () => tweens.Clear();
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        // A tween starts moving on the frame after the one that made it (autoplay).
        internal static void Add(Tween t)
        {
            t.firstFrame = Time.frameCount + 1;
            tweens.Add(t);
        }

        static void Tick()
        {
            float dt = Time.deltaTime;
            int n = tweens.Count;
            for (int i = 0; i < n; i++)
            {
                Tween t = tweens[i];
                if (!t.active || t.nested || t.firstFrame > Time.frameCount)
                {
                    continue;
                }
                if (t.TargetGone())
                {
                    t.active = false;
                    continue;
                }
                try
                {
                    t.Advance(dt);
                }
                catch (Exception e)
                {
                    t.active = false;
                    Debug.LogError("tween killed: " + e.GetType().Name + ": " + e.Message);
                }
            }
            tweens.RemoveAll(t => !t.active || t.nested);
        }

        internal static int Kill(UnityEngine.Object target)
        {
            int killed = 0;
            foreach (Tween t in tweens)
            {
                bool hit = t is Tweener tw ? (object)tw.target == target : ((Sequence)t).Targets(target);
                if (t.active && !t.nested && hit)
                {
                    t.active = false;
                    killed++;
                }
            }
            return killed;
        }

        // Like DOTween's safe mode: an exception in a callback is logged, the other tweens go on.
        internal static void Call(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogError("tween callback: " + e.GetType().Name + ": " + e.Message);
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.InBack:
                    return t * t * ((s + 1) * t - s);
                case Ease.OutBack:
                    t -= 1;
                    return t * t * ((s + 1) * t + s) + 1;
                case Ease.InQuart:
                    return t * t * t * t;
                case Ease.OutQuart:
                    t -= 1;
                    return 1 - t * t * t * t;
                case Ease.OutElastic:
                    if (t <= 0 || t >= 1)
                    {
                        return t <= 0 ? 0 : 1;
                    }
                    const float period = 0.3f;
                    float shift = period / (2 * (float)Math.PI) * (float)Math.Asin(1 / s);
                    return s * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t - shift) * 2 * Math.PI / period) + 1;
                default:
                    return t;
            }
        }
    }

    sealed class TweenCompletion : YieldInstruction
    {
        readonly Tween tween;

        internal TweenCompletion(Tween tween)
        {
            this.tween = tween;
        }

        internal override bool keepWaiting
        {
            get { return tween.active && !tween.complete; }
        }
    }

    public static partial class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            float start = s.duration + t.delay;
            t.nested = true;
            t.delay = 0;
            t.loops = 1;
            s.items.Add(t);
            s.starts.Add(start);
            s.duration = start + t.duration;
            return s;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        // Tweens play by themselves from the next frame; Play only hands the tween back.
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        public static YieldInstruction WaitForCompletion(this Tween t)
        {
            return new TweenCompletion(t);
        }
    }

    public static partial class TweenExtensions
    {
        // Stops the tween where it is; nothing more of it runs.
        public static void Kill(this Tween t)
        {
            t.active = false;
        }
    }

    public static partial class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float e)
        {
            return a + (b - a) * e;
        }

        static float Lerp(float a, float b, float e)
        {
            return a + (b - a) * e;
        }

        public static Tweener DOMove(this Transform t, Vector3 end, float duration)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(t, duration, () => from = t.position, e => t.position = Lerp(from, end, e));
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(t, duration, () => from = t.localPosition, e => t.localPosition = Lerp(from, end, e));
        }

        public static Tweener DOLocalMoveX(this Transform t, float end, float duration)
        {
            float from = 0;
            return new Tweener(t, duration, () => from = t.localPosition.x, e =>
            {
                Vector3 p = t.localPosition;
                p.x = Lerp(from, end, e);
                t.localPosition = p;
            });
        }

        public static Tweener DOLocalMoveY(this Transform t, float end, float duration)
        {
            float from = 0;
            return new Tweener(t, duration, () => from = t.localPosition.y, e =>
            {
                Vector3 p = t.localPosition;
                p.y = Lerp(from, end, e);
                t.localPosition = p;
            });
        }

        public static Tweener DOAnchorPosY(this RectTransform t, float end, float duration)
        {
            float from = 0;
            return new Tweener(t, duration, () => from = t.anchoredPosition.y, e =>
            {
                Vector2 p = t.anchoredPosition;
                p.y = Lerp(from, end, e);
                t.anchoredPosition = p;
            });
        }

        public static Tweener DOScale(this Transform t, Vector3 end, float duration)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(t, duration, () => from = t.localScale, e => t.localScale = Lerp(from, end, e));
        }

        public static Tweener DOScale(this Transform t, float end, float duration)
        {
            return t.DOScale(new Vector3(end, end, end), duration);
        }

        // Euler angles go straight from the current ones to `end`, so (0,0,360) is a full turn.
        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(t, duration, () => from = t.localEulerAngles, e => t.localEulerAngles = Lerp(from, end, e));
        }

        // Blendable tweens add only the change since their last step, so several can move one
        // transform together.
        public static Tweener DOBlendableMoveBy(this Transform t, Vector3 by, float duration)
        {
            Vector3 done = Vector3.zero;
            return new Tweener(t, duration, null, e =>
            {
                Vector3 v = by * e;
                t.position += v - done;
                done = v;
            });
        }

        /// <summary>
        /// The snapping argument is ignored here, unlike DOTween, where true rounds the moved
        /// values to whole numbers.
        /// </summary>
        public static Tweener DOBlendableLocalMoveBy(this Transform t, Vector3 by, float duration, bool snapping = false)
        {
            Vector3 done = Vector3.zero;
            return new Tweener(t, duration, null, e =>
            {
                Vector3 v = by * e;
                t.localPosition += v - done;
                done = v;
            });
        }

        public static Tweener DOBlendableLocalRotateBy(this Transform t, Vector3 by, float duration)
        {
            Vector3 done = Vector3.zero;
            return new Tweener(t, duration, null, e =>
            {
                Vector3 v = by * e;
                t.localEulerAngles += v - done;
                done = v;
            });
        }

        public static Tweener DOFade(this Image image, float end, float duration)
        {
            float from = 0;
            return new Tweener(image, duration, () => from = image.color.a, e =>
            {
                Color c = image.color;
                c.a = Lerp(from, end, e);
                image.color = c;
            });
        }

        public static Tweener DOFade(this SpriteRenderer renderer, float end, float duration)
        {
            float from = 0;
            return new Tweener(renderer, duration, () => from = renderer.color.a, e =>
            {
                Color c = renderer.color;
                c.a = Lerp(from, end, e);
                renderer.color = c;
            });
        }

        public static int DOKill(this Component target)
        {
            return DOTween.Kill(target);
        }
    }
}
