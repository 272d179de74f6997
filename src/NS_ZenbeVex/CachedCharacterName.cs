/*
 * Networked component that holds one string, left null until something assigns it.
 */
using RoR2;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;

namespace NS_ZenbeVex
{
    public class CachedCharacterName : NetworkBehaviour
    {
        public string m_cachedValue = null;
    }
}
