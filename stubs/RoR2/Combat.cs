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

namespace RoR2
{
    public partial class BlastAttack
    {
        public enum FalloffModel : int { None = 0 }
    }
    public partial class BuffDef : global::UnityEngine.ScriptableObject
    {
        public BuffIndex buffIndex { get => default; set { } }
    }
    public enum BuffIndex : int {  }
    public partial class CharacterDeathBehavior : global::UnityEngine.MonoBehaviour
    {
        public void OnDeath() => On.RoR2.CharacterDeathBehavior.OnDeath_Chain((s) => s.OnDeathBody())(this);
        private void OnDeathBody() { }
        public SerializableEntityStateType deathState;
        public EntityStateMachine deathStateMachine;
    }
    public enum DamageColorIndex : byte {  }
    public partial class DamageInfo
    {
        public DamageInfo() { }
        public GameObject attacker;
        public bool crit;
        public float damage;
        public DamageColorIndex damageColorIndex;
        public DamageTypeCombo damageType;
        public Vector3 force;
        public Vector3 position;
        public float procCoefficient;
    }
    public partial class DamageReport
    {
        public CharacterBody attackerBody;
        public HealthComponent victim;
    }
    [System.Flags] public enum DamageType : uint { Generic = 0, Stun1s = 32, SuperFrostBite = 268435456 }
    public partial struct DamageTypeCombo
    {
        public DamageType damageType;
        public static explicit operator ulong(DamageTypeCombo dtc) { throw new System.NotImplementedException(); }
        public static implicit operator DamageTypeCombo(DamageType dt) { throw new System.NotImplementedException(); }
    }
    public partial class DeathRewards : global::UnityEngine.MonoBehaviour
    {
        public void OnKilledServer(global::RoR2.DamageReport damageReport) => On.RoR2.DeathRewards.OnKilledServer_Chain((s, damageReport) => s.OnKilledServerBody(damageReport))(this, damageReport);
        private void OnKilledServerBody(global::RoR2.DamageReport damageReport) { }
    }
    public partial class EffectData
    {
        public EffectData() { }
        public Vector3 origin;
        public Quaternion rotation;
        public float scale;
    }
    public static partial class EffectManager
    {
        public static void SimpleEffect(GameObject effectPrefab, Vector3 position, Quaternion rotation, bool transmit) { }
        public static void SpawnEffect(GameObject effectPrefab, EffectData effectData, bool transmit) { }
    }
    public partial class FriendlyFireManager : global::UnityEngine.Networking.NetworkBehaviour
    {
        public static FriendlyFireManager.FriendlyFireMode friendlyFireMode { get => default; set { } }
        public enum FriendlyFireMode : int { Off = 0 }
    }
    public partial class GlobalEventManager : global::UnityEngine.MonoBehaviour
    {
        public void OnHitEnemy(global::RoR2.DamageInfo damageInfo, global::UnityEngine.GameObject victim) => On.RoR2.GlobalEventManager.OnHitEnemy_Chain((s, damageInfo, victim) => s.OnHitEnemyBody(damageInfo, victim))(this, damageInfo, victim);
        private void OnHitEnemyBody(global::RoR2.DamageInfo damageInfo, global::UnityEngine.GameObject victim) { }
        public static GlobalEventManager instance;
        public void OnHitAll(DamageInfo damageInfo, GameObject hitObject) { }
    }
    public partial class HealthComponent : global::UnityEngine.Networking.NetworkBehaviour
    {
        public void TakeDamageForce(global::UnityEngine.Vector3 force, bool alwaysApply, bool disableAirControlUntilCollision) => On.RoR2.HealthComponent.TakeDamageForce_Vector3_bool_bool_Chain((s, force, alwaysApply, disableAirControlUntilCollision) => s.TakeDamageForceBody(force, alwaysApply, disableAirControlUntilCollision))(this, force, alwaysApply, disableAirControlUntilCollision);
        private void TakeDamageForceBody(global::UnityEngine.Vector3 force, bool alwaysApply, bool disableAirControlUntilCollision) { }
        public void TakeDamageForce(global::RoR2.DamageInfo damageInfo, bool alwaysApply, bool disableAirControlUntilCollision) => On.RoR2.HealthComponent.TakeDamageForce_DamageInfo_bool_bool_Chain((s, damageInfo, alwaysApply, disableAirControlUntilCollision) => s.TakeDamageForceBody(damageInfo, alwaysApply, disableAirControlUntilCollision))(this, damageInfo, alwaysApply, disableAirControlUntilCollision);
        private void TakeDamageForceBody(global::RoR2.DamageInfo damageInfo, bool alwaysApply, bool disableAirControlUntilCollision) { }
        public void TakeDamage(global::RoR2.DamageInfo damageInfo) => On.RoR2.HealthComponent.TakeDamage_Chain((s, damageInfo) => s.TakeDamageBody(damageInfo))(this, damageInfo);
        private void TakeDamageBody(global::RoR2.DamageInfo damageInfo) { }
        public float barrier;
        public CharacterBody body;
        public bool dontShowHealthbar;
        public float globalDeathEventChanceCoefficient;
        public float health;
        public float magnetiCharge;
        public float shield;
        public bool alive { get => default; set { } }
        public float combinedHealth { get => default; set { } }
        public float combinedHealthFraction { get => default; set { } }
        public HealthComponent.HealthBarValues GetHealthBarValues() { throw new System.NotImplementedException(); }
        public partial struct HealthBarValues
        {
            public float maxHealthDisplayValue;
        }
    }
    public partial class HurtBox : global::UnityEngine.MonoBehaviour
    {
        public HurtBox.DamageModifier damageModifier;
        public HealthComponent healthComponent;
        public HurtBoxGroup hurtBoxGroup;
        public short indexInGroup;
        public bool isBullseye;
        public Collider collider { get => default; set { } }
        public TeamIndex teamIndex { get => default; set { } }
        public float volume { get => default; set { } }
        public enum DamageModifier : int { Normal = 0 }
    }
    public partial class HurtBoxGroup : global::UnityEngine.MonoBehaviour
    {
        public int bullseyeCount;
        public HurtBox[] hurtBoxes;
        public HurtBox mainHurtBox;
    }
    public partial struct LayerIndex
    {
        public static LayerIndex defaultLayer;
        public static LayerIndex entityPrecise;
        public static LayerIndex fakeActor;
        public int intVal;
        public static LayerIndex postProcess;
        public static LayerIndex world;
        public LayerMask mask { get => default; set { } }
    }
    [System.Flags] public enum LimbFlags : int { None = 0 }
    public static partial class RoR2Content
    {
        public static partial class Buffs
        {
            public static BuffDef ArmorBoost;
            public static BuffDef HiddenInvincibility;
            public static BuffDef Immune;
        }
        public static partial class Items
        {
            public static ItemDef InvadingDoppelganger;
            public static ItemDef JumpBoost;
            public static ItemDef ShieldOnly;
        }
    }
    public partial class ShakeEmitter : global::UnityEngine.MonoBehaviour
    {
        public static ShakeEmitter CreateSimpleShakeEmitter(Vector3 position, Wave wave, float duration, float radius, bool amplitudeTimeDecay) { throw new System.NotImplementedException(); }
    }
    public partial class TemporaryOverlayInstance
    {
    }
    public static partial class Util
    {
        public static string GenerateColoredString(string str, Color32 color) { throw new System.NotImplementedException(); }
        public static Quaternion QuaternionSafeLookRotation(Vector3 forward) { throw new System.NotImplementedException(); }
    }
    public partial struct Wave
    {
        public float amplitude;
        public float cycleOffset;
        public float frequency;
    }
}
