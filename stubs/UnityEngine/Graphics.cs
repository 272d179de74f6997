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

namespace UnityEngine
{
    public partial class Camera : global::UnityEngine.Behaviour
    {
    }
    public partial class Material : global::UnityEngine.Object
    {
        public Color color { get => default; set { } }
    }
    public partial class MeshRenderer : global::UnityEngine.Renderer
    {
    }
    public partial class ParticleSystem : global::UnityEngine.Component
    {
        public ParticleSystem.MainModule main { get => default; set { } }
        public ParticleSystem.ShapeModule shape { get => default; set { } }
        public void Stop() { }
        public partial struct MainModule
        {
            public ParticleSystem.MinMaxGradient startColor { get => default; set { } }
            public ParticleSystem.MinMaxCurve startSize { get => default; set { } }
            public ParticleSystem.MinMaxCurve startSpeed { get => default; set { } }
        }
        public partial struct MinMaxCurve
        {
            public float constant { get => default; set { } }
            public static implicit operator ParticleSystem.MinMaxCurve(float constant) { throw new System.NotImplementedException(); }
        }
        public partial struct MinMaxGradient
        {
            public static implicit operator ParticleSystem.MinMaxGradient(Color color) { throw new System.NotImplementedException(); }
        }
        public partial struct ShapeModule
        {
            public Vector3 position { get => default; set { } }
        }
    }
    public partial class Renderer : global::UnityEngine.Component
    {
        public Material[] materials { get => default; set { } }
        public void SetMaterials(Material[] materials, int count) { }
    }
    public partial class SkinnedMeshRenderer : global::UnityEngine.Renderer
    {
    }
    public partial class Sprite : global::UnityEngine.Object
    {
    }
    public partial class Texture : global::UnityEngine.Object
    {
    }
}
