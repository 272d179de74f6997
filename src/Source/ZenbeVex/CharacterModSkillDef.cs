/*
 * Makes a skill depend on a Ki resource held by a KiHandler component on the skill's object.
 * OnAssigned finds that handler once and stores it in per-slot instance data, and every later
 * check reads it from there. CanExecute and IsReady both require the base skill checks plus enough
 * Ki for both the flat cost and the fraction-of-max cost. OnExecute then subtracts those costs,
 * each first passed through the slot's cooldown scale.
 */
using JetBrains.Annotations;
using Mono.Cecil.Cil;
using RoR2;
using RoR2.Skills;
using UnityEngine;

namespace NS_ZenbeVex
{
    public class CharacterModSkillDef : SkillDef
    {
        /// <summary>
        /// Per-slot state created by OnAssigned; GetKiHandler reads the cached handler from it.
        /// </summary>
        protected class CharacterModInstanceData : BaseSkillInstanceData
        {
            public KiHandler m_kiHandler;
        }
        /// <summary>
        /// Flat Ki amount charged per execution, before cooldown scaling.
        /// </summary>
        public float BaseKiCostToExecute;
        /// <summary>
        /// Fraction of maximum Ki charged per execution; for example, a scaled value of 0.25 with
        /// max Ki 100 costs 25 Ki.
        /// </summary>
        public float PercentKiCostToExecute;
        public static float GetCalculatedKiCostToExecute(float value, float cooldownScale)
        {
            return RoRItemIntegration.GetKiCostAfterCooldownScale(value, cooldownScale);
        }
        public override void OnExecute([NotNull] GenericSkill skillSlot)
        {
            base.OnExecute(skillSlot);
            // Ki is only charged when the handler's body is the same object instance as the slot's
            // body.
            if (GetKiHandler(skillSlot) != null && skillSlot.characterBody != null && GetKiHandler(skillSlot).GetCharacterBody() != null && skillSlot.characterBody.GetInstanceID() == GetKiHandler(skillSlot).GetCharacterBody().GetInstanceID())
            {
                float baseKiCost = GetCalculatedKiCostToExecute(BaseKiCostToExecute, skillSlot.cooldownScale);
                float percentKiCost = GetCalculatedKiCostToExecute(PercentKiCostToExecute, skillSlot.cooldownScale);
                // Any nonzero base cost is subtracted, while the percent cost below is charged
                // only when positive.
                if (baseKiCost != 0f)
                {
                    GetKiHandler(skillSlot).AddCurrentKi(-baseKiCost);
                }
                if (percentKiCost > 0f)
                {
                    GetKiHandler(skillSlot).AddCurrentKi(-percentKiCost * GetKiHandler(skillSlot).GetMaxKi());
                }
                if (MainPlugin.DEBUG_NO_COOLDOWN)
                {
                    // Filling the stopwatch to the full interval makes the recharge due at once.
                    skillSlot.rechargeStopwatch = skillSlot.GetFinalRechargeInterval();
                }
            }
        }
        protected virtual bool CanAffordKiCost([NotNull] GenericSkill skillSlot)
        {
            // Without a KiHandler the skill is never usable, since both CanExecute and IsReady
            // depend on this check.
            if (GetKiHandler(skillSlot) == null)
            {
                return false;
            }
            bool canAffordBaseCost = CanAffordBaseCost(skillSlot);
            bool canAffordPercentCost = CanAffordPercentCost(skillSlot);
            return canAffordBaseCost && canAffordPercentCost;
        }
        private bool CanAffordBaseCost([NotNull] GenericSkill skillSlot)
        {
            float calculatedKiCostToExecute = GetCalculatedKiCostToExecute(BaseKiCostToExecute, skillSlot.cooldownScale);
            return GetKiHandler(skillSlot).GetCurrentKi() >= calculatedKiCostToExecute;
        }
        private bool CanAffordPercentCost([NotNull] GenericSkill skillSlot)
        {
            float calculatedKiCostToExecute = GetCalculatedKiCostToExecute(PercentKiCostToExecute, skillSlot.cooldownScale);
            // For example, max Ki 100 and a scaled fraction of 0.2 require at least 20 current Ki.
            return GetKiHandler(skillSlot).GetCurrentKi() >= GetKiHandler(skillSlot).GetMaxKi() * calculatedKiCostToExecute;
        }
        protected virtual bool CanUseSkill([NotNull] GenericSkill skillSlot)
        {
            return CanAffordKiCost(skillSlot);
        }
        public override bool CanExecute([NotNull] GenericSkill skillSlot)
        {
            return base.CanExecute(skillSlot) && CanUseSkill(skillSlot);
        }
        public override bool IsReady([NotNull] GenericSkill skillSlot)
        {
            return base.IsReady(skillSlot) && CanUseSkill(skillSlot);
        }
        private KiHandler GetKiHandler([NotNull] GenericSkill skillSlot)
        {
            return GetCharacterModInstanceData(skillSlot).m_kiHandler;
        }
        private CharacterModInstanceData GetCharacterModInstanceData([NotNull] GenericSkill skillSlot)
        {
            // The cast expects the instance data built by OnAssigned.
            return (CharacterModInstanceData)skillSlot.skillInstanceData;
        }
        public override BaseSkillInstanceData OnAssigned([NotNull] GenericSkill skillSlot)
        {
            // The handler is looked up only at assignment; if it is missing, the Ki checks fail.
            return new CharacterModInstanceData
            {
                m_kiHandler = skillSlot.GetComponent<KiHandler>()
            };
        }
    }
}
