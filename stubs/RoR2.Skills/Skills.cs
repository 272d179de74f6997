// Stand-in for RoR2's SkillDef and SkillFamily. A SkillDef is ready when its slot holds the required
// stock; it can execute when ready and its slot's activation state machine has no pending state and its
// current state may be interrupted at the skill's interruptPriority. Executing puts a new activation
// state (a BaseSkillState learns its activatorSkillSlot) into that machine as its next state, consumes
// stockToConsume and calls CharacterBody.OnSkillActivated. A SkillFamily lists the variants of a slot;
// the one at defaultVariantIndex is what a GenericSkill holds on Awake.
using System;
using EntityStates;
using UnityEngine;

namespace RoR2.Skills
{
    public partial class SkillDef : ScriptableObject
    {
        public SerializableEntityStateType activationState;
        public string activationStateMachineName;
        public int baseMaxStock = 1;
        public float baseRechargeInterval;
        public bool beginSkillCooldownOnSkillEnd;
        public bool canceledFromSprinting;
        public Sprite icon;
        public InterruptPriority interruptPriority;
        public bool isCombatSkill = true;
        public bool mustKeyPress;
        public int rechargeStock = 1;
        public int requiredStock = 1;
        public string skillDescriptionToken;
        public string skillName;
        public string skillNameToken;
        public int stockToConsume = 1;

        public virtual bool IsReady(GenericSkill skillSlot) => skillSlot.stock >= requiredStock;

        public virtual bool CanExecute(GenericSkill skillSlot)
        {
            EntityStateMachine machine = skillSlot.stateMachine;
            return IsReady(skillSlot) && machine && !machine.HasPendingState() && machine.CanInterruptState(interruptPriority);
        }

        public virtual void OnExecute(GenericSkill skillSlot)
        {
            skillSlot.stateMachine.SetInterruptState(InstantiateNextState(skillSlot), interruptPriority);
            skillSlot.stock -= stockToConsume;
            if (skillSlot.characterBody) skillSlot.characterBody.OnSkillActivated(skillSlot);
        }

        public virtual SkillDef.BaseSkillInstanceData OnAssigned(GenericSkill skillSlot) => null;

        protected EntityState InstantiateNextState(GenericSkill skillSlot)
        {
            Type type = activationState.stateType;
            if (type == null) throw new InvalidOperationException("SkillDef '" + skillName + "' has no activation state type (" + activationState.typeName + ")");
            var state = (EntityState)Activator.CreateInstance(type);
            if (state is BaseSkillState skillState) skillState.activatorSkillSlot = skillSlot;
            return state;
        }

        public partial class BaseSkillInstanceData
        {
        }
    }

    public partial class SkillFamily : ScriptableObject
    {
        public uint defaultVariantIndex;
        public SkillFamily.Variant[] variants = new Variant[0];

        public SkillDef defaultSkillDef => variants != null && defaultVariantIndex < variants.Length ? variants[defaultVariantIndex].skillDef : null;

        [Serializable]
        public partial struct Variant
        {
            public SkillDef skillDef;
            public ViewablesCatalog.Node viewableNode;
        }
    }
}
