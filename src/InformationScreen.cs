/*
 * Shows a fixed list of play instructions as centred, shadowed text that the player scrolls with
 * any gamepad's left stick and dismisses with A, Start, X or B. The constructor fills TextList
 * through AddLine, choosing trial-mode wording where it differs, and records the start tick.
 * Update fades the text in, reads all four pads directly rather than the InputState passed to
 * HandleInput, clamps the scroll offset, and exits once a fade-out reaches zero. LoadContent turns
 * off automatic particle drawing so Draw can paint particles beneath the text, and UnloadContent
 * turns it back on.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace GameStateManagement
{
    class InformationScreen : GameScreen
    {
        #region Fields

        ContentManager content;
        SpriteFont Font;

        /// <summary>
        /// Lines in the order they were added; each line's id fixes its vertical slot, so this
        /// order is also the on-screen order.
        /// </summary>
        public List<TextLine> TextList;
        /// <summary>
        /// Count of lines added so far; AddLine increments it before using it, so ids run from 1
        /// upward.
        /// </summary>
        int TotalText;

        /// <summary>
        /// Environment.TickCount at construction, in milliseconds. Update ignores dismiss buttons
        /// until 500 ms after it, so a button still held from the screen that opened this one does
        /// not close it at once.
        /// </summary>
        public int TimeSinceStart;

        /// <summary>
        /// Current text opacity, starting at 0 so the text fades in; Update moves it toward
        /// DestAlpha on each update.
        /// </summary>
        float Alpha;
        /// <summary>
        /// Target opacity: 1 while shown, set to 0 by a dismiss press, which starts the fade-out
        /// that ends in ExitScreen.
        /// </summary>
        float DestAlpha = 1f;

        /// <summary>
        /// Vertical scroll in pixels added to every line's position; Update keeps it between -1400
        /// and 400.
        /// </summary>
        int YOffSet;

        public class TextLine
        {
            public string text;
            public int id;
        }

        #endregion

        #region Initialization

        public InformationScreen()
        {
 
            // Zero transition times make the screen appear and leave at once; the visible fade
            // comes from Alpha instead.
            TransitionOnTime = TimeSpan.FromSeconds(0.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);


            TextList = new List<TextLine>();

            AddLine("How to Play:");
            AddLine("");
            AddLine("You control a single tank.");
            AddLine("Complete levels by either destroying all the enemy tanks, or collecting all the pellets.");
            AddLine("If you get shot or run into an enemy tank, you will blow up and lose a tank.");

            AddLine("You have three tanks, and have an opportunity to get an extra tank every 5th level.");

            AddLine("You can only shoot one bullet at a time.");
            AddLine("When that bullet hits an enemy or a wall, you can shoot again.");

            AddLine("");
            AddLine("Power Ups:");
            AddLine("Collect Power Ups to increase you offensive/defensive capabilities.");
            AddLine("");
            AddLine("Extra Ammo: Increases the number of bullets you can shoot at a time");
            AddLine("Fast Bullets: Increases your bullets' speed");
            AddLine("Speed Boost: Increases your tank's movement speed");
            AddLine("Extra Life: Only available every 5th level up until level 20, this grants you one extra life");


            AddLine("");
            AddLine("Scoring:");
            AddLine("Each enemy tank you destroy will add 50 points to your score.");
            AddLine("Each Pellet you get will add 25 points to your score.");

            AddLine("");
            AddLine("Bonuses:");
            AddLine("If you complete a level by only destroying other tanks, you will be awarded a bonus of 300 points.");
            AddLine("If you complete a level by only collecting Pellets, you will be awarded a bonus of 1000 points.");

            AddLine("");
            AddLine("Time:");
            AddLine(" When you start a level, the timer starts at 1000 and ticks down.");
            AddLine("Any time left over when you finish that level will be added to your score.");
            AddLine("Finish levels as fast as possible to rack up huge bonuses!");

            AddLine("");
            AddLine("High Scores:");

            // The trial check runs only here, so the wording stays fixed for as long as this
            // screen exists.
            if (Guide.IsTrialMode)
            {
                AddLine("If you have a GOLD account and the full version of the game, you can compare");
                AddLine("scores with anyone else playing the game around the world!");
            }
            else
            {
                AddLine("If you have a GOLD account, you can compare scores with");
                AddLine("anyone else playing the game around the world!");
            }


            AddLine("");
            AddLine("Awardments:");

            if (Guide.IsTrialMode)
            {
                AddLine("There are plenty of Awardments in the full game! Unlock them by performing extraordinary feats!");
            }
            else
            {
                AddLine("There are plenty of Awardments in the game! Unlock them by performing extraordinary feats!");
            }

            AddLine("You can track your progress in the Awardments menu.");

            AddLine("");
            AddLine("In Multiplayer, you can gift a life to the other player by pressing X.");
            AddLine("This only works if you have at least two lives, and the other player is still alive.");

            AddLine("");
            AddLine("Be sure to check out the Options menu. You can configure almost");
            AddLine("everything about the HUD and the some visual aspects of the game.");

            AddLine("");
            if (Guide.IsTrialMode)
            {
                AddLine("If you have the full version of the game,");
                AddLine("press the left stick in at the main menu to use the game as a screensaver!");
            }
            else
            {
                AddLine("Press the left stick in at the main menu to use the game as a screensaver!");
            }

            TimeSinceStart = Environment.TickCount;

        }

        /// <summary>
        /// Appends a line with the next id. Blank strings still take a 40-pixel slot, which is how
        /// the gaps between sections are made.
        /// </summary>
        void AddLine(string text)
        {
            TotalText++;

            TextLine line = new TextLine();
            line.text = text;
            line.id = TotalText;

            TextList.Add(line);
        }

        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            Font = content.Load<SpriteFont>("Fonts\\TextFont");

            // These prompts are removed by ReleasePrompts in UnloadContent, so the two methods
            // must stay paired.
            ScreenManager.buttonComponent.AddPrompt("leftthumbstick", "Move", new Vector2(40f, 40f), ScreenManager.Font, ButtonPromptsComponent.ButtonPromptPosition.BottomLeft);
            ScreenManager.buttonComponent.AddPrompt("b", "Back", new Vector2(40f, 40f), ScreenManager.Font, ButtonPromptsComponent.ButtonPromptPosition.BottomLeft);
            ScreenManager.SyncComponentList();
            // Automatic particle drawing is switched off so Draw can render particles first and
            // the text over them; UnloadContent restores it.
            ScreenManager.ParticleSystem_SetAutoDraw(false);
            // Resetting elapsed time keeps the time spent loading from counting as one long frame.
            ScreenManager.Game.ResetElapsedTime();
        }

        public override void UnloadContent()
        {
            content.Unload();
            ScreenManager.ParticleSystem_SetAutoDraw(true);
            ScreenManager.buttonComponent.ReleasePrompts();
        }

        #endregion


        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Fading, dismissal and scrolling happen only while this screen is active, so nothing
            // moves while another screen has the focus.
            if (IsActive)
            {

            // Fade-in adds 0.02 per update, so from 0 the text reaches full opacity after about 50
            // updates; fade-out subtracts 0.04, about 25 updates from 1 to 0.
            if (Alpha < DestAlpha)
            {
                Alpha+=0.02f;
            }

            if (Alpha > DestAlpha)
            {
                Alpha -= 0.04f;
            }

            // Exit only once a dismiss has set the target to 0 and the fade has finished, so the
            // text never disappears abruptly.
            if (DestAlpha == 0f && Alpha <= 0f)
                ExitScreen();

            // Every pad is polled, so any of the four players can dismiss or scroll, and two
            // sticks pushed the same way scroll twice as fast.
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {

                GamePadState gamePadState = GamePad.GetState(i);
                if (Environment.TickCount > (TimeSinceStart + 500))
                {
                    if (gamePadState.IsButtonDown(Buttons.A) ||
                        gamePadState.IsButtonDown(Buttons.Start) ||
                        gamePadState.IsButtonDown(Buttons.X) ||
                        gamePadState.IsButtonDown(Buttons.B))
                    {
                        DestAlpha = 0f;
                    }
                }

                GamePadThumbSticks thumb_sticks = gamePadState.ThumbSticks;

                // Stick up calls MoveText(false), which raises YOffSet and moves the text down the
                // screen; stick down does the opposite. The 0.5 threshold ignores small stick
                // drift.
                if (thumb_sticks.Left.Y > 0.5)
                {
                    MoveText(false);
                }

                if (gamePadState.ThumbSticks.Left.Y < -0.5)
                {
                    MoveText(true);
                }


            }

            // Clamp the scroll range. At -1400 the line with id 35 sits at the top of the safe
            // area (35 * 40 - 1400 = 0); at 400 the first line sits 1 * 40 + 400 = 440 pixels
            // down.
            if (YOffSet < -1400)
                YOffSet = -1400;

            if (YOffSet > 400)
                YOffSet = 400;


            }

        }

        /// <summary>
        /// Shifts the text 3 pixels per call; dirUp true lowers YOffSet, moving the text up the
        /// screen.
        /// </summary>
        void MoveText(bool dirUp)
        {
            int MoveSpeed = 3;

            if (dirUp)
            {
                YOffSet -= MoveSpeed;
            }
            else
            {
                YOffSet += MoveSpeed;
            }

        }

        /// <summary>
        /// Input is read straight from the gamepads in Update, so this only rejects a null
        /// argument.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");
        }

        public override void Draw(GameTime gameTime)
        {

            // Particles are drawn before the text so the text lands on top of them.
            ScreenManager.ParticleSystem_ManualDraw(gameTime);

            // Positions are measured from the title-safe area so the text stays clear of the
            // screen edges on televisions.
            Rectangle viewport = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();

            foreach (TextLine Line in TextList)
            {
                // Each line is drawn twice: a black copy one pixel right and down, then the white
                // text over it, giving a drop shadow. X centres the line, e.g. a 300-pixel-wide
                // line in a 1000-pixel-wide area starts 500 - 150 = 350 from the area's left edge.
                // Y is the id times 40 plus the scroll offset.
                spriteBatch.DrawString(Font, Line.text, new Vector2(viewport.X + viewport.Width / 2 - Font.MeasureString(Line.text).X / 2 + 1, viewport.Y + Line.id * 40 + YOffSet + 1), new Color(Color.Black, Alpha));
                spriteBatch.DrawString(Font, Line.text, new Vector2(viewport.X + viewport.Width / 2 - Font.MeasureString(Line.text).X / 2, viewport.Y + Line.id * 40 + YOffSet), new Color(Color.White, Alpha));
            }

            spriteBatch.End();


            // If the screen is in the process of transitioning on or off,
            // use the fade effect to make it dim whatever is behind us.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }
    }
        #endregion
}
