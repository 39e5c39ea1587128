using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    /// <summary>
    /// A straight 2D line between two screen points, drawn as the "blank" texture
    /// stretched to the line's length and turned to its angle.
    /// </summary>
    class Line
    {
        // Thickness of the line in pixels.
        const int Thickness = 2;

        public Vector2 EndPointOne;
        public Vector2 EndPointTwo;
        public Color LineColor = Color.White;

        Texture2D blank;

        public Line(Vector2 endPointOne, Vector2 endPointTwo, ContentManager content)
        {
            EndPointOne = endPointOne;
            EndPointTwo = endPointTwo;
            blank = content.Load<Texture2D>("blank");
        }

        /// <summary>
        /// Draws the line from EndPointOne to EndPointTwo, moved by offset (a small
        /// offset in a dark colour gives a drop shadow).
        /// </summary>
        public void Draw(SpriteBatch batch, Vector2 offset)
        {
            Vector2 start = EndPointOne + offset;
            float length = (EndPointTwo - EndPointOne).Length();
            float angle = (float)Math.Atan2(EndPointTwo.Y - EndPointOne.Y, EndPointTwo.X - EndPointOne.X);

            batch.Draw(blank, new Rectangle((int)start.X, (int)start.Y, (int)length, Thickness), null,
                LineColor, angle, Vector2.Zero, SpriteEffects.None, 0);
        }
    }
}
