// Stand-in for Unity's Animator (no skinning or curves: art is blank). An Animator plays named states, one
// per layer: Play starts a state at a normalized time, CrossFade/CrossFadeInFixedTime start a transition
// to a state (the layer's current state stays the source until the transition's time has passed, and
// GetAnimatorTransitionInfo(layer).anyState is true meanwhile). Any name is a state; its length is that of
// the runtimeAnimatorController's clip of the same name, else 1 s, and its normalizedTime is the time in
// the state over that length. Layers are named by RuntimeAnimatorController.layerNames (GetLayerIndex);
// any layer index >= 0 can be played. Parameters are kept by name. Enabled animators in an active
// hierarchy advance by Time.deltaTime each frame (StandIn.Engine.BeforeLateUpdate); Update(dt) advances
// one by dt. Stand-in convention for humanoid bones: GetBoneTransform(bone) is the animator's descendant
// transform named exactly like the HumanBodyBones value (e.g. "Chest", "LeftHand"), or null.
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public partial class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public partial class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
        public string[] layerNames { get; set; } = { "Base Layer" };
    }

    public partial class Animator : Behaviour
    {
        private static readonly List<Animator> s_enabled = new List<Animator>();
        private static readonly Dictionary<int, string> s_stateNames = new Dictionary<int, string>();

        static Animator()
        {
            Engine.BeforeLateUpdate += () =>
            {
                foreach (Animator animator in s_enabled.ToArray())
                    if (animator && animator.enabled && animator.gameObject.activeInHierarchy) animator.Update(Time.deltaTime);
            };
            Engine.OnReset += s_enabled.Clear;
        }

        private sealed class Layer
        {
            public string state;
            public float time;
            public string nextState;
            public float transitionDuration;
            public float transitionTime;
        }

        [SerializeField] private RuntimeAnimatorController m_controller;
        private readonly List<Layer> m_layers = new List<Layer>();
        private readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
        private readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();

        public RuntimeAnimatorController runtimeAnimatorController { get => m_controller; set => m_controller = value; }

        private void OnEnable() { if (!s_enabled.Contains(this)) s_enabled.Add(this); }
        private void OnDisable() => s_enabled.Remove(this);
        private void OnDestroy() => s_enabled.Remove(this);

        private Layer GetLayer(int index)
        {
            if (index < 0) index = 0;
            while (m_layers.Count <= index) m_layers.Add(new Layer());
            return m_layers[index];
        }

        private string LayerName(int index) =>
            m_controller != null && m_controller.layerNames != null && index < m_controller.layerNames.Length ? m_controller.layerNames[index] : "Layer " + index;

        private float GetStateLength(string stateName)
        {
            if (m_controller != null && m_controller.animationClips != null)
                foreach (AnimationClip clip in m_controller.animationClips)
                    if (clip != null && clip.name == stateName) return clip.length > 0f ? clip.length : 1f;
            return 1f;
        }

        // A stable hash of a state name (Animator.StringToHash)
        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name) hash = (hash ^ c) * 16777619;
                lock (s_stateNames) s_stateNames[hash] = name;
                return hash;
            }
        }

        public int GetLayerIndex(string layerName) =>
            m_controller != null && m_controller.layerNames != null ? System.Array.IndexOf(m_controller.layerNames, layerName) : -1;

        public void Play(string stateName, int layer, float normalizedTime)
        {
            Layer l = GetLayer(layer);
            l.state = stateName;
            l.time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * GetStateLength(stateName);
            l.nextState = null;
            StringToHash(stateName);
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            string name;
            lock (s_stateNames) s_stateNames.TryGetValue(stateNameHash, out name);
            if (name == null) { Debug.LogWarning("Animator.Play: no state with hash " + stateNameHash); return; }
            Play(name, layer, normalizedTime);
        }

        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer)
        {
            if (fixedTransitionDuration <= 0f) { Play(stateName, layer, 0f); return; }
            Layer l = GetLayer(layer);
            l.nextState = stateName;
            l.transitionDuration = fixedTransitionDuration;
            l.transitionTime = 0f;
            StringToHash(stateName);
        }

        // The duration is a fraction of the current state's length
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer)
        {
            Layer l = GetLayer(layer);
            CrossFadeInFixedTime(stateName, normalizedTransitionDuration * (l.state != null ? GetStateLength(l.state) : 0f), layer);
        }

        public void Update(float deltaTime)
        {
            foreach (Layer l in m_layers)
            {
                if (l.state != null) l.time += deltaTime;
                if (l.nextState == null) continue;
                l.transitionTime += deltaTime;
                if (l.transitionTime >= l.transitionDuration)
                {
                    l.state = l.nextState;
                    l.time = l.transitionTime;
                    l.nextState = null;
                }
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Layer l = GetLayer(layerIndex);
            if (l.state == null) return default;
            return new AnimatorStateInfo(l.state, LayerName(layerIndex < 0 ? 0 : layerIndex), l.time / GetStateLength(l.state), GetStateLength(l.state));
        }

        internal string CurrentStateName(int layerIndex) => GetLayer(layerIndex).state;
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) => new AnimatorTransitionInfo(GetLayer(layerIndex).nextState != null);

        public void SetFloat(string name, float value) => m_floats[name] = value;
        public float GetFloat(string name) => m_floats.TryGetValue(name, out float value) ? value : 0f;
        public void SetBool(string name, bool value) => m_bools[name] = value;

        public Transform GetBoneTransform(HumanBodyBones humanBoneId) => FindDescendant(transform, humanBoneId.ToString());

        private static Transform FindDescendant(Transform parent, string name)
        {
            foreach (Transform child in parent)
            {
                if (child.name == name) return child;
                Transform found = FindDescendant(child, name);
                if (found != null) return found;
            }
            return null;
        }
    }

    public partial struct AnimatorStateInfo
    {
        private readonly string m_name;
        private readonly string m_layerName;

        internal AnimatorStateInfo(string name, string layerName, float normalizedTime, float length)
        {
            m_name = name;
            m_layerName = layerName;
            this.normalizedTime = normalizedTime;
            this.length = length;
            fullPathHash = Animator.StringToHash(name);
        }

        // The hash of the state's name, which Animator.Play(int, ...) takes back
        public int fullPathHash { get; }
        public float normalizedTime { get; }
        public float length { get; }

        // The state's name, or "<layer name>.<state name>"
        public bool IsName(string name) => m_name != null && (name == m_name || name == m_layerName + "." + m_name);
    }

    public partial struct AnimatorTransitionInfo
    {
        internal AnimatorTransitionInfo(bool inTransition) { anyState = inTransition; }

        public bool anyState { get; }
    }

    public enum HumanBodyBones : int { Hips = 0, Chest = 8, LeftHand = 17, RightHand = 18 }
}
