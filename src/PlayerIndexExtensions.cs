/*
 * Extension helpers on PlayerIndex that look up the signed-in gamer for a controller.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Net;

namespace GameStateManagement
{
    public static class PlayerIndexExtensions
    {
        /// <summary>
        /// True only for a gamer signed in to LIVE whose privileges allow buying content; an empty
        /// slot gives false.
        /// </summary>
        public static bool CanBuyGame(this PlayerIndex player)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[player];

            if (gamer == null || !gamer.IsSignedInToLive ||
                gamer.Privileges.AllowPurchaseContent == false)
            {
                return false;
            }

            return gamer.Privileges.AllowPurchaseContent;
        }


        /// <summary>
        /// Scans the signed-in gamers for a matching index and returns the placeholder text when
        /// none matches.
        /// </summary>
        public static string NameFromPlayer(this PlayerIndex player)
        {
            string name = "* Not Signed In *";
            foreach (SignedInGamer g in Gamer.SignedInGamers)
            {
                if (g.PlayerIndex == player)
                {
                    name = g.Gamertag;
                    break;
                }
            }
            return name;
        }
    }
}
