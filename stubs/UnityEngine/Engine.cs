// Stand-in for the engine's (Unity's) player loop: not an engine type, the one entry for host and tests (Step, Run) that sends the messages in the engine's order.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Action> endOfFrame = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Register(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void Unregister(GameObject go) => roots.Remove(go);
        internal static bool IsLive(GameObject root) => roots.Contains(root);
        internal static void AtEndOfFrame(Action a) => endOfFrame.Add(a);

        /// <summary>True while a scene builder runs: Awake and OnEnable wait for EndLoad.</summary>
        public static bool Loading { get; private set; }
        public static void BeginLoad() => Loading = true;
        /// <summary>Ends a scene build: every active object gets Awake and OnEnable, as after a scene file loads.</summary>
        public static void EndLoad()
        {
            Loading = false;
            foreach (var g in roots.ToArray()) if (g.activeSelf) g.Wake();
        }

        /// <summary>A prefab: an object outside the scene, which gets no messages until Instantiate clones it into the scene.</summary>
        public static GameObject NewPrefab(string name) => new GameObject(name, false);

        /// <summary>Every live object, roots first and then their children, inactive ones too.</summary>
        public static IEnumerable<GameObject> All()
        {
            var stack = new Stack<GameObject>(roots.AsEnumerable().Reverse());
            while (stack.Count > 0)
            {
                var g = stack.Pop();
                yield return g;
                for (int i = g.transform.children.Count - 1; i >= 0; i--) stack.Push(g.transform.children[i].gameObject);
            }
        }

        /// <summary>Unloads every object, DontDestroyOnLoad ones too, and resets time and input: a fresh start for a test.</summary>
        public static void Reset()
        {
            foreach (var g in roots.ToArray()) g.DestroyNow();
            roots.Clear(); endOfFrame.Clear();
            Time.Reset(); Input.Reset();
        }

        internal static void UnloadScene()
        {
            foreach (var g in roots.ToArray()) if (!g.dontDestroy) g.DestroyNow();
        }

        static List<MonoBehaviour> Live() =>
            All().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        /// <summary>One frame of dt seconds: Start, FixedUpdate, physics, Update, due Invokes, coroutines, LateUpdate.</summary>
        public static void Step(float dt)
        {
            Time.Advance(dt);
            foreach (var mb in Live())
                if (mb.isActiveAndEnabled && !mb.started) { mb.started = true; Call(mb, "Start", null); }
            Time.inFixed = true;
            foreach (var mb in Live()) if (mb.isActiveAndEnabled) Call(mb, "FixedUpdate", null);
            Physics2D.Simulate(Time.fixedDeltaTime);
            Time.inFixed = false;
            foreach (var mb in Live()) if (mb.isActiveAndEnabled && mb.started) Call(mb, "Update", null);
            foreach (var mb in All().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList()) mb.RunInvokes();
            foreach (var mb in Live()) mb.RunCoroutines();
            foreach (var mb in Live()) if (mb.isActiveAndEnabled && mb.started) Call(mb, "LateUpdate", null);
            Input.EndFrame();
            var eof = endOfFrame.ToList();
            endOfFrame.Clear();
            foreach (var a in eof) a();
        }

        /// <summary>Runs frames at 60 a second for the given seconds.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds * 60));
            for (int i = 0; i < frames; i++) Step(1f / 60f);
        }

        static MethodInfo Find(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var m)) return m;
            for (Type k = t; k != null && m == null; k = k.BaseType)
                m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(t, name)] = m;
        }

        /// <summary>Calls a method by name, as the engine sends a message; false if the object has none.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg)
        {
            var m = Find(mb.GetType(), name);
            if (m == null) return false;
            Invoke(mb, m, arg);
            return true;
        }

        internal static object Invoke(MonoBehaviour mb, string name, object arg)
        {
            var m = Find(mb.GetType(), name);
            if (m == null) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called."); return null; }
            return Invoke(mb, m, arg);
        }

        static object Invoke(MonoBehaviour mb, MethodInfo m, object arg)
        {
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].HasDefaultValue ? ps[0].DefaultValue : ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            // As the engine does, an exception in a script is logged and the frame goes on.
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }
    }
}
