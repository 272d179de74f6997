using UnityEngine;

namespace NS_ZenbeVex
{
    // Scales the effect under this object: its particle systems and Xffect layers
    public class ParticleEffectScaler : MonoBehaviour
    {
        public void SetScale(float scale)
        {
            CharacterModSkillState.ScaleFx(gameObject, scale);
        }
    }
}
