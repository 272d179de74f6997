// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, ScriptableObject): a GameObject hierarchy with components, Unity's messages called
// by name (Awake/OnEnable on add or activation, Start before the first Update, OnDisable/OnDestroy on
// Destroy), Instantiate cloning a hierarchy with its serialized field values, Invoke and coroutines.
// Written from the mod's callers; the frame loop that drives it is StandIn.Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public class Object
    {
        private static int s_nextId = 1;
        private int m_instanceId = s_nextId++;
        internal void NewInstanceId() => m_instanceId = s_nextId++;
        internal bool m_destroyed;

        private string m_name = "";
        public virtual string name { get => m_name; set => m_name = value; }

        public int GetInstanceID() => m_instanceId;
        /// <summary>
        /// Gives the short type name in parentheses, while Unity gives the full one, such as
        /// "UnityEngine.GameObject".
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.m_destroyed) return;
            Engine.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj)
        {
            if (obj is null || obj.m_destroyed) return;
            Engine.DestroyNow(obj);
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, position, rotation);


        // A destroyed object compares equal to null, as in Unity
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || x.m_destroyed, yNull = y is null || y.m_destroyed;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => !(exists is null) && !exists.m_destroyed;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && m_destroyed;
        public override int GetHashCode() => m_instanceId;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)), true)
        {
            foreach (Type type in components)
                if (type != typeof(RectTransform) && type != typeof(Transform)) AddComponent(type);
        }
        internal GameObject(string name, bool rectTransform, bool addToScene)
        {
            this.name = name;
            Component t = rectTransform ? new RectTransform() : new Transform();
            t.m_gameObject = this;
            t.name = name;
            m_components.Add(t);
            if (addToScene) Engine.AddRoot(this);
        }

        public Transform transform => (Transform)m_components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is kept as the layer in this stub, while Unity accepts only 0 to 31 and logs an
        /// error for other values.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is taken as the tag in this stub, while Unity throws for a tag that is not
        /// defined in its tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => m_activeSelf && !m_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return transform;
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_gameObject = this;
            c.name = name;
            m_components.Add(c);
            if (activeInHierarchy) Engine.Awaken(c);
            return c;
        }

        public T GetComponent<T>() => transform.GetComponent<T>();
        public Component GetComponent(Type type) => transform.GetComponent(type);
        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => transform.GetComponentInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();
        public T[] GetComponents<T>() => transform.GetComponents<T>();
        public T[] GetComponentsInChildren<T>() => transform.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => transform.GetComponentsInChildren<T>(includeInactive);

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool wasActive = activeInHierarchy;
            m_activeSelf = value;
            bool isActive = activeInHierarchy;
            if (wasActive != isActive) Engine.OnHierarchyActiveChanged(this, isActive);
        }

    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject.transform;
        // A component's name is its GameObject's, as in Unity (so a renamed clone is found by Find)
        public override string name { get => m_gameObject != null ? m_gameObject.name : base.name; set { if (m_gameObject != null) m_gameObject.name = value; else base.name = value; } }
        public string tag { get => m_gameObject.tag; set => m_gameObject.tag = value; }

        public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
        public Component GetComponent(Type type) => m_gameObject.m_components.FirstOrDefault(c => type.IsInstanceOfType(c) && c);
        public Component GetComponent(string type) => m_gameObject.m_components.FirstOrDefault(c => c.GetType().Name == type && c);
        public T[] GetComponents<T>() => m_gameObject.m_components.Where(c => !c.m_destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            // Active means active itself, counted from the searched object down: a prefab under the
            // inactive asset root is searched like an active object (R2API's prefabs rely on it)
            void Walk(Transform t)
            {
                if (!includeInactive && !t.gameObject.m_activeSelf) return;
                found.AddRange(t.GetComponents<T>());
                foreach (Transform child in t.m_children.ToArray()) Walk(child);
            }
            Walk(transform);
            return found.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (gameObject != null && gameObject.activeInHierarchy && Engine.IsAwake(this))
                    Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Engine.Invocation> m_invokes = new List<Engine.Invocation>();
        internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

        public void Invoke(string methodName, float time) => m_invokes.Add(new Engine.Invocation(methodName, Time.time + time, -1f));
        public void InvokeRepeating(string methodName, float time, float repeatRate) => m_invokes.Add(new Engine.Invocation(methodName, Time.time + time, repeatRate));
        public void CancelInvoke() => m_invokes.Clear();
        public void CancelInvoke(string methodName) => m_invokes.RemoveAll(i => i.method == methodName);

        /// <summary>
        /// Starts the coroutine even on an inactive object, while Unity refuses to start it there
        /// and logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(routine);
            m_coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) => routine.done = true;
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    // A coroutine steps its enumerator once per frame, or after the time that a WaitForSeconds names
    public sealed class Coroutine : YieldInstruction
    {
        private readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        private float m_resumeTime;
        internal bool done;

        internal Coroutine(IEnumerator routine) { m_stack.Push(routine); }

        internal void Step()
        {
            if (done || Time.time < m_resumeTime) return;
            while (m_stack.Count > 0)
            {
                IEnumerator top = m_stack.Peek();
                if (!top.MoveNext()) { m_stack.Pop(); continue; }
                switch (top.Current)
                {
                    case WaitForSeconds wait: m_resumeTime = Time.time + wait.m_seconds; return;
                    case IEnumerator nested: m_stack.Push(nested); continue;
                    case Coroutine other when !other.done: m_stack.Push(WaitFor(other)); return;
                    default: return;
                }
            }
            done = true;
        }

        private static IEnumerator WaitFor(Coroutine other)
        {
            while (!other.done) yield return null;
        }
    }
}
