/*
 * Draws a single-coloured rectangle from a blank texture and, on each Update, steps its position,
 * size and alpha a fixed amount toward one of two target sets: the destination values after Start,
 * or the off values after End. Until Start is called the state is Static and Update changes
 * nothing, so the box keeps its start values. The caller must call Update every frame for any
 * motion, and must call Draw between SpriteBatch Begin and End.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using System;
#endregion

namespace GameStateManagement
{
    public class SlidingRectangle
    {
        private int Width,
                    Height, DestWidth,
                    DestHeight,
                    OffWidth, OffHeight;
        /// <summary>
        /// Position and alpha are floats so that small moves and fade steps add up across frames;
        /// Draw truncates X and Y to whole pixels only when it builds the rectangle.
        /// </summary>
        private float X, Y, DestX,
                      DestY, OffX, OffY,
                      Alpha, DestAlpha,
                      OffAlpha;
        private Color color;

        private enum SR_State
        {
            On,
            Off,
            Static
        };

        /// <summary>
        /// Static is only the starting state. Start and End switch between the two target sets, and
        /// nothing sets the state back to Static.
        /// </summary>
        private SR_State state = SR_State.Static;
        
        //In what increments per update does this move?
        private float MoveAmount = 1.0f;
        private float AlphaAmount = .02f;
        /// <summary>
        /// Size is kept in whole pixels, so each resize step is the truncated ScaleAmount. A speed
        /// of 3.7 resizes by 3 pixels, and any speed below 1 truncates to 0 and leaves the size
        /// unchanged.
        /// </summary>
        private float ScaleAmount = 3.0f;

        private Texture2D blank;

        public SlidingRectangle(
            int startX, int startY, int endX,
            int endY, int offX, int offY,
            int startW, int startH, int endW,
            int endH, int offW, int offH,
            float startA, float endA, float offA,
            float MoveSpeed, float ScaleSpeed, float AlphaSpeed,
            Color c, Texture2D blank_pixel)
        {
            Width = startW;
            Height = startH;

            DestWidth = endW;
            DestHeight = endH;

            OffWidth = offW;
            OffHeight = offH;

            X = startX;
            Y = startY;

            DestX = endX;
            DestY = endY;

            OffX = offX;
            OffY = offY;

            MoveAmount = MoveSpeed;
            AlphaAmount = AlphaSpeed;
            Alpha = startA;
            DestAlpha = endA;
            OffAlpha = offA;
            ScaleAmount = ScaleSpeed;

            color = c;

            blank = blank_pixel;
        }

        public void Start()
        {
            state = SR_State.On;
        }

        public void End()
        {
            state = SR_State.Off;
        }

        public void Update()
        {
            if (state == SR_State.On)
            {
                // The increase check and the decrease check run one after the other, so a step
                // that overshoots the target is taken back in the same frame.
                if (Alpha < DestAlpha)
                    Alpha += AlphaAmount;
                if (Alpha > DestAlpha)
                    Alpha -= AlphaAmount;

                if (X < DestX)
                    X += MoveAmount;
                if (X > DestX)
                    X -= MoveAmount;

                if (Y < DestY)
                    Y += MoveAmount;
                if (Y > DestY)
                    Y -= MoveAmount;

                // Once position is within one step of the destination it snaps there. For example,
                // with X = 98, DestX = 100 and MoveAmount = 3, the two checks take X to 101 and
                // back to 98 in the same frame, then the snap sets it to 100. Math.Abs keeps the
                // test working for a negative speed.
                if (Math.Abs(X - DestX) < Math.Abs(MoveAmount))
                    X = DestX;

                if (Math.Abs(Y - DestY) < Math.Abs(MoveAmount))
                    Y = DestY;

                if (Width < DestWidth)
                    Width += (int)ScaleAmount;
                if (Width > DestWidth)
                    Width -= (int)ScaleAmount;

                if (Height < DestHeight)
                    Height += (int)ScaleAmount;
                if (Height > DestHeight)
                    Height -= (int)ScaleAmount;
            }

            // Moves toward the off position, size and alpha using the same per-frame steps as the
            // On branch.
            if (state == SR_State.Off)
            {
                if (Alpha < OffAlpha)
                    Alpha += AlphaAmount;
                if (Alpha > OffAlpha)
                    Alpha -= AlphaAmount;

                if (X < OffX)
                    X += MoveAmount;
                if (X > OffX)
                    X -= MoveAmount;

                if (Y < OffY)
                    Y += MoveAmount;
                if (Y > OffY)
                    Y -= MoveAmount;

                if (Math.Abs(X - OffX) < Math.Abs(MoveAmount))
                    X = OffX;

                if (Math.Abs(Y - OffY) < Math.Abs(MoveAmount))
                    Y = OffY;

                if (Width < OffWidth)
                    Width += (int)ScaleAmount;
                if (Width > OffWidth)
                    Width -= (int)ScaleAmount;

                if (Height < OffHeight)
                    Height += (int)ScaleAmount;
                if (Height > OffHeight)
                    Height -= (int)ScaleAmount;
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // Nothing is drawn when no blank texture was given.
            if (blank != null)
            {
                Rectangle rect = new Rectangle((int)X,
                    (int)Y, Width,
                    Height);

                // Combines the RGB of color with the current Alpha, a float opacity.
                spriteBatch.Draw(blank, rect,
                    new Color(color, Alpha));
            }
        }
    }
}
