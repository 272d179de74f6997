// Stand-in for Unity's Post-processing Stack v2: volumes with profiles of effect settings (ColorGrading,
// LensDistortion) made of float parameters, and the camera's PostProcessLayer that blends the enabled
// global volumes on its volume layers, by priority and weight, into the settings it would render with
// (GetSettings<T>). A layer re-blends when told the volumes or their settings changed, as PPv2's does,
// and only while enabled. A volume's `profile` is its own copy of its shared profile, made on first use.
// Only global volumes are blended (local ones would need colliders). Nothing is rendered.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandIn;

namespace UnityEngine.Rendering.PostProcessing
{
    [Serializable]
    public partial class ParameterOverride<T>
    {
        public bool overrideState;
        public T value;
    }

    [Serializable]
    public sealed partial class FloatParameter : global::UnityEngine.Rendering.PostProcessing.ParameterOverride<float>
    {
    }

    public partial class PostProcessEffectSettings : global::UnityEngine.ScriptableObject
    {
        private IEnumerable<FieldInfo> FloatParameters() =>
            GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => f.FieldType == typeof(FloatParameter));

        // A copy whose parameters are its own, as Unity's Instantiate makes of a settings asset
        internal PostProcessEffectSettings Copy()
        {
            var copy = (PostProcessEffectSettings)CreateInstance(GetType());
            copy.name = name;
            foreach (FieldInfo f in FloatParameters())
            {
                var p = (FloatParameter)f.GetValue(this);
                f.SetValue(copy, new FloatParameter { overrideState = p.overrideState, value = p.value });
            }
            return copy;
        }

        // Moves each overridden parameter of `target` towards this one's by the blend factor
        internal void BlendInto(PostProcessEffectSettings target, float factor)
        {
            foreach (FieldInfo f in FloatParameters())
            {
                var from = (FloatParameter)f.GetValue(this);
                var to = (FloatParameter)f.GetValue(target);
                if (from.overrideState) to.value = Mathf.Lerp(to.value, from.value, factor);
            }
        }
    }

    public sealed partial class ColorGrading : global::UnityEngine.Rendering.PostProcessing.PostProcessEffectSettings
    {
        public FloatParameter hueShift = new FloatParameter { value = 0f };
        public FloatParameter saturation = new FloatParameter { value = 0f };
    }

    public sealed partial class LensDistortion : global::UnityEngine.Rendering.PostProcessing.PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter { value = 0f };
    }

    public sealed partial class PostProcessProfile : global::UnityEngine.ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public T AddSettings<T>() where T : PostProcessEffectSettings
        {
            var s = CreateInstance<T>();
            s.name = typeof(T).Name;
            settings.Add(s);
            return s;
        }

        public T GetSetting<T>() where T : PostProcessEffectSettings => settings.OfType<T>().FirstOrDefault();
    }

    public sealed partial class PostProcessVolume : global::UnityEngine.MonoBehaviour
    {
        internal static readonly List<PostProcessVolume> s_enabled = new List<PostProcessVolume>();
        static PostProcessVolume() { Engine.OnReset += () => s_enabled.Clear(); }

        public PostProcessProfile sharedProfile;
        public bool isGlobal;
        public float weight = 1f;
        public float priority;
        private PostProcessProfile m_profile;

        public PostProcessProfile profile
        {
            get
            {
                if (m_profile == null)
                {
                    m_profile = ScriptableObject.CreateInstance<PostProcessProfile>();
                    if (sharedProfile != null)
                        foreach (PostProcessEffectSettings s in sharedProfile.settings) m_profile.settings.Add(s.Copy());
                }
                return m_profile;
            }
            set => m_profile = value;
        }

        private void OnEnable() { s_enabled.Add(this); PostProcessLayer.MarkAllDirty(); }
        private void OnDisable() { s_enabled.Remove(this); PostProcessLayer.MarkAllDirty(); }

        // Tells every enabled layer that a volume's settings changed
        public static void DispatchVolumeSettingsChangedEvent()
        {
            foreach (PostProcessLayer layer in PostProcessLayer.s_enabled.ToArray()) layer.OnVolumeSettingsChanged();
        }
    }

    public sealed partial class PostProcessLayer : global::UnityEngine.MonoBehaviour
    {
        internal static readonly List<PostProcessLayer> s_enabled = new List<PostProcessLayer>();
        static PostProcessLayer() { Engine.OnReset += () => s_enabled.Clear(); }

        public LayerMask volumeLayer;
        private readonly Dictionary<Type, PostProcessEffectSettings> m_blended = new Dictionary<Type, PostProcessEffectSettings>();

        internal static void MarkAllDirty()
        {
            foreach (PostProcessLayer layer in s_enabled.ToArray()) layer.OnGlobalVolumesDirty();
        }

        private void OnEnable() { s_enabled.Add(this); Blend(); }
        private void OnDisable() => s_enabled.Remove(this);

        public void OnGlobalVolumesDirty() => Blend();
        public void OnVolumeSettingsChanged() => Blend();

        // The settings this camera renders with, as last blended
        public T GetSettings<T>() where T : PostProcessEffectSettings
        {
            if (!m_blended.TryGetValue(typeof(T), out PostProcessEffectSettings s))
                m_blended[typeof(T)] = s = ScriptableObject.CreateInstance<T>();
            return (T)s;
        }

        private void Blend()
        {
            m_blended.Clear();
            IEnumerable<PostProcessVolume> volumes = PostProcessVolume.s_enabled
                .Where(v => v && v.isGlobal && v.weight > 0f && (volumeLayer.value & (1 << v.gameObject.layer)) != 0)
                .OrderBy(v => v.priority);
            foreach (PostProcessVolume v in volumes)
                foreach (PostProcessEffectSettings s in v.profile.settings)
                {
                    if (!m_blended.TryGetValue(s.GetType(), out PostProcessEffectSettings target))
                        m_blended[s.GetType()] = target = (PostProcessEffectSettings)ScriptableObject.CreateInstance(s.GetType());
                    s.BlendInto(target, Mathf.Clamp01(v.weight));
                }
        }
    }
}
