/*
 * Looks up GameObjects by name in two places. It first checks the dictionary that AssetLoader
 * fills through RecordAsset, then scans the game's EffectCatalog entries, read by reflection from
 * a non-public static field. Because of this order, a recorded asset hides an effect prefab of the
 * same name. A failed lookup logs the name and returns a FoundAsset whose assetGO is null.
 */
using System.Collections.Generic;
using System.Reflection;
using RoR2;
using UnityEngine;

namespace NS_ZenbeVex
{
    public struct FoundAsset
    {
        public GameObject assetGO;
    }

    public static class AssetFinder
    {
        // Finds a loaded asset by its name: the mod's own GameObjects first, then the game's effect prefabs.
        // assetGO is null when nothing has that name.
        public static FoundAsset FindAsset(string assetName)
        {
            FoundAsset foundAsset = new FoundAsset();
            // A recorded entry whose object has since been destroyed compares equal to null, so
            // the lookup falls through to the effect catalog.
            if (s_loadedAssets.TryGetValue(assetName, out GameObject loadedGO) && loadedGO != null)
            {
                foundAsset.assetGO = loadedGO;
                return foundAsset;
            }

            // If the field doesn't exist or holds no array yet, the catalog search is skipped and
            // the lookup ends as not found.
            FieldInfo entriesField = typeof(EffectCatalog).GetField("entries", BindingFlags.NonPublic | BindingFlags.Static);
            EffectDef[] entries = entriesField != null ? (EffectDef[])entriesField.GetValue(null) : null;
            if (entries != null)
            {
                foreach (EffectDef effectDef in entries)
                {
                    if (effectDef != null && effectDef.prefabName == assetName && effectDef.prefabEffectComponent != null)
                    {
                        foundAsset.assetGO = effectDef.prefabEffectComponent.gameObject;
                        return foundAsset;
                    }
                }
            }

            MainPlugin.DebugLog("AssetFinder::FindAsset(); " + assetName + " not found!");
            return foundAsset;
        }

        // Called by AssetLoader for every GameObject it loads
        public static void RecordAsset(GameObject assetGO)
        {
            // Entries are keyed by object name, so a later asset with the same name replaces the
            // earlier one.
            s_loadedAssets[assetGO.name] = assetGO;
        }

        private static Dictionary<string, GameObject> s_loadedAssets = new Dictionary<string, GameObject>();
    }
}
