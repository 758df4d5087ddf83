// Stand-in for Unity's engine: Object, Component, Behaviour, MonoBehaviour and GameObject (scene graph and components).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using StubEngine;

namespace UnityEngine
{
    // A destroyed Object compares equal to null; Equals/GetHashCode stay by reference so Dictionary keys work.
    public partial class Object
    {
        internal string objName = "";
        internal bool destroyed, dying;

        public virtual string name
        {
            get => objName;
            set => objName = value;
        }

        public override string ToString() => name + " (" + GetType().Name + ")";

        internal static bool Dead(Object o) => (object)o == null || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool da = Dead(a), db = Dead(b);
            return da || db ? da && db : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !Dead(o);

        public static void Destroy(Object obj, float t = 0f) => Engine.QueueDestroy(obj, t);

        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj, true);

        public static void DontDestroyOnLoad(Object target)
        {
            // Unity honours this only for root GameObjects and warns for any other object. This
            // stub instead marks the root of whatever object it is given.
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.Root().dontDestroy = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original);
    }

    public partial class Component : Object
    {
        internal GameObject go;
        internal bool awoken, live, started, deferred;

        public GameObject gameObject => go;
        public Transform transform => go?.tr;

        public override string name
        {
            get => go != null ? go.name : objName;
            set => go.name = value;
        }

        // Whether the component counts as switched on (Behaviour/Renderer enabled); plain components always are.
        internal virtual bool Enabled => true;

        // Extra text for Engine.Tree, e.g. a sprite name.
        internal virtual string Describe() => null;

        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, null, options);
    }

    public partial class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag != value)
                {
                    enabledFlag = value;
                    if (go != null)
                    {
                        Engine.Refresh(this);
                    }
                }
            }
        }

        public bool isActiveAndEnabled => enabledFlag && go != null && go.activeInHierarchy;

        internal override bool Enabled => enabledFlag;
    }

    // Declares no Unity messages: Awake, Start, Update... are found by reflection on the subclass.
    public partial class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine r in Engine.routines.Where(r => ReferenceEquals(r.owner, this) && r.root == routine).ToList())
            {
                Engine.StopRoutine(r);
            }
        }

        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, time = Time.time + time });

        public void CancelInvoke() => Engine.invokes.RemoveAll(i => ReferenceEquals(i.target, this));

        public static void print(object message) => Debug.Log(message);
    }

    public partial class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool activeFlag = true, template, dontDestroy;
        internal string prefabPath;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            objName = name;
            template = Engine.templateDepth > 0;
            tr = new Transform { go = this };
            components.Add(tr);
            if (!template)
            {
                Engine.roots.Add(this);
            }
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform => tr;
        public bool activeSelf => activeFlag;
        public bool activeInHierarchy => activeFlag && (tr.parentT == null || tr.parentT.go.activeInHierarchy);

        internal GameObject Root()
        {
            Transform t = tr;
            while (t.parentT != null)
            {
                t = t.parentT;
            }
            return t.go;
        }

        public void SetActive(bool value)
        {
            if (activeFlag != value)
            {
                activeFlag = value;
                Engine.RefreshTree(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return type == typeof(RectTransform) ? Engine.MakeRect(this) : tr;
            }
            if (type.Namespace == "UnityEngine.UI")
            {
                Engine.MakeRect(this);
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.type) == null)
                {
                    AddComponent(req.type);
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (Engine.deferDepth > 0 && !template)
            {
                c.deferred = true;
                Engine.pendingAwake.Add(c);
            }
            else
            {
                Engine.Refresh(c);
            }
            return c;
        }

        internal Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.tr.children.ToArray())
            {
                Collect(child.go, includeInactive, found);
            }
        }

        /// <summary>
        /// Parents are searched whether or not they are active, unlike Unity's default
        /// GetComponentInParent, which skips components on inactive GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.parentT)
            {
                T c = t.go.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        // Calls the named method (0 or 1 parameter, any access) on every component; inactive objects get nothing.
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (Component c in components.ToArray())
                {
                    if (!c.destroyed)
                    {
                        received |= Engine.CallMessage(c, methodName, value);
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Engine.Report("[error] SendMessage " + methodName + " has no receiver on " + name);
            }
        }

        // "name" anywhere (roots first), "a/b" a path, "/a/b" a path from a root; active objects only.
        public static GameObject Find(string name)
        {
            bool rootOnly = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            var candidates = Engine.roots.Where(r => !r.destroyed).ToList();
            if (!rootOnly)
            {
                candidates.AddRange(Engine.AllObjects().Where(g => g.tr.parentT != null));
            }
            foreach (GameObject go in candidates)
            {
                if (go.name == parts[0] && go.activeInHierarchy)
                {
                    Transform hit = Transform.FindPath(go.tr, parts, 1, true);
                    if (hit != null)
                    {
                        return hit.go;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws. Since
        /// roots are concatenated ahead of all objects, an active root with the tag wins over a
        /// child that has it.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            var candidates = Engine.roots.Where(r => !r.destroyed).Concat(Engine.AllObjects());
            return candidates.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }
    }
}
