/*
 * Keeps a cosmetic power level for each CharacterMaster in a static dictionary, so it survives the
 * body being replaced until ResetStaticData clears it. OnExperienceGained goes over every live
 * handler and, for handlers with authority and a master, adds the experience times the config
 * multiplier times a multiplier the delegate may change. GetPowerLevel reads the entry of the
 * body's master, or 0 when there is none.
 */
using System.Collections.Generic;
using RoR2;

namespace NS_ZenbeVex
{
    // The cosmetic power level: it grows with the player team's experience, and is kept per master for the whole run
    public class PowerLevelHandler : CharacterModComponent
    {
        /// <summary>
        /// Subscribers may scale expGainMult through the ref; it starts at 1 for each handler.
        /// </summary>
        public delegate void OnProcessExpGain_DelegateDeclaration(PowerLevelHandler powerLevelHandler, ref float expGainMult);
        public static OnProcessExpGain_DelegateDeclaration s_onProcessExpGain_Delegate;

        private static List<PowerLevelHandler> s_instances = new List<PowerLevelHandler>();
        private static Dictionary<CharacterMaster, float> s_powerLevels = new Dictionary<CharacterMaster, float>();

        public static void OnExperienceGained(ulong expGained)
        {
            foreach (PowerLevelHandler powerLevelHandler in s_instances)
            {
                CharacterMaster master = powerLevelHandler.GetCharacterBody() != null ? powerLevelHandler.GetCharacterBody().master : null;
                if (master == null || !powerLevelHandler.IsAuthority())
                {
                    continue;
                }

                float expGainMult = 1.0f;
                // With several subscribers, each sees the multiplier left by the ones before it.
                s_onProcessExpGain_Delegate?.Invoke(powerLevelHandler, ref expGainMult);

                // A master with no entry yet starts from 0.
                s_powerLevels.TryGetValue(master, out float powerLevel);
                // With 100 experience, a config multiplier of 0.5 and a delegate multiplier of 2,
                // the level grows by 100.
                s_powerLevels[master] = powerLevel + expGained * MainPlugin.Config_PowerLevelGainMult.Value * expGainMult;
            }
        }

        public static void ResetStaticData()
        {
            // Only the levels are cleared; handlers leave the instance list on their own in
            // OnDestroy.
            s_powerLevels.Clear();
        }

        public float GetPowerLevel()
        {
            CharacterMaster master = GetCharacterBody() != null ? GetCharacterBody().master : null;
            return master != null && s_powerLevels.TryGetValue(master, out float powerLevel) ? powerLevel : 0.0f;
        }

        protected override void Awake()
        {
            base.Awake();
            s_instances.Add(this);
        }

        private void OnDestroy()
        {
            s_instances.Remove(this);
        }
    }
}
