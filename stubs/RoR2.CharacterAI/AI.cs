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

namespace RoR2.CharacterAI
{
    public partial class AISkillDriver : global::UnityEngine.MonoBehaviour
    {
        public bool activationRequiresAimConfirmation;
        public bool activationRequiresTargetLoS;
        public AISkillDriver.AimType aimType;
        public AISkillDriver.ButtonPressType buttonPressType;
        public string customName;
        public float driverUpdateTimerOverride;
        public bool ignoreNodeGraph;
        public float maxDistance;
        public float maxTargetHealthFraction;
        public float maxUserHealthFraction;
        public float minDistance;
        public float minTargetHealthFraction;
        public float minUserHealthFraction;
        public float moveInputScale;
        public AISkillDriver.MovementType movementType;
        public AISkillDriver.TargetType moveTargetType;
        public AISkillDriver nextHighPriorityOverride;
        public bool noRepeat;
        public SkillDef requiredSkill;
        public bool requireEquipmentReady;
        public bool requireSkillReady;
        public bool resetCurrentEnemyOnNextDriverSelection;
        public bool selectionRequiresAimTarget;
        public bool selectionRequiresOnGround;
        public bool selectionRequiresTargetLoS;
        public bool shouldFireEquipment;
        public bool shouldSprint;
        public SkillSlot skillSlot;
        public enum AimType : int { AtCurrentEnemy = 2 }
        public enum ButtonPressType : int { Abstain = 1, Hold = 0, TapContinuous = 2 }
        public enum MovementType : int { ChaseMoveTarget = 1 }
        public enum TargetType : int { CurrentEnemy = 0 }
    }
    public partial class BaseAI : global::UnityEngine.MonoBehaviour
    {
        public BaseAI.SkillDriverEvaluation? EvaluateSingleSkillDriver(global::RoR2.CharacterAI.AISkillDriver aiSkillDriver, global::RoR2.CharacterAI.BaseAI.SkillDriverEvaluationContext evaluationContext) => On.RoR2.CharacterAI.BaseAI.EvaluateSingleSkillDriver_AISkillDriver_SkillDriverEvaluationContext_Chain((s, aiSkillDriver, evaluationContext) => s.EvaluateSingleSkillDriverBody(aiSkillDriver, evaluationContext))(this, aiSkillDriver, evaluationContext);
        private BaseAI.SkillDriverEvaluation? EvaluateSingleSkillDriverBody(global::RoR2.CharacterAI.AISkillDriver aiSkillDriver, global::RoR2.CharacterAI.BaseAI.SkillDriverEvaluationContext evaluationContext) { return default; }
        public CharacterBody body { get => default; set { } }
        public partial struct SkillDriverEvaluation
        {
        }
        public partial struct SkillDriverEvaluationContext
        {
        }
    }
}
