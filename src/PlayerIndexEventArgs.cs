/*
 * Event data that carries the PlayerIndex of the player who raised an event; the value is set once
 * in the constructor and is only read back through the PlayerIndex property.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// Custom EventArgs class which includes the PlayerIndex value
    /// for the player who triggered this event.
    /// </summary>
    class PlayerIndexEventArgs : EventArgs
    {
        /// Constructor.
        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }
        /// Indicates the player who triggered this event.
        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }
        private PlayerIndex playerIndex;
    }
}
