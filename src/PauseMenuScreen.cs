/*
 * Presents the in-game pause menu as a popup over gameplay and builds its entries from the current
 * situation: trial mode adds an unlock entry, a local game gets Restart and Quit, and a network
 * session gets lobby and session entries. Handlers push further screens (options, controls,
 * confirmation boxes), reload gameplay through LoadingScreen, or hand off to the Guide and
 * NetworkSessionComponent. Update watches two flags to finish purchase flows once the Guide
 * closes. While open, the screen dims the game, draws particles itself and lowers the background
 * music.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;

namespace GameStateManagement
{
    /// <summary>
    /// The pause menu comes up over the top of the game,
    /// giving the player options to resume or quit.
    /// </summary>
    class PauseMenuScreen : MenuScreen
    {

        /// <summary>
        /// Null for local play; the constructor uses this to choose between Restart/Quit and the
        /// session entries.
        /// </summary>
        NetworkSession networkSession;

        /// <summary>
        /// Player indices and gamertag strings are kept only to rebuild this menu or to start a new
        /// GameplayScreen on Restart.
        /// </summary>
        PlayerIndex p1index;
        PlayerIndex p2index;

        string p1gt;
        string p2gt;

        /// <summary>
        /// Set when the marketplace was opened from this menu; Update then waits for the Guide to
        /// close and checks whether the game was bought.
        /// </summary>
        bool JustWentToMarketplace;

        /// <summary>
        /// Chooses the two-player GameplayScreen constructor on Restart.
        /// </summary>
        bool FromMulti;

        /// <summary>
        /// Single-player pause without a session.
        /// </summary>
        public PauseMenuScreen() : this(null, false, PlayerIndex.One, PlayerIndex.One, "", "")
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public PauseMenuScreen(NetworkSession netSession, bool fromMulit, PlayerIndex p1Index, PlayerIndex p2Index, string p1GT, string p2Gt) : base ("Paused")
        {
            // Flag that there is no need for the game to transition
            // off when the pause menu is on top of it.
            IsPopup = true;

            FromMulti = fromMulit;

            p1index = p1Index;
            p2index = p2Index;

            p1gt = p1GT;
            p2gt = p2Gt;

            networkSession = netSession;

            // Create our menu entries.
            MenuEntry resumeGameMenuEntry = new MenuEntry("Resume Game");
            MenuEntry optionsMenuEntry = new MenuEntry("Options");
            MenuEntry controlsMenuEntry = new MenuEntry("Controls");
            MenuEntry restartMenuEntry = new MenuEntry("Restart");

            // Resume raises Accepted and closes the menu through NewCancel.
            resumeGameMenuEntry.Selected += NewCancel;
            controlsMenuEntry.Selected += controlsMenuEntrySelected;
            optionsMenuEntry.Selected += optionsMenuEntrySelected;
            restartMenuEntry.Selected += RestartMenuEntrySelected;
            

            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(controlsMenuEntry);
            // The unlock entry exists only in trial mode; after a purchase Update replaces this
            // screen, so the new one is built without it.
            if (Guide.IsTrialMode)
            {
                MenuEntry buyMeMenuEntry = new MenuEntry("Unlock Full Game");
                // Entries with doSelect2 set report through Selected2, whose handlers receive the
                // selecting player's index in PlayerIndexEventArgs; the Guide, Tell A Friend and
                // session calls below need that index.
                buyMeMenuEntry.doSelect2 = true;
                buyMeMenuEntry.Selected2 += BuyMeMenuEntrySelected;
                MenuEntries.Add(buyMeMenuEntry);
            }


            MenuEntry TellAFriendMenuEntry = new MenuEntry("Tell A Friend");
            TellAFriendMenuEntry.doSelect2 = true;
            TellAFriendMenuEntry.Selected2 += TellAFriendMenuEntrySelected;
            MenuEntries.Add(TellAFriendMenuEntry);

            // Restart and Quit are offered only for local play. In a session only the host gets
            // the lobby entry, and the last entry's text says whether leaving ends the session or
            // just leaves it.
            if (networkSession == null)
            {
                MenuEntries.Add(restartMenuEntry);

                MenuEntry quitGameMenuEntry = new MenuEntry("Quit Game");
                quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;
                MenuEntries.Add(quitGameMenuEntry);

            }
            else
            {

                if (networkSession.IsHost)
                {
                    MenuEntry returnToLobbyMenuEntry = new MenuEntry("Return to Lobby");
                    returnToLobbyMenuEntry.Selected += ReturnToLobbyMenuEntrySelected;
                    MenuEntries.Add(returnToLobbyMenuEntry);
                }

                string leaveSessionEntryText = networkSession.IsHost ? "End Session" : "Leave Session";

                MenuEntry leaveSessionMenuEntry = new MenuEntry(leaveSessionEntryText);
                leaveSessionMenuEntry.doSelect2 = true;
                leaveSessionMenuEntry.Selected2 += LeaveSessionMenuEntrySelected;
                MenuEntries.Add(leaveSessionMenuEntry);
            }

        }


        public void TellAFriendMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            TellAFriend.BeginPrompt(e.PlayerIndex);
            
        }

        public void ReturnToLobbyMenuEntrySelected(object sender, EventArgs e)
        {
            // EndGame is called only while the session is playing; in any other state the entry
            // does nothing.
            if (networkSession.SessionState == NetworkSessionState.Playing)
            {
                networkSession.EndGame();
            }
        }

        private void LeaveSessionMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            NetworkSessionComponent.LeaveSession(ScreenManager, e.PlayerIndex);
        }

        bool WaitingToBuy;
        PlayerIndex controllingPlayer;

        /// <summary>
        /// Records the selecting player for the retry in Update, then opens the marketplace if that
        /// profile may buy, skipping the call while the Guide is already visible. Otherwise a
        /// message box explains the refusal and, once accepted, opens sign-in.
        /// </summary>
        private void BuyMeMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            controllingPlayer = e.PlayerIndex;

            // If they can buy the game, show the marketplace page
            if (PlayerIndexExtensions.CanBuyGame(e.PlayerIndex))
            {
                if (!Guide.IsVisible)
                {
                    JustWentToMarketplace = true;
                    Guide.ShowMarketplace(e.PlayerIndex);
                }
            }
            else
            {
                MessageBoxScreen confirmRestartMessageBox = new MessageBoxScreen("You aren't allowed to make purchases with this account!");
                confirmRestartMessageBox.Accepted += SignIn2;
                // Set before the box is closed, so Update reruns the purchase check whenever this
                // screen is next active with the Guide closed, however the box was closed.
                WaitingToBuy = true;
                ScreenManager.AddScreen(confirmRestartMessageBox);
            }
        }

        void SignIn2(object sender, EventArgs e)
        {
            WaitingToBuy = true;
            // Opens the sign-in pane for one profile, not limited to online profiles, so the
            // player can switch account; Update then checks CanBuyGame again.
            Guide.ShowSignIn(1, false);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Marketplace and SignIn fix
            if (JustWentToMarketplace)
            {
                // The Guide has closed and the game is no longer a trial, so the purchase went
                // through: every pause menu is exited and a fresh one is added with the same
                // arguments, which builds its entries without the unlock option.
                if (!Guide.IsVisible && !Guide.IsTrialMode)
                {
                    JustWentToMarketplace = false;
                    foreach (GameScreen screen in ScreenManager.GetScreens())
                    {
                        if (screen is PauseMenuScreen)
                        {
                            screen.ExitScreen();
                        }
                    }
                    ScreenManager.AddScreen(new PauseMenuScreen(networkSession, FromMulti, p1index, p2index, p1gt, p2gt));
                }
            }

            // Waits until this screen is active and the Guide has closed, then either opens the
            // marketplace for the recorded player or gives up; the flag is cleared in both cases
            // so this runs once per attempt.
            if (IsActive && WaitingToBuy)
            {
                if (!Guide.IsVisible)
                {
                    if (PlayerIndexExtensions.CanBuyGame(controllingPlayer))
                    {
                        WaitingToBuy = false;
                        Guide.ShowMarketplace(controllingPlayer);
                    }
                    else
                    {
                        WaitingToBuy = false;
                    }
                }
            }
        }

        public override void LoadContent()
        {
            base.LoadContent();
            ScreenManager.SyncComponentList();
            ScreenManager.ParticleSystem_SetAutoDraw(false);
            // Music is lowered to 0.1 while the menu is open; UnloadContent sets it to 0.25 when
            // the menu closes.
            BackgroundMusicComponent.Volume = 0.1f;
        }

        public override void UnloadContent()
        {
            ScreenManager.ParticleSystem_SetAutoDraw(true);
            base.UnloadContent();
            BackgroundMusicComponent.Volume = 0.25f;
        }
        /// <summary>
        /// Raised when a menu entry is selected.
        /// </summary>
        public event EventHandler<EventArgs> Accepted;
        public event EventHandler<EventArgs> Cancelled;

        /// <summary>
        /// Resume handler: notifies Accepted subscribers before closing the menu.
        /// </summary>
        private void NewCancel(object sender, EventArgs e)
        {
            if (Accepted != null)
                Accepted(sender, e);
            ExitScreen();
        }

        void optionsMenuEntrySelected(object sender, EventArgs e)
        {
            ScreenManager.AddScreen(new OptionsMenuScreen(true));
        }

        void controlsMenuEntrySelected(object sender, EventArgs e)
        {
            ScreenManager.AddScreen(new InfoScreen());
        }

        /// <summary>
        /// Event handler for when the Restart menu entry is selected.
        /// </summary>
        void RestartMenuEntrySelected(object sender, EventArgs e)
        {

            // Create our message box. 
            MessageBoxScreen confirmRestartMessageBox = new MessageBoxScreen("Are you sure you want to restart? \nAll progress will be lost!");

            // Hook up it's "Accepted" event, to ConfirmRestartMessageBoxAccepted
            confirmRestartMessageBox.Accepted += ConfirmRestartMessageBoxAccepted;


            // Add it to the screen manager
            ScreenManager.AddScreen(confirmRestartMessageBox);

        }

        void ConfirmRestartMessageBoxAccepted(object sender, EventArgs e)
        {
            // FromMulti selects the two-player game with both indices and gamertags; otherwise
            // only the first player's index is passed.
            if (FromMulti)
                LoadingScreen.Load(ScreenManager, true, new GameplayScreen(p1index, p2index, p1gt, p2gt));
            else
            LoadingScreen.Load(ScreenManager, true, new GameplayScreen( p1index));

        }

        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void QuitGameMenuEntrySelected(object sender, EventArgs e)
        {

            // Create our message box. 
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen("Are you sure you want to quit this game?");

            // Hook up it's "Accepted" event, to ConfirmQuitMessageBoxAccepted
            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;


            // Add it to the screen manager
            ScreenManager.AddScreen(confirmQuitMessageBox);

        }

        
        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to quit" message box. This uses the loading screen to
        /// transition from the game back to the main menu screen.
        /// </summary>
        void ConfirmQuitMessageBoxAccepted(object sender, EventArgs e)
        {

            // Hands LoadingScreen.Load a GameplayScreen built with true followed by a
            // MainMenuScreen, in that order.
            LoadingScreen.Load(ScreenManager, false, new GameplayScreen(true),  new MainMenuScreen() );

        }

        #region Draw

        public override void Draw(GameTime gameTime)
        {
            // Particles are drawn here because LoadContent turned off their automatic drawing.
            ScreenManager.ParticleSystem_ManualDraw(gameTime);

            // Dims whatever is behind the menu: at full transition TransitionAlpha 255 gives 255 *
            // 2 / 3 = 170, about two thirds dark, and less while fading in or out.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            base.Draw(gameTime);
        }
        #endregion

    }
}
