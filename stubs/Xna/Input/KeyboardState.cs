// Stand-in for XNA Framework 3.1: KeyboardState. There is no keyboard: no key is ever down.
namespace Microsoft.Xna.Framework.Input
{
    public struct KeyboardState
    {
        public bool IsKeyDown(Keys key)
        {
            return false;
        }

        public bool IsKeyUp(Keys key)
        {
            return true;
        }
    }
}
