/*
 * Keeps a growable registry of per-character records, each holding a name, a derived display name,
 * two prefab names, a list of transformation indexes and a table of skill family names.
 * CharacterModDataManager appends records one at a time and finds them by exact name match.
 * GetCharacterNameData hands back a ref, so callers change the stored struct in place rather than
 * a copy. A record's family name table must be created by InitCharacterFamilyNames before any name
 * is read or set.
 */
using System;
using System.Collections.Generic;
using HG;
using RoR2;
using UnityEngine;

namespace NS_ZenbeVex
{
    public struct CharacterModData
    {
        public string CharacterName;
        public string CharacterDisplayName;
        public string CharacterAssetPrefabName;
        public string CharacterPrefabName;
        public List<int> ValidMainTransformationsIndexes;
        /// <summary>
        /// Has MainPlugin.NumOfSkillFamilies slots; being an array, it is shared by every copy of
        /// the struct.
        /// </summary>
        private string[] CharacterFamilyNames;

        public void InitCharacterFamilyNames() { CharacterFamilyNames = new string[MainPlugin.NumOfSkillFamilies]; }

        public string GetCharacterSkillFamilyName(int index)
        {
            return CharacterFamilyNames[index];
        }

        public void SetCharacterSkillFamilyName(int index, string newName)
        {
            MainPlugin.DebugLog($"SetCharacterSkillFamilyName(); index = {index} | newName = {newName}");
            CharacterFamilyNames[index] = newName;
        }
    }

    public static class CharacterModDataManager
    {
        /// <summary>
        /// Starts empty and is swapped for a longer array on each add, so a ref from
        /// GetCharacterNameData taken before a later add still points into the old array.
        /// </summary>
        private static CharacterModData[] m_characternameDatas = new CharacterModData[0];

        public static bool HasCharacterNameData(string characterName)
        {
            bool retVal = false;

            foreach (var item in m_characternameDatas)
            {
                if ( item.CharacterName == characterName )
                {
                    retVal = true;
                    break;
                }
            }

            return retVal;
        }

        public static int GetCharacterNameDataCount()
        {
            return m_characternameDatas.Length;
        }

        /// <summary>
        /// No duplicate check is made; with two records of the same name, lookups find the first
        /// one. A name "X" gets the display name "X_Display".
        /// </summary>
        public static void AddCharacterNameData(string newCharacterName, string newCharacterAssetPrefabName, string newCharacterPrefabName)
        {
            CharacterModData newItem = default;
            newItem.CharacterName = newCharacterName;
            newItem.CharacterDisplayName = newCharacterName + "_Display";
            newItem.CharacterAssetPrefabName = newCharacterAssetPrefabName;
            newItem.CharacterPrefabName = newCharacterPrefabName;
            newItem.ValidMainTransformationsIndexes = new List<int>();
            newItem.InitCharacterFamilyNames();

            var oldArr = new CharacterModData[m_characternameDatas.Length];
            m_characternameDatas.CopyTo(oldArr, 0);

            // Grows by exactly one: with 2 records the new array holds 3, and the new record lands
            // at index 2.
            m_characternameDatas = new CharacterModData[m_characternameDatas.Length + 1];
            oldArr.CopyTo(m_characternameDatas, 0);
            m_characternameDatas[m_characternameDatas.Length - 1] = newItem;
        }

        public static ref CharacterModData GetCharacterNameData(string characterName)
        {
            for (int i = 0; i < m_characternameDatas.Length; i++)
            {
                if ( m_characternameDatas[i].CharacterName == characterName )
                {
                    return ref m_characternameDatas[i];
                }
            }
            
            MainPlugin.DebugLog($"CharacterModDataManager::GetCharacternameData(); ERROR: Failed to find CharacterNameData with characterName = {characterName}");
            // When no name matches, the first record is returned instead; with no records at all,
            // this indexing throws.
            return ref m_characternameDatas[0];
        }
    }
}
