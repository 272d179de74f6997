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

namespace KinematicCharacterController
{
    public abstract partial class BaseCharacterController : global::UnityEngine.MonoBehaviour
    {
        public KinematicCharacterMotor Motor { get; private set; }
    }
    public partial class KinematicCharacterMotor : global::UnityEngine.MonoBehaviour
    {
        public Rigidbody AttachedRigidbodyOverride;
        public CapsuleCollider Capsule;
        public BaseCharacterController CharacterController;
        public bool DiscreteCollisionEvents;
        public float GroundDetectionExtraDistance;
        public bool HasPlanarConstraint;
        public bool InteractiveRigidbodyHandling;
        public bool LedgeAndDenivelationHandling;
        public float MaxStableDenivelationAngle;
        public float MaxStableDistanceFromLedge;
        public float MaxStableSlopeAngle;
        public float MaxStepHeight;
        public float MinRequiredStepDepth;
        public Vector3 PlanarConstraintAxis;
        public bool PreserveAttachedRigidbodyMomentum;
        public RigidbodyInteractionType RigidbodyInteractionType;
        public StepHandlingMethod StepHandling;
        public void ForceUnground(float time = 0.1f) { }
        public void MoveCharacter(Vector3 toPosition) { }
        public void RebuildCollidableLayers() { }
        public void SetPosition(Vector3 position, bool bypassInterpolation = true) { }
    }
    public enum RigidbodyInteractionType : int { None = 0 }
    public enum StepHandlingMethod : int { None = 0 }
}
