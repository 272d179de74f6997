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

namespace RoR2.Projectile
{
    public partial class ProjectileController : global::UnityEngine.Networking.NetworkBehaviour
    {
        public GameObject ghostPrefab;
        public AssetReferenceGameObject ghostPrefabAddress;
        public GameObject owner;
        public float procCoefficient;
    }
    public partial class ProjectileDamage : global::UnityEngine.MonoBehaviour
    {
        public DamageTypeCombo damageType;
    }
    public partial class ProjectileExplosion : global::UnityEngine.MonoBehaviour
    {
        public float blastDamageCoefficient;
        public float blastRadius;
        public float childrenDamageCoefficient;
        public GameObject childrenProjectilePrefab;
        public BlastAttack.FalloffModel falloffModel;
        public bool fireChildren;
        public Vector3 maxAngleOffset;
        public Vector3 minAngleOffset;
    }
    public partial class ProjectileGhostController : global::UnityEngine.MonoBehaviour
    {
    }
    public partial class ProjectileImpactExplosion : global::RoR2.Projectile.ProjectileExplosion
    {
        public bool destroyOnEnemy;
        public bool destroyOnWorld;
        public GameObject impactEffect;
    }
    public partial class ProjectileProximityBeamController : global::UnityEngine.MonoBehaviour
    {
    }
    public partial class ProjectileSingleTargetImpact : global::UnityEngine.MonoBehaviour
    {
        public bool destroyOnWorld;
        public bool destroyWhenNotAlive;
        public string enemyHitSoundString;
        public string hitSoundString;
        public GameObject impactEffect;
    }
}
