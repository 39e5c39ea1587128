/*
 * Declares the four-way Direction enum and the delegate signature for notifications that carry the
 * highscore component and its highest score.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    public enum Direction
    {
        Left,
        Right,
        Up,
        Down,
    }

    public delegate void HighscoresChanged(HighscoreComponent sender, Highscore highestScore);
}
