// Stand-in for XNA Framework 3.1: PlayerIndex.
namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }
}
