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


namespace UnityEngine
{
    public class AnimationClip : global::UnityEngine.Object
    {
        public float length { get => default; set { } }
    }
    public class Animator : global::UnityEngine.Behaviour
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
    public struct AnimatorStateInfo
    {
        public int fullPathHash { get => default; set { } }
        public float normalizedTime { get => default; set { } }
        public bool IsName(string name) { throw new System.NotImplementedException(); }
    }
    public struct AnimatorTransitionInfo
    {
        public bool anyState { get => default; set { } }
    }
    public class AssetBundle : global::UnityEngine.Object
    {
    }
    public class Camera : global::UnityEngine.Behaviour
    {
    }
    public class CapsuleCollider : global::UnityEngine.Collider
    {
        public Vector3 center { get => default; set { } }
        public int direction { get => default; set { } }
        public float height { get => default; set { } }
        public float radius { get => default; set { } }
    }
    public class Collider : global::UnityEngine.Component
    {
        public bool isTrigger { get => default; set { } }
        public PhysicMaterial material { get => default; set { } }
        public Vector3 ClosestPoint(Vector3 position) { throw new System.NotImplementedException(); }
    }
    public enum CollisionDetectionMode : int { Discrete = 0 }
    public enum HumanBodyBones : int { Chest = 8, Hips = 0, LeftHand = 17, RightHand = 18 }
    public class Material : global::UnityEngine.Object
    {
        public Color color { get => default; set { } }
    }
    public class MeshRenderer : global::UnityEngine.Renderer
    {
    }
    public class ParticleSystem : global::UnityEngine.Component
    {
        public ParticleSystem.MainModule main { get => default; set { } }
        public ParticleSystem.ShapeModule shape { get => default; set { } }
        public void Stop() { }
        public struct MainModule
        {
            public ParticleSystem.MinMaxGradient startColor { get => default; set { } }
            public ParticleSystem.MinMaxCurve startSize { get => default; set { } }
            public ParticleSystem.MinMaxCurve startSpeed { get => default; set { } }
        }
        public struct MinMaxCurve
        {
            public float constant { get => default; set { } }
            public static implicit operator ParticleSystem.MinMaxCurve(float constant) { throw new System.NotImplementedException(); }
        }
        public struct MinMaxGradient
        {
            public static implicit operator ParticleSystem.MinMaxGradient(Color color) { throw new System.NotImplementedException(); }
        }
        public struct ShapeModule
        {
            public Vector3 position { get => default; set { } }
        }
    }
    public class PhysicMaterial : global::UnityEngine.Object
    {
    }
    public class Physics
    {
        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask) { throw new System.NotImplementedException(); }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) { throw new System.NotImplementedException(); }
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction) { throw new System.NotImplementedException(); }
    }
    public enum QueryTriggerInteraction : int { Ignore = 1 }
    public class Renderer : global::UnityEngine.Component
    {
        public Material[] materials { get => default; set { } }
        public void SetMaterials(Material[] materials, int count) { }
    }
    public class Rigidbody : global::UnityEngine.Component
    {
        public float angularDrag { get => default; set { } }
        public CollisionDetectionMode collisionDetectionMode { get => default; set { } }
        public RigidbodyConstraints constraints { get => default; set { } }
        public float drag { get => default; set { } }
        public RigidbodyInterpolation interpolation { get => default; set { } }
        public bool isKinematic { get => default; set { } }
        public float mass { get => default; set { } }
        public bool useGravity { get => default; set { } }
        public Vector3 velocity { get => default; set { } }
        public void MovePosition(Vector3 position) { }
    }
    [System.Flags] public enum RigidbodyConstraints : int { None = 0 }
    public enum RigidbodyInterpolation : int { None = 0 }
    public class RuntimeAnimatorController : global::UnityEngine.Object
    {
        public AnimationClip[] animationClips { get => default; set { } }
    }
    public class SkinnedMeshRenderer : global::UnityEngine.Renderer
    {
    }
    public class SphereCollider : global::UnityEngine.Collider
    {
        public float radius { get => default; set { } }
    }
    public class Sprite : global::UnityEngine.Object
    {
    }
    public class Texture : global::UnityEngine.Object
    {
    }
}
