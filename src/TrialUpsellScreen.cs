/*
 * Shows an animated end-of-trial screen where any of four gamepads can either buy the full game
 * through the marketplace or leave. LoadContent builds the sliding bars, the thumbnail slider, the
 * text component and the button prompts, and it takes over the game's shared bloom component. Each
 * Update fades curAlpha up, pulses the bloom and polls the pads. Leaving only sets the fade to run
 * downward. When curAlpha drops below zero, the screen exits and loads either the main menu or a
 * gameplay screen rebuilt from the constructor's values. A purchase that cannot start while the
 * guide is open is retried through WaitingToBuy.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    class TrialUpsellScreen : GameScreen
    {
        bool AlphaGoingUp = true;
        private float BloomIntensity = 1;
        bool BloomGoingUp = true;

        int TimeSinceStart;
        int TimeSinceGotFocus;
        /// <summary>
        /// Pad input is ignored for this long after the screen regains focus, so a press that
        /// closed the guide or a message box is not read again here as A or B.
        /// </summary>
        TimeSpan TimeToWaitForButtonPressesAfterLosingFocus = TimeSpan.FromSeconds(.5f);

        float curAlpha = 0;
        SlidingRectangle top;
        SlidingRectangle bottom;
        Viewport view;
        Texture2D blank;
        ContentManager content;
        Rectangle safeRect;
        BloomComponent bloomComponent;
        BloomSettings bloomSettings; 
        BloomSettings offSettings;
        UpsellScreenTextComponent textComponent;

        /// <summary>
        /// These six values are only stored here and passed back to GameplayScreen when the trial
        /// has ended and play resumes.
        /// </summary>
        Microsoft.Xna.Framework.PlayerIndex gCP;
        int gLives;
        int gameLvl;
        int gameSCR;
        int gameCWRLD;
        int gameCWRLDCNTR;
        SlidingImageManager sIM;

        bool JustWentToMarketplace = false;
        PlayerIndex cPlayer;

        bool WaitingToBuy = false;

        /// <summary>
        /// Stays false unless Update sees that trial mode has ended; it decides where the fade-out
        /// leads.
        /// </summary>
        bool Returning2Game;

        public TrialUpsellScreen(Microsoft.Xna.Framework.PlayerIndex game_ControllingPlayer, int game_p1lives, int game_GAME_LEVEL, int game_SCORE, int game_CurrentWorld, int game_CurrentWorldCounter)
        {
            TransitionOnTime = TimeSpan.FromSeconds(.5f);
            TransitionOffTime = TimeSpan.FromSeconds(.5f);

            // Both timestamps are in Environment.TickCount milliseconds, the same clock Update
            // compares against.
            TimeSinceStart = Environment.TickCount;
            TimeSinceGotFocus = Environment.TickCount;

            gCP = game_ControllingPlayer;
            gLives = game_p1lives;
            gameLvl = game_GAME_LEVEL;
            gameSCR = game_SCORE;
            gameCWRLD = game_CurrentWorld;
            gameCWRLDCNTR = game_CurrentWorldCounter;
        }

        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            // The cast requires the component at index 19 of Game.Components to be a
            // BloomComponent, so registering components in a different order makes this throw.
            bloomComponent = (BloomComponent)ScreenManager.Game.Components[19];
            bloomSettings = new BloomSettings("upsell", 1, 1, 1, 1, 1, 1);
            // bloomSettings is changed every frame by the pulse, while offSettings keeps these
            // constructor values and is swapped in around the message in Draw.
            offSettings = new BloomSettings("upsell", 1, 1, 1, 1, 1, 1);

            bloomComponent.Settings = bloomSettings;

            blank = content.Load<Texture2D>("blank");

            view = ScreenManager.GraphicsDevice.Viewport;

            float a = 30;
            float b = 30;
            top = new SlidingRectangle(view.Width + view.X, view.Y, view.X, view.Y, -view.Width, view.Y - 50, 0, 0, view.Width, 200, 0, 0, 0f, 1f, 0f, a, b, .02f, Color.Red, blank);
            bottom = new SlidingRectangle(view.X, view.Y + view.Height, view.X + view.Width, view.Y + view.Height, view.X + view.Width * 2, view.Y + view.Height, 0, 0, -view.Width, -150, 0, 0, 0f, 1f, 0f, a, b, .02f, Color.Blue, blank);

            top.Start();
            bottom.Start();

            // The title-safe area places the thumbnail slider's centre and the message's top-left
            // corner inside the part of the screen a TV is sure to show.
            safeRect = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;

            // Both prompts are released on either way out, the B press or the ended trial.
            ScreenManager.buttonComponent.AddPrompt("a", "Buy now and continue the game!!!", new Vector2(40,40), ScreenManager.Font, ButtonPromptsComponent.ButtonPromptPosition.BottomLeft);
            ScreenManager.buttonComponent.AddPrompt("b", "Return to main menu", new Vector2(40, 40), ScreenManager.Font, ButtonPromptsComponent.ButtonPromptPosition.BottomLeft);

            textComponent = new UpsellScreenTextComponent(ScreenManager.Game, ScreenManager);
            textComponent.DrawOrder = 50000;
            textComponent.AlphaGoingUp = true;
            // The text component is added to Game.Components, so it updates and draws on its own,
            // outside this screen's Draw, and is faded only through its AlphaGoingUp flag.
            ScreenManager.Game.Components.Add(textComponent);

            Vector2 thumbTextureSize = new Vector2(250, 250);
            Vector2 thumbSize = new Vector2(150, 150);

            // load all texutres you need, and create a list out of them 
            Texture2D[] txts = new Texture2D[7];

            txts[0] = content.Load<Texture2D>("thumbnails\\screen1");
            txts[1] = content.Load<Texture2D>("thumbnails\\screen2");
            txts[2] = content.Load<Texture2D>("thumbnails\\screen3");
            txts[3] = content.Load<Texture2D>("thumbnails\\screen4");
            txts[4] = content.Load<Texture2D>("thumbnails\\screen5");
            txts[5] = content.Load<Texture2D>("thumbnails\\screen6");
            txts[6] = content.Load<Texture2D>("thumbnails\\screen7");
            
            sIM = new SlidingImageManager(ScreenManager, thumbTextureSize, thumbSize, new Vector2(safeRect.Center.X, safeRect.Center.Y), safeRect.Center.Y, blank, txts);

            BackgroundMusicComponent.StartMusic(2);

            base.LoadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The slider, and the bars at the end of Update, advance every frame even while
            // inactive, so they keep moving behind the guide.
            sIM.Update();

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // This retries a deferred purchase once the guide closes; if the player still cannot
            // buy, the flag is cleared without another attempt.
            if (IsActive && WaitingToBuy)
            {
                if (!Guide.IsVisible)
                {
                    if (cPlayer.CanBuyGame())
                    {
                        WaitingToBuy = false;
                        Guide.ShowMarketplace(cPlayer);
                    }
                    else
                    {
                        WaitingToBuy = false;
                    }
                }
            }
            
            if (IsActive && !otherScreenHasFocus && !coveredByOtherScreen)
            {
                // Trial mode has ended once the game is bought, so this starts the fade-out toward
                // gameplay; it repeats every active frame until the fade finishes.
                if (!Guide.IsVisible && !Guide.IsTrialMode)
                {
                    AlphaGoingUp = false;
                    textComponent.AlphaGoingUp = false;

                    ScreenManager.buttonComponent.ReleasePrompts();

                    top.End();
                    bottom.End();
                    sIM.AlphaGoingUp = false;                  

                    Returning2Game = true;
                }

                // The intensity steps 0.05 per update between 1 and just above 3: from 1, the 41st
                // step gives 3.05 and turns the pulse downward, so a full cycle takes about 82
                // updates.
                if (BloomGoingUp)
                {
                    BloomIntensity += .05f;

                    if (BloomIntensity > 3)
                    {
                        BloomGoingUp = false;
                    }
                }
                else
                {
                    BloomIntensity -= .05f;

                    if (BloomIntensity <= 1)
                    {
                        BloomGoingUp = true;
                    }
                }

                bloomSettings.BloomIntensity = BloomIntensity;
                bloomSettings.BloomSaturation = BloomIntensity;
                bloomSettings.BloomThreshold = 0.65f;
                bloomSettings.BlurAmount = BloomIntensity;
                bloomComponent.Settings = bloomSettings;

                // Fading in takes 50 updates at 0.02. Fading out from 1 takes 58 updates at
                // 0.0175, because 57 steps leave 0.0025.
                if (AlphaGoingUp)
                {
                    curAlpha += .02f;
                }
                else
                {
                    curAlpha -= .0175f;
                }

                if (curAlpha > 1)
                {
                    curAlpha = 1;
                }
                // Only the fade-out can push curAlpha below zero, since the fade-in starts at 0
                // and rises.
                if (curAlpha < 0)
                {
                    curAlpha = 0;

                    ExitScreen();

                    if (!Returning2Game)
                    {
                        LoadingScreen.Load(ScreenManager, true,
                                            new GameplayScreen(true),
                                            new MainMenuScreen());
                    }
                    else
                    {
                        LoadingScreen.Load(ScreenManager, true, true,
                            new GameplayScreen(gCP, gLives, gameLvl, gameSCR, gameCWRLD, gameCWRLDCNTR));
                    }
                }

                // The half-second wait counts from the last frame this screen was inactive or
                // covered, which is tracked in the else branch below.
                if (Environment.TickCount > TimeSinceGotFocus + TimeToWaitForButtonPressesAfterLosingFocus.TotalMilliseconds)
                {
                    // Every pad is read, and the pad that pressed A becomes cPlayer; if several
                    // press A in one frame, the highest index wins.
                    for (PlayerIndex p = PlayerIndex.One; p <= PlayerIndex.Four; p++)
                    {
                        GamePadState gPS = GamePad.GetState(p);

                        if (gPS.IsButtonDown(Buttons.A))
                        {
                            cPlayer = p;

                            if (p.CanBuyGame())
                            {
                                // The marketplace cannot open while the guide is already showing,
                                // so the purchase is deferred to the WaitingToBuy branch at the
                                // top of Update.
                                if (!Guide.IsVisible)
                                {
                                    JustWentToMarketplace = true;
                                    Guide.ShowMarketplace(p);
                                }
                                else
                                    WaitingToBuy = true; 
                            }
                            else
                            {
                                // Accepting the box opens sign-in through SignIn2, and
                                // WaitingToBuy makes Update re-check the player once the guide
                                // closes.
                                MessageBoxScreen mBS = new MessageBoxScreen("You aren't allowed to make purchases with this account!");
                                mBS.Accepted += SignIn2;
                                WaitingToBuy = true;
                                ScreenManager.AddScreen(mBS);
                            }
                        }
                        // This starts the same fade-out as a purchase but leaves Returning2Game
                        // false, so the fade ends at the main menu.
                        if (gPS.IsButtonDown(Buttons.B))
                        {
                            AlphaGoingUp = false;
                            textComponent.AlphaGoingUp = false;
                            ScreenManager.buttonComponent.ReleasePrompts();

                            top.End();
                            bottom.End();
                            sIM.AlphaGoingUp = false; 
                        }
                    }
                }
            }
            else
            {
                // While the screen lacks focus, the timestamp keeps moving, so the input delay
                // starts when focus returns.
                TimeSinceGotFocus = Environment.TickCount;
            }

            top.Update();
            bottom.Update();
        }

        /// <summary>
        /// Opens the sign-in guide for one pane with online-only set to false, and keeps the
        /// purchase pending so Update tries it again after the guide closes.
        /// </summary>
        void SignIn2(object sender, EventArgs e)
        {
            WaitingToBuy = true;
            Guide.ShowSignIn(1, false);
        }

        public override void Draw(GameTime gameTime)
        {
            // One SpriteBatch pass draws the bars, the thumbnails and the message, in that order,
            // so the message is drawn on top.
            ScreenManager.SpriteBatch.Begin();
            top.Draw(ScreenManager.SpriteBatch);
            bottom.Draw(ScreenManager.SpriteBatch);
            
            sIM.Draw(ScreenManager.SpriteBatch);

            base.Draw(gameTime);

            // The bloom component holds the fixed offSettings while the message is drawn and gets
            // the animated settings back before End.
            bloomComponent.Settings = offSettings;

            // The message appears only above 0.9 alpha, which is about 46 updates into the
            // fade-in, and it vanishes 6 updates into the fade-out.
            if (curAlpha > .9f)
            {
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font_Small, "The trial has ended!\nPurchase the full version to unlock two new worlds, play for an unlimited amount of time,\ncompete for the best score on the Global Scoreboard, unlock challenging Awardments,\nand team up with a friend locally or over Xbox LIVE for even more explosive fun!!!", new Vector2(safeRect.X, safeRect.Y), new Color(Color.Yellow, curAlpha));
            }

            bloomComponent.Settings = bloomSettings;

            ScreenManager.SpriteBatch.End();
        }
    }
}
