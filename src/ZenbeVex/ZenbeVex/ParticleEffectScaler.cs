using UnityEngine;

namespace NS_ZenbeVex
{
    public class ParticleEffectScaler : MonoBehaviour
    {
        public void SetScale(float scale) { }
    }
}
