/*
 * Sets the rich presence mode shown to friends for every gamer signed in on this console.
 */
#region Using Statements
using Microsoft.Xna.Framework.GamerServices;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// Helper for setting the gamer presence of all signed-in gamers at once.
    /// </summary>
    static class iGamerPresence
    {
        /// <summary>
        /// Sets the presence mode of every signed-in gamer.
        /// </summary>
        public static void Set(GamerPresenceMode mode)
        {
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                gamer.Presence.PresenceMode = mode;
            }
        }
    }
}
