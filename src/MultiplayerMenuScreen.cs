/*
 * Pop-up menu offering local, LIVE and system link play. Local hands over to a sign-in screen. The
 * two networked entries go through a profile sign-in screen and then a create-or-find-session
 * screen, except in trial mode, where a message box offers the marketplace instead. While open,
 * the menu shows Select and Back prompts and draws the particle systems itself instead of letting
 * them draw automatically; UnloadContent gives both back. Back, or the B button after 750 ms,
 * resets MainMenuALPHA on every screen and closes the menu.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;

namespace GameStateManagement
{
    class MultiplayerMenuScreen : MenuScreen
    {
        /// <summary>
        /// Environment.TickCount in milliseconds at construction; Update ignores B presses until
        /// 750 ms have passed.
        /// </summary>
        int TimeSinceStart;
        /// <summary>
        /// Player whose purchase is pending; it is saved when the trial message box is shown.
        /// </summary>
        PlayerIndex nControllingPlayer;
        /// <summary>
        /// Set when a purchase could not start; Update retries the marketplace once the guide
        /// closes.
        /// </summary>
        bool WaitingToBuy;
        public MultiplayerMenuScreen()
            : base("")
        {
            IsPopup = true;
            DontCancelWhenNotInFocues = true;
            Type = 2;
            MenuEntry local = new MenuEntry("Local");
            MenuEntry live = new MenuEntry("LIVE");
            MenuEntry systemLink = new MenuEntry("System Link");
            MenuEntry back = new MenuEntry("Back");

            // Hook up menu event handlers.
            local.Selected += LocalMenuEntrySelected;
            back.Selected += delegate(object sender, PlayerIndexEventArgs e)
            {
                ScreenManager.buttonComponent.ReleasePrompts();
                foreach (GameScreen gs in ScreenManager.GetScreens())
                {
                    gs.MainMenuALPHA=1;
                }
                ExitScreen();

            };
            // The networked entries use Selected2, whose handlers receive the selecting player's
            // index and pass it to CreateOrFindSession.
            live.doSelect2 = true;
            live.Selected2 += LiveMenuEntrySelected;
            systemLink.doSelect2 = true;
            systemLink.Selected2 += SystemLinkMenuEntrySelected;

            // Add entries to the menu.
            MenuEntries.Add(local);
            MenuEntries.Add(live);
            MenuEntries.Add(systemLink);
            MenuEntries.Add(back);

            TimeSinceStart = Environment.TickCount;
        }
        public override void LoadContent()
        {
            base.LoadContent();
            ScreenManager.buttonComponent.AddPrompt("a", "Select", new Vector2(40, 40), ScreenManager.Font, ButtonPromptsComponent.ButtonPromptPosition.TopRight);
            ScreenManager.buttonComponent.AddPrompt("b", "Back", new Vector2(40, 40), ScreenManager.Font, ButtonPromptsComponent.ButtonPromptPosition.TopRight);
            ScreenManager.SyncComponentList();
            // Particles stop drawing on their own; Draw calls ParticleSystem_ManualDraw before the
            // menu, so the menu draws over them.
            ScreenManager.ParticleSystem_SetAutoDraw(false);
        }
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.ParticleSystem_ManualDraw(gameTime);
            base.Draw(gameTime);
        }
        public override void UnloadContent()
        {
            base.UnloadContent();
            // Restores automatic particle drawing, since otherwise particles would show only while
            // this menu draws them.
            ScreenManager.ParticleSystem_SetAutoDraw(true);
            ScreenManager.buttonComponent.ReleasePrompts();
        }

        #region Handle Input
        private void LocalMenuEntrySelected(object sender, EventArgs e)
        {
			ScreenManager.buttonComponent.ReleasePrompts(true);
            // Removed at once: unloading later would release the prompts the next screen adds.
            ScreenManager.RemoveScreen(this);
			ScreenManager.AddScreen(new MultiplayerSignInScreen());
        }
        #endregion
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (IsActive)
            {
                if (Environment.TickCount > TimeSinceStart + 750)
                {
                    // Polls all four pads directly, so any controller's B closes the menu.
                    for (PlayerIndex i = 0; i < (PlayerIndex)4; i++)
                    {
                        if (GamePad.GetState(i).IsButtonDown(Buttons.B))
                        {
                            ExitScreen();
                            foreach (GameScreen gs in ScreenManager.GetScreens())
                            {
                                gs.MainMenuALPHA = 1;
                            }
                            ScreenManager.buttonComponent.ReleasePrompts();
                        }
                    }
                }
                // Waits until the guide is closed before showing the marketplace; a player who
                // still lacks purchase rights ends the wait.
                if (WaitingToBuy && !Guide.IsVisible)
                {
                    if (PlayerIndexExtensions.CanBuyGame(nControllingPlayer))
                    {
                        WaitingToBuy = false;
                        Guide.ShowMarketplace(nControllingPlayer);
                    }
                    else
                    {
                        WaitingToBuy = false;

                    }
                }
            }
        }


        void LiveMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            CreateOrFindSession(NetworkSessionType.PlayerMatch, e.PlayerIndex);
        }


        void SystemLinkMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            CreateOrFindSession(NetworkSessionType.SystemLink, e.PlayerIndex);
        }


        void CreateOrFindSession(NetworkSessionType sessionType, PlayerIndex playerIndex)
        {
            // Full game only: the global high-score component is disabled before networked play
            // begins.
            if (!Guide.IsTrialMode)
            {
                HighscoreComponent.Global.Enabled = false;
                // Go to the ProfileSignInScreen first.
                ProfileSignInScreen profile = new ProfileSignInScreen(sessionType);
                profile.ProfileSignedIn +=
                    delegate
                    {
                        // The session screen is created only once sign-in succeeds, and this menu
                        // is removed first so that the new screen replaces it.
                        GameScreen screen = new CreateOrFindSessionScreen(sessionType);

                        ScreenManager.RemoveScreen(this);

                        ScreenManager.AddScreen(screen, playerIndex);
                    };

                ScreenManager.AddScreen(profile, playerIndex);
            }
            else
            {

                string com = "\nPurchase the full game to unlock the Global Scoreboard\nAwardments, Local and LIVE Multiplayer, and play for as long\nas you want without a time limit!!";
                MessageBoxScreen msg = new MessageBoxScreen("Awardments are not available in the Trial!" + com + "\nA button = Buy Game!\nB button = cancel", false);
                nControllingPlayer = playerIndex;
                // Accepting leads to BuyMeMenuEntrySelected for the player saved just above.
                msg.Accepted += BuyMeMenuEntrySelected;
                ScreenManager.AddScreen(msg);
            }
        }
        /// <summary>
        /// Opens the marketplace if the player may buy. Otherwise it shows an explanation and, on
        /// either answer, opens sign-in through SignIn2, while WaitingToBuy lets Update retry.
        /// </summary>
        void BuyMeMenuEntrySelected(object sender, EventArgs e)
        {
            if (PlayerIndexExtensions.CanBuyGame(nControllingPlayer))
            {
                if (!Guide.IsVisible)
                {
                    Guide.ShowMarketplace(nControllingPlayer);
                }
            }
            else
            {
                MessageBoxScreen msg = new MessageBoxScreen("You aren't allowed to make purchases with this account!");
                msg.Accepted += SignIn2;
                msg.Cancelled += SignIn2;
                WaitingToBuy = true;
                ScreenManager.AddScreen(msg);
            }

        }
        void SignIn2(object sender, EventArgs e)
        {
            WaitingToBuy = true;
            // Shows a one-pane sign-in that also accepts offline profiles; Update checks purchase
            // rights again once the guide closes.
            Guide.ShowSignIn(1, false);

        }
    }
}
