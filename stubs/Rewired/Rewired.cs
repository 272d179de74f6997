// Stand-in for Rewired's input player: only the type, which NetworkUser.inputPlayer returns; the
// stand-in's input is UnityEngine.Input.
namespace Rewired
{
    public partial class Player
    {
    }
}
