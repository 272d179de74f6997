/*
 * Loads resources embedded in the executing assembly: a Unity AssetBundle, a Wwise sound bank
 * handed to R2API's SoundAPI, and single named assets from a loaded bundle. Each failure path logs
 * through MainPlugin and returns. LoadAssetBundle leaves the bundle null when it fails, and
 * LoadAsset then logs that it has no bundle. LoadAsset sets the target to null when the asset is
 * missing, so callers must check it. Loaded GameObjects are recorded with AssetFinder.
 */
using System.IO;
using System.Reflection;
using R2API;
using UnityEngine;

namespace NS_ZenbeVex
{
    public static class AssetLoader
    {
        // Loads the AssetBundle embedded in this assembly under resourceName (once; kept while it is loaded)
        public static void LoadAssetBundle(string resourceName, ref AssetBundle assetBundle)
        {
            // A bundle already held by the caller's reference returns at once, so repeated calls
            // never load the same bundle twice.
            if (assetBundle != null)
            {
                return;
            }

            using (Stream assetStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
            {
                // A null stream means no manifest resource has exactly this name.
                if (assetStream == null)
                {
                    MainPlugin.DebugError($"AssetLoader::LoadAssetBundle(); resource {resourceName} not found!");
                    return;
                }
                assetBundle = AssetBundle.LoadFromStream(assetStream);
            }

            // The stream opened, but LoadFromStream gave no bundle, so the bytes were not a
            // readable AssetBundle.
            if (assetBundle == null)
            {
                MainPlugin.DebugError($"AssetLoader::LoadAssetBundle(); {resourceName} is not an AssetBundle!");
                return;
            }
            MainPlugin.DebugLog($"AssetLoader::LoadAssetBundle(); {resourceName} Loaded!");
        }

        // Registers the Wwise sound bank embedded in this assembly under resourceName
        public static void LoadSoundBank(string resourceName)
        {
            byte[] soundBankBytes;
            using (Stream bankStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
            {
                if (bankStream == null)
                {
                    MainPlugin.DebugError($"AssetLoader::LoadSoundBank(); resource {resourceName} not found!");
                    return;
                }
                // The buffer is sized from the stream's Length, so the whole resource is meant to
                // fit in one array.
                soundBankBytes = new byte[bankStream.Length];
                bankStream.Read(soundBankBytes, 0, soundBankBytes.Length);
            }

            // A result of 0 from Add is treated as the bank being rejected.
            if (SoundAPI.SoundBanks.Add(soundBankBytes) == 0)
            {
                MainPlugin.DebugError($"AssetLoader::LoadSoundBank(); {resourceName} could not be loaded!");
                return;
            }
            MainPlugin.DebugLog($"AssetLoader::LoadSoundBank(); {resourceName} Loaded!");
        }

        // Fills target with the named asset of the bundle; GameObjects are recorded for AssetFinder
        public static void LoadAsset<T>(ref T target, string assetName, AssetBundle assetBundle) where T : Object
        {
            if (assetBundle == null)
            {
                MainPlugin.DebugError($"AssetLoader::LoadAsset(); no AssetBundle to load {assetName} from!");
                return;
            }

            // The target is overwritten even on failure, so a missing asset leaves it null rather
            // than keeping an earlier value.
            target = assetBundle.LoadAsset<T>(assetName);
            if (target == null)
            {
                MainPlugin.DebugWarning($"AssetLoader::LoadAsset(); {typeof(T).Name} {assetName} not found!");
                return;
            }

            // Only GameObject assets are recorded with AssetFinder; materials, textures and other
            // types are just returned through target.
            if (target is GameObject assetGO)
            {
                AssetFinder.RecordAsset(assetGO);
            }
        }
    }
}
