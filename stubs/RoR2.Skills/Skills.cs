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

namespace RoR2.Skills
{
    public partial class SkillDef : global::UnityEngine.ScriptableObject
    {
        public SerializableEntityStateType activationState;
        public string activationStateMachineName;
        public int baseMaxStock;
        public float baseRechargeInterval;
        public bool beginSkillCooldownOnSkillEnd;
        public bool canceledFromSprinting;
        public Sprite icon;
        public InterruptPriority interruptPriority;
        public bool isCombatSkill;
        public bool mustKeyPress;
        public int rechargeStock;
        public int requiredStock;
        public string skillDescriptionToken;
        public string skillName;
        public string skillNameToken;
        public int stockToConsume;
        public virtual bool CanExecute(GenericSkill skillSlot) { throw new System.NotImplementedException(); }
        public virtual bool IsReady(GenericSkill skillSlot) { throw new System.NotImplementedException(); }
        public virtual void OnExecute(GenericSkill skillSlot) { }
        public virtual SkillDef.BaseSkillInstanceData OnAssigned(GenericSkill skillSlot) { return null; }
        public partial class BaseSkillInstanceData
        {
        }
    }
    public partial class SkillFamily : global::UnityEngine.ScriptableObject
    {
        public uint defaultVariantIndex;
        public SkillFamily.Variant[] variants;
        public partial struct Variant
        {
            public SkillDef skillDef;
            public ViewablesCatalog.Node viewableNode;
        }
    }
}
