/*
 * Shows a controller-help overlay: a front image of the controller, an optional top image, and for
 * each button whose text is set, a yellow connector line with a label. Callers fill the public
 * text fields and then call Draw every frame. Draw recomputes the image layout and rebuilds the
 * lines first. The lines depend on whether the top image is shown, and that depends on the
 * shoulder and trigger texts. Each label is placed at the first endpoint of its button's line.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;

namespace GameStateManagement
{
    class HowToPlay
    {

        /// <summary>
        /// An empty string means the button gets no line and no label. The four shoulder and
        /// trigger fields also decide whether the top image is shown.
        /// </summary>
        public string DPadText = string.Empty;
        public string LeftThumbStickText = string.Empty;
        public string RightThumbStickText = string.Empty;
        public string LeftShoulderText = string.Empty;
        public string RightShoulderText = string.Empty;
        public string LeftTriggerText = string.Empty;
        public string RightTriggerText = string.Empty;
        public string BackButtonText = string.Empty;
        public string StartButtonText = string.Empty;
        public string AButtonText = string.Empty;
        public string BButtonText = string.Empty;
        public string XButtonText = string.Empty;
        public string YButtonText = string.Empty;

        /// <summary>
        /// Set by PositionControllerImages. It is true only when at least one shoulder or trigger
        /// text is non-empty. It also decides the vertical shift applied in
        /// InitializeControllerLines.
        /// </summary>
        bool mIsControllerTopDisplayed = true;

        // Declarations
        Texture2D mControllerFront;
        Texture2D mControllerTop;

        Viewport mViewport;
        ContentManager mContent;

        

        Vector2 mControllerFrontPosition;
        Vector2 mControllerTopPosition;

        SpriteFont mControllerText;

        // Controller Lines
        Dictionary<Buttons, Line> mControllerLines;

        /// <summary>
        /// At construction every text field is still empty, so this first layout always hides the
        /// top image. Draw redoes the layout once the texts have been set.
        /// </summary>
        public HowToPlay(ContentManager theContent, Viewport theViewport, GraphicsDevice theGraphicsDevice)
        {
            mViewport = theViewport;
            mContent = theContent;

            // Load the Controller Images, and Position
            mControllerFront = theContent.Load<Texture2D>("con_front_ortho");
            mControllerTop = theContent.Load<Texture2D>("con_top_ortho");

            mControllerText = theContent.Load<SpriteFont>("ControllerText");

            PositionControllerImages();
            InitializeControllerLines();
        }

        /// <summary>
        /// Centres the stacked images in the viewport with a 20-pixel gap between them. For
        /// example, with a 720 viewport height, a 200 top height and a 300 front height, the total
        /// is 520, so the top image sits at Y 100 and the front image at Y 320. With the top image
        /// hidden, the total is 320 and the front image sits at Y 220.
        /// </summary>
        void PositionControllerImages()
        {
            mIsControllerTopDisplayed = true;

            if (LeftShoulderText == string.Empty &&
                RightShoulderText == string.Empty &&
                LeftTriggerText == string.Empty &&
                RightTriggerText == string.Empty)
            {
                mIsControllerTopDisplayed = false;
            }

            int ControllerTopHeight = 0;

            if (mIsControllerTopDisplayed == true)
            {
                ControllerTopHeight = mControllerTop.Height ;
            }
            

            int totalControllerHeight = ControllerTopHeight + mControllerFront.Height + 20;


            int startHeight = (mViewport.Height - totalControllerHeight) / 2;

            mControllerFrontPosition.X = (mViewport.Width - mControllerFront.Width) / 2;
            // The top image's X is computed even when it is hidden, which keeps both positions
            // consistent for the next frame.
            mControllerTopPosition.X = (mViewport.Width - mControllerTop.Width) / 2;

            mControllerTopPosition.Y = startHeight;
            mControllerFrontPosition.Y = ControllerTopHeight + mControllerTopPosition.Y +20;

        }

        /// <summary>
        /// Line endpoints are fixed pixel coordinates, not derived from the viewport or the image
        /// positions. The first endpoint of each line is where its label is anchored.
        /// </summary>
        void InitializeControllerLines()
        {

            int yTopAdjust = 0;

            if (!mIsControllerTopDisplayed)
            {
                // When the top image is hidden, every line moves up by 100 pixels.
                yTopAdjust = 100;
            }

            // A fresh dictionary is built on each call, so the Add calls below never throw for a
            // duplicate key. Every button drawn in Draw must have an entry here, or its lookup
            // throws.
            mControllerLines = new Dictionary<Buttons, Line>();

        

            mControllerLines.Add( Buttons.DPadDown, new Line(new Vector2(279, 468 -yTopAdjust), new Vector2(565, 468 -yTopAdjust), mContent));

            
            mControllerLines.Add(Buttons.X, new Line(new Vector2(896, 345 -yTopAdjust), new Vector2((740), (385 -yTopAdjust)), mContent));
            mControllerLines.Add(Buttons.Y, new Line(new Vector2(896, 305 -yTopAdjust), new Vector2((777), (350 -yTopAdjust)), mContent));
            mControllerLines.Add(Buttons.A, new Line(new Vector2(896, 425-yTopAdjust), new Vector2((776), (425 -yTopAdjust)), mContent));
            mControllerLines.Add(Buttons.B, new Line(new Vector2(896, 385 -yTopAdjust), new Vector2((815), (385 -yTopAdjust)), mContent));

            mControllerLines.Add(Buttons.Back, new Line(new Vector2(420, 270 -yTopAdjust), new Vector2((590), (390 -yTopAdjust)), mContent));
            mControllerLines.Add(Buttons.Start, new Line(new Vector2(860, 270 -yTopAdjust), new Vector2((690), (390 -yTopAdjust)), mContent));

            mControllerLines.Add(Buttons.LeftStick, new Line(new Vector2(380, 390 - yTopAdjust), new Vector2(505, 390 - yTopAdjust), mContent));
            mControllerLines.Add(Buttons.RightStick, new Line(new Vector2(928, 470 - yTopAdjust), new Vector2(703, 470 - yTopAdjust), mContent));

            mControllerLines.Add(Buttons.LeftShoulder, new Line(new Vector2(335, 208 - yTopAdjust), new Vector2(495, 208 - yTopAdjust), mContent));
            mControllerLines.Add(Buttons.RightShoulder, new Line(new Vector2(940, 208 - yTopAdjust), new Vector2(780, 208 - yTopAdjust), mContent));

            mControllerLines.Add(Buttons.LeftTrigger, new Line(new Vector2(350, 150 - yTopAdjust), new Vector2(510, 150 - yTopAdjust), mContent));
            mControllerLines.Add(Buttons.RightTrigger, new Line(new Vector2(925, 150 - yTopAdjust), new Vector2(765, 150 - yTopAdjust), mContent));
            

        }

        float Alpha;
        /// <summary>
        /// The alpha value a is applied to every image, line and label colour. Layout and lines are
        /// rebuilt before drawing, so changes to the text fields made since the last frame take
        /// effect immediately.
        /// </summary>
        public void Draw(SpriteBatch theBatch, float a)
        {
            Alpha = a;
            PositionControllerImages();
            InitializeControllerLines();

            if (mIsControllerTopDisplayed == true)
            {
            theBatch.Draw(mControllerTop, mControllerTopPosition,new Color(Color.White, Alpha));
            }

            // The images are drawn before any text, so lines and labels appear on top of the
            // controller.
            theBatch.Draw(mControllerFront, mControllerFrontPosition, new Color(Color.White, Alpha));

            // The last argument is true for buttons whose label sits to the left of its line, so
            // the text ends at the anchor point instead of starting there.
            DrawControllerText(DPadText, Buttons.DPadDown, theBatch, true);


            DrawControllerText(AButtonText, Buttons.A, theBatch, false);
            DrawControllerText(BButtonText, Buttons.B, theBatch, false);
            DrawControllerText(XButtonText, Buttons.X, theBatch, false);
            DrawControllerText(YButtonText, Buttons.Y, theBatch, false);
            DrawControllerText(LeftThumbStickText, Buttons.LeftStick, theBatch, true);
            DrawControllerText(RightThumbStickText, Buttons.RightStick, theBatch, false);
            DrawControllerText(LeftTriggerText, Buttons.LeftTrigger, theBatch, true);
            DrawControllerText(RightTriggerText, Buttons.RightTrigger, theBatch, false);
            DrawControllerText(LeftShoulderText, Buttons.LeftShoulder, theBatch, true);
            DrawControllerText(RightShoulderText, Buttons.RightShoulder, theBatch, false);
         
            DrawControllerText(BackButtonText, Buttons.Back, theBatch, true);
            DrawControllerText(StartButtonText, Buttons.Start, theBatch, false);
            
           



        }

        /// <summary>
        /// Draws a black copy one pixel down and right, then a yellow copy, for both the line and
        /// the label. This gives each a drop shadow.
        /// </summary>
        void DrawControllerText(string theButtonText, Buttons theButton, SpriteBatch theBatch, bool isLeft)
        {
             if (theButtonText != string.Empty)
             {
                
                    // Draw Line
                    mControllerLines[theButton].LineColor = new Color(Color.Black, Alpha);
                    mControllerLines[theButton].Draw(theBatch, new Vector2(1, 1));

                    mControllerLines[theButton].LineColor = new Color(Color.Yellow, Alpha);
                    mControllerLines[theButton].Draw(theBatch,Vector2.Zero);

                    // Draw Text
                    int x;

                    if (isLeft)
                    {
                        // Right-aligns the label against the anchor. With the anchor at (279, 468)
                        // and a label measuring 120 by 20, x is 159 and y is 458.
                        x = (int)mControllerLines[theButton].EndPointOne.X - (int)mControllerText.MeasureString(theButtonText).X;
                    }
                    else
                    {
                        x = (int)mControllerLines[theButton].EndPointOne.X;
                    }

                    // The label is centred vertically on the anchor's Y by subtracting half the
                    // measured text height.
                    int y = (int)mControllerLines[theButton].EndPointOne.Y - (int)(mControllerText.MeasureString(theButtonText).Y / 2);
                
                theBatch.DrawString(mControllerText, theButtonText, new Vector2(x + 1, y + 1), new Color(Color.Black, Alpha));
                theBatch.DrawString(mControllerText, theButtonText, new Vector2(x, y), new Color(Color.Yellow, Alpha));
             }
        }

    }
}
