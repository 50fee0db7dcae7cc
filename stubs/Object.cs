// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform and RectTransform, with Unity's lifecycle (Awake, Start, Update, OnDestroy), messages,
// Invoke and coroutines, run by the frames of Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable 660, 661
namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public static void Destroy(Object o)
        {
            if (o)
                Engine.doomed.Add(o);
        }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component).gameObject;
            // Marks the root of the hierarchy, so a child passed here keeps its whole tree through
            // a single scene load. Unity instead warns and keeps nothing when the object is not a
            // root.
            go.transform.root.gameObject.kept = true;
        }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // Only a GameObject can be cloned here: a component passed as original hands Copy a
            // null GameObject. Unity clones the component's whole object and returns the clone's
            // matching component.
            GameObject copy = Engine.Load(() => Engine.Copy(original as GameObject, parent));
            copy.name += "(Clone)";
            return copy as T;
        }

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();

        public static Object[] FindObjectsOfType(Type type)
        {
            Component[] found = Engine.Live().Where(c => type.IsInstanceOfType(c)).ToArray();
            Array result = Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return (Object[])result;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true, kept, asset;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            asset = Engine.asset;
            // Every new object gets a RectTransform here, where Unity gives a plain Transform.
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            if (!asset)
                Engine.roots.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Sends no OnEnable or OnDisable, unlike Unity. Turning an object on only lets the
            // pending Awake calls run.
            active = value;
            if (!asset)
                Engine.Wake();
        }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Activator.CreateInstance(typeof(T));
            c.gameObject = this;
            components.Add(c);
            Engine.Wake();
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => transform.GetComponentsInChildren<T>().FirstOrDefault();

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The options are ignored, so a missing receiver stays silent even with
            // RequireReceiver, where Unity logs an error.
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
                if (activeInHierarchy)
                    Engine.Call(mb, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        internal T GetComponentInParent<T>() => GetComponent<T>() is T c && c != null ? c : transform.parent == null ? default : transform.parent.GetComponentInParent<T>();

        // Active objects only, as Unity does by default.
        public T[] GetComponentsInChildren<T>() =>
            gameObject.activeInHierarchy ? gameObject.components.OfType<T>().Concat(transform.children.SelectMany(c => c.GetComponentsInChildren<T>())).ToArray() : new T[0];

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.SendMessage(methodName, value, options);
        /// <summary>
        /// Copies every field shallowly, so a list stays shared with the original, and a reference
        /// to another object of the cloned tree still points at the original. Unity's Instantiate
        /// copies serialized data and points references inside the tree at the new objects.
        /// </summary>
        internal virtual Component Clone() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal int epoch;

        internal override Component Clone()
        {
            MonoBehaviour copy = (MonoBehaviour)base.Clone();
            copy.awoken = copy.started = false;
            return copy;
        }

        public void StartCoroutine(IEnumerator routine) => Engine.Step(new Engine.Routine { owner = this, body = routine, epoch = epoch });

        public void StopAllCoroutines()
        {
            epoch++;
            Engine.routines.RemoveAll(r => r.owner == (object)this);
        }

        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Routine { owner = this, method = methodName, due = Time.time + time, frame = Engine.frame + 1 });
        public void CancelInvoke() => Engine.invokes.RemoveAll(r => r.owner == (object)this);
    }

    public class Transform : Component
    {
        Transform _parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => _parent; set => SetParent(value); }
        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Matches only the exact name of a direct child, while Unity's Find also follows paths
        /// such as a/b through several levels.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
        public void SetAsFirstSibling() => move(0);
        public void SetAsLastSibling() => move(-1);
        internal Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        internal Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (_parent != null)
                _parent.children.Remove(this);
            else
                Engine.roots.Remove(gameObject);
            _parent = p;
            if (p != null)
                p.children.Add(this);
            else if (!gameObject.asset)
                Engine.roots.Add(gameObject);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            Engine.Wake();
        }

        void move(int index)
        {
            // A root object stays where it is, while Unity also reorders roots among the scene's
            // top-level objects.
            if (_parent == null)
                return;
            _parent.children.Remove(this);
            _parent.children.Insert(index < 0 ? _parent.children.Count : index, this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
    }

    /// <summary>The player loop: frames, scene loading, messages and the host's hold on them.</summary>
    internal static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public string method;
            public float due;
            public int frame, epoch;
            public bool endOfFrame;
        }

        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Object> doomed = new List<Object>();
        internal static List<Routine> routines = new List<Routine>(), invokes = new List<Routine>();
        internal static int frame;
        internal static bool asset, loading, endPhase;
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Every object of the scene, active or not, in hierarchy order.</summary>
        internal static IEnumerable<GameObject> All() => roots.ToList().SelectMany(r => tree(r.transform));
        static IEnumerable<GameObject> tree(Transform t) => new[] { t.gameObject }.Concat(t.children.ToList().SelectMany(tree));
        internal static IEnumerable<Component> Live() => All().Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToList());

        internal static void Call(object target, string name, object arg = null)
        {
            if (!methods.TryGetValue((target.GetType(), name), out MethodInfo m))
            {
                for (Type t = target.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length <= 1);
                methods[(target.GetType(), name)] = m;
            }
            if (m == null)
                return;
            ParameterInfo[] ps = m.GetParameters();
            try
            {
                m.Invoke(target, ps.Length == 0 ? null : new[] { arg ?? (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>Builds objects with Awake held back until the whole tree stands, as a scene or prefab loads.</summary>
        internal static T Load<T>(Func<T> build)
        {
            bool was = loading;
            loading = true;
            T made = build();
            loading = was;
            Wake();
            return made;
        }

        internal static void Wake()
        {
            if (loading)
                return;
            foreach (MonoBehaviour mb in Live().OfType<MonoBehaviour>().Where(m => !m.awoken))
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
        }

        internal static GameObject Copy(GameObject o, Transform parent)
        {
            GameObject copy = new GameObject(o.name) { active = o.active };
            Transform t = copy.transform;
            t.localPosition = o.transform.localPosition;
            t.localRotation = o.transform.localRotation;
            t.localScale = o.transform.localScale;
            ((RectTransform)t).sizeDelta = ((RectTransform)o.transform).sizeDelta;
            foreach (Component c in o.components.Skip(1))
            {
                Component k = c.Clone();
                k.gameObject = copy;
                copy.components.Add(k);
            }
            foreach (Transform child in o.transform.children)
                Copy(child.gameObject, t);
            if (parent != null)
                t.SetParent(parent, false);
            return copy;
        }

        internal static void Step(Routine r)
        {
            routines.Remove(r);
            try
            {
                if (!r.owner || r.epoch != r.owner.epoch || !r.body.MoveNext())
                    return;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return;
            }
            object wait = r.body.Current;
            r.endOfFrame = wait is WaitForEndOfFrame;
            r.frame = frame + (r.endOfFrame && !endPhase && !idle ? 0 : 1);
            r.due = wait is WaitForSeconds w ? Time.time + w.seconds - 1e-4f : 0;
            routines.Add(r);
        }

        static bool idle = true;

        /// <summary>One frame of 1/30 s: pending scene, Start, Update, coroutines, Invoke, Destroy, end of frame, Destroy.</summary>
        internal static void Frame()
        {
            frame++;
            idle = false;
            Time.time = frame / 30f;
            SceneManagement.SceneManager.LoadPending();
            List<MonoBehaviour> mbs = Live().OfType<MonoBehaviour>().Where(m => m.enabled).ToList();
            foreach (MonoBehaviour mb in mbs.Where(m => !m.started && m && m.gameObject.activeInHierarchy))
            {
                mb.started = true;
                Call(mb, "Start");
            }
            foreach (MonoBehaviour mb in mbs.Where(m => m.started && m && m.enabled && m.gameObject.activeInHierarchy))
                Call(mb, "Update");
            foreach (Routine r in routines.Where(r => !r.endOfFrame && r.frame <= frame && Time.time >= r.due).ToList())
                Step(r);
            foreach (Routine r in invokes.Where(r => r.frame <= frame && Time.time >= r.due - 1e-4f).ToList())
            {
                invokes.Remove(r);
                if (r.owner)
                    Call(r.owner, r.method);
            }
            KillDoomed();
            endPhase = true;
            foreach (Routine r in routines.Where(r => r.endOfFrame && r.frame <= frame).ToList())
                Step(r);
            endPhase = false;
            KillDoomed();
            idle = true;
        }

        /// <summary>Destroys what Destroy marked: after the updates, before rendering and the end of frame, as Unity does.</summary>
        static void KillDoomed()
        {
            while (doomed.Count > 0)
            {
                Object o = doomed[0];
                doomed.RemoveAt(0);
                Kill(o);
            }
        }

        internal static void Kill(Object o)
        {
            if (o.destroyed)
                return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList())
                    Kill(child.gameObject);
                foreach (Component c in go.components.ToList())
                    Kill(c);
                go.transform.parent?.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb && mb.awoken)
                    Call(mb, "OnDestroy");
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }

        /// <summary>Destroys everything, for a fresh start of the player.</summary>
        internal static void Reset()
        {
            foreach (GameObject go in roots.ToList())
                Kill(go);
            doomed.Clear();
            SceneManagement.SceneManager.pending.Clear();
            Input.pressed = false;
            Input.touches.Clear();
            routines.Clear();
            invokes.Clear();
            frame = 0;
            Time.time = 0;
        }
    }
}
