/*
 * Shows a centred title on black, then leaves once a face button or Start is pressed, or after
 * about 300 active updates. On leaving, it hands the screen manager a new gameplay screen and a
 * new main menu to the loading screen. Its draw fades the back buffer while the screen
 * transitions.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
namespace GameStateManagement
{
    class SplashScreen : GameScreen
    {

        ContentManager content;

        SpriteFont font;
        SpriteBatch spriteBatch;
        int TimeSinceStart;

        bool GoAway = false;

        int ticks;

        public SplashScreen()
        {
            // Fades in and out over two seconds each.
            this.TransitionOnTime = TimeSpan.FromSeconds(2);
            this.TransitionOffTime = TimeSpan.FromSeconds(2);
            this.TimeSinceStart = Environment.TickCount;
        }

        /// <summary>
        /// The argument is not read. This constructor sets a zero-second fade-in and a one-second
        /// fade-out, then asks to exit straight away.
        /// </summary>
        public SplashScreen(bool goAwayNow)
        {
            this.TransitionOnTime = TimeSpan.FromSeconds(0);
            this.TransitionOffTime = TimeSpan.FromSeconds(1);
            this.GoAway = true;
            this.ExitScreen();
        }

        public override void LoadContent()
        {
            // The content manager is created only once, so reloading reuses it.
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }
            font = content.Load<SpriteFont>(@"Fonts\SplashScreenFont");
            // Resetting the elapsed time after loading stops the game from running catch-up
            // updates for the time spent loading.
            ScreenManager.Game.ResetElapsedTime();
        }

        public override void UnloadContent()
        {
            content.Unload();
        }


        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Counting and input polling happen only while this screen is active, so the timeout
            // does not run during a transition or while covered.
            if (this.IsActive)
            {
                ticks++;
                bool anyButtonPressed = false;

                // Input is read directly from the gamepads here, not through HandleInput.
                for (PlayerIndex p = PlayerIndex.One; p <= PlayerIndex.Four; ++p)
                {
                    GamePadState state = GamePad.GetState(p);

                    if (state.IsButtonDown(Buttons.A) || state.IsButtonDown(Buttons.Y) || state.IsButtonDown(Buttons.X))
                    {
                        anyButtonPressed = true;


                    }

                    if (state.IsButtonDown(Buttons.Start))
                    {
                        anyButtonPressed = true;

                    }
                }

                // Caps the wait: after 300 active updates the screen moves on without input, which
                // is about five seconds at 60 updates a second.
                if (ticks > 300) anyButtonPressed = true;

                if (anyButtonPressed)
                {

                    ExitScreen();
                    Rectangle titlesafearea;
                    Viewport viewport = this.ScreenManager.GraphicsDevice.Viewport;
                    titlesafearea = viewport.TitleSafeArea;

                    this.ScreenManager.SpriteBatch.Begin();
                    this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font, "Loading...", new Vector2(titlesafearea.X, titlesafearea.Y), Color.Red);
                    this.ScreenManager.SpriteBatch.End();
                    // The screen manager, true, and a new gameplay screen and main menu screen are
                    // passed to LoadingScreen.Load.
                    LoadingScreen.Load(this.ScreenManager, true, new GameplayScreen(true), new MainMenuScreen(true));
                }
            }

        }


        /// <summary>
        /// Only rejects null input; all button handling is done in Update.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

        }




        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);

            Rectangle titleSafeArea = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;
         
            

            SpriteBatch batch = ScreenManager.SpriteBatch;

            batch.Begin();

           
                      
            string line = "RenneTia.com";
            // Centres the text in the title safe area, adding its X and Y offsets so the centring
            // holds when the safe area does not start at zero.
            batch.DrawString(font, line, new Vector2((titleSafeArea.Width / 2) - (font.MeasureString(line).X / 2) + titleSafeArea.X, titleSafeArea.Height/2+titleSafeArea.Y- (font.MeasureString(line).Y / 2)), Color.Yellow);
  
            batch.End();
           
            if (TransitionPosition > 0)
            {
                // TransitionAlpha grows as the screen comes on, so 255 minus it fades from black
                // to visible on entry and back to black on exit.
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
            }

      
        }






    }
}
