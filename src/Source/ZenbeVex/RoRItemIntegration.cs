namespace NS_ZenbeVex
{
    public static class RoRItemIntegration
    {
        public static float GetKiCostAfterCooldownScale(float kiCost, float cooldownScale) { return kiCost; }
        public static float GetBonusKiFromSkillStocks(KiHandler kiHandler) { return 0f; }
    }
}
