/*
 * Carries six final stats from the authority's body to its other copies. The authority reads them
 * with GetNetworkedStats. A receiving copy stores them with SetNetworkedStats, which forces a
 * RecalculateStats; the hook lets the game compute the stats first and then writes the received
 * values over them. Until the first values arrive, a copy keeps the stats it computes itself.
 */
using R2API.Utils;
using RoR2;

namespace NS_ZenbeVex
{
    // The body's final stats, as the authority's BonusStatHandler leaves them
    public struct NetworkedStats
    {
        public float damage;
        public float armor;
        public float attackSpeed;
        public float moveSpeed;
        public float regen;
        public float crit;
    }

    // The authority sends its body's final stats; the other copies of the body, where BonusStatHandler doesn't
    // apply the bonuses, write the received ones after each RecalculateStats
    public class NetworkedStatsHandler : CharacterModComponent
    {
        private NetworkedStats m_receivedStats;
        private bool m_hasReceivedStats = false;

        public NetworkedStats GetNetworkedStats()
        {
            CharacterBody body = GetCharacterBody();
            return new NetworkedStats
            {
                damage = body.damage,
                armor = body.armor,
                attackSpeed = body.attackSpeed,
                moveSpeed = body.moveSpeed,
                regen = body.regen,
                crit = body.crit
            };
        }

        public void SetNetworkedStats(NetworkedStats networkedStats)
        {
            m_receivedStats = networkedStats;
            // From here on, every recalculation of this body ends with the received values.
            m_hasReceivedStats = true;

            if (GetCharacterBody() != null)
            {
                // Applies the new values at once instead of at the body's next recalculation.
                GetCharacterBody().RecalculateStats();
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // Each instance adds its own hook, so the hook of every handler runs for every body's
            // recalculation.
            On.RoR2.CharacterBody.RecalculateStats += RecalculateStats_Hook;
        }

        private void OnDestroy()
        {
            // Removes this instance's hook, so a destroyed handler is no longer called.
            On.RoR2.CharacterBody.RecalculateStats -= RecalculateStats_Hook;
        }

        private void RecalculateStats_Hook(On.RoR2.CharacterBody.orig_RecalculateStats orig, CharacterBody self)
        {
            // The game's calculation runs first; writing before it would be overwritten.
            orig(self);

            // Skips other bodies and the authority, which keeps the stats it computed itself.
            if (!m_hasReceivedStats || self != GetCharacterBody() || IsAuthority())
            {
                return;
            }

            // Written by property name through R2API's reflection helper.
            self.SetPropertyValue("damage", m_receivedStats.damage);
            self.SetPropertyValue("armor", m_receivedStats.armor);
            self.SetPropertyValue("attackSpeed", m_receivedStats.attackSpeed);
            self.SetPropertyValue("moveSpeed", m_receivedStats.moveSpeed);
            self.SetPropertyValue("regen", m_receivedStats.regen);
            self.SetPropertyValue("crit", m_receivedStats.crit);
        }
    }
}
