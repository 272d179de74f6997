using UnityEngine;
using UnityEngine.Networking;

namespace NS_ZenbeVex
{
    // since this is a struct it can't hold it's own monobehaviour
    public struct BonusStatBundleAura
    {
        public BonusStatBundleAura(GameObject _currentAura, string _ownerBSBName)
        {
            m_currentAura = _currentAura;
            m_ownerBSBName = _ownerBSBName;
        }
        /// <summary>
        /// A struct is copied on assignment, so changing these fields on a copy leaves the stored
        /// one untouched.
        /// </summary>
        public GameObject m_currentAura;
        public string m_ownerBSBName;
    }
}
