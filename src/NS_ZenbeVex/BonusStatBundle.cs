/*
 * Groups bonus stats under one UniqueID, with an optional countdown lifetime, a lifetime type and
 * an optional aura prefab. BonusStatHandler stores these bundles, ticks their lifetimes and sums
 * their stats. The struct holds its stat list by reference, so copies of a bundle share and edit
 * the same list. A bundle made with the default struct constructor has a null list, so it must be
 * built with the parameterized constructor.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NS_ZenbeVex
{
    public struct BonusStatBundle
    {
        public BonusStatBundle(
            string newUniqueID, 
            GameObject newSpawnableAura = null, 
            float newLifeTime = 0.0f)
        { 
            UniqueID = newUniqueID;
            m_bonusStats = new List<BonusStat>();
            m_lifetime = newLifeTime;
            // m_hasLifetime is fixed here and nothing else sets it. A bundle created with lifetime
            // 0 stays permanent even if SetLifeTime later gives it a value.
            m_hasLifetime = !(m_lifetime == 0.0f);
            // This is only a default; BonusStatHandler.AddBonusStatBundle overwrites it with its
            // own argument.
            m_lifetimeType = ELifetimeType.Body;
            m_spawnableAura = newSpawnableAura;
        }

        /// <summary>
        /// Starts from a copy of a's entries, then merges each of b's entries into the first entry
        /// with the same name, or appends it if there is none. Example: a {damage 10} and b {damage
        /// 5, armor 2} give {damage 15, armor 2}. Duplicate names already inside a are not merged
        /// with each other. The result is a new list, so neither bundle changes.
        /// </summary>
        public static List<BonusStat> CombineBonusStats(in BonusStatBundle a, in BonusStatBundle b)
        {
            List<BonusStat> returnValue = new List<BonusStat>();
            returnValue.AddRange(a.GetAllBonusStats());
            foreach(BonusStat input in b.GetAllBonusStats())
            {
                bool wasCombined = false;

                for (int i = 0; i < returnValue.Count; i++)
                {
                    if (returnValue[i].StatName == input.StatName)
                    {
                        returnValue[i] = BonusStat.Combine(returnValue[i], input);
                        wasCombined = true;
                        break;
                    }
                }

                if (!wasCombined)
                    returnValue.Add(input);
            }
            return returnValue;
        }

        // Each instance of a type of card should have a unique ID to help determine behaviour
        public string UniqueID;

        private List<BonusStat> m_bonusStats;

        // if no value, then it's permanent until manually removed
        private float m_lifetime;
        private bool m_hasLifetime;
        private ELifetimeType m_lifetimeType;

        // optional, but for when the "card" needs to last as long as
        // the object that spawned it
        private GameObject m_spawnableAura;


        public GameObject GetSpawnableAura()
        {
            return m_spawnableAura;
        }
        public int GetBonusStatsCount()
        {
            return m_bonusStats.Count;
        }
        public List<BonusStat> GetAllBonusStats()
        {
            // Returns the internal list itself, not a copy, so any edit through it changes this
            // bundle and every copy that shares the list.
            return m_bonusStats;
        }
        public BonusStat GetBonusStat(int idx)
        {
            return m_bonusStats[idx];
        }
        /// <summary>
        /// Returns the first matching index, or -1 when no entry has that name.
        /// </summary>
        public int FindBonusStatIndex(string statName)
        {
            int returnValue = -1;
            for (int i = 0; i < m_bonusStats.Count; i++)
            {
                if (GetBonusStat(i).StatName == statName){
                    returnValue = i;
                    break;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Bonuses whose parts are both zero are dropped, so the count can be lower than the number
        /// of calls made.
        /// </summary>
        public void AddBonusStat(in BonusStat newBonusStat)
        {
            // only add at least 1 of the add fields are filled
            if (newBonusStat.BaseValue != 0.0f || newBonusStat.MultValue != 0.0f)
                m_bonusStats.Add(newBonusStat);
        }
        
        // do not reset this once it is set
        public ELifetimeType GetLifetimeType()
        {
            return m_lifetimeType;
        }
        public void SetLifetimeType(ELifetimeType lifetimeType)
        {
            m_lifetimeType = lifetimeType;
        }

        public bool GetHasLifetime()
        {
            return m_hasLifetime;
        }
        public float GetLifeTime()
        {
            return m_lifetime;
        }
        public void SetLifeTime(float val)
        {
            m_lifetime = val;
            // The clamp keeps the lifetime at 0 or above. The handler's expiry test (<= 0) then
            // fires exactly when the countdown runs out.
            m_lifetime = Mathf.Clamp(m_lifetime, 0.0f, float.MaxValue);
        }
        public void AddLifeTime(float val)
        {
            SetLifeTime(GetLifeTime() + val);
        }

        /// <summary>
        /// Sums MultValue (when percent is true) or BaseValue across every entry with this name.
        /// Example: damage entries with MultValue 0.2 and 0.1 give 0.3.
        /// </summary>
        public float GetBonusStatValue(string statName, bool percent)
        {
            float sum = 0.0f;
            foreach (BonusStat statBonus in m_bonusStats)
			{
                if (statBonus.StatName == statName)
                {
                    if (percent)
                    {
                        sum += statBonus.MultValue;
                    }
                    else
                    {
                        sum += statBonus.BaseValue;
                    }
                }
			}
            return sum;
        }
    };
}
