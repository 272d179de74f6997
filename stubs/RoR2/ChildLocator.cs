// Stand-in for RoR2's ChildLocator: a model's component naming its child transforms. The mod only looks
// for its presence on a character's model; nothing in the stand-in looks children up through it.
public partial class ChildLocator : global::UnityEngine.MonoBehaviour
{
}
