using UnityEngine;

namespace NS_ZenbeVex
{
    public class KiHandler : CharacterModComponent
    {
        public static void ResetBonusKiRegen() { }
        public static void AddBonusKiRegen(float value) { }
        public float GetCurrentKi() { return 0f; }
        public float GetMaxKi() { return 0f; }
        public void SetCurrentKi(float value) { }
        public void SetMaxKi(float value) { }
        public void AddCurrentKi(float value) { }
        public float GetCurrentKiRatio() { return 0f; }
        public float GetCurrentKiRatioOverflow() { return 0f; }
        public void RefillKi(float percentVal) { }
        public void RecalculateKiMax() { }
        public void SetLockCurrentKi(bool value) { }
        public Color GetKiBarColour() { return Color.white; }
        public Color GetKiBarOverflowColour() { return Color.white; }
        public float GetTotalKiRegenPerSec() { return 0f; }
    }
}
