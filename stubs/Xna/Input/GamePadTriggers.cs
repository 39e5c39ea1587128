// Stand-in for XNA Framework 3.1: GamePadTriggers.
namespace Microsoft.Xna.Framework.Input
{
    public struct GamePadTriggers
    {
        float left;
        float right;

        public GamePadTriggers(float leftTrigger, float rightTrigger)
        {
            left = leftTrigger;
            right = rightTrigger;
        }

        public float Left { get { return left; } }
        public float Right { get { return right; } }
    }
}
