// SKELETON: declarations only, to be given their behaviour
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Events;
using UnityEngine.AddressableAssets;
using RoR2;
using RoR2.Skills;
using RoR2.Navigation;
using RoR2.UI;
using RoR2.CharacterAI;
using EntityStates;
using BepInEx.Configuration;
using KinematicCharacterController;
using Rewired;
using Mono.Cecil.Cil;
using Object = UnityEngine.Object;

namespace UnityEngine.Rendering.PostProcessing
{
    public partial class ColorGrading : global::UnityEngine.Rendering.PostProcessing.PostProcessEffectSettings
    {
        public FloatParameter hueShift;
        public FloatParameter saturation;
    }
    public partial class FloatParameter : global::UnityEngine.Rendering.PostProcessing.ParameterOverride<float>
    {
    }
    public partial class LensDistortion : global::UnityEngine.Rendering.PostProcessing.PostProcessEffectSettings
    {
        public FloatParameter intensity;
    }
    public partial class ParameterOverride<T>
    {
        public bool overrideState;
        public T value;
    }
    public partial class PostProcessEffectSettings : global::UnityEngine.ScriptableObject
    {
    }
    public partial class PostProcessLayer : global::UnityEngine.MonoBehaviour
    {
        public void OnGlobalVolumesDirty() { }
        public void OnVolumeSettingsChanged() { }
    }
    public partial class PostProcessProfile : global::UnityEngine.ScriptableObject
    {
        public T GetSetting<T>() where T : PostProcessEffectSettings { throw new System.NotImplementedException(); }
    }
    public partial class PostProcessVolume : global::UnityEngine.MonoBehaviour
    {
        public bool isGlobal;
        public float weight;
        public PostProcessProfile profile { get => default; set { } }
        public static void DispatchVolumeSettingsChangedEvent() { }
    }
}
