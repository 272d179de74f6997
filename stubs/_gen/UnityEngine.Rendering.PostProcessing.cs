// GENERATED SKELETON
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
    public class ColorGrading : global::UnityEngine.Rendering.PostProcessing.PostProcessEffectSettings
    {
        public FloatParameter hueShift;
        public FloatParameter saturation;
    }
    public class FloatParameter : global::UnityEngine.Rendering.PostProcessing.ParameterOverride<float>
    {
    }
    public class LensDistortion : global::UnityEngine.Rendering.PostProcessing.PostProcessEffectSettings
    {
        public FloatParameter intensity;
    }
    public class ParameterOverride<T>
    {
        public bool overrideState;
        public T value;
    }
    public class PostProcessEffectSettings : global::UnityEngine.ScriptableObject
    {
    }
    public class PostProcessLayer : global::UnityEngine.MonoBehaviour
    {
        public void OnGlobalVolumesDirty() { }
        public void OnVolumeSettingsChanged() { }
    }
    public class PostProcessProfile : global::UnityEngine.ScriptableObject
    {
        public T GetSetting<T>() where T : PostProcessEffectSettings { throw new System.NotImplementedException(); }
    }
    public class PostProcessVolume : global::UnityEngine.MonoBehaviour
    {
        public bool isGlobal;
        public float weight;
        public PostProcessProfile profile { get => default; set { } }
        public static void DispatchVolumeSettingsChangedEvent() { }
    }
}
