// Stand-in for XNA Framework 3.1: Keys (the values the game uses, with XNA's numbers).
namespace Microsoft.Xna.Framework.Input
{
    public enum Keys
    {
        Enter = 13,
        Escape = 27,
        Space = 32,
        Left = 37,
        Up = 38,
        Right = 39,
        Down = 40,
        A = 65,
        B = 66,
    }
}
