// Stand-in for the Xffect particle library used by RoR2's effects: plain data with no rendering.
// An XffectComponent plays once Active() is called; an EffectLayer carries the colour and scale the
// mod writes.
using UnityEngine;

namespace Xft
{
    public partial class EffectLayer : global::UnityEngine.MonoBehaviour
    {
        public Color Color1 = Color.white;
        public float MaxScaleCalue = 1f;
    }

    public partial class XffectComponent : global::UnityEngine.MonoBehaviour
    {
        public float Scale = 1f;
        private bool m_isActive;

        public bool IsActive => m_isActive;

        public void Active() => m_isActive = true;
    }
}
