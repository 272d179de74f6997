/*
 * Sits on the same object as a CharacterMaster and keeps that master's bonus stat bundles and the
 * auras they spawn. Every handler hooks the global CharacterBody.RecalculateStats. After the
 * game's own calculation, the handler belonging to the body's master rewrites damage, armor,
 * attack speed, move speed, regen and crit as value × (1 + summed mult) + summed flat. Update
 * keeps the cached body current, re-spawns auras when the body changes, and counts down timed
 * bundles so they are removed when they expire. Every add and remove calls ForceRecalculateStats,
 * so stats follow the bundle list right away.
 */
using BepInEx;
using BepInEx.Configuration;
using MonoMod.Cil;
using R2API;
using R2API.Utils;
using RoR2;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace NS_ZenbeVex
{
    public class BonusStatHandler : NetworkBehaviour
    {
        /// <summary>
        /// Writes such as AccessElement(i) = x and AccessElement(i).SetLifeTime(...) show that
        /// AccessElement returns by reference. Those calls therefore change the stored struct
        /// itself, not a copy.
        /// </summary>
        private DynamicArray<BonusStatBundle> m_bonusStatBundles = new DynamicArray<BonusStatBundle>();
        private DynamicArray<BonusStatBundleAura> m_bonusStatBundleAuras = new DynamicArray<BonusStatBundleAura>();
        private CharacterMaster m_characterMaster = null;
        private CharacterBody m_characterBody = null;

        // Used because the value used when assigned to a characterbody is volatile
        // reasoning is unknown, and turning on/off the mod will result in reversion
        // forcing it on will avoid this
        private DoppelgangerHandler m_doppelgangerHandler = null;
        /// <summary>
        /// Public override that lets ApplyBonusStats run even when none of the authority or
        /// doppelganger conditions hold.
        /// </summary>
        public bool m_forceStatChanges = false;

        /// <summary>
        /// Returns null if the body or its master is missing. The handler is found on the master,
        /// not on the body.
        /// </summary>
        public static BonusStatHandler GetForBody(CharacterBody characterBody)
        {
            if (characterBody == null || characterBody.master == null)
                return null;
            return characterBody.master.GetComponent<BonusStatHandler>();
        }
        public bool HasBonusStatBundle(string bsbName)
        {
            for (int i = 0; i < m_bonusStatBundles.GetCount(); i++)
            {
                if (m_bonusStatBundles.AccessElement(i).UniqueID == bsbName)
                    return true;
            }
            return false;
        }
        private int FindBonusStatBundle(string bsbName)
        {
            for (int i = 0; i < m_bonusStatBundles.GetCount(); i++)
            {
                if (m_bonusStatBundles.AccessElement(i).UniqueID == bsbName)
                    return i;
            }
            return -1;
        }
        /// <summary>
        /// The lifetime type is set before any lookup, so it reaches both a new bundle and a
        /// refreshed one. A new ID is appended and spawns its aura. For an existing timed bundle,
        /// only the timer and type are refreshed and its old stats stay. Example: "X" with 3 s
        /// left, re-added with 10 s, has 10 s and the same stats. A permanent one is replaced
        /// whole, stats included, while its existing aura entry is kept.
        /// </summary>
        public void AddBonusStatBundle(BonusStatBundle newBSB, ELifetimeType lifetimeType = ELifetimeType.Body)
        {
            newBSB.SetLifetimeType(lifetimeType);

            // Try to find a pre-existing bonus stat bundle
            int existingBSBIdx = FindBonusStatBundle(newBSB.UniqueID);

            // If none exist, just add the insance
            if (existingBSBIdx == -1)
            {
                m_bonusStatBundles.AddElement(newBSB);
                SpawnBundleAura(newBSB);
            }
            // If one does exist, refresh the lifetime of the preexisting one, if newBSB has a lifetime
            else
            {
                if (newBSB.GetHasLifetime())
                {
                    m_bonusStatBundles.AccessElement(existingBSBIdx).SetLifeTime(newBSB.GetLifeTime());
                    m_bonusStatBundles.AccessElement(existingBSBIdx).SetLifetimeType(lifetimeType);
                }
                // Otherwise, we can replace it to update it
                else
                {
                    m_bonusStatBundles.AccessElement(existingBSBIdx) = newBSB;
                }
            }
            // Either way we want to recalculate
            ForceRecalculateStats();
        }

        /// <summary>
        /// Finds the first bundle with this ID, or -1, and hands the index to the int overload,
        /// which does nothing for -1.
        /// </summary>
        public void RemoveBonusStatBundle(in string uniqueID)
        {
            int removalIndex = -1;
            for (int i = 0; i < m_bonusStatBundles.GetCount(); i++)
            {
                if (m_bonusStatBundles.AccessElement(i).UniqueID == uniqueID)
                {
                    removalIndex = i;
                    break;
                }
            }
            RemoveBonusStatBundle(in removalIndex);
        }
        public void RemoveBonusStatBundle(in int removalIndex)
        {
            // Remove if found
            if (removalIndex != -1)
            {
                // No aura cleanup happens here; it relies on the element-removed delegate that
                // Awake registers on this array.
                m_bonusStatBundles.RemoveElement(removalIndex);
                ForceRecalculateStats();
            }
        }

        /// <summary>
        /// Adds up each bundle's own per-name sum, so all bundles with the same stat name stack
        /// additively.
        /// </summary>
        public float GetTotalBonusStatValue(string statName, bool percent)
        {
            float sum = 0.0f;
            foreach (BonusStatBundle bsb in m_bonusStatBundles.AccessArray())
            {
                sum += bsb.GetBonusStatValue(statName, percent);
            }
            return sum;
        }
        /// <summary>
        /// RecalculateStats is a static hook, so each handler instance subscribes separately. Every
        /// body's recalculation then runs every handler's hook, and RecalculateStats_GlobalHook
        /// filters out the bodies that are not its own.
        /// </summary>
        protected void Awake()
        {
            m_characterMaster = GetComponent<CharacterMaster>();

            // add delegate for when an element is removed
            m_bonusStatBundles.m_onElementRemoved_Delegate += OnElementRemoved_Hook;

            On.RoR2.CharacterBody.RecalculateStats += RecalculateStats_GlobalHook;
        }
        /// <summary>
        /// Body-type bundles are removed first so their auras are destroyed. The unsubscribe stops
        /// the static hook from calling a destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            RemoveBonusStatBundlesOfType(ELifetimeType.Body);
            On.RoR2.CharacterBody.RecalculateStats -= RecalculateStats_GlobalHook;
        }

        private void RemoveBonusStatBundlesOfType(ELifetimeType lifetimeType)
        {
            // Walks backwards so each removal does not shift indices that are still to be checked.
            // Each removal triggers its own stat recalculation.
            for (int i = m_bonusStatBundles.GetCount() - 1; i >= 0; i--)
            {
                if (m_bonusStatBundles.AccessElement(i).GetLifetimeType() == lifetimeType)
                {
                    RemoveBonusStatBundle(in i);
                }
            }
        }
        private void RecalculateStats_GlobalHook(On.RoR2.CharacterBody.orig_RecalculateStats orig, CharacterBody self)
        {
            // The original runs first, so the bonuses sit on top of the freshly computed vanilla
            // values. Because of this they do not compound across repeated recalculations.
            orig(self);

            if (GetForBody(self) != this)
                return;

            ApplyBonusStats(self);
        }
        /// <summary>
        /// Fetches the master lazily, then its current body. Only when the body changes does it
        /// refresh the cached doppelganger handler and re-attach auras. Update calls this every
        /// frame, which is how a respawned body gets noticed.
        /// </summary>
        private CharacterBody ResolveCharacterBody()
        {
            if (m_characterMaster == null)
            {
                m_characterMaster = GetComponent<CharacterMaster>();
            }

            CharacterBody pNewBody = null;
            if (m_characterMaster != null)
            {
                pNewBody = m_characterMaster.GetBody();
            }

            if (pNewBody != m_characterBody)
            {
                m_characterBody = pNewBody;
                m_doppelgangerHandler = m_characterBody != null ? m_characterBody.GetComponent<DoppelgangerHandler>() : null;

                if (m_characterBody != null)
                {
                    AttachAurasToBody();
                }
            }
            return m_characterBody;
        }
        private bool HasLivingAura(string bundleName)
        {
            for (int i = 0; i < m_bonusStatBundleAuras.GetCount(); i++)
            {
                var aura = m_bonusStatBundleAuras.AccessElement(i);
                if (aura.m_ownerBSBName == bundleName && aura.m_currentAura != null)
                {
                    return true;
                }
            }
            return false;
        }
        private void SpawnBundleAura(BonusStatBundle bundle)
        {
            // Checked twice: resolving a new body runs AttachAurasToBody, which may already spawn
            // this bundle's aura. Without the second check it would spawn a duplicate.
            if (bundle.GetSpawnableAura() == null || HasLivingAura(bundle.UniqueID))
                return;

            var body = ResolveCharacterBody();
            if (body == null || HasLivingAura(bundle.UniqueID))
                return;

            GameObject aura = MainPlugin.SpawnFX(bundle.GetSpawnableAura(), body.corePosition, Quaternion.identity);
            if (aura == null)
                return;

            // Parented with its world position kept, so the aura follows the body. When the body
            // is destroyed the aura goes with it, and the entry then reads as null until
            // AttachAurasToBody prunes it.
            aura.transform.SetParent(body.transform, true);
            m_bonusStatBundleAuras.AddElement(new BonusStatBundleAura(aura, bundle.UniqueID));
        }
        private void AttachAurasToBody()
        {
            // clean destroyed auras before attempting to spawn replacements
            for (int i = m_bonusStatBundleAuras.GetCount() - 1; i >= 0; i--)
            {
                // Destroyed Unity objects compare equal to null, so this drops entries whose aura
                // died with a previous body. It walks backwards so the removals do not skip
                // entries.
                if (m_bonusStatBundleAuras.AccessElement(i).m_currentAura == null)
                {
                    m_bonusStatBundleAuras.RemoveElement(i);
                }
            }

            // spawn auras for any bundle which defines one
            for (int i = 0; i < m_bonusStatBundles.GetCount(); i++)
            {
                SpawnBundleAura(m_bonusStatBundles.AccessElement(i));
            }
        }
        /// <summary>
        /// Destroys and removes only the first aura entry tagged with the removed bundle's ID, then
        /// stops.
        /// </summary>
        private void OnElementRemoved_Hook(BonusStatBundle removedElement)
        {
            for (int i = 0; i < m_bonusStatBundleAuras.GetCount(); i++)
            {
                // If there is one to remove then remove just one and return
                if (m_bonusStatBundleAuras.AccessElement(i).m_ownerBSBName == removedElement.UniqueID)
                {
                    Destroy(m_bonusStatBundleAuras.AccessElement(i).m_currentAura);
                    m_bonusStatBundleAuras.RemoveElement(i);
                    return;
                }
            }
        }
        protected void Update()
        {
            // Check if this net identity is null
            if (this.netId.IsEmpty())
                return;

            ResolveCharacterBody();

            CheckBonusStatBundleLifetimes();
        }
        /// <summary>
        /// At most one expired bundle is removed per frame. The loop breaks at the first one, so
        /// bundles after it do not tick that frame. Example: 0.01 s left and a deltaTime of 0.016
        /// clamps to 0, and the bundle is removed. Any other expired bundles go on following
        /// frames.
        /// </summary>
        private void CheckBonusStatBundleLifetimes()
        {
            int removalIndex = -1;
            for (int i = 0; i < m_bonusStatBundles.GetCount(); i++)
            {
                if (m_bonusStatBundles.AccessElement(i).GetHasLifetime())
                {
                    m_bonusStatBundles.AccessElement(i).AddLifeTime(-Time.deltaTime);

                    if (m_bonusStatBundles.AccessElement(i).GetLifeTime() <= 0.0f)
                    {
                        removalIndex = i;
                        break;
                    }
                }
            }

            RemoveBonusStatBundle(in removalIndex);
        }
        private void OnGUI()
        {
        }
        /// <summary>
        /// Calling RecalculateStats re-enters the game's calculation, which then runs
        /// RecalculateStats_GlobalHook and ApplyBonusStats.
        /// </summary>
        public void ForceRecalculateStats()
        {
            var body = ResolveCharacterBody();
            if (body != null)
                body.RecalculateStats();
        }
        private void ApplyBonusStats(CharacterBody self)
        {
            ResolveCharacterBody();

            // Reject invalid cases to avoid invoking calcs unnecessarily
            // or when self != m_characterBody
            if (m_characterBody == null)
                return;
            if (m_characterBody.inventory == null)
                return;
            if (self == null)
                return;

            // Counts as an invading doppelganger when the body's inventory holds at least one
            // InvadingDoppelganger item.
            bool isInvadingDoppleganger = m_characterBody.inventory.GetItemCountEffective(RoR2Content.Items.InvadingDoppelganger) > 0;
            bool isServerDopplegnanger = false;
            if (m_doppelgangerHandler != null)
                isServerDopplegnanger = m_doppelgangerHandler.IsServerDoppelganger();

            // If we don't have authority then we are using a server object, guard against applying stats to client styled copies
            if (!this.hasAuthority /*A*/ && /*column*/
                 // X                    OR
                !isServerDopplegnanger /*B*/ && /*column*/
                 // X                    OR
                !isInvadingDoppleganger && /*C*/ /*column*/
                 // X                    OR
                 !m_forceStatChanges) /*D*/
                return;

            // The check at 406 already matched the master, so this only guards against a stale
            // cached body.
            if (self == m_characterBody)
            {
                // multiplicative damage
                float multiDamage = 1.0f + GetTotalBonusStatValue("damage", true);
                float flatDamage = GetTotalBonusStatValue("damage", false);

                // multiplicative armor
                float multiArmor = 1.0f + GetTotalBonusStatValue("armor", true);
                // flat armor
                float flatArmor = GetTotalBonusStatValue("armor", false);

                // multiplicative attackSpeed
                float multiAttackSpeed = 1.0f + GetTotalBonusStatValue("attackSpeed", true);
                // flat attackSpeed
                float flatAttackSpeed = GetTotalBonusStatValue("attackSpeed", false);

                // multiplicative moveSpeed
                float multiMoveSpeed = 1.0f + GetTotalBonusStatValue("moveSpeed", true);
                // flat moveSpeed
                float flatMoveSpeed = GetTotalBonusStatValue("moveSpeed", false);

                // multiplicative regen
                float multiRegen = 1.0f + GetTotalBonusStatValue("regen", true);
                // flat regen
                float flatRegen = GetTotalBonusStatValue("regen", false);

                // multiplicative crit
                float multiCrit = 1.0f + GetTotalBonusStatValue("crit", true);
                // flat crit
                float flatCrit = GetTotalBonusStatValue("crit", false);

                // apply to the more protected stats
                self.SetPropertyValue("damage", Mathf.Max(0.0f, (m_characterBody.damage * multiDamage) + flatDamage));
                // Damage, move speed and crit are floored at 0 and attack speed at 0.1, while
                // armor and regen may go negative. SetPropertyValue sets by name, so each string
                // must match the CharacterBody property exactly.
                self.SetPropertyValue("armor", (m_characterBody.armor * multiArmor) + flatArmor);
                self.SetPropertyValue("attackSpeed", Mathf.Max(0.1f, (m_characterBody.attackSpeed * multiAttackSpeed) + flatAttackSpeed));
                self.SetPropertyValue("moveSpeed", Mathf.Max(0.0f, (m_characterBody.moveSpeed * multiMoveSpeed) + flatMoveSpeed));
                self.SetPropertyValue("regen", (m_characterBody.regen * multiRegen) + flatRegen);
                self.SetPropertyValue("crit", Mathf.Max(0.0f, (m_characterBody.crit * multiCrit) + flatCrit));

                // If we have my ki handler then try to recalc it's ki max
                var kiHandler = m_characterBody.GetComponent<KiHandler>();
                // Ki max is recalculated after the stat rewrite, so it sees the new values.
                if (kiHandler != null)
                    kiHandler.RecalculateKiMax();

                // If it is a doppelganger of mine, then we cant trust the self.cooldownScale value,
                // We use the cooldownScale of the cached skill then
                var networkHandler = m_characterBody.GetComponent<NetworkHandler>();
                if (networkHandler != null)
                {
                    if (networkHandler.m_isMyModCharacter)
                    {
                        var skillLocator = m_characterBody.skillLocator;
                        // Copies the special slot's cooldownScale onto the skill at index 4, so
                        // the two match after each recalculation.
                        if (skillLocator.special)
                        {
                            var uniqueSkill = skillLocator.GetSkillAtIndex(4);
                            if (uniqueSkill != null)
                            {
                                uniqueSkill.cooldownScale = skillLocator.special.cooldownScale;
                            }
                        }
                    }
                }
            }
        }
    }
}
