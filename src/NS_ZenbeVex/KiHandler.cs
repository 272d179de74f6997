/*
 * Tracks a body's ki: a current value that regenerates each frame on the authority or a server
 * doppelganger, is clamped to zero and to a cap of max ki plus the item bonus ki, and has a max
 * that grows with the Base Form's mastery level. Other components spend or refill ki through
 * AddCurrentKi and read it through the getters and ratios that the ki bar uses. The current
 * Kaioken state adds regen, and a non-base main form sets the bar colour. Awake computes the max
 * before filling the bar. The bonus regen is static, so every instance shares it until
 * ResetBonusKiRegen clears it.
 */
using UnityEngine;

namespace NS_ZenbeVex
{
    public class KiHandler : CharacterModComponent
    {
        public const float BaseMaxKi = 100.0f;
        public const float BaseKiRegenPerSec = 2.0f;

        // Gained on each mastery level up, kept for the whole run
        private static float s_bonusKiRegen = 0.0f;

        /// <summary>
        /// Can rise above m_maxKi, up to the cap; the part above max fills the overflow bar.
        /// </summary>
        private float m_currentKi;
        private float m_maxKi = BaseMaxKi;
        /// <summary>
        /// While set, AddCurrentKi drops every change, gains as well as drains; the raw
        /// SetCurrentKi still writes.
        /// </summary>
        private bool m_lockCurrentKi = false;

        public static void ResetBonusKiRegen()
        {
            s_bonusKiRegen = 0.0f;
        }

        public static void AddBonusKiRegen(float value)
        {
            s_bonusKiRegen += value;
        }

        public float GetCurrentKi() { return m_currentKi; }
        public float GetMaxKi() { return m_maxKi; }

        // Raw setters, for the copy that receives the authority's values
        public void SetCurrentKi(float value) { m_currentKi = value; }
        public void SetMaxKi(float value) { m_maxKi = value; }

        public void SetLockCurrentKi(bool value)
        {
            m_lockCurrentKi = value;
        }

        // Ki above max, up to the bonus ki of the legacy item integration, shows in the overflow bar
        private float GetKiCap()
        {
            return GetMaxKi() + RoRItemIntegration.GetBonusKiFromSkillStocks(this);
        }

        public void AddCurrentKi(float value)
        {
            if (m_lockCurrentKi)
            {
                return;
            }

            // Only drains are dropped in infinite ki mode; gains still apply and are still
            // clamped.
            if (value < 0.0f && MainPlugin.INFINITE_KI_MODE)
            {
                return;
            }

            // The upper bound is the larger of the cap and the current value, so ki already above
            // the cap is not cut down: cap 120 and current 150 give 150 after adding 5 and 140
            // after adding -10. With max 100, bonus 20 and current 110, adding 15 gives 120.
            m_currentKi = Mathf.Clamp(m_currentKi + value, 0.0f, Mathf.Max(GetKiCap(), m_currentKi));
        }

        public void RefillKi(float percentVal)
        {
            // percentVal is a percent of max ki, not of the cap: RefillKi(25) with max 100 adds
            // 25, subject to the lock and the clamp.
            AddCurrentKi(GetMaxKi() * percentVal / 100.0f);
        }

        public float GetCurrentKiRatio()
        {
            // A max of zero gives a ratio of 0 instead of a division by zero.
            return GetMaxKi() > 0.0f ? GetCurrentKi() / GetMaxKi() : 0.0f;
        }

        public float GetCurrentKiRatioOverflow()
        {
            float bonusKi = RoRItemIntegration.GetBonusKiFromSkillStocks(this);
            // The share of the bonus ki that is filled: max 100, bonus 20 and current 110 give
            // 0.5; at or below max, or with no bonus ki, it is 0.
            return bonusKi > 0.0f ? Mathf.Clamp01((GetCurrentKi() - GetMaxKi()) / bonusKi) : 0.0f;
        }

        // Base max ki, plus the config's gain for each level of Base Form mastery
        public void RecalculateKiMax()
        {
            // Stays 1, so no gain is added, when runtime slot 0 holds no Base Form state.
            int baseFormLevel = 1;
            TransformationState baseForm = TransformationBank.GetRuntimeTransformationState(0);
            if (baseForm != null && baseForm.IsBaseForm())
            {
                baseFormLevel = baseForm.RuntimeValues.GetCurrentLevel();
            }

            // With a gain of 10 per level and Base Form level 3, max ki is 100 + 10 * 2 = 120.
            m_maxKi = BaseMaxKi + MainPlugin.Config_MaxKiGainPerMasteryLevel.Value * (baseFormLevel - 1);
            // Only lowers current ki to the new cap; it never fills it up.
            m_currentKi = Mathf.Min(m_currentKi, GetKiCap());
        }

        // The regen without the drain of the current form, which the TransformationHandler applies itself
        public float GetTotalKiRegenPerSec()
        {
            // The static bonus from mastery level ups plus the bonus of the body's items, added to
            // the base rate.
            float regen = BaseKiRegenPerSec + s_bonusKiRegen + RoRItemIntegration.GetBonusKiRegenFromItems(GetCharacterBody());

            TransformationHandler transformationHandler = GetComponent<TransformationHandler>();
            // Only the state in the Kaioken slot adds regen here.
            if (transformationHandler != null && transformationHandler.GetCurrentTransformationState(ETransformationType.KAIOKEN) is KaiokenTransformationState kTState)
            {
                regen += kTState.GetBonusKiRegenPerSecond();
            }

            return regen;
        }

        public Color GetKiBarColour()
        {
            TransformationHandler transformationHandler = GetComponent<TransformationHandler>();
            if (transformationHandler != null && transformationHandler.GetCurrentTransformationState(ETransformationType.MAIN) is MainTransformationState mTState && !mTState.IsBaseForm())
            {
                return mTState.GetKiChargeColor();
            }

            ColorUtility.TryParseHtmlString(MainPlugin.KI_HEX_COLOUR, out Color kiColour);
            return kiColour;
        }

        public Color GetKiBarOverflowColour()
        {
            // The bar colour moved 60% of the way towards white.
            return Color.Lerp(GetKiBarColour(), Color.white, 0.6f);
        }

        protected override void Awake()
        {
            base.Awake();

            RecalculateKiMax();
            // Runs after RecalculateKiMax, so the body starts with a full bar at its mastery-based
            // max.
            m_currentKi = GetMaxKi();
        }

        protected override bool InitUI()
        {
            // Succeeds only when the HUD has a UI_KiBar element and that bar accepts this handler.
            if (UIManager.Get().FindHUDUIElement("UI_KiBar") is UI_KiBar kiBar && kiBar.Init(this))
            {
                return true;
            }

            return false;
        }

        protected override void InternalUpdate()
        {
            if (IsAuthority() || IsServerDoppelganger())
            {
                // Scaled by frame time: the base 2 per second adds about 0.033 per frame at 60
                // frames per second.
                AddCurrentKi(GetTotalKiRegenPerSec() * Time.deltaTime);
            }
        }
    }
}
