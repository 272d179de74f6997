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
    public partial class CapsuleCollider : global::UnityEngine.Collider
    {
        public Vector3 center { get => default; set { } }
        public int direction { get => default; set { } }
        public float height { get => default; set { } }
        public float radius { get => default; set { } }
    }
    public partial class Collider : global::UnityEngine.Component
    {
        public bool isTrigger { get => default; set { } }
        public PhysicMaterial material { get => default; set { } }
        public Vector3 ClosestPoint(Vector3 position) { throw new System.NotImplementedException(); }
    }
    public enum CollisionDetectionMode : int { Discrete = 0 }
    public partial class PhysicMaterial : global::UnityEngine.Object
    {
    }
    public partial class Physics
    {
        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask) { throw new System.NotImplementedException(); }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) { throw new System.NotImplementedException(); }
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction) { throw new System.NotImplementedException(); }
    }
    public enum QueryTriggerInteraction : int { Ignore = 1 }
    public partial class Rigidbody : global::UnityEngine.Component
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
    public partial class SphereCollider : global::UnityEngine.Collider
    {
        public float radius { get => default; set { } }
    }
}
