/*
 * Turns a body's items into ki values, used only while the legacy item integration setting is on.
 * Each method checks that setting first and, when it is off, gives back the ki cost unchanged or a
 * bonus of zero, so callers can use the results without checking the setting themselves.
 */
using RoR2;

namespace NS_ZenbeVex
{
    // The legacy item integration (Config_EnableLegacyItemIntegration): cooldown reduction lowers ki costs,
    // extra skill charges grant bonus ki, and each Purity grants +2 ki regen
    public static class RoRItemIntegration
    {
        public const float BonusKiPerExtraSkillStock = 10.0f;
        public const float KiRegenPerPurity = 2.0f;

        private static bool IsEnabled()
        {
            return MainPlugin.Config_EnableLegacyItemIntegration.Value;
        }

        public static float GetKiCostAfterCooldownScale(float kiCost, float cooldownScale)
        {
            // The cost is scaled straight by the cooldown scale. For example, 40 ki at a cooldown
            // scale of 0.75 costs 30.
            return IsEnabled() ? kiCost * cooldownScale : kiCost;
        }

        public static float GetBonusKiFromSkillStocks(KiHandler kiHandler)
        {
            if (!IsEnabled() || kiHandler == null)
            {
                return 0.0f;
            }

            float bonusKi = 0.0f;
            foreach (GenericSkill genericSkill in kiHandler.GetComponents<GenericSkill>())
            {
                // Only stock above the skill def's base counts. A skill with base 1 and max 3 adds
                // (3 - 1) * 10 = 20 ki, and skills at or below base add nothing.
                if (genericSkill.skillDef != null && genericSkill.maxStock > genericSkill.skillDef.baseMaxStock)
                {
                    bonusKi += (genericSkill.maxStock - genericSkill.skillDef.baseMaxStock) * BonusKiPerExtraSkillStock;
                }
            }

            return bonusKi;
        }

        public static float GetBonusKiRegenFromItems(CharacterBody characterBody)
        {
            if (!IsEnabled() || characterBody == null || characterBody.inventory == null)
            {
                return 0.0f;
            }

            // This is linear in stack count, so 3 stacks give 3 * 2 = 6 extra ki regen.
            return characterBody.inventory.GetItemCount(RoR2Content.Items.LunarBadLuck) * KiRegenPerPurity;
        }
    }
}
