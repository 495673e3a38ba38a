// Stand-in for the engine's (Unity's) GameObject, Component, Behaviour and Transform: hierarchy, active state, components and messages by name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool dontDestroy;
        public bool activeSelf { get; internal set; } = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool register)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            if (register) Engine.Register(this);
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelf) return false;
                var p = transform.parent;
                return p == null ? Engine.IsLive(this) : p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            bool now = activeInHierarchy;
            if (!was && now) Wake();
            else if (was && !now) Sleep();
        }

        /// <summary>Awake (once) and OnEnable for every component under this object that is active now.</summary>
        internal void Wake()
        {
            if (!activeInHierarchy) return;
            foreach (var c in components.ToArray())
                if (c is Behaviour b) b.Activate();
            foreach (var ch in transform.children.ToArray())
                if (ch.gameObject.activeSelf) ch.gameObject.Wake();
        }

        internal void Sleep()
        {
            foreach (var c in components.ToArray())
                if (c is Behaviour b) b.Deactivate();
            foreach (var ch in transform.children.ToArray())
                if (ch.gameObject.activeSelf) ch.gameObject.Sleep();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(t, true);
            c.gameObject = this;
            components.Add(c);
            if (c is Behaviour b && activeInHierarchy) b.Activate();
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type t) => components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed);
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, List<T> list, bool inactive)
        {
            if (!inactive && !go.activeInHierarchy) return;
            list.AddRange(go.components.OfType<T>());
            foreach (var ch in go.transform.children) Collect(ch.gameObject, list, inactive);
        }

        public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool found = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && Engine.Call(mb, method, value)) found = true;
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + method + " has no receiver on " + name);
        }
        public void SendMessage(string method, SendMessageOptions options) => SendMessage(method, null, options);

        internal void DestroyNow()
        {
            if (destroyed) return;
            foreach (var ch in transform.children.ToArray()) ch.gameObject.DestroyNow();
            if (activeInHierarchy) Sleep();
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb) Engine.Call(mb, "OnDestroy", null);
            transform.SetParent(null);
            Engine.Unregister(this);
            foreach (var c in components) c.destroyed = true;
            destroyed = true;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject { get => go; internal set => go = value; }
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool awoken, started, onEnabled;
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (value && go != null && go.activeInHierarchy) Activate();
                else if (!value) { if (onEnabled) { onEnabled = false; Message("OnDisable"); } }
            }
        }
        public bool isActiveAndEnabled => _enabled && go != null && go.activeInHierarchy;

        void Message(string m) { if (this is MonoBehaviour mb) Engine.Call(mb, m, null); }

        internal void Activate()
        {
            // While a scene is being built its objects wait, as a scene file's do, until all are wired.
            if (Engine.Loading) return;
            if (!awoken) { awoken = true; Message("Awake"); }
            if (_enabled && !onEnabled && go.activeInHierarchy) { onEnabled = true; Message("OnEnable"); }
        }
        internal virtual void Deactivate()
        {
            if (onEnabled) { onEnabled = false; Message("OnDisable"); }
        }
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => _parent; set => SetParent(value); }
        public Transform root => _parent == null ? this : _parent.root;
        /// <summary>
        /// Matches only a direct child's exact name; Unity's Transform.Find also takes a
        /// slash-separated path to reach deeper descendants.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);

        public void SetParent(Transform p) => SetParent(p, true);
        /// <summary>
        /// When worldPositionStays is true, this stub keeps only the world position, while Unity
        /// also keeps the world rotation and scale.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (_parent == p) return;
            Vector3 world = position;
            bool was = go.activeInHierarchy;
            if (_parent != null) _parent.children.Remove(this);
            else Engine.Unregister(go);
            _parent = p;
            if (p != null) p.children.Add(this);
            else if (!go.destroyed) Engine.Register(go);
            if (worldPositionStays) position = world;
            bool now = go.activeInHierarchy;
            if (!was && now) go.Wake(); else if (was && !now) go.Sleep();
        }

        /// <summary>World position: the parent's position plus this local position.</summary>
        public Vector3 position
        {
            // Parent rotation and scale are ignored here, while Unity passes the position through
            // the parent's full transform. A child at local (1, 0, 0) under a parent at (5, 0, 0)
            // turned 90 degrees about z is at (6, 0, 0) in this stub but at (5, 1, 0) in Unity.
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }
        /// <summary>
        /// The world rotation here is just the local one, while Unity combines it with every
        /// parent's rotation.
        /// </summary>
        public Quaternion rotation { get => localRotation; set => localRotation = value; }
        public Vector3 eulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
    }
}
