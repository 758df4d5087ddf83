// Stand-in for Unity's engine: the player loop (messages, coroutines, Invoke, Destroy, prefabs, scene loads), Time, yield instructions, SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StubEngine
{
    public static partial class Engine
    {
        /// <summary>
        /// Runs a frame loop modelled on Unity's. FrameStep advances Time, sends Start and then
        /// Update to live components of active objects, resumes ready coroutines, fires due Invoke
        /// calls and FrameTick handlers, and resumes end-of-frame coroutines. It then carries out
        /// due destroys and finally loads any pending scene. Message methods are found by
        /// reflection, cached per type and name, and exceptions they throw are reported rather than
        /// passed on. While a scene or clone is being built, Awake and OnEnable are held back and
        /// run once building ends. Instantiate rebuilds the whole registered prefab and follows
        /// child indices to the matching part.
        /// </summary>
        internal class Invocation
        {
            internal MonoBehaviour target;
            internal string method;
            internal float time;
        }

        const float Eps = 1e-4f;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Component> pendingAwake = new List<Component>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        internal static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        internal static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
        internal static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static int templateDepth, deferDepth, frame;
        internal static string pendingScene, activeScene;
        static bool inEndOfFrame;

        // Every scene object, depth-first (parent, then its children in order), active or not.
        internal static List<GameObject> AllObjects()
        {
            var all = new List<GameObject>();
            foreach (GameObject r in roots.ToArray())
            {
                Collect(r, all, false);
            }
            return all;
        }

        static void Collect(GameObject go, List<GameObject> all, bool activeOnly)
        {
            if (activeOnly && !go.activeFlag)
            {
                return;
            }
            all.Add(go);
            foreach (Transform c in go.tr.children.ToArray())
            {
                Collect(c.go, all, activeOnly);
            }
        }

        // ---- messages ----

        static MethodInfo FindMethod(Type type, string name, bool oneArgAllowed)
        {
            string key = type.FullName + ":" + name + (oneArgAllowed ? "/1" : "");
            if (methods.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(Object) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int n = m.GetParameters().Length;
                    if (m.Name == name && !m.IsGenericMethodDefinition && (n == 0 || (oneArgAllowed && n == 1)))
                    {
                        found = m;
                        if (n == 0)
                        {
                            break;
                        }
                    }
                }
            }
            return methods[key] = found;
        }

        internal static bool HasMessage(Component c, string name) => FindMethod(c.GetType(), name, false) != null;

        internal static object Call(Component c, string name)
        {
            MethodInfo m = FindMethod(c.GetType(), name, false);
            return m == null ? null : Invoke(m, c, null);
        }

        internal static bool CallMessage(Component c, string name, object value)
        {
            MethodInfo m = FindMethod(c.GetType(), name, true);
            if (m == null)
            {
                return false;
            }
            Invoke(m, c, m.GetParameters().Length == 1 ? new[] { value } : null);
            return true;
        }

        static object Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ReportError(e.InnerException ?? e, target.GetType().Name + "." + m.Name);
                return null;
            }
            catch (ArgumentException e)
            {
                ReportError(e, target.GetType().Name + "." + m.Name);
                return null;
            }
        }

        internal static void ReportError(Exception e, string where)
        {
            string frameLine = (e.StackTrace ?? "").Split('\n').FirstOrDefault()?.Trim();
            Report("[error] " + e.GetType().Name + ": " + e.Message + " (" + where + ") " + frameLine);
        }

        // Brings a component's Awake/OnEnable/OnDisable in line with its object's state.
        internal static void Refresh(Component c)
        {
            GameObject go = c.go;
            if (c.destroyed || c.dying || c.deferred || go.template)
            {
                return;
            }
            bool active = go.activeInHierarchy;
            if (!active && c is MonoBehaviour mb && routines.Count > 0)
            {
                foreach (Coroutine r in routines.Where(r => ReferenceEquals(r.owner, mb)).ToList())
                {
                    StopRoutine(r);
                }
            }
            if (!c.awoken)
            {
                if (!active)
                {
                    return;
                }
                c.awoken = true;
                Call(c, "Awake");
                if (c.destroyed || c.dying)
                {
                    return;
                }
            }
            bool want = go.activeInHierarchy && c.Enabled;
            if (want != c.live)
            {
                c.live = want;
                Call(c, want ? "OnEnable" : "OnDisable");
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Refresh(c);
            }
            foreach (Transform t in go.tr.children.ToArray())
            {
                RefreshTree(t.go);
            }
        }

        static void BeginDefer() => deferDepth++;

        static void EndDefer()
        {
            if (--deferDepth > 0)
            {
                return;
            }
            Component[] list = pendingAwake.ToArray();
            pendingAwake.Clear();
            foreach (Component c in list)
            {
                c.deferred = false;
            }
            foreach (Component c in list)
            {
                Refresh(c);
            }
        }

        internal static RectTransform MakeRect(GameObject go)
        {
            if (go.tr is RectTransform done)
            {
                return done;
            }
            Transform old = go.tr;
            var rt = new RectTransform { go = go, parentT = old.parentT, localPos = old.localPos, localEuler = old.localEuler, localScl = old.localScl };
            rt.children.AddRange(old.children);
            foreach (Transform child in rt.children)
            {
                child.parentT = rt;
            }
            if (old.parentT != null)
            {
                old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
            }
            old.children.Clear();
            go.components[go.components.IndexOf(old)] = rt;
            go.tr = rt;
            return rt;
        }

        // ---- coroutines ----

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new ArgumentNullException(nameof(routine));
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Report("[error] Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var r = new Coroutine { owner = owner, root = routine };
            r.stack.Push(routine);
            routines.Add(r);
            Advance(r);
            return r;
        }

        internal static void StopRoutine(Coroutine r)
        {
            r.done = true;
            routines.Remove(r);
        }

        // Runs the coroutine to its next yield and records what it waits for.
        static void Advance(Coroutine r)
        {
            while (!r.done)
            {
                if (r.stack.Count == 0)
                {
                    StopRoutine(r);
                    return;
                }
                IEnumerator top = r.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    ReportError(e, r.owner.GetType().Name + " coroutine");
                    StopRoutine(r);
                    return;
                }
                if (!moved)
                {
                    r.stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    r.stack.Push(nested);
                    continue;
                }
                r.wait = y;
                r.readyFrame = frame + 1;
                r.atEndOfFrame = y is WaitForEndOfFrame;
                r.endFrame = inEndOfFrame ? frame + 1 : frame;
                if (y is WaitForSeconds w)
                {
                    r.until = Time.time + w.seconds;
                }
                return;
            }
        }

        static bool Ready(Coroutine r)
        {
            if (frame < r.readyFrame)
            {
                return false;
            }
            switch (r.wait)
            {
                case WaitForSeconds _:
                    return Time.time + Eps >= r.until;
                case YieldInstruction y:
                    return !y.keepWaiting;
                default:
                    return true;
            }
        }

        // ---- Destroy ----

        internal static void QueueDestroy(Object obj, float t)
        {
            if (!Object.Dead(obj))
            {
                destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            }
        }

        // OnDisable and OnDestroy (children too), then the object is gone (== null).
        internal static void DestroyNow(Object o, bool report)
        {
            if (Object.Dead(o) || o.dying)
            {
                return;
            }
            if (o is GameObject go)
            {
                var all = new List<GameObject>();
                Collect(go, all, false);
                all.ForEach(g => g.dying = true);
                if (report && !go.template)
                {
                    Report("[destroy] " + go.name);
                }
                var comps = all.SelectMany(g => g.components).ToList();
                foreach (Component c in comps.Where(c => c.live))
                {
                    c.live = false;
                    Call(c, "OnDisable");
                }
                foreach (Component c in comps.Where(c => c.awoken))
                {
                    Call(c, "OnDestroy");
                }
                if (go.tr.parentT != null)
                {
                    go.tr.parentT.children.Remove(go.tr);
                }
                roots.Remove(go);
                all.ForEach(g => g.destroyed = true);
                comps.ForEach(Gone);
            }
            else if (o is Transform)
            {
                Report("[warn] Destroy: a Transform cannot be destroyed (" + o.name + ")");
            }
            else if (o is Component c)
            {
                c.dying = true;
                if (c.live)
                {
                    c.live = false;
                    Call(c, "OnDisable");
                }
                if (c.awoken)
                {
                    Call(c, "OnDestroy");
                }
                c.go.components.Remove(c);
                Gone(c);
            }
            else
            {
                o.destroyed = true;
            }
        }

        static void Gone(Component c)
        {
            c.destroyed = true;
            c.live = false;
            routines.Where(r => ReferenceEquals(r.owner, c)).ToList().ForEach(StopRoutine);
        }

        // ---- prefabs ----

        internal static GameObject Template(string path)
        {
            if (templates.TryGetValue(path, out GameObject t) && !Object.Dead(t))
            {
                return t;
            }
            if (!prefabs.TryGetValue(path, out Func<GameObject> build))
            {
                return null;
            }
            templateDepth++;
            try
            {
                t = build();
            }
            finally
            {
                templateDepth--;
            }
            t.prefabPath = path;
            return templates[path] = t;
        }

        // Builds the prefab that `original` belongs to again and returns the part matching `original`.
        internal static Object Clone(Object original)
        {
            if (Object.Dead(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            GameObject root = go;
            while (root != null && root.prefabPath == null)
            {
                root = root.tr.parentT?.go;
            }
            // Unity can instantiate any scene object, but here an object with no registered prefab
            // above it makes Instantiate throw.
            if (root == null)
            {
                throw new NotSupportedException("Instantiate: " + original.name + " does not come from a registered prefab");
            }
            var steps = new List<int>();
            for (Transform t = go.tr; t != root.tr; t = t.parentT)
            {
                steps.Insert(0, t.parentT.children.IndexOf(t));
            }
            GameObject copy;
            BeginDefer();
            try
            {
                copy = prefabs[root.prefabPath]();
                copy.prefabPath = root.prefabPath;
                copy.name = root.name + "(Clone)";
                Report("[prefab] " + root.prefabPath);
            }
            finally
            {
                EndDefer();
            }
            Transform match = copy.tr;
            foreach (int i in steps)
            {
                match = match.GetChild(i);
            }
            if (original is GameObject)
            {
                return match.go;
            }
            Type type = original.GetType();
            int index = go.components.Where(c => c.GetType() == type).ToList().IndexOf((Component)original);
            return match.go.components.Where(c => c.GetType() == type).ElementAtOrDefault(index);
        }

        // ---- scenes ----

        static void DoLoadScene(string name)
        {
            foreach (GameObject r in roots.ToArray())
            {
                if (!r.dontDestroy)
                {
                    DestroyNow(r, false);
                }
            }
            activeScene = name;
            if (scenes.TryGetValue(name, out Action build))
            {
                Report("[scene] " + name);
                BeginDefer();
                try
                {
                    build();
                }
                finally
                {
                    EndDefer();
                }
            }
            else
            {
                Report("[scene] " + name + " (no builder)");
            }
            foreach (AsyncOperation op in pendingOps)
            {
                op.isDone = true;
            }
            pendingOps.Clear();
        }

        // ---- the frame ----

        static void FrameStep(float dt)
        {
            frame++;
            Time.frameCount = frame;
            Time.deltaTime = dt;
            Time.time += dt;
            var live = new List<Component>();
            foreach (GameObject r in roots.ToArray())
            {
                var objs = new List<GameObject>();
                Collect(r, objs, true);
                live.AddRange(objs.SelectMany(g => g.components).Where(c => c.live));
            }
            foreach (Component c in live)
            {
                if (c.live && !c.started)
                {
                    c.started = true;
                    if (Call(c, "Start") is IEnumerator e && c is MonoBehaviour mb)
                    {
                        mb.StartCoroutine(e);
                    }
                }
            }
            foreach (Component c in live)
            {
                if (c.live && c.started && HasMessage(c, "Update"))
                {
                    Call(c, "Update");
                }
            }
            foreach (Coroutine r in routines.ToArray())
            {
                if (!r.done && !r.atEndOfFrame && Ready(r))
                {
                    Advance(r);
                }
            }
            foreach (Invocation inv in invokes.ToArray())
            {
                if (Time.time + Eps >= inv.time && invokes.Remove(inv) && !Object.Dead(inv.target))
                {
                    MethodInfo m = FindMethod(inv.target.GetType(), inv.method, false);
                    if (m != null)
                    {
                        Invoke(m, inv.target, null);
                    }
                    else
                    {
                        Report("[error] Invoke: no method " + inv.method + " on " + inv.target.GetType().Name);
                    }
                }
            }
            if (FrameTick != null)
            {
                foreach (Action tick in FrameTick.GetInvocationList())
                {
                    try
                    {
                        tick();
                    }
                    catch (Exception e)
                    {
                        ReportError(e, "frame tick");
                    }
                }
            }
            inEndOfFrame = true;
            foreach (Coroutine r in routines.ToArray())
            {
                if (!r.done && r.atEndOfFrame && frame >= r.endFrame)
                {
                    Advance(r);
                }
            }
            inEndOfFrame = false;
            foreach (KeyValuePair<Object, float> d in destroys.ToArray())
            {
                if (Time.time + Eps >= d.Value && destroys.Remove(d))
                {
                    DestroyNow(d.Key, true);
                }
            }
            if (pendingScene != null)
            {
                string s = pendingScene;
                pendingScene = null;
                DoLoadScene(s);
            }
            Input.EndFrame();
        }
    }
}

namespace UnityEngine
{
    public partial class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    // Subclasses (e.g. a tween's WaitForCompletion) keep a coroutine waiting while keepWaiting is true.
    public partial class YieldInstruction
    {
        internal virtual bool keepWaiting => false;
    }

    public partial class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public partial class WaitForEndOfFrame : YieldInstruction
    {
    }

    // A running coroutine; yielding it waits until it has finished.
    public partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int readyFrame, endFrame;
        internal float until;
        internal bool done, atEndOfFrame;

        internal Coroutine()
        {
        }

        internal override bool keepWaiting => !done;
    }

    public partial class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        internal override bool keepWaiting => !isDone;
    }
}

namespace UnityEngine.SceneManagement
{
    // Loads happen at the end of the frame through the host's scene builders.
    public partial class SceneManager
    {
        public static void LoadScene(string sceneName) => StubEngine.Engine.pendingScene = sceneName;

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            StubEngine.Engine.pendingOps.Add(op);
            StubEngine.Engine.pendingScene = sceneName;
            return op;
        }
    }
}
