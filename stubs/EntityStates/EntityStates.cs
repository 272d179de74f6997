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

namespace EntityStates
{
    public partial class BaseCharacterMain : global::EntityStates.BaseState
    {
    }
    public partial class BaseSkillState : global::EntityStates.BaseState
    {
        public GenericSkill activatorSkillSlot { get => default; set { } }
    }
    public partial class BaseState : global::EntityStates.EntityState
    {
        protected float damageStat;
        protected Ray GetAimRay() { throw new System.NotImplementedException(); }
        public override void OnEnter() { }
        protected bool RollCrit() { throw new System.NotImplementedException(); }
        protected void StartAimMode(float duration = 2, bool snap = false) { }
    }
    public partial class EntityState
    {
        public EntityStateMachine outer;
        protected CharacterBody characterBody { get; set; }
        protected CharacterDirection characterDirection { get; set; }
        protected CharacterMotor characterMotor { get; set; }
        public float fixedAge { get => default; set { } }
        protected GameObject gameObject { get; set; }
        protected HealthComponent healthComponent { get; set; }
        protected InputBankTest inputBank { get; set; }
        protected bool isAuthority { get; set; }
        protected RailMotor railMotor { get; set; }
        protected SkillLocator skillLocator { get; set; }
        protected TeamComponent teamComponent { get; set; }
        protected Transform transform { get; set; }
        protected static void Destroy(Object obj) { }
        public virtual void FixedUpdate() { }
        public virtual void OnEnter() { }
        public virtual InterruptPriority GetMinimumInterruptPriority() { return InterruptPriority.Any; }
        protected T GetComponent<T>() where T : Component { throw new System.NotImplementedException(); }
        public virtual void OnExit() { }
        public virtual void Update() { }
    }
    public partial class GenericCharacterDeath : global::EntityStates.BaseState
    {
    }
    public partial class GenericCharacterMain : global::EntityStates.BaseCharacterMain
    {
        public void PerformInputs() => On.EntityStates.GenericCharacterMain.PerformInputs_Chain((s) => s.PerformInputsBody())(this);
        private void PerformInputsBody() { }
        public void ProcessJump() => On.EntityStates.GenericCharacterMain.ProcessJump_Chain((s) => s.ProcessJumpBody())(this);
        private void ProcessJumpBody() { }
        public static void ApplyJumpVelocity(CharacterMotor characterMotor, CharacterBody characterBody, float horizontalBonus, float verticalBonus, bool vault = false) { }
        public override void OnEnter() { }
        public override void OnExit() { }
        public override void Update() { }
    }
    public enum InterruptPriority : int { Any = 0, Death = 7, PrioritySkill = 2, Stun = 4 }
    public partial struct SerializableEntityStateType
    {
        public SerializableEntityStateType(System.Type a0) { }
    }
    public partial class StunState : global::EntityStates.BaseState
    {
        public float stunDuration;
        public override void OnEnter() { }
        public override void OnExit() { }
    }
}
