/*
 * Defines what a component must provide if it both updates and draws and can be asked to show a
 * message.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// For game components that can display messages
    /// </summary>
    internal interface IMessageDisplay : IDrawable, IUpdateable
    {
        /// <summary>
        /// params lets callers pass any number of extra values after the message, including none.
        /// </summary>
        void ShowMessage(string message, params object[] parameters);
    }
}
