/*
 * Holds one static counter shared across the game, starting at zero.
 */
namespace GameStateManagement
{
    public class CONST
    {
        public static int NumNetSessions = 0;
    }
}
