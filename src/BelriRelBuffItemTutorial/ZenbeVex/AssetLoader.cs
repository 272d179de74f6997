using UnityEngine;

namespace NS_ZenbeVex
{
    public static class AssetLoader
    {
        public static void LoadAssetBundle(string resourceName, ref AssetBundle assetBundle) { }
        public static void LoadSoundBank(string resourceName) { }
        public static void LoadAsset<T>(ref T target, string assetName, AssetBundle assetBundle) where T : Object { }
    }
}
