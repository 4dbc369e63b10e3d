// Stand-in for the Unity engine's object model and player loop: objects, components, the
// lifecycle messages called by reflection, coroutines, Invoke, SendMessage, Instantiate and
// Destroy, in game time. The host builds scenes with Engine.Build and runs frames with Engine.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        /// <summary>A component's name is its object's.</summary>
        public string name
        {
            get => this is Component c ? c.gameObject.name : objectName;
            set
            {
                if (this is Component c) c.gameObject.name = value;
                else objectName = value;
            }
        }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        // A destroyed object compares equal to null, as in the engine.
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : IsNull(this) && o == null;
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Gives the bare name, while Unity's ToString adds the type in parentheses after it.
        /// </summary>
        public override string ToString() => name;

        /// <summary>
        /// The object goes at once here: OnDisable and OnDestroy run before this returns. Unity
        /// defers the destroy until after the current Update loop and refuses to destroy a
        /// Transform, which this code marks destroyed like any other component.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is GameObject g) Engine.DestroyTree(g);
            else if (o is Component c) Engine.DestroyComponent(c);
        }

        /// <summary>
        /// A child object keeps its whole root tree here. Unity accepts only root objects and
        /// components on them, and only warns for others.
        /// </summary>
        public static void DontDestroyOnLoad(Object o)
        {
            GameObject g = o as GameObject ?? (o as Component)?.gameObject;
            while (g.transform.parent != null) g = g.transform.parent.gameObject;
            g.keep = true;
        }

        /// <summary>A deep copy of the object's tree; references inside the tree point at the copies.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject root = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            foreach (GameObject g in Engine.Tree(root))
            {
                // Every field is copied, private and unserialized ones included. Unity's
                // Instantiate carries over only serialized fields.
                map[g] = (Object)g.MemberwiseClone();
                foreach (Component c in g.comps) map[c] = (Object)c.MemberwiseClone();
            }
            foreach (Object copy in map.Values.ToList()) Engine.Remap(copy, map);
            var top = (GameObject)map[root];
            top.name = root.name + "(Clone)";
            top.transform.parentRef = null;
            top.transform.SetParent(parent);
            foreach (GameObject g in Engine.Tree(top))
            {
                g.asset = false;
                foreach (Component c in g.comps) c.awoken = c.started = c.on = false;
                Engine.objects.Add(g);
            }
            Engine.Sync(top);
            return (T)map[original];
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> comps = new List<Component>();
        internal bool active = true;
        internal bool keep;
        internal bool asset;

        /// <summary>
        /// The new object gets a RectTransform, where Unity's constructor gives a plain Transform.
        /// </summary>
        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            AddComponent<RectTransform>();
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)comps[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.Sync(this);
        }

        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.go = this;
            comps.Add(c);
            Engine.Sync(this);
            return c;
        }

        /// <summary>The first active object of that name.</summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        /// <summary>Calls the method on every script of this object that has it.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in comps.ToList())
                Engine.Call(c, methodName, value == null ? null : new[] { value });
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started, on;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public T GetComponent<T>() => go.GetComponent<T>();
        public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set { _enabled = value; Engine.Sync(go); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
    }

    public class Transform : Component
    {
        internal Transform parentRef;
        internal List<Transform> children = new List<Transform>();

        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get => parentRef;
            set => SetParent(value);
        }

        /// <summary>
        /// Reparenting sends no OnEnable or OnDisable, even when the object's active state in the
        /// hierarchy changes, while Unity sends them.
        /// </summary>
        public void SetParent(Transform p)
        {
            parentRef?.children.Remove(this);
            parentRef = p;
            p?.children.Add(this);
        }
    }

    /// <summary>
    /// Every object here has one. The position is the centre in screen pixels; anchors are taken at
    /// the parent's lower-left corner.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 anchorMin;
        public Vector2 sizeDelta;

        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);

        public Vector2 offsetMin
        {
            get
            {
                Vector2 ps = parent is RectTransform p ? p.sizeDelta : new Vector2(Screen.width, Screen.height);
                return new Vector2(position.x - sizeDelta.x / 2 - anchorMin.x * ps.x, position.y - sizeDelta.y / 2 - anchorMin.y * ps.y);
            }
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal float until;
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;

        public bool allowSceneActivation = true;
        public virtual bool isDone => done;
    }

    /// <summary>The player loop and the host's hooks.</summary>
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static int ExceptionCount;
        public static int frameCount;

        internal static readonly List<(MonoBehaviour mb, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<Action> nextFrame = new List<Action>();
        internal static readonly List<WebOp> web = new List<WebOp>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int building;

        /// <summary>Builds objects as a scene load does: lifecycle messages run once all are wired.</summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            if (building == 0)
                foreach (GameObject g in objects.Where(o => o.transform.parent == null).ToList()) Sync(g);
        }

        /// <summary>Turns a built object into a prefab: it leaves the scene and runs no script.</summary>
        public static GameObject Prefab(GameObject g)
        {
            foreach (GameObject o in Tree(g))
            {
                o.asset = true;
                objects.Remove(o);
            }
            return g;
        }

        /// <summary>Destroys everything, survivors included, and restarts game time.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToList()) DestroyTree(g);
            routines.Clear();
            invokes.Clear();
            nextFrame.Clear();
            web.Clear();
            SceneManagement.SceneManager.pending = null;
            AdActivity.current = new AdActivity();
            Time.time = 0;
            ExceptionCount = 0;
        }

        public static void NextFrame(Action a) => nextFrame.Add(a);

        /// <summary>True while a web request is unanswered or a message waits for the next frame.</summary>
        public static bool Busy => web.Count > 0 || nextFrame.Count > 0 || SceneManagement.SceneManager.Ready;

        /// <summary>Runs frames until every web request in flight is answered.</summary>
        public static void Settle()
        {
            while (Busy)
            {
                if (nextFrame.Count > 0 || SceneManagement.SceneManager.Ready || web.Any(w => w.isDone)) Frame();
                else Thread.Sleep(2);
            }
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--) Frame();
            Settle();
        }

        /// <summary>One touch at a screen point: the raycast filters, then the press for one frame.</summary>
        public static void Tap(float x, float y)
        {
            foreach (ICanvasRaycastFilter f in Live().OfType<ICanvasRaycastFilter>().ToList())
                Guard(() => f.IsRaycastLocationValid(new Vector2(x, y), Camera.main));
            Input.down = true;
            Frame();
            Settle();
        }

        public static void Frame()
        {
            frameCount++;
            Time.time += Time.deltaTime;
            List<WebOp> answered = web.Where(w => w.isDone).ToList();
            List<Action> messages = nextFrame.ToList();
            nextFrame.Clear();
            foreach (Action a in messages) Guard(a);
            SceneManagement.SceneManager.Process();
            foreach (MonoBehaviour mb in Live().ToList())
                if (mb.on && !mb.started)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            foreach (MonoBehaviour mb in Live().ToList())
                if (mb.on && mb.started) Call(mb, "Update");
            foreach (var inv in invokes.Where(i => i.at <= Time.time + 0.001f).ToList())
            {
                invokes.Remove(inv);
                if (inv.mb) Call(inv.mb, inv.method);
            }
            foreach (Coroutine r in routines.ToList())
                if (routines.Contains(r) && Ready(r)) Step(r);
            web.RemoveAll(answered.Contains);
            Input.down = false;
        }

        static IEnumerable<MonoBehaviour> Live() =>
            objects.ToList().SelectMany(g => g.comps.ToList()).OfType<MonoBehaviour>().Where(c => c.on && !c.destroyed);

        internal static IEnumerable<GameObject> Tree(GameObject g) =>
            new[] { g }.Concat(g.transform.children.ToList().SelectMany(t => Tree(t.gameObject)));

        /// <summary>Sends Awake, OnEnable and OnDisable to the scripts of the tree as their state changed.</summary>
        internal static void Sync(GameObject root)
        {
            if (building > 0 || root.asset || root.destroyed) return;
            foreach (GameObject g in Tree(root))
                foreach (Component c in g.comps.ToList())
                {
                    bool live = g.activeInHierarchy && !c.destroyed;
                    if (live && !c.awoken)
                    {
                        c.awoken = true;
                        Call(c, "Awake");
                    }
                    bool on = live && (!(c is Behaviour b) || b.enabled);
                    if (on == c.on) continue;
                    c.on = on;
                    Call(c, on ? "OnEnable" : "OnDisable");
                    if (!live) routines.RemoveAll(r => r.owner == c);
                }
        }

        internal static void DestroyTree(GameObject g)
        {
            if (g.destroyed) return;
            foreach (GameObject o in Tree(g).Reverse())
            {
                foreach (Component c in o.comps.ToList()) DestroyComponent(c);
                o.destroyed = true;
                objects.Remove(o);
            }
            g.transform.parentRef?.children.Remove(g.transform);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c.on) Call(c, "OnDisable");
            if (c.awoken) Call(c, "OnDestroy");
            c.on = false;
            c.destroyed = true;
            routines.RemoveAll(r => r.owner == c);
        }

        /// <summary>Destroys every root object that is not kept across scene loads.</summary>
        internal static void UnloadScene()
        {
            foreach (GameObject g in objects.Where(o => o.transform.parent == null && !o.keep).ToList()) DestroyTree(g);
        }

        internal static void Remap(Object copy, Dictionary<Object, Object> map)
        {
            for (Type t = copy.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(copy);
                    if (v is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(copy, mapped);
                    else if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
                    {
                        var na = (Array)a.Clone();
                        for (int i = 0; i < na.Length; i++)
                            if (na.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) na.SetValue(m, i);
                        f.SetValue(copy, na);
                    }
                    else if (v is IList l && v.GetType().IsGenericType)
                    {
                        var nl = (IList)Activator.CreateInstance(v.GetType());
                        foreach (object e in l) nl.Add(e is Object eo && map.TryGetValue(eo, out Object m) ? m : e);
                        f.SetValue(copy, nl);
                    }
                }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator e)
        {
            var r = new Coroutine { owner = owner, routine = e };
            Step(r);
            return r;
        }

        static bool Ready(Coroutine r)
        {
            if (r.frame >= frameCount) return false;
            if (r.wait is WaitForSeconds) return Time.time + 0.001f >= r.until;
            if (r.wait is AsyncOperation op) return op.isDone;
            if (r.wait is WWW www) return www.isDone;
            // Any other yielded value, a nested Coroutine or IEnumerator included, resumes on the
            // next frame. Unity waits for a yielded coroutine to finish.
            return true;
        }

        static void Step(Coroutine r)
        {
            bool more = false;
            Guard(() => more = r.routine.MoveNext());
            routines.Remove(r);
            if (!more || r.owner.destroyed) return;
            r.wait = r.routine.Current;
            r.frame = frameCount;
            if (r.wait is WaitForSeconds w) r.until = Time.time + w.seconds;
            routines.Add(r);
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a script's method by name, missing arguments taking their defaults.</summary>
        public static bool Call(object target, string name, object[] args = null)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] all = ps.Select((p, i) => args != null && i < args.Length ? args[i] : p.HasDefaultValue ? p.DefaultValue : null).ToArray();
            Guard(() => m.Invoke(target, all));
            return true;
        }

        /// <summary>A script's exception is logged and counted; the frame goes on.</summary>
        public static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                ExceptionCount++;
                Debug.Log("Exception: " + e);
            }
        }
    }
}
