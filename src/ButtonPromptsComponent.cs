/*
 * Draws controller button icons with a text label beside each, stacked in the four corners of the
 * title-safe area or at a fixed position, and fades them in and out. AddPrompt appends a prompt
 * record keyed by a button name. Each Draw call advances every prompt's alpha, lays the prompts
 * out and renders them through the shared SpriteBatch. It then deletes prompts that have fully
 * faded after release. ReleasePrompts starts that fade for every prompt at once, while the
 * overload that takes an argument empties the list immediately.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameStateManagement
{
    public class ButtonPromptsComponent : DrawableGameComponent
    {
        #region Fields
        Texture2D xboxButtonA;
        Texture2D xboxButtonB;
        Texture2D xboxButtonX;
        Texture2D xboxButtonY;
        Texture2D xboxDPad;
        Texture2D xboxLeftThumbstick;
        Texture2D xboxRightThumbstick;
        Texture2D xboxBack;
        Texture2D xboxGuide;
        Texture2D xboxLeftShoulder;
        Texture2D xboxLeftTrigger;
        Texture2D xboxRightShoulder;
        Texture2D xboxRightTrigger;
        Texture2D xboxStart;

        /// <summary>
        /// Holds the height of whichever prompt is being laid out; each prompt steps its corner
        /// stack by its own height.
        /// </summary>
        int HEIGHT;
        ContentManager content;

        /// <summary>
        /// Prompts in insertion order, which is also their stacking order within each corner.
        /// </summary>
        List<Button> buttonList;

        /// <summary>
        /// Spritebatch to be passed outside, per screen
        /// </summary>
        public SpriteBatch spriteBatch;

        /// <summary>
        /// Only the right-hand corners read this: its right edge anchors top-right and bottom-right
        /// prompts. Nothing in this class assigns it.
        /// </summary>
        public Rectangle safeRect;
        #endregion
        #region initalization

        SpriteFont defaultFont;
        Game game;
        ScreenManager screenManager;
        /// <summary>
        /// Set at the end of LoadContent; Draw renders nothing before that.
        /// </summary>
        bool ContentHasLoaded;

        public ButtonPromptsComponent(Game game, ScreenManager sc, ContentManager content,SpriteBatch sp)
            : base(game)
        {
            this.content = content;
            this.game = game;
            this.spriteBatch = sp;
            this.screenManager = sc;
            buttonList = new List<Button>();
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            this.xboxButtonA = content.Load<Texture2D>("xboxControllerButtonA");
            this.xboxButtonB = content.Load<Texture2D>("xboxControllerButtonB");
            this.xboxButtonX = content.Load<Texture2D>("xboxControllerButtonX");
            this.xboxButtonY = content.Load<Texture2D>("xboxControllerButtonY");
            this.xboxDPad = content.Load<Texture2D>("xboxControllerDPad");
            this.xboxLeftThumbstick = content.Load<Texture2D>("xboxControllerLeftThumbstick");
            this.xboxBack = content.Load<Texture2D>("xboxControllerBack");
            this.xboxGuide = content.Load<Texture2D>("xboxControllerButtonGuide");
            this.xboxLeftShoulder = content.Load<Texture2D>("xboxControllerLeftShoulder");
            this.xboxLeftTrigger = content.Load<Texture2D>("xboxControllerLeftTrigger");
            this.xboxRightShoulder = content.Load<Texture2D>("xboxControllerRightShoulder");
            this.xboxRightThumbstick = content.Load<Texture2D>("xboxControllerRightThumbstick");
            this.xboxRightTrigger = content.Load<Texture2D>("xboxControllerRightTrigger");
            this.xboxStart = content.Load<Texture2D>("xboxControllerStart");
            this.defaultFont = content.Load<SpriteFont>("menufont");
            ContentHasLoaded = true;
        }
        #endregion
        #region Add Prompt Methods
        public void AddPrompt(string button, string text, Vector2 size, SpriteFont font, ButtonPromptPosition pos)
        {
            Button newButton = new Button();
            newButton.id = this.buttonList.Count;
            newButton.text = text;
            // This overload places the prompt in a corner stack; overridePosition is left unused.
            newButton.position = pos;
            newButton.size = size;
            newButton.font = font;
            // Textures copied here are null if this is called before LoadContent, but Draw looks
            // the texture up again from kind on every frame.
            FillButtonInfo(newButton, button);
            this.buttonList.Add(newButton);
        }

        public void AddPrompt(string button, string text, Vector2 size, SpriteFont font, Vector2 position)
        {
            Button newButton = new Button();
            newButton.id = this.buttonList.Count;
            newButton.text = text;
            // NULL marks the prompt as free-standing, so Draw places it at overridePosition
            // instead of in a corner stack.
            newButton.position = ButtonPromptPosition.NULL;
            newButton.size = size;
            newButton.font = font;
            newButton.overridePosition = position;
            FillButtonInfo(newButton, button);
            this.buttonList.Add(newButton);
        }
        #endregion
        
        private void FillButtonInfo(Button b, string button)
        {
            // New prompts start invisible but alive, so they fade in from zero and Draw's cleanup
            // pass does not remove them.
            b.Alive = true;
            b.Alpha = 0;
            // Names are matched case-insensitively: "lb" and "LB" both give kind 8. Any other name
            // leaves kind at 0, which GetTextureFromChar maps to the A button icon.
            switch (button.ToUpper())
            {
                case "A":
                    b.kind = 1;
                    b.texture = this.xboxButtonA;
                    break;
                case "B":
                    b.kind = 2;
                    b.texture = this.xboxButtonB;
                    break;
                case "X":
                    b.kind = 3;
                    b.texture = this.xboxButtonX;
                    break;
                case "Y":
                    b.kind = 4;
                    b.texture = this.xboxButtonY;
                    break;
                case "LEFTTHUMBSTICK":
                    b.kind = 5;
                    b.texture = this.xboxLeftThumbstick;
                    break;
                case "RIGHTTHUMBSTICK":
                    b.kind = 6;
                    b.texture = this.xboxRightThumbstick;
                    break;
                case "DPAD":
                    b.kind = 7;
                    b.texture = this.xboxDPad;
                    break;
                case "LB":
                    b.kind = 8;
                    b.texture = this.xboxLeftShoulder;
                    break;
                case "RB":
                    b.kind = 9;
                    b.texture = this.xboxRightShoulder;
                    break;
                case "LT":
                    b.kind = 10;
                    b.texture = this.xboxLeftTrigger;
                    break;
                case "RT":
                    b.kind = 11;
                    b.texture = this.xboxRightTrigger;
                    break;
                case "START":
                    b.kind = 12;
                    b.texture = this.xboxStart;
                    break;
                case "BACK":
                    b.kind = 13;
                    b.texture = this.xboxBack;
                    break;
                case "GUIDE":
                    b.kind = 14;
                    b.texture = this.xboxGuide;
                    break;
                default:
                    break;
            }           
        }

        #region Release Methods

        public void ReleasePrompts()
        {
            foreach (Button b in this.buttonList)
            {
                // Prompts stay in the list while they fade out; Draw removes each one once its
                // alpha reaches zero.
                b.Alive = false;
            }
        }

        public void ReleasePrompts(bool NOW)
        {
            // The flag's value is never read; any call drops every prompt at once, with no fade.
            this.buttonList.Clear();
        }
        #endregion
        #region Draw
        public enum ButtonPromptPosition
        {
            /// <summary>
            /// NULL is the free-standing placement used with an explicit position.
            /// </summary>
            TopLeft, TopRight, BottomRight, BottomLeft, NULL
        }

        public override void Draw(GameTime gameTime)
        {
            // Each corner counter starts at -1 and is incremented before use, so the first prompt
            // in a corner gets slot 0.
            int left = -1;
            int right = left;
            int bleft = left;
            int bright = left;
            int nullButtons = left;
            foreach (Button button in this.buttonList)
            {
                
                if (button != null)
                {
                    if (button.Alive)
                    {
                        // Fading in by 0.03 per frame takes 34 frames: 33 steps reach 0.99, and
                        // the next overshoots to 1.02, which is clamped to 1.
                        button.Alpha += 0.03f;
                        if (button.Alpha > 1f)
                        {
                            button.Alpha = 1f;
                        }
                    }
                    else
                    {
                        // Fading out by 0.05 per frame takes 20 frames from full opacity, clamped
                        // at 0 so the removal check can match exactly.
                        button.Alpha -= 0.05f;
                        if (button.Alpha <= 0f)
                        {
                            button.Alpha = 0f;
                        }
                    }
                    Rectangle titleSafeArea =screenManager.GraphicsDevice.Viewport.TitleSafeArea;
                    HEIGHT = (int)button.size.Y;
                    Vector2 pos = Vector2.Zero;
                    switch (button.position)
                    {
                        case ButtonPromptPosition.TopLeft:
                            left++;
                            pos.X = titleSafeArea.X;
                            // Top-left prompts stack downward from the safe area's top: with
                            // 32-pixel prompts, the first sits at the safe Y and the second 32
                            // pixels lower.
                            pos.Y = titleSafeArea.Y + (left * HEIGHT);
                            break;

                        case ButtonPromptPosition.TopRight:
                            right++;
                            // All top-right prompts share one left edge: the safe rectangle's
                            // right edge minus the widest top-right icon-plus-text width, so the
                            // longest label ends at that edge.
                            pos.X = (this.safeRect.X + this.safeRect.Width) - this.GetMaxTR();
                            pos.Y = titleSafeArea.Y + (right * HEIGHT);
                            break;

                        case ButtonPromptPosition.BottomLeft:
                            bleft++;
                            pos.X = titleSafeArea.X;
                            // Bottom-left prompts fill a block that ends at the safe area's
                            // bottom. With three 32-pixel prompts and a bottom of 680, the block
                            // starts at 680 - 96 = 584, and the prompts land at 584, 616 and 648.
                            pos.Y = ((titleSafeArea.Y + titleSafeArea.Height) - (this.TotalBLs() * HEIGHT)) + (bleft * HEIGHT);
                            break;

                        case ButtonPromptPosition.BottomRight:
                            bright++;
                            // Same right alignment as top-right, measured against the widest
                            // bottom-right prompt, with the same bottom-anchored stacking as
                            // bottom-left.
                            pos.X = (this.safeRect.X + this.safeRect.Width) - this.GetMaxBR();
                            pos.Y = ((titleSafeArea.Y + titleSafeArea.Height) - (this.TotalBRs() * HEIGHT)) + (bright * HEIGHT);
                            break;

                        case ButtonPromptPosition.NULL:
                            pos.X = button.overridePosition.X;
                            pos.Y = button.overridePosition.Y;
                            break;
                    }
                    Rectangle area = new Rectangle((int)pos.X, (int)pos.Y, (int)button.size.X, (int)button.size.Y);
                    // Resolving the texture from kind each frame picks up textures loaded after
                    // the prompt was added.
                    button.texture = this.GetTextureFromChar(button.kind);
                    // Drawing is skipped before content loads or without a SpriteBatch, but alpha
                    // changes and removal still run.
                    if (this.ContentHasLoaded && this.spriteBatch != null)
                    {
                        // Each prompt gets its own Begin/End pair.
                        this.spriteBatch.Begin();
                        this.spriteBatch.Draw(button.texture, area, new Color(Color.White, button.Alpha));
                        // The label starts where the icon ends, at the same top and with the same
                        // fade alpha.
                        this.spriteBatch.DrawString(button.font, button.text, new Vector2(pos.X + button.size.X, pos.Y), new Color(Color.White, button.Alpha));
                        this.spriteBatch.End();
                    }
                }
            }
            // Runs after the drawing loop because removing from a list during foreach would throw.
            // i steps back after each removal so the element that moves into slot i is not
            // skipped.
            for (int i = 0; i < buttonList.Count; i++)
            {
                // Both conditions are needed, because a freshly added prompt also has alpha 0 but
                // is still alive.
                if (this.buttonList[i].Alpha == 0f && !this.buttonList[i].Alive)
                {
                    this.buttonList.RemoveAt(i);
                    i--;
                }
            }

        }

        /// <summary>
        /// Called only while a top-right prompt is being laid out, so the list holds at least that
        /// prompt and Last never sees an empty list.
        /// </summary>
        private int GetMaxTR()
        {
            List<int> list = new List<int>();
            
            foreach (Button button in this.buttonList)
            {
                if (button.position == ButtonPromptPosition.TopRight)
                {
                    int totalLength = this.GetTotalLength(button);
                    list.Add(totalLength);
                }
            }
            list.Sort();
            return list.Last();
        }

        /// <summary>
        /// Mirror of GetMaxTR for bottom-right prompts; the same non-empty guarantee applies.
        /// </summary>
        private int GetMaxBR()
        {
              List<int> list = new List<int>();
            
            foreach (Button button in this.buttonList)
            {
                if (button.position == ButtonPromptPosition.BottomRight)
                {
                    int totalLength = this.GetTotalLength(button);
                    list.Add(totalLength);
                }
            }
            list.Sort();
            return list.Last();
        }

        private Texture2D GetTextureFromChar(int kind)
        {
          
            // Starting from the A icon gives kind 0, or any kind not listed, the A texture instead
            // of null.
            Texture2D texture = this.xboxButtonA;
            switch (kind)
            {
                case 1:
                    texture = this.xboxButtonA;
                    break;

                case 2:
                    texture = this.xboxButtonB;
                    break;

                case 3:
                    texture = this.xboxButtonX;
                    break;

                case 4:
                    texture = this.xboxButtonY;
                    break;

                case 5:
                    texture = this.xboxLeftThumbstick;
                    break;

                case 6:
                    texture = this.xboxRightThumbstick;
                    break;

                case 7:
                    texture = this.xboxDPad;
                    break;

                case 8:
                    texture = this.xboxLeftShoulder;
                    break;

                case 9:
                    texture = this.xboxRightShoulder;
                    break;

                case 10:
                    texture = this.xboxLeftTrigger;
                    break;

                case 11:
                    texture = this.xboxRightTrigger;
                    break;

                case 12:
                    texture = this.xboxStart;
                    break;

                case 13:
                    texture = this.xboxBack;
                    break;

                case 14:
                    texture = this.xboxGuide;
                    break;
            }
            return texture;
        }

        private int GetTotalLength(Button b)
        {
          
            // Icon width plus the label's measured width, truncated to an int: a 32-wide icon and
            // a 90.6-wide label give 122.
            return (int)(b.size.X + b.font.MeasureString(b.text).X);
        }



        /// <summary>
        /// Counts every bottom-left prompt, including ones fading out, so the block keeps room for
        /// them until they are removed.
        /// </summary>
        private int TotalBLs()
        {
          
            int num = 0;
            foreach (Button button in this.buttonList)
            {
                if (button.position == ButtonPromptPosition.BottomLeft)
                {
                    num++;
                }
            }
            return num;
        }

        private int TotalBRs()
        {
            int num = 0;
            foreach (Button button in this.buttonList)
            {
                if (button.position == ButtonPromptPosition.BottomRight)
                {
                    num++;
                }
            }
            return num;
        }
        #endregion
        #region Button class

        /// <summary>
        /// Mutable per-prompt record; Draw changes Alpha and texture in place from frame to frame.
        /// </summary>
        class Button
        {
            public ButtonPromptPosition position;
            public string text;
            public int kind;
            public int id;
            public Vector2 size;
            public SpriteFont font;
            public Texture2D texture;
            public Vector2 overridePosition;
            /// <summary>
            /// Opacity from 0 to 1, changed only by Draw.
            /// </summary>
            public float Alpha;
            public bool Alive;
            public Button() { }
        }
        #endregion
    }
}
