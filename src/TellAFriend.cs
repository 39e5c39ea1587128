/*
 * Static access point: the component registers itself here when constructed, and BeginPrompt
 * forwards calls to it.
 */
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    public class TellAFriend
    {
        public static Game game;
        public static TellAFriendComponent tafc;

        public static void BeginPrompt(PlayerIndex idx)
        {
            tafc.BeginPrompt(idx);
        }
    }
}
