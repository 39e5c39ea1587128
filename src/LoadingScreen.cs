/*
 * Shows a loading message while the next screens are added, so that the earlier screens are fully
 * gone before a long load starts. Load tells every current screen to exit and then adds this
 * screen. Draw sets otherScreensAreGone once this is the only screen and is active, and the next
 * Update removes this screen and adds the screens to load on the main thread. When loading is
 * marked slow, a worker thread is started just before that step; it redraws the message with
 * animated dots about every 33 ms and keeps the network session updated, and it is signalled and
 * joined once the screens are added.
 */
#region Using Statements
using System;
using System.IO.IsolatedStorage;
using System.Threading;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// The loading screen coordinates transitions between the menu system and the
    /// game itself. Normally one screen will transition off at the same time as
    /// the next screen is transitioning on, but for larger transitions that can
    /// take a longer time to load their data, we want the menu system to be entirely
    /// gone before we start loading the game. This is done as follows:
    ///
    /// - Tell all the existing screens to transition off.
    /// - Activate a loading screen, which will transition on at the same time.
    /// - The loading screen watches the state of the previous screens.
    /// - When it sees they have finished transitioning off, it activates the real
    ///   next screen, which may take a long time to load its data. The loading
    ///   screen will be the only thing displayed while this load is taking place.
    /// </summary>
    internal class LoadingScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Supplied by the caller. When false, no thread is created and Draw shows nothing, so a
        /// quick load does not flash a message.
        /// </summary>
        bool loadingIsSlow;
        /// <summary>
        /// Written in Draw and read in Update, which makes the swap wait until a frame has been
        /// drawn without the old screens.
        /// </summary>
        bool otherScreensAreGone;

        /// <summary>
        /// Only the second constructor sets this; it replaces the message with a thank-you line.
        /// </summary>
        bool SayThankYou;

        GameScreen[] screensToLoad;

        /// <summary>
        /// Null unless loading is slow. Update checks for null here to decide whether to start,
        /// signal and join the thread.
        /// </summary>
        Thread backgroundThread;
        /// <summary>
        /// A manual-reset event stays signalled once Set, so the worker's next wait returns true
        /// and its loop ends.
        /// </summary>
        EventWaitHandle backgroundThreadExit;

        /// <summary>
        /// Captured at construction because the worker thread reads them. After a failure the
        /// worker sets the device or the session back to null so it stops touching them.
        /// </summary>
        GraphicsDevice graphicsDevice;
        NetworkSession networkSession;
        IMessageDisplay messageDisplay;
        /// <summary>
        /// The main-thread GameTime at the moment the worker starts; GetGameTime builds the
        /// worker's times from its totals.
        /// </summary>
        GameTime loadStartTime;
        /// <summary>
        /// Total time the dots have animated. Each Draw call advances it, whichever thread makes
        /// the call.
        /// </summary>
        TimeSpan loadAnimationTimer = TimeSpan.Zero;
        /// <summary>
        /// Chosen once, so the message does not change from frame to frame.
        /// </summary>
        string ThisMsg;

        #endregion

        #region Initialization


        /// <summary>
        /// The thread is created here but not started; Update starts it only after the old screens
        /// are gone.
        /// </summary>
        private LoadingScreen(ScreenManager screenManager, bool loadingIsSlow,
                              GameScreen[] screensToLoad)
        {
            // Force a garbage collection now, so it is less likely to happen
            // at an inopportune time while we are in the middle of loading.
            GC.Collect();
            GC.Collect();
            // Waits for the finalizers queued by the collections to run, so that work is also
            // finished before loading begins.
            GC.WaitForPendingFinalizers();

            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;

            TransitionOnTime = TimeSpan.FromSeconds(.5);

            if (loadingIsSlow)
            {
                backgroundThread = new Thread(BackgroundWorkerThread);
                backgroundThreadExit = new ManualResetEvent(false);

                ThisMsg = GetFunnyMessage();

                graphicsDevice = screenManager.GraphicsDevice;

                IServiceProvider services = screenManager.Game.Services;
                // GetService returns null when no such service is registered, and the worker
                // checks both values for null before using them.
                networkSession = (NetworkSession)services.GetService(typeof(NetworkSession));
                messageDisplay = (IMessageDisplay)services.GetService(typeof(IMessageDisplay));
            }
        }

        /// <summary>
        /// Same as the first constructor, plus SayThankU. That flag only takes effect when loading
        /// is slow, because the message is set only in that branch.
        /// </summary>
        private LoadingScreen(ScreenManager screenManager, bool loadingIsSlow,
                              bool SayThankU, GameScreen[] screensToLoad)
        {
            // Force a garbage collection now, so it is less likely to happen
            // at an inopportune time while we are in the middle of loading.
            GC.Collect();
            GC.Collect();
            GC.WaitForPendingFinalizers();

            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;

            SayThankYou = SayThankU;

            TransitionOnTime = TimeSpan.FromSeconds(.5);

            if (loadingIsSlow)
            {
                backgroundThread = new Thread(BackgroundWorkerThread);
                backgroundThreadExit = new ManualResetEvent(false);


                ThisMsg = GetFunnyMessage();
                // GetFunnyMessage still runs, and its result is overwritten when a thank-you is
                // wanted.
                if (SayThankYou)
                    ThisMsg = "Thank you!";

                graphicsDevice = screenManager.GraphicsDevice;

                IServiceProvider services = screenManager.Game.Services;
                networkSession = (NetworkSession)services.GetService(typeof(NetworkSession));
                messageDisplay = (IMessageDisplay)services.GetService(typeof(IMessageDisplay));
            }
        }

        /// <summary>
        /// The static Load method is a convenient wrapper you can use to create a
        /// loading screen.
        /// </summary>
        public static void Load(ScreenManager screenManager, bool loadingIsSlow,
                                                   params GameScreen[] screensToLoad)
        {
            // Tell all the current screens to transition off.
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.ExitScreen();

            // Create and activate the loading screen.
            LoadingScreen loadingScreen = new LoadingScreen(screenManager,
                                                            loadingIsSlow,
                                                            screensToLoad);

            // The screens to load are only held by the loading screen here; they are added after
            // the old screens have transitioned off.
            screenManager.AddScreen(loadingScreen);
        }

        /// <summary>
        /// Same flow as the first Load; the loading screen is controlled by the given pad and
        /// hands it on to the screens it adds.
        /// </summary>
        public static void Load(ScreenManager screenManager, bool loadingIsSlow,
                                PlayerIndex controllingPlayer,
                                                   params GameScreen[] screensToLoad)
        {
            // Tell all the current screens to transition off.
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.ExitScreen();

            // Create and activate the loading screen.
            LoadingScreen loadingScreen = new LoadingScreen(screenManager,
                                                            loadingIsSlow,
                                                            screensToLoad);

            screenManager.AddScreen(loadingScreen, controllingPlayer);
        }

        /// <summary>
        /// Same flow as the first Load, but passes SayThankU to the constructor that can swap the
        /// message for the thank-you line.
        /// </summary>
        public static void Load(ScreenManager screenManager, bool loadingIsSlow,
                                                bool SayThankU = false,
                                                   params GameScreen[] screensToLoad)
        {
            // Tell all the current screens to transition off.
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.ExitScreen();

            // Create and activate the loading screen.
            LoadingScreen loadingScreen = new LoadingScreen(screenManager,
                                                            loadingIsSlow, SayThankU,
                                                            screensToLoad);

            screenManager.AddScreen(loadingScreen);
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the loading screen.
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="otherScreenHasFocus"></param>
        /// <param name="coveredByOtherScreen"></param>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // True only after Draw has seen this screen alone and active, so the swap happens on
            // the Update that follows such a frame.
            if (otherScreensAreGone)
            {
                if (backgroundThread != null)
                {
                    // Captured before Start so that the worker's first GetGameTime call has a base
                    // time to add to.
                    loadStartTime = gameTime;
                    backgroundThread.Start();
                }


                // Removed before the new screens are added, so after this Update only the loaded
                // screens remain.
                ScreenManager.RemoveScreen(this);

                try
                {
                    // Null entries are skipped, and each screen gets this screen's
                    // ControllingPlayer. An exception thrown while adding goes on to the caller,
                    // once the worker has been stopped below.
                    foreach (GameScreen screen in screensToLoad)
                    {
                        if (screen != null)
                        {
                            ScreenManager.AddScreen(screen, ControllingPlayer);
                        }
                    }
                }
                finally
                {
                    // Signal the background thread to exit.
                    if (backgroundThread != null)
                    {
                        // After the event is set, Join blocks until the worker's loop sees the
                        // signal, which is usually within one 33 ms wait plus the frame it is drawing.
                        backgroundThreadExit.Set();

                        // Wait for the background thread to exit.
                        backgroundThread.Join();
                    }
                }

                // Once the load has finished, we use ResetElapsedTime to tell
                // the  game timing mechanism that we have just finished a very
                // long frame, and that it should not try to catch up.
                ScreenManager.Game.ResetElapsedTime();
            }
        }

        /// <summary>
        /// Seeds a new Random from the millisecond tick count on every call and maps the drawn
        /// number to one message, so two loading screens built in the same millisecond pick the
        /// same message.
        /// </summary>
        private string GetFunnyMessage()
        {
            Random r;
            r = new Random(Environment.TickCount);

            string gameMessage = "";
            int SelectMessage = r.Next(1, 13);

            //Message to display during the loading screen.
            switch (SelectMessage)
            {
                case 1:
                    gameMessage = "Oiling Wheels";
                    break;
                case 2:
                    gameMessage = "Stockpiling Ammo";
                    break;
                case 3:
                    gameMessage = "Cleaning Barrels";
                    break;
                case 4:
                    gameMessage = "Polishing Gamepad";
                    break;
                case 5:
                    gameMessage = "Repainting Tanks";
                    break;
                case 6:
                    // Guide.IsTrialMode reports whether the game is running as a trial, so trial
                    // players see a different line for this case.
                    if (Guide.IsTrialMode)
                    {
                        gameMessage = "Please Buy Me";
                    }
                    else
                    {
                        gameMessage = "Scrambling Scoreboard";
                    }
                    break;
                case 7:
                    gameMessage = "Training Enemies";
                    break;
                case 8:
                    gameMessage = "Creating Self-Aware AI";
                    break;
                case 9:
                    gameMessage = "Plotting Your Demise";
                    break;
                case 10:
                    gameMessage = "Randomizing Scores";
                    break;
                case 11:
                    gameMessage = "Clearing Footpath";
                    break;
                case 12:
                    gameMessage = "Removing Debris";
                    break;
            }

            return gameMessage;
        }



        /// <summary>
        /// Draws the loading screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // If we are the only active screen, that means all the previous screens
            // must have finished transitioning off. We check for this in the Draw
            // method, rather than in Update, because it isn't enough just for the
            // screens to be gone: in order for the transition to look good we must
            // have actually drawn a frame without them before we perform the load.
            if ((ScreenState == ScreenState.Active) &&
                (ScreenManager.GetScreens().Length == 1))
            {
                otherScreensAreGone = true;
            }

            // The gameplay screen takes a while to load, so we display a loading
            // message while that is going on, but the menus load very quickly, and
            // it would look silly if we flashed this up for just a fraction of a
            // second while returning from the game to the menus. This parameter
            // tells us how long the loading is going to take, so we know whether
            // to bother drawing the message.
            if (loadingIsSlow)
            {
                // Draw runs on the main thread and, while loading is slow, also on the worker
                // thread through DrawLoadAnimation, so the fields read here are shared by both
                // threads.
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                SpriteFont font = ScreenManager.Font;

                string message = ThisMsg;

                // Center the text in the viewport.
                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
                Vector2 textSize = font.MeasureString(message);
                // Half of the leftover space on each axis centres the text. The text is measured
                // before the dots are added, so the dots grow to the right without moving its
                // start.
                Vector2 textPosition = (viewportSize - textSize) / 2;

                // TransitionAlpha is used as the alpha byte, so the text fades with the screen
                // transition.
                Color color = new Color(255, 255, 255, TransitionAlpha);

                loadAnimationTimer += gameTime.ElapsedGameTime;
                // Five dots a second, wrapping every two seconds. After 1.3 s, 1.3 × 5 = 6.5
                // truncates to 6 dots; at 2.0 s, 10 % 10 gives 0.
                int numDots = (int)(loadAnimationTimer.TotalSeconds * 5) % 10;

                message += new string('.', numDots);

                // Draw the text.
                spriteBatch.Begin();
                spriteBatch.DrawString(font, message, textPosition, color);
                spriteBatch.End();
            }
        }



        /// <summary>
        /// Worker thread entry point keeps drawing the load animation.
        /// </summary>
        void BackgroundWorkerThread()
        {
            // The worker keeps its own clock from Stopwatch timestamps, which GetGameTime turns
            // into GameTime values.
            long lastTime = System.Diagnostics.Stopwatch.GetTimestamp();

            try
            {
                // WaitOne(33, false) returns false on timeout and true once backgroundThreadExit
                // is set. Each pass is therefore about 33 ms apart, roughly 30 frames a second,
                // and the loop ends on the first wait after the signal.
                while (!backgroundThreadExit.WaitOne(33, false))
                {
                    GameTime gameTime = GetGameTime(ref lastTime);

                    DrawLoadAnimation(gameTime);

                    UpdateNetworkSession();
                }
            }
            catch
            {
                // If anything goes wrong that's bad news because we're in a separate thread.
                // Catching, and swallowing, any exceptions here prevents a crash.
            }
        }



        /// <summary>
        /// Calculates how much time has passed since the last update.
        /// </summary>
        GameTime GetGameTime(ref long lastTime)
        {
            long thisTime = System.Diagnostics.Stopwatch.GetTimestamp();
            long delta = thisTime - lastTime;
            lastTime = thisTime;

            // Stopwatch ticks become TimeSpan ticks by scaling with TicksPerSecond over
            // Stopwatch.Frequency. With a frequency of 3,000,000, a delta of 99,000 becomes
            // 330,000 ticks, which is 33 ms.
            TimeSpan elapsed = TimeSpan.FromTicks(delta * TimeSpan.TicksPerSecond /
                                                  System.Diagnostics.Stopwatch.Frequency);

            // Both elapsed arguments are the measured step, so real time and game time advance
            // together.
            return new GameTime(loadStartTime.TotalRealTime + elapsed, elapsed,
                                loadStartTime.TotalGameTime + elapsed, elapsed);
        }



        /// <summary>
        /// Draws the load screen, from within the background thread.
        /// </summary>
        void DrawLoadAnimation(GameTime gameTime)
        {
            // Don't try to draw if the foreground thread is in the middle of creating or
            // destroying the graphics device.
            if ((graphicsDevice == null) || graphicsDevice.IsDisposed)
                return;

            // Builds and presents one whole frame from this thread: clear, the loading text, any
            // message display, then Present. If any step throws, graphicsDevice is set to null, so
            // every later pass returns at the check above.
            try
            {
                // Clear the buffer, because the VideoManager might draw outside of our display region
                graphicsDevice.Clear(Color.Black);

                // Draw the background
                Draw(gameTime);

                // Draw extra things
                if (messageDisplay != null)
                {
                    // Only runs when a message display was registered as a service.
                    messageDisplay.Update(gameTime);
                    messageDisplay.Draw(gameTime);
                }
                // Tell the graphics device to show the backbuffer content
                graphicsDevice.Present();
            }
            catch
            {
                // We can't let exceptions leak out of here because we're running in a separate thread
                // so will have no way to propogate them anywhere, and they could hence crash the game
                graphicsDevice = null;
            }
        }



        /// <summary>
        /// Updates the network session, in the background load thread.
        /// </summary>
        void UpdateNetworkSession()
        {
            // Don't try to do anything if the foreground thread is in the middle of creating
            // or destroying the network session object.
            if ((networkSession == null) || (networkSession.SessionState == NetworkSessionState.Ended))
                return;

            // If the update throws, networkSession is set to null, after which every later call
            // returns at the check above.
            try
            {
                // Keep the network session updated.
                networkSession.Update();
            }
            catch
            {
                // We can't let exceptions leak out of here because we're running in a separate thread
                // so will have no way to propogate them anywhere, and they could hence crash the game
                networkSession = null;
            }
        }

        #endregion
    }
}
