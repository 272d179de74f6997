// The stand-in's own driver for Unity's player loop (not a Unity API): it keeps the scene's root
// objects, calls Unity's messages by name as Unity does, and runs one frame per Step: Start, FixedUpdate
// at a fixed step, Update, invokes and coroutines, animators, LateUpdate, OnGUI, then pending Destroys.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Engine
    {
        internal struct Invocation
        {
            public string method; public float time; public float repeat;
            public Invocation(string method, float time, float repeat) { this.method = method; this.time = time; this.repeat = repeat; }
        }

        private static readonly List<GameObject> s_roots = new List<GameObject>();
        private static readonly HashSet<Component> s_awake = new HashSet<Component>();
        private static readonly HashSet<Component> s_started = new HashSet<Component>();
        private static readonly List<(Object obj, float time)> s_destroyQueue = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_messages = new Dictionary<(Type, string), MethodInfo>();
        private static float s_fixedAccumulator;
        private static GameObject s_assetRoot;

        // Run after each fixed step, once the scripts' FixedUpdate has run (the physics simulation)
        public static event Action AfterFixedUpdate;
        // Run after Update and before LateUpdate (animation)
        public static event Action BeforeLateUpdate;
        // Run by Reset: each part of the stand-in that keeps static state (catalogs, instance lists)
        // registers the clearing of it here, from its static constructor
        public static event Action OnReset;
        // Which local player's keyboard Input reads while a component's message runs (0 when unowned);
        // the game's side sets it to find the player who controls the component's object
        public static Func<Component, int> InputOwner;
        // Exceptions thrown by scripts' messages: Unity logs them and goes on
        public static readonly List<Exception> Errors = new List<Exception>();

        // Prefabs and assets live under this inactive object, so they get no messages until instantiated
        public static Transform AssetRoot
        {
            get
            {
                if (s_assetRoot == null) { s_assetRoot = new GameObject("[Assets]"); s_assetRoot.SetActive(false); }
                return s_assetRoot.transform;
            }
        }

        public static IEnumerable<GameObject> Roots => s_roots.ToArray();

        internal static void AddRoot(GameObject go) { if (!s_roots.Contains(go)) s_roots.Add(go); }
        internal static void RemoveRoot(GameObject go) => s_roots.Remove(go);

        internal static bool IsAwake(Component c) => s_awake.Contains(c);

        internal static void Awaken(Component c)
        {
            if (!s_awake.Add(c)) return;
            Call(c, "Awake");
            if (c is Behaviour b && b.m_enabled && !c.m_destroyed) Call(c, "OnEnable");
        }

        internal static void OnHierarchyActiveChanged(GameObject go, bool isActive)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c.m_destroyed) continue;
                if (isActive)
                {
                    if (!s_awake.Contains(c)) Awaken(c);
                    else if (c is Behaviour b && b.m_enabled) Call(c, "OnEnable");
                }
                else
                {
                    if (c is Behaviour b && b.m_enabled && s_awake.Contains(c)) Call(c, "OnDisable");
                    if (c is MonoBehaviour mb) mb.m_coroutines.Clear();
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
                if (child.gameObject.m_activeSelf) OnHierarchyActiveChanged(child.gameObject, isActive);
        }

        internal static void ScheduleDestroy(Object obj, float delay) => s_destroyQueue.Add((obj, Time.time + delay));

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.m_children.ToArray()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                // Its components stay reachable from each other until all their OnDisable/OnDestroy have run
                Component[] components = go.m_components.ToArray();
                foreach (Component c in components) SendDestroyMessages(c, active);
                foreach (Component c in components) DestroyComponent(c, active);
                if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
                else RemoveRoot(go);
                go.m_destroyed = true;
            }
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.m_components.Remove(c);
            }
            else obj.m_destroyed = true;
        }

        private static void SendDestroyMessages(Component c, bool active)
        {
            if (c.m_destroyed || !s_awake.Remove(c)) return;
            if (active && c is Behaviour b && b.m_enabled) Call(c, "OnDisable");
            Call(c, "OnDestroy");
        }

        private static void DestroyComponent(Component c, bool active)
        {
            if (c.m_destroyed) return;
            SendDestroyMessages(c, active);
            c.m_destroyed = true;
            s_awake.Remove(c);
            s_started.Remove(c);
        }

        // Unity finds a message by name on the most derived class that declares it, at any visibility
        private static MethodInfo FindMessage(Type type, string message)
        {
            if (s_messages.TryGetValue((type, message), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (found != null) break;
            }
            return s_messages[(type, message)] = found;
        }

        internal static void Call(Component c, string message)
        {
            MethodInfo method = FindMessage(c.GetType(), message);
            if (method == null) return;
            Input.CurrentPlayer = InputOwner?.Invoke(c) ?? 0;
            try
            {
                object result = method.Invoke(c, null);
                if (result is System.Collections.IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { LogError(e.InnerException); }
        }

        internal static void LogError(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        public static IEnumerable<GameObject> AllGameObjects()
        {
            var all = new List<GameObject>();
            void Walk(Transform t) { all.Add(t.gameObject); foreach (Transform c in t.m_children.ToArray()) Walk(c); }
            foreach (GameObject root in s_roots.ToArray()) Walk(root.transform);
            return all;
        }

        public static IEnumerable<Component> AllComponents() => AllGameObjects().SelectMany(g => g.m_components.Where(c => !c.m_destroyed));

        // The behaviours that get this frame's messages: awake, enabled, in an active hierarchy
        private static List<Behaviour> LiveBehaviours() =>
            AllGameObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.m_components.OfType<Behaviour>())
                .Where(b => b.m_enabled && !b.m_destroyed && s_awake.Contains(b)).ToList();

        private static void Broadcast(List<Behaviour> behaviours, string message)
        {
            foreach (Behaviour b in behaviours)
                if (!b.m_destroyed && b.m_enabled && b.gameObject.activeInHierarchy) Call(b, message);
        }

        private static void RunStarts()
        {
            foreach (Behaviour b in LiveBehaviours())
                if (s_started.Add(b)) Call(b, "Start");
        }

        // Runs one frame of dt seconds
        public static void Step(float dt)
        {
            Time.Advance(dt);
            Input.NextFrame();

            RunStarts();
            s_fixedAccumulator += dt;
            while (s_fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                s_fixedAccumulator -= Time.fixedDeltaTime;
                Time.BeginFixedStep();
                Broadcast(LiveBehaviours(), "FixedUpdate");
                AfterFixedUpdate?.Invoke();
                Time.EndFixedStep();
                RunStarts();
            }

            Broadcast(LiveBehaviours(), "Update");
            foreach (MonoBehaviour mb in LiveBehaviours().OfType<MonoBehaviour>())
            {
                RunInvokes(mb);
                foreach (Coroutine routine in mb.m_coroutines.ToArray()) routine.Step();
                mb.m_coroutines.RemoveAll(r => r.done);
            }
            BeforeLateUpdate?.Invoke();
            Broadcast(LiveBehaviours(), "LateUpdate");

            GUI.BeginFrame();
            Broadcast(LiveBehaviours(), "OnGUI");

            foreach (var pending in s_destroyQueue.ToArray())
            {
                if (pending.time > Time.time) continue;
                s_destroyQueue.Remove(pending);
                DestroyNow(pending.obj);
            }
        }

        private static void RunInvokes(MonoBehaviour mb)
        {
            for (int i = 0; i < mb.m_invokes.Count; i++)
            {
                Invocation inv = mb.m_invokes[i];
                if (inv.time > Time.time) continue;
                if (inv.repeat >= 0f) { inv.time += Math.Max(inv.repeat, Time.deltaTime); mb.m_invokes[i] = inv; }
                else { mb.m_invokes.RemoveAt(i); i--; }
                MethodInfo method = FindMessage(mb.GetType(), inv.method);
                if (method == null) continue;
                Input.CurrentPlayer = InputOwner?.Invoke(mb) ?? 0;
                try { method.Invoke(mb, null); }
                catch (TargetInvocationException e) { LogError(e.InnerException); }
            }
        }

        // Runs frames of dt until the given seconds have passed
        public static void Run(float seconds, float dt)
        {
            for (float t = 0f; t < seconds - 1e-5f; t += dt) Step(dt);
        }

        // Empties the scene and the clock, for a new start in the same process
        public static void Reset()
        {
            foreach (GameObject root in s_roots.ToArray()) DestroyNow(root);
            s_roots.Clear(); s_awake.Clear(); s_started.Clear(); s_destroyQueue.Clear(); Errors.Clear();
            s_assetRoot = null; s_fixedAccumulator = 0f;
            Time.Reset(); Input.Reset(); GUI.BeginFrame(); Debug.Logged.Clear(); UnityEngine.Random.InitState(0);
            OnReset?.Invoke();
        }
    }
}
