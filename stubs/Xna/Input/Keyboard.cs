// Stand-in for XNA Framework 3.1: Keyboard. There is no keyboard: every state has no key down.
namespace Microsoft.Xna.Framework.Input
{
    public static class Keyboard
    {
        public static KeyboardState GetState()
        {
            return new KeyboardState();
        }

        public static KeyboardState GetState(PlayerIndex playerIndex)
        {
            return new KeyboardState();
        }
    }
}
