// Stand-in for XNA Framework 3.1: MouseState (declared by the game, never read).
namespace Microsoft.Xna.Framework.Input
{
    public struct MouseState
    {
    }
}
