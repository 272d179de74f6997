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
    public partial class AnimationClip : global::UnityEngine.Object
    {
        public float length { get => default; set { } }
    }
    public partial class Animator : global::UnityEngine.Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get => default; set { } }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { }
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer) { }
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) { throw new System.NotImplementedException(); }
        public Transform GetBoneTransform(HumanBodyBones humanBoneId) { throw new System.NotImplementedException(); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { throw new System.NotImplementedException(); }
        public float GetFloat(string name) { throw new System.NotImplementedException(); }
        public int GetLayerIndex(string layerName) { throw new System.NotImplementedException(); }
        public void Play(int stateNameHash, int layer, float normalizedTime) { }
        public void Play(string stateName, int layer, float normalizedTime) { }
        public void SetBool(string name, bool value) { }
        public void SetFloat(string name, float value) { }
        public void Update(float deltaTime) { }
    }
    public partial struct AnimatorStateInfo
    {
        public int fullPathHash { get => default; set { } }
        public float normalizedTime { get => default; set { } }
        public bool IsName(string name) { throw new System.NotImplementedException(); }
    }
    public partial struct AnimatorTransitionInfo
    {
        public bool anyState { get => default; set { } }
    }
    public enum HumanBodyBones : int { Chest = 8, Hips = 0, LeftHand = 17, RightHand = 18 }
    public partial class RuntimeAnimatorController : global::UnityEngine.Object
    {
        public AnimationClip[] animationClips { get => default; set { } }
    }
}
