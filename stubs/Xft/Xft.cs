// Stand-in for the Xffect particle library used by RoR2's effects: plain data with no rendering.
// An XffectComponent carries the scale and an EffectLayer the colour and scale the mod writes.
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

        // Nothing is drawn: starting the effect shows no change
        public void Active() { }
    }
}
