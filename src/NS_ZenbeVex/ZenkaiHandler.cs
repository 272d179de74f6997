/*
 * Counts Zenkai boosts per body, earned by staying in danger below a quarter of combined health
 * for a full timer, and turns that count into stat bonuses and extra experience. The count is kept
 * in the custom data handler under ZenkaiDataKey, while the countdown lives only in this component
 * and runs only on the authority. Each increment rebuilds a named bonus bundle from the count, and
 * the static experience hook reads the same count, so both scale with Config_ZenkaiMult.
 */
using HG;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;

namespace NS_ZenbeVex
{
    public class ZenkaiHandler : CharacterModComponent
    {
        public const string ZenkaiDataKey = "zenkai";
        private const string m_bsbName = "ZenkaiBoost";

        private const float ZenkaiTimerMax = 20.0f;
        private float m_zenkaiTimer = ZenkaiTimerMax;
        private const float m_zenkaiHealthThreshold = 0.25f;

        public int GetZenkaiBoostCounter()
        {
            return GetCustomDataHandler().Get<int>(ZenkaiDataKey, 0);
        }

        public void IncrementZenkaiBoostCounter()
        {
            GetCustomDataHandler().SetIntValue(ZenkaiDataKey, GetZenkaiBoostCounter() + 1);
                
            if ( GetCharacterBody().healthComponent.alive ) // No need to store *more* bonus for being dead if we're not even dead
            {
                RecalculateZenkaiBonusStats();
            }

            // Custom Message on Zenkai boost
            MainPlugin.GetPopUpTextHandler().AddNewPopUpText("Zenkai Boost Triggered!", false);
        }

        /// <summary>
        /// Every stat gets the same value, the multiplier times the count: with a multiplier of 0.1
        /// and 3 boosts, each stat gets 0.3. Move speed is included only when its config option is
        /// on.
        /// </summary>
        public BonusStatBundle GenerateZenkaiBonuses()
        {
            BonusStatBundle finalBonuses = new BonusStatBundle(m_bsbName, null, 0.0f);
            float howMuchBoost = MainPlugin.Config_ZenkaiMult.Value * GetZenkaiBoostCounter();

            BonusStat bonus = new BonusStat("damage", 0.0f, howMuchBoost);
            finalBonuses.AddBonusStat(in bonus);

            bonus = new BonusStat("armor", 0.0f, howMuchBoost);
            finalBonuses.AddBonusStat(in bonus);

            bonus = new BonusStat("attackSpeed", 0.0f, howMuchBoost);
            finalBonuses.AddBonusStat(in bonus);

            if ( MainPlugin.Config_ZenkaiAffectMoveSpeed.Value )
            {
                bonus = new BonusStat("moveSpeed", 0.0f, howMuchBoost);
                finalBonuses.AddBonusStat(in bonus);
            }

            bonus = new BonusStat("regen", 0.0f, howMuchBoost);
            finalBonuses.AddBonusStat(in bonus);

            return finalBonuses;
        }

        public void RecalculateZenkaiBonusStats()
        {
            if (!IsAuthority())
            {
                return;
            }

            // Removing the bundle by name before adding a fresh one keeps repeated recalculations
            // from stacking; with a count of zero the bundle simply stays removed.
            GetBonusStatHandler().RemoveBonusStatBundle(m_bsbName);

            if ( GetZenkaiBoostCounter() > 0 )
            {
                GetBonusStatHandler().AddBonusStatBundle(GenerateZenkaiBonuses(), ELifetimeType.Body);
            }

            GetBonusStatHandler().ForceRecalculateStats();
        }

        public override void Init()
        {
            if (IsAuthority())
            {
                RecalculateZenkaiBonusStats();
            }

            base.Init();
        }

        protected override void InternalUpdate()
        {
            if (!IsAuthority())
            {
                return;
            }

            UpdateZenkaiTimer();
        }

        protected override bool InitUI()
        {
            // Returns true only when the named HUD element exists, is a UI_Zenkai and accepts this
            // handler in its Init.
            UI_Zenkai zenkaiUI = UIManager.Get().FindHUDUIElement("UI_Zenkai") as UI_Zenkai;
            if (zenkaiUI != null && zenkaiUI.Init(this))
                return true;

            return false;
        }

        private void UpdateZenkaiTimer()
        {
            // If we have a shield, we've broken shield and will be invincible for a bit, we don't want to be counting Zenkais then!
            if (GetCharacterBody().inventory.GetItemCountEffective(RoR2Content.Items.ShieldOnly) > 0)
            {
                return;
            }

            if (MainPlugin.IsInStage("arena")) // Arena ends when only one character is alive so running the zenkai timer would create constant zenkai.
            {
                return;
            }

            bool belowHealthThreshold = GetCharacterBody().healthComponent.combinedHealthFraction < m_zenkaiHealthThreshold;
            // The countdown runs only while the body is not out of danger and health is under 25%.
            // It also needs the body to be in combat, unless the config allows gains out of
            // combat.
            if ( !GetCharacterBody().outOfDanger && (!GetCharacterBody().outOfCombat || MainPlugin.Config_EnableZenkaiGainsOutOfCombat.Value) && belowHealthThreshold )
            {
                if ( m_zenkaiTimer > 0 )
                {
                    // Each frame subtracts its delta, so about 20 seconds of continuous qualifying
                    // time earn one boost. The timer can dip slightly below zero before the next
                    // frame resets it.
                    m_zenkaiTimer -= Time.deltaTime;
                }
                else
                {
                    ResetZenkaiTimer();
                    IncrementZenkaiBoostCounter();
                }
            }
            else
            {
                if ( m_zenkaiTimer < ZenkaiTimerMax )
                {
                    // Outside the qualifying state the timer refills at the same rate instead of
                    // resetting, so a 5 second break costs 5 seconds of progress.
                    m_zenkaiTimer += Time.deltaTime;
                }
            }
        }

        public float GetRatioToNextZenkai()
        {
            // Progress runs from 0 toward 1: a timer of 15 gives 1 - 15/20 = 0.25.
            return (1.0f - (m_zenkaiTimer / ZenkaiTimerMax));
        }

        private void ResetZenkaiTimer()
        {
            m_zenkaiTimer = ZenkaiTimerMax;
        }

        public static void OnProcessExpGain_Hook(PowerLevelHandler powerLevelHandler, ref float expGainMult)
        {
            ZenkaiHandler zenkaiHandler = powerLevelHandler.GetComponent<ZenkaiHandler>();
            if (zenkaiHandler == null)
            {
                return;
            }

            // Adds the count times the multiplier to the experience multiplier: 2 boosts at 0.1
            // add 0.2.
            expGainMult += zenkaiHandler.GetZenkaiBoostCounter() * MainPlugin.Config_ZenkaiMult.Value;
        }

        #region Network
        private void UNetVersion() { }

        /// <summary>
        /// Nothing Zenkai-specific is written here; only the base class data is serialized, so the
        /// timer stays local to the authority.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool wroteSomething = false;

            wroteSomething |= base.OnSerialize(writer, forceAll);

            return wroteSomething;
        }
        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }
        #endregion
    }
}
