/*
 * Abstract base for a transformation. Derived classes fill the protected fields in
 * InitTransformation, and the base applies per-level scaling from RuntimeValues. This scaling
 * turns those raw values into stat bonuses, a charge multiplier and a ki drain. Each level above 1
 * adds 2% to positive bonuses and removes 5% of the ki drain.
 */
using UnityEngine;

namespace NS_ZenbeVex
{
    /// <summary>
    /// 
    /// BASE CLASS STATE FOR RUNTIME TRANSFORMATIONS
    /// 
    /// *: TO MAKE A NEW RUNTIME TRANSFORMATION, DERIVE A NEW CLASS WITH OVERRIDES AS NECESSARY
    /// 
    /// </summary>
    public abstract class TransformationState
    {
        #region Transformation Telemetry Bonuses
        private const float BonusMultPerLevel = 0.02f;
        private const float KiDrainReductionMultPerLevel = 0.05f;
        #endregion

        #region Pre Gen Variables
        protected ETransformationType m_transformationType = ETransformationType.MAX_COUNT;//don't use these directly, access through getters, as we want to be able to modify them individually for specific transformations
        protected string m_name = "MISSING TRANSFORMATION NAME";
        protected string m_displayName = "MISSING TRANSFORMATION DISPLAY NAME";
        protected string m_abbr = "MISSING";
        #endregion

        #region Runtime Variables Time-Based
        protected bool m_isBaseForm;
        protected float m_kiDrain;
        protected GameObject m_startAura;
        protected GameObject m_loopingAura;
        protected uint m_auraSoundID;
        protected uint m_startSoundID;
        #endregion

        #region Runtime Variables Telemetry-Based
        protected float m_damagePercentBonus;
        protected float m_attackSpeedPercentBonus;
        protected float m_moveSpeedPercentBonus;
        protected float m_chargeMultMod = 1.0f;
        #endregion

        /// <summary>
        /// A mutable struct held by value, so changes have to go through this field directly; a
        /// copy taken into a local variable updates only the copy.
        /// </summary>
        public RuntimeTransformationValues RuntimeValues;

        /// <summary>
        /// InitTransformation runs from the base constructor, after field initialisers such as
        /// m_chargeMultMod = 1.0f but before any derived constructor body. RuntimeValues.Initialise
        /// then sets level 1.
        /// </summary>
        protected TransformationState()
        {
            InitTransformation();
            RuntimeValues.Initialise();
        }

        public abstract void InitTransformation();

        public ETransformationType GetTransformationType()
        {
            return m_transformationType;
        }
        public string GetName()
        {
            return m_name;
        }
        public string GetDisplayName()
        {
            return m_displayName;
        }
        public string GetAbbreviation()
        {
            return m_abbr;
        }
        public bool IsBaseForm()
        {
            return m_isBaseForm;
        }
        public float GetKiDrain()
        {
            return m_kiDrain;
        }
        public GameObject GetStartAura()
        {
            return m_startAura;
        }
        public GameObject GetLoopingAura()
        {
            return m_loopingAura;
        }
        public uint GetAuraSoundID()
        {
            return m_auraSoundID;
        }
        public uint GetStartSoundID()
        {
            return m_startSoundID;
        }


        public float GetDamagePercentBonus()
        {
            return m_damagePercentBonus;
        }
        public float GetAttackSpeedPercentBonus()
        {
            return m_attackSpeedPercentBonus;
        }
        public float GetMoveSpeedPercentBonus()
        {
            return m_moveSpeedPercentBonus;
        }
        public float GetChargeMultMod()
        {
            return m_chargeMultMod;
        }

        public string GetTransformationBonusStatBundleName()
        {
            // Example: a MAIN type gives TRANSFORMATION_MAIN_BONUS, so all states of one type
            // share one bundle name.
            return "TRANSFORMATION_" + GetTransformationType().ToString() + "_BONUS";
        }
        /// <summary>
        /// Virtual so derived forms can add stats; each of the three stats here passes 0 and the
        /// level-scaled percent bonus to BonusStat.
        /// </summary>
        public virtual BonusStatBundle GenerateBonusStateBundle()
        {
            BonusStatBundle result = new BonusStatBundle(GetTransformationBonusStatBundleName(), null, 0.0f);
            BonusStat newBonusStat = new BonusStat("damage", 0.0f, ScalePercentBonus(GetDamagePercentBonus()));
            result.AddBonusStat(newBonusStat);
            newBonusStat = new BonusStat("attackSpeed", 0.0f, ScalePercentBonus(GetAttackSpeedPercentBonus()));
            result.AddBonusStat(newBonusStat);
            newBonusStat = new BonusStat("moveSpeed", 0.0f, ScalePercentBonus(GetMoveSpeedPercentBonus()));
            result.AddBonusStat(newBonusStat);
            return result;
        }

        public float GetChargeMultScaled()
        {
            // Only the part above 1 is scaled: a mod of 1.5 at level 11 gives 1 + 0.5 × 1.2 = 1.6,
            // while a mod below 1 stays as it is.
            return 1.0f + ScalePercentBonus(GetChargeMultMod() - 1.0f);
        }

        protected float ScalePercentBonus(float inVal)
        {
            // Negative and zero bonuses are left unscaled, so levelling never deepens a penalty:
            // -0.2 stays -0.2, while 0.5 at level 6 becomes 0.55.
            if (inVal > 0)
            {
                inVal *= GetPerLevelBonusMult();
            }

            return inVal;
        }
        protected float GetPerLevelBonusMult()
        {
            return 1.0f + BonusMultPerLevel * (RuntimeValues.GetCurrentLevel() - 1);
        }
        public float GetKiDrainWithMastery()
        {
            // Example: drain 10, config multiplier 1 and level 5 give 10 × 0.8 = 8. From level 21
            // the factor reaches 0, and beyond it turns negative, which the clamp holds at 0.
            return Mathf.Clamp(m_kiDrain * MainPlugin.Config_TransformationKiDrainMult.Value * (1.0f - KiDrainReductionMultPerLevel * (RuntimeValues.GetCurrentLevel() - 1)), 0.0f, float.MaxValue);
        }
    }

}
