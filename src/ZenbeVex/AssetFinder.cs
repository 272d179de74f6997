using UnityEngine;

namespace NS_ZenbeVex
{
    public struct FoundAsset
    {
        public GameObject assetGO;
    }

    public static class AssetFinder
    {
        public static FoundAsset FindAsset(string assetName) { return default; }
    }
}
