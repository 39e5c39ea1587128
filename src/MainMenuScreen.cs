/*
 * Runs the title menu as a horizontal strip of labels that slides under gamepad input and
 * highlights the label one slot to the right of the start position SMEstartX. FillInfo builds the
 * entries in order and wires each one to a handler. Update fades the strip, gates selection, and
 * handles the purchase and return-to-game paths. It then calls UpdateSlidingMenuEntries, which
 * turns pad presses into a destination index and slides every entry 20 pixels per update until the
 * destination entry sits on SMEstartX. DestinationMenuSelection, CurrentMenuSelection and the
 * entry IDs decide what is highlighted and what A fires, and trial mode sends several entries
 * through purchase prompts.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;

namespace GameStateManagement
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        #region Initialization

        /// <summary>
        /// Starts with a line break so it can be appended straight after the one-line headline of
        /// each trial message box (awardments, multiplayer, high scores, exit).
        /// </summary>
        public const string UPSELL = "\nPurchase the full game to unlock the Global Scoreboard,\nAwardments, Local and LIVE Multiplayer, and play for as long\nas you want without a time limit!!";
        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public MainMenuScreen()
            : base("", true)
        {
            // Update pushes this parameterless form after a purchase, so a fresh FillInfo rebuilds
            // the strip without Buy Game once trial mode has ended.
            FillInfo();
        }

        public MainMenuScreen(NetworkSession netSession)
            : base("", true)
        {
            // The passed session is disposed before the menu is built; a null session is skipped.
            if (netSession != null)
            {
                netSession.Dispose();
            }
            FillInfo();
        }

        /// <summary>
        /// The argument's value is never read; it only selects this overload, which also opens the
        /// sign-in Guide with one pane and local profiles allowed when nobody is signed in.
        /// </summary>
        public MainMenuScreen(bool MeNeedToSignIn)
            : base("", true)
        {
            FillInfo();
            // XNA throws GuideAlreadyVisibleException when a Guide dialog is opened while the
            // Guide is showing, hence the IsVisible check.
            if (Gamer.SignedInGamers.Count < 1 && !Guide.IsVisible)
            {
                Guide.ShowSignIn(1, false);
            }
        }

        /// <summary>
        /// Opens the strip already scrolled: every entry shifts left by startMenu slots, so with
        /// the 300-pixel defaults entry ID startMenu lands at 300 + startMenu*300 - startMenu*300 =
        /// SMEstartX.
        /// </summary>
        public MainMenuScreen(int startMenu)
            : base("", true)
        {
            FillInfo();
            DestinationMenuSelection = startMenu;
            foreach (SlidingMenuEntry sme in SlidingMenuEntries)
            {
                // The spacing here is still the field default of 300, because LoadContent has not
                // run yet.
                sme.PositionX -= (startMenu * SpaceBetweenSlidingMenuEntries);
            }
        }

        /// <summary>
        /// Neither argument is read; this overload only arms WaitingToBuyFromGame, so the first
        /// Update shows a purchase prompt.
        /// </summary>
        public MainMenuScreen(bool BuyMe, bool BuyMeNOW)
            : base("", true)
        {
            FillInfo();
            WaitingToBuyFromGame = true;
        }

        /// <summary>
        /// Entry order fixes the IDs (1 for the blank spacer, 2 for Single Player, and so on). The
        /// IDs drive both positioning and which handler A fires, so inserting or reordering an
        /// entry shifts every later one.
        /// </summary>
        private void FillInfo()
        {
            // Lets just always have online
            HighscoreComponent.Global.Enabled = true;

            //Create Space Taken for controls
            CreateSlidingMenuEntry("");

            //now fill in the rest
            SlidingMenuEntry playGameMenuEntry = CreateSlidingMenuEntry("Single Player");
            SlidingMenuEntry MultiplayerMenuEntry = CreateSlidingMenuEntry("Multiplayer");
            SlidingMenuEntry optionsMenuEntry = CreateSlidingMenuEntry("Options");
            SlidingMenuEntry highScoresMenuEntry = CreateSlidingMenuEntry("High Scores");
            SlidingMenuEntry AwardsMenuEntry = CreateSlidingMenuEntry("Awardments");
            SlidingMenuEntry InfoMenuEntry = CreateSlidingMenuEntry("Controls");
            SlidingMenuEntry WInfoMenuEntry = CreateSlidingMenuEntry("How to Play");
            SlidingMenuEntry creditsMenuEntry = CreateSlidingMenuEntry("Credits");

            // Both screen transitions last one second.
            TransitionOnTime = TimeSpan.FromSeconds(1.0f);
            TransitionOffTime = TimeSpan.FromSeconds(1.0f);

            // Only give the option to buy if they actually can buy
            if (Guide.IsTrialMode)
            {
                // Created only in trial mode, where it takes ID 10 and pushes Tell a Friend and
                // Exit to 11 and 12; in the full game those two are 10 and 11.
                SlidingMenuEntry BuyMeMenuEntry = CreateSlidingMenuEntry("Buy Game");
                BuyMeMenuEntry.Selected += BuyMeMenuEntrySelected;
            }
            SlidingMenuEntry TaF = CreateSlidingMenuEntry("Tell a Friend");
            SlidingMenuEntry exitMenuEntry = CreateSlidingMenuEntry("Exit");

            // Hook up menu event handlers.
            playGameMenuEntry.Selected += PlayGameMenuEntrySelected;
            MultiplayerMenuEntry.Selected += MultiplayerMenuEntrySelected;
            optionsMenuEntry.Selected += OptionsMenuEntrySelected;
            highScoresMenuEntry.Selected += ShowScoresMenuEntrySelected;
            AwardsMenuEntry.Selected += AwardMenuEntrySelect;
            InfoMenuEntry.Selected += InfoMenuEntrySelected;
            WInfoMenuEntry.Selected += WInfoMenuEntrySelected;
            creditsMenuEntry.Selected += CreditsMenuEntrySelected;
            TaF.Selected += TaF_MenuEntrySelected;
            // Exit runs OnCancel, so in trial mode it leads to the purchase prompt rather than a
            // plain exit confirmation.
            exitMenuEntry.Selected += OnCancel;

            // Lets just always have online
            HighscoreComponent.Global.Enabled = true;
            // Reports the title-screen presence each time the menu is built.
            iGamerPresence.Set(GamerPresenceMode.InTitleScreen);
        }

        void TaF_MenuEntrySelected(object sender, EventArgs e)
        {
            // The prompt is started for whichever pad last moved or selected in the strip.
            TellAFriend.BeginPrompt(ControllingPlayer);
        }

        /// <summary>
        /// Appends a labelled entry and lays it out by ID. IDs start at 1 because the counter is
        /// incremented first; with SMEstartX and spacing both 300, ID 2 lands at 300 + 2*300 = 900.
        /// Positions are fixed here, so a later spacing change in LoadContent does not move
        /// existing entries.
        /// </summary>
        SlidingMenuEntry CreateSlidingMenuEntry(string title)
        {
            TotalSlidingMenuEntries++;
            SlidingMenuEntry temp = new SlidingMenuEntry(title);
            temp.ID = TotalSlidingMenuEntries;
            temp.PositionX = (SMEstartX) + (temp.ID * SpaceBetweenSlidingMenuEntries);
            SlidingMenuEntries.Add(temp);
            return temp;
        }

        /// <summary>
        /// Fills in the latter half of the menu.
        /// </summary>
        void FillInfo2()
        {
            // Builds a vertical MenuEntries list with the same handlers as the sliding strip,
            // minus Multiplayer, Awardments, Buy Game and Tell a Friend. The global scoreboard is
            // switched on only outside trial mode.
            MenuEntry playGameMenuEntry = new MenuEntry("Play Game");
            MenuEntry optionsMenuEntry = new MenuEntry("Options");
            MenuEntry highScoresMenuEntry = new MenuEntry("High Scores");
            MenuEntry InfoMenuEntry = new MenuEntry("Controls");
            MenuEntry WInfoMenuEntry = new MenuEntry("How to Play");
            MenuEntry creditsMenuEntry = new MenuEntry("Credits");
            MenuEntry exitMenuEntry = new MenuEntry("Exit");

            // Hook up menu event handlers.
            playGameMenuEntry.Selected += PlayGameMenuEntrySelected;
            optionsMenuEntry.Selected += OptionsMenuEntrySelected;
            highScoresMenuEntry.Selected += ShowScoresMenuEntrySelected;
            InfoMenuEntry.Selected += InfoMenuEntrySelected;
            WInfoMenuEntry.Selected += WInfoMenuEntrySelected;
            creditsMenuEntry.Selected += CreditsMenuEntrySelected;
            exitMenuEntry.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(playGameMenuEntry);
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(highScoresMenuEntry);
            MenuEntries.Add(InfoMenuEntry);
            MenuEntries.Add(WInfoMenuEntry);
            MenuEntries.Add(creditsMenuEntry);
            MenuEntries.Add(exitMenuEntry);

            if (!Guide.IsTrialMode)
            {
                HighscoreComponent.Global.Enabled = true;
            }
            else
            {
                HighscoreComponent.Global.Enabled = false;
            }
        }


        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();
            Rectangle titleSafeArea = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;
            // The spacing becomes half of the safe area's right edge. For example, a safe area at
            // X 64 with width 1152 gives (64 + 1152) / 2 = 608 pixels.
            SpaceBetweenSlidingMenuEntries = (titleSafeArea.X + titleSafeArea.Width) / 2;
            ScreenManager.LoadOptions();

            //Lock on to our AwardsComponent in the ScreenManager
            awardComponent = (AwardComponent)ScreenManager.Game.Components[9];
            ScreenManager.SyncComponentList();
            // Particles stop drawing themselves on the menu; PlayGameMenuEntrySelected and
            // TutorialSkip turn this back on before gameplay loads.
            ScreenManager.ParticleSystem_SetAutoDraw(false);
            BackgroundMusicComponent.LoadContent();
        }
        #endregion

        #region Draw
        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            // The strip is drawn after base.Draw so it sits on top of whatever the base screen
            // renders.
            DrawSlidingMenuEntries(gameTime);
        }
        #endregion

        #region Handle Input

        /// <summary>
        /// MakeSureWereActive checks to see if only two screens
        /// are up, and if so fades the main menu back in.
        /// </summary>
        private void MakeSureWereActive()
        {
            //Check what screens are active
            if (ScreenManager.GetScreens().Length == 2)
            {
                // MainMenuALPHA is the target that the strip's alpha eases toward in Update.
                // Handlers that open a sub-screen set it to 0, and it returns to 1 once the
                // manager holds exactly two screens.
                MainMenuALPHA = 1;
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            //Make sure our main-menu is always active.
            MakeSureWereActive();

            //Lets see if we're done getting that game;
            if (JustWentToMarketplace && !Guide.IsVisible && !Guide.IsTrialMode)
            {
                // Reached after BuyMeMenuEntrySelected opened the Marketplace, the Guide closed,
                // and the game is no longer in trial. Every MainMenuScreen exits and a new one is
                // pushed; its FillInfo leaves out Buy Game and its handlers take the full-game
                // branches. If the Guide closes while still in trial, the flag stays set and is
                // checked again each update.
                JustWentToMarketplace = false;
                //Lets leave the game and go back to an updated main menu.
                GameScreen[] screens = ScreenManager.GetScreens();
                for (int x = 0; x < screens.Length; x++)
                {
                    if (screens[x] is MainMenuScreen)
                    {
                        screens[x].ExitScreen();
                    }
                }
                ScreenManager.AddScreen(new MainMenuScreen());
            }

            //Lets see if we should buy the game we were just given;
            if (WaitingToBuyFromGame)
            {
                // WaitingToBuyFromGame is cleared right after the box is pushed, so the prompt
                // appears on one update only; A goes to BuyMeMenuEntrySelected.
                MessageBoxScreen confirmBuyMessageBox = new MessageBoxScreen("Highscores are not available in the Trial!\nPurchase the full game to unlock the Global Scoreboard, and play\nfor as long as you want without a time limit!!\nA button = Buy Game!\nB button = cancel", false);
                confirmBuyMessageBox.Accepted += BuyMeMenuEntrySelected;
                ScreenManager.AddScreen(confirmBuyMessageBox);
                WaitingToBuyFromGame = false;
            }

            //Fade in / out
            if (SlidingMenuAlpha < MainMenuALPHA)
            {
                // The alpha eases toward MainMenuALPHA by fixed steps per update: fading in from 0
                // to 1 takes about 50 updates at 0.02, and fading out takes about 34 at 0.03.
                SlidingMenuAlpha += 0.02f;
            }
            if (SlidingMenuAlpha > MainMenuALPHA)
            {
                SlidingMenuAlpha -= 0.03f;
            }

            //Pretty high tech eh?
            CanSelect = false;
            // CanSelect is rebuilt every update. Any inactive update stamps TimeSinceActive, and
            // selection reopens only after 500 ms of continuous activity, so an A press that
            // dismissed a covering screen does not also fire a strip entry.
            if (!IsActive)
            {
                TimeSinceActive = Environment.TickCount;
            }
            else if (Environment.TickCount > TimeSinceActive + 500)
            {
                CanSelect = true;
            }

            //If we are active ->
            if (IsActive)
            {
                //Update the selecting motion
                UpdateSlidingMenuEntries(gameTime);

                //Go back to the game if they press the left stick
                int p = 0;
                // In the full game, a left-stick press on any pad exits every MainMenuScreen. It
                // also stamps each GameplayScreen with the current tick count and sets its wait
                // flag.
                foreach (PlayerIndex index in (PlayerIndex[])Enum.GetValues(typeof(PlayerIndex)))
                {
                    if (GamePad.GetState(index).IsButtonDown(Buttons.LeftStick) && (Guide.IsTrialMode == false))
                    {
                        GameScreen[] screens = ScreenManager.GetScreens();
                        for (int x = 0; x < screens.Length; x++)
                        {
                            //Get rid of the main menu
                            if (screens[x] is MainMenuScreen)
                            {
                                screens[x].ExitScreen();
                                continue;
                            }
                            //If its gameplay, just go back to it now!
                            if (screens[x] is GameplayScreen)
                            {
                                screens[x].GameplayScreen_TimeSinceIToldYouToWait = Environment.TickCount;
                                screens[x].GameplayScreen_WaitForInputToBringBackMenu = true;
                                continue;
                            }
                        }
                    }
                    p++;
                }

                //If we're waiting to buy then do it now
                if (WaitingToBuy && !Guide.IsVisible)
                {
                    // Runs once WaitingToBuy is armed, the menu is active and the Guide is closed.
                    // A ControllingPlayer that can now buy gets the Marketplace; otherwise the
                    // request is dropped. Either way the flag clears, so this is tried only once.
                    if (ControllingPlayer.CanBuyGame())
                    {
                        WaitingToBuy = false;
                        Guide.ShowMarketplace(ControllingPlayer);
                    }
                    else
                    {
                        WaitingToBuy = false;
                    }
                }
            }

        }


        /// <summary>
        /// Full game: the strip fades out and the award component shows its screen. Trial: an
        /// upsell box whose A leads to purchase.
        /// </summary>
        void AwardMenuEntrySelect(object sender, EventArgs e)
        {
            if (!Guide.IsTrialMode)
            {
                MainMenuALPHA = 0.0f;
                awardComponent.ShowAwardsScreen();
            }
            else
            {
                MessageBoxScreen confirmBuyMessageBox = new MessageBoxScreen("Awardments are not available in the Trial!" + UPSELL + "\nA button = Buy Game!\nB button = cancel", false);
                confirmBuyMessageBox.Accepted += BuyMeMenuEntrySelected;
                ScreenManager.AddScreen(confirmBuyMessageBox);
            }
        }
        void MultiplayerMenuEntrySelected(object sender, EventArgs e)
        {
            // Same trial gate as Awardments; in the full game the multiplayer menu is pushed and
            // the strip fades out behind it.
            if (!Guide.IsTrialMode)
            {
                ScreenManager.AddScreen(new MultiplayerMenuScreen());
                MainMenuALPHA = 0.0f;
            }
            else
            {
                MessageBoxScreen confirmBuyMessageBox = new MessageBoxScreen("Multiplayer is not available in the Trial!" + UPSELL + "\nA button = Buy Game!\nB button = cancel", false);
                confirmBuyMessageBox.Accepted += BuyMeMenuEntrySelected;
                ScreenManager.AddScreen(confirmBuyMessageBox);
            }
        }
        #region Buy Game, Credits, High Scores, Info, Playgame, Options, Exit
        /// <summary>
        /// Purchasing needs a profile that is allowed to buy. If it is allowed and the Guide is
        /// closed, the Marketplace opens and JustWentToMarketplace lets Update rebuild the menu
        /// after a purchase; if the Guide is already open, nothing happens. Otherwise WaitingToBuy
        /// is armed at once, and the box's A opens sign-in through SignIn2.
        /// </summary>
        void BuyMeMenuEntrySelected(object sender, EventArgs e)
        {
            bool CanBuy = ControllingPlayer.CanBuyGame();
            if (CanBuy)
            {
                if (!Guide.IsVisible)
                {
                    JustWentToMarketplace = true;
                    Guide.ShowMarketplace(ControllingPlayer);
                }
            }
            else
            {
                MessageBoxScreen confirmBuyMessageBox = new MessageBoxScreen("You aren't allowed to make purchases with this account!");
                confirmBuyMessageBox.Accepted += SignIn2;
                WaitingToBuy = true;
                ScreenManager.AddScreen(confirmBuyMessageBox);
            }
        }
        void SignIn(object sender, EventArgs e) //not being used anywhere atm
        {
            Guide.ShowSignIn(1, false);
        }
        void SignIn2(object sender, EventArgs e)
        {
            // Arms WaitingToBuy again before opening the sign-in Guide, so Update rechecks
            // ControllingPlayer once the Guide closes.
            WaitingToBuy = true;
            Guide.ShowSignIn(1, false);
        }

        void CreditsMenuEntrySelected(object sender, EventArgs e)
        {
            ScreenManager.AddScreen(new CreditScreen(PlayerIndex.One));
        }

        void WInfoMenuEntrySelected(object sender, EventArgs e)
        {
            ScreenManager.AddScreen(new InformationScreen());
        }
        void InfoMenuEntrySelected(object sender, EventArgs e)
        {
            // Controls fades the strip out; How to Play and Credits leave it visible.
            MainMenuALPHA = 0.0f;
            ScreenManager.AddScreen(new InfoScreen());
        }

        void ShowScoresMenuEntrySelected(object sender, EventArgs e)
        {
            if (!Guide.IsTrialMode)
            {
                ScreenManager.AddScreen(new HighScoreScreen(PlayerIndex.One, false));
            }
            else
            {
                MessageBoxScreen confirmBuyMessageBox = new MessageBoxScreen("Highscores are not available in the Trial!" + UPSELL + "\nA button = Buy Game!\nB button = cancel", false);
                confirmBuyMessageBox.Accepted += BuyMeMenuEntrySelected;
                ScreenManager.AddScreen(confirmBuyMessageBox);
            }
        }
        /// <summary>
        /// ScreenManager.Options[3] records whether the first-play offer is done. A value of 1 goes
        /// straight to gameplay through the loading screen, and any other value shows the offer.
        /// The option is set to 1 and saved before the offer box is pushed, so the offer appears
        /// once unless the tutorial resets it; A starts the tutorial pages and B skips them.
        /// </summary>
        void PlayGameMenuEntrySelected(object sender, EventArgs e)
        {
            //Tutorial stuff here
            if (ScreenManager.Options[3] == 1) noob = false;
            else noob = true;
            if (!noob)
            {
                ScreenManager.ParticleSystem_SetAutoDraw(true);
                LoadingScreen.Load(ScreenManager, true, new GameScreen[] { new GameplayScreen(ControllingPlayer) });
            }
            else
            {
                MessageBoxScreen confirmBuyMessageBox = new MessageBoxScreen("This is your first time playing!\nWould you like to see the Instructions?\nA button = Start Instructions\nB button = Skip Instructions and Start Game", false);
                confirmBuyMessageBox.DoRegularFont = false;
                confirmBuyMessageBox.Accepted += TutorialStart;
                confirmBuyMessageBox.Cancelled += TutorialSkip;
                noob = false;
                ScreenManager.Options[3] = 1;
                ScreenManager.SaveOptions();
                ScreenManager.AddScreen(confirmBuyMessageBox);
            }
        }
        /// <summary>
        /// Ends the tutorial chain by marking the first-play offer done and saving it, so the call
        /// to PlayGameMenuEntrySelected takes the gameplay branch. It is reached from B on the
        /// first-time offer and from A on the last tutorial page.
        /// </summary>
        void TutorialSkip(object sender, EventArgs e)
        {
            ScreenManager.Options[3] = 1;
            ScreenManager.SaveOptions();
            noob = false;
            ScreenManager.ParticleSystem_SetAutoDraw(true);
            PlayGameMenuEntrySelected(sender, e);
        }
        /// <summary>
        /// First tutorial page. Options[3] is reset to 0 here, so B goes back to
        /// PlayGameMenuEntrySelected and shows the first-time offer again; only finishing through
        /// TutorialSkip sets it back to 1.
        /// </summary>
        void TutorialStart(object sender, EventArgs e)
        {
            MessageBoxScreen confirmBuyMessageBox = new MessageBoxScreen("Controls:\nUse the D-Pad or the Left Thumbstick to turn your tank.\nSimply turn in the direction you wish to go, and your tank will automatically turn at the next intersection.\nPress A to shoot. However, you can only have one bullet on screen at a time, so aim carefully!\nAlso, you can use the Right Thumbstick to adjust your view up and down.\nBe sure to check out the Options screen, where you can adjust the HUD and visual aspects of the game!\nA button = Continue\nB button = Back", false);
            confirmBuyMessageBox.DoRegularFont = false;
            ScreenManager.Options[3] = 0;
            ScreenManager.SaveOptions();
            confirmBuyMessageBox.Accepted += Tutorial2;
            confirmBuyMessageBox.Cancelled += PlayGameMenuEntrySelected;
            ScreenManager.AddScreen(confirmBuyMessageBox);
        }
        /// <summary>
        /// The pages chain forward on A (Tutorial2, Tutorial3, Tutorial4, Tutorial5, then
        /// TutorialSkip) and back on B to the previous page, with each press pushing a fresh
        /// message box.
        /// </summary>
        void Tutorial2(object sender, EventArgs e)
        {
            MessageBoxScreen confirmBuyMessageBox = new MessageBoxScreen("Enemies:\nThere will be numerous small tanks trying to destroy you.\nYou will die if another tank touches you, or if you are shot.\nYou start with three lives, and have an opportunity to get an extra life every 5th level,\nfor the first 20 levels. Destroy the enemies and score points by shooting them!\nA button = Continue\nB button = Back", false);
            confirmBuyMessageBox.DoRegularFont = false;
            confirmBuyMessageBox.Accepted += Tutorial3;
            confirmBuyMessageBox.Cancelled += TutorialStart;
            ScreenManager.AddScreen(confirmBuyMessageBox);
        }
        void Tutorial3(object sender, EventArgs e)
        {
            MessageBoxScreen confirmBuyMessageBox = new MessageBoxScreen("Pellets:\nCollect the green orbs (or Pellets) to score more points!\nCollect them by driving over them. Enemies cannot collect them, however.\nA button = Continue\nB button = Back", false);
            confirmBuyMessageBox.DoRegularFont = false;
            confirmBuyMessageBox.Accepted += Tutorial4;
            confirmBuyMessageBox.Cancelled += Tutorial2;
            ScreenManager.AddScreen(confirmBuyMessageBox);
        }
        void Tutorial4(object sender, EventArgs e)
        {
            MessageBoxScreen confirmBuyMessageBox = new MessageBoxScreen("Powerups:\nCollect powerups by driving over them to increase your offensive and defensive capabilities!\n\n  Lightning Bolt = Increase your tank's speed\n  Red Bullet     = Increase your bullet's speed\n  Bullet Clip    = Increase the amount of bullets you can have onscreen at once\n  Star           = Extra Life\n\nBeware: Enemies can start with powerups too!\n\nA button = Continue\nB button = Back", false);
            confirmBuyMessageBox.DoRegularFont = false;
            confirmBuyMessageBox.Accepted += Tutorial5;
            confirmBuyMessageBox.Cancelled += Tutorial3;
            ScreenManager.AddScreen(confirmBuyMessageBox);
        }
        void Tutorial5(object sender, EventArgs e)
        {
            // Last page: A starts the game through TutorialSkip.
            MessageBoxScreen confirmBuyMessageBox = new MessageBoxScreen("Winning:\nComplete each level by either destroying all of the enemy tanks,\nor collecting all of the pellets. If you only collect pellets or only destroy tanks, you will get a huge bonus!\nContinue advancing through the levels as long as you can last to make it to the top of the Global Scoreboard!!\nA button = Start Game!\nB button = Back", false);
            confirmBuyMessageBox.DoRegularFont = false;
            confirmBuyMessageBox.Accepted += TutorialSkip;
            confirmBuyMessageBox.Cancelled += Tutorial4;
            ScreenManager.AddScreen(confirmBuyMessageBox);
        }
        void OptionsMenuEntrySelected(object sender, EventArgs e)
        {
            ScreenManager.AddScreen(new OptionsMenuScreen(false));
        }
        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        protected override void OnCancel()
        {
            // The full game asks for confirmation first. Trial mode goes straight to
            // ConfirmExitMessageBoxAccepted, which shows the purchase prompt instead of exiting.
            if (!Guide.IsTrialMode)
            {
                const string message = "Are you sure you want to exit this game?";

                MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(message);

                confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

                ScreenManager.AddScreen(confirmExitMessageBox);
            }
            else
            {
                ConfirmExitMessageBoxAccepted(null, null);
            }

        }


        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to exit" message box.
        /// </summary>
        void ConfirmExitMessageBoxAccepted(object sender, EventArgs e)
        {
            // In trial, A buys and B leads to AreYouSure, and the game exits only from there.
            // Outside trial this is the accepted confirmation, and the game exits.
            if (Guide.IsTrialMode)
            {
                MessageBoxScreen confirmBuyMessageBox = new MessageBoxScreen("Would you like to buy this game?" + UPSELL + "\nA button = Buy Game!\nB button = exit", false);
                confirmBuyMessageBox.Accepted += BuyMeMenuEntrySelected;
                confirmBuyMessageBox.Cancelled += AreYouSure;
                ScreenManager.AddScreen(confirmBuyMessageBox);
            }
            else
            {
                ScreenManager.Game.Exit();
            }
        }
        void AreYouSure(object sender, EventArgs e)
        {
            // The buttons are swapped relative to the other boxes: A exits the game and B goes to
            // purchase.
            MessageBoxScreen confirm = new MessageBoxScreen("Are you sure?\nA = Yes, exit anyway\nB = No, Buy Game!", false);
            confirm.Cancelled += BuyMeMenuEntrySelected;
            confirm.Accepted += delegate(object a, EventArgs b) { ScreenManager.Game.Exit(); };
            ScreenManager.AddScreen(confirm);
        }
        #endregion

        #endregion

        #region Sliding Entry Stuff.
        /// <summary>
        /// Helper updates the sliding menu entries from gamepad input.
        /// </summary>
        void UpdateSlidingMenuEntries(GameTime gameTime)
        {
            //index
            int cp = 0;

            // Pads are read in PlayerIndex order, and cp indexes prevGamePadState in step, so each
            // pad is compared with its own previous state. A press counts only on the update where
            // the button goes from up to down. Presses on several pads in one update add up: two
            // pads pressing right move the destination by 2.
            foreach (PlayerIndex index in (PlayerIndex[])Enum.GetValues(typeof(PlayerIndex)))
            {
                GamePadState gps = GamePad.GetState(index);

                if (gps.IsButtonDown(Buttons.DPadLeft) && prevGamePadState[cp].IsButtonUp(Buttons.DPadLeft) ||
                    gps.IsButtonDown(Buttons.LeftThumbstickLeft) && prevGamePadState[cp].IsButtonUp(Buttons.LeftThumbstickLeft))
                {
                    DestinationMenuSelection--;
                    ControllingPlayer = index;
                }

                if (gps.IsButtonDown(Buttons.DPadRight) && prevGamePadState[cp].IsButtonUp(Buttons.DPadRight) ||
                    gps.IsButtonDown(Buttons.LeftThumbstickRight) && prevGamePadState[cp].IsButtonUp(Buttons.LeftThumbstickRight))
                {
                    DestinationMenuSelection++;
                    ControllingPlayer = index;
                }

                // A fires only once Update has reopened CanSelect.
                if (gps.IsButtonDown(Buttons.A) && prevGamePadState[cp].IsButtonUp(Buttons.A) && CanSelect)
                {
                    ControllingPlayer = index;
                    SelectMenuEntry();
                }

                // The state is saved even without a press, so a held button is not counted again
                // on the next update.
                prevGamePadState[cp] = gps;
                cp++;
            }

            #region Keep box in valid spaces
            // The destination stays between 1 and Count - 1, so the highlighted slot (destination
            // + 1) runs from Single Player at ID 2 to the last entry, and the blank spacer at ID 1
            // is never highlighted or fired. Example: in the full game there are 11 entries, the
            // destination is capped at 10, and Exit at ID 11 is highlighted.
            if (DestinationMenuSelection < 1)
            {
                DestinationMenuSelection = 1;
            }
            if (DestinationMenuSelection > SlidingMenuEntries.Count - 1)
            {
                DestinationMenuSelection = SlidingMenuEntries.Count - 1;
            }
            #endregion

            #region Move Entries based on Destination
            // The strip moves 20 pixels per update toward the destination: a smaller destination
            // slides entries right and a larger one slides them left. CurrentMenuSelection changes
            // only when the destination entry lands exactly on SMEstartX, so the two differ during
            // a slide.
            if (DestinationMenuSelection < CurrentMenuSelection)
            {
                MoveSlidingMenuEntries(20);
            }
            if (DestinationMenuSelection > CurrentMenuSelection)
            {
                MoveSlidingMenuEntries(-20);
            }
            #endregion

            //Make the help text stay on the boundries
            foreach (SlidingMenuEntry sme in SlidingMenuEntries)
            {
                // A highlight needs a finished slide, and it goes to the entry whose ID is one
                // more than CurrentMenuSelection, one slot right of the start; with Current at 1
                // that is Single Player.
                if (DestinationMenuSelection == CurrentMenuSelection && sme.ID - 1 == CurrentMenuSelection)
                {
                    sme.isSelected = true;
                }
                else
                {
                    sme.isSelected = false;
                }

                //Stop at the bottom
                if (sme.ID == 0 && sme.PositionX > SMEstartX)
                {
                    sme.PositionX = SMEstartX;
                    DestinationMenuSelection = sme.ID;
                    CurrentMenuSelection = sme.ID;
                }
                //Stop at the top
                if (sme.ID == SlidingMenuEntries.Count && sme.PositionX < SMEstartX)
                {
                    // If the last entry (ID equal to Count) overshoots left of SMEstartX, it is
                    // pinned there and both selections snap to its ID. The range clamp above then
                    // pulls the destination back to Count - 1 on the next update.
                    sme.PositionX = SMEstartX;
                    DestinationMenuSelection = sme.ID;
                    CurrentMenuSelection = sme.ID;
                }
            }

            foreach (SlidingMenuEntry sme in SlidingMenuEntries)
            {
                // selectionFade rises or falls at 4 per second and is held between 0 and 1, so a
                // full fade takes 0.25 s. At 60 updates per second that is about 0.067 per update,
                // or 15 updates.
                float time = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;
                if (sme.isSelected)
                {
                    sme.selectionFade = Math.Min(sme.selectionFade + time, 1);
                }
                else
                {
                    sme.selectionFade = Math.Max(sme.selectionFade - time, 0);
                }
            }
        }

        void SelectMenuEntry()
        {
            // Fires only while the strip is more than 10% visible, so a press while it is faded
            // out behind a sub-screen does nothing. The entry fired has ID
            // DestinationMenuSelection + 1, matching the highlight rule; destination 3 fires
            // Options at ID 4. During a slide this is the destination's entry, not the one passing
            // on screen.
            if (SlidingMenuAlpha > 0.1f)
            {
                foreach (SlidingMenuEntry sme in SlidingMenuEntries)
                {
                    if (sme.ID == DestinationMenuSelection + 1)
                    {
                        sme.OnSelectEntry();
                    }
                }
            }
        }
        void DrawSlidingMenuEntries(GameTime gameTime)
        {
            Rectangle titleSafeArea = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;

            //Sub, add pixes to change position
            int CanvasPosition = titleSafeArea.Y + titleSafeArea.Height - 60;
            SpriteFont font = ScreenManager.Font;
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin();


            foreach (SlidingMenuEntry sme in SlidingMenuEntries)
            {
                Color color = sme.isSelected ? Color.Yellow : Color.White;

                double time = gameTime.TotalGameTime.TotalSeconds;

                // pulsate runs from 0 to 2 with a period of about 1.05 s (2π / 6), so scale goes
                // from 1 up to 1.1 on a fully faded-in label and stays at 1 where selectionFade is
                // 0.
                float pulsate = (float)Math.Sin(time * 6) + 1;

                float scale = 1 + pulsate * 0.05f * sme.selectionFade;

                // Modify the alpha to fade text out during transitions.
                color = new Color(color.R, color.G, color.B, GetAlpha(SlidingMenuAlpha));

                // Draw image/text shadows.
                int x = (int)(sme.PositionX - font.MeasureString(sme.text).X / 2);
                // x centres the unscaled text on PositionX, and an origin at half the line spacing
                // centres it vertically on CanvasPosition. Scaling grows from that origin, which
                // sits at the text's left edge.
                Vector2 origin = new Vector2(0, font.LineSpacing / 2);
                int offset = 1;

                {
                    // Four black copies offset by one pixel up, right, left and down form an
                    // outline; the coloured text is drawn last so it sits on top.
                    int xx = 0;
                    int yy = offset;
                    spriteBatch.DrawString(font, sme.text, new Vector2(x + xx, CanvasPosition + yy), new Color(Color.Black, GetAlpha(SlidingMenuAlpha)), 0, origin, scale, SpriteEffects.None, 0);
                }
                {
                    int xx = offset;
                    int yy = 0;
                    spriteBatch.DrawString(font, sme.text, new Vector2(x + xx, CanvasPosition + yy), new Color(Color.Black, GetAlpha(SlidingMenuAlpha)), 0, origin, scale, SpriteEffects.None, 0);
                }
                {
                    int xx = -offset;
                    int yy = 0;
                    spriteBatch.DrawString(font, sme.text, new Vector2(x + xx, CanvasPosition + yy), new Color(Color.Black, GetAlpha(SlidingMenuAlpha)), 0, origin, scale, SpriteEffects.None, 0);
                }
                {
                    int xx = 0;
                    int yy = -offset;
                    spriteBatch.DrawString(font, sme.text, new Vector2(x + xx, CanvasPosition + yy), new Color(Color.Black, GetAlpha(SlidingMenuAlpha)), 0, origin, scale, SpriteEffects.None, 0);
                }
                // Draw text.
                spriteBatch.DrawString(font, sme.text, new Vector2(x, CanvasPosition), color, 0, origin, scale, SpriteEffects.None, 0);
            }
            spriteBatch.End();
        }

        private float GetAlpha(float maxAlpha)
        {
            // Returns the lower of the screen's transition fade and maxAlpha, floored at 0, with
            // TransitionAlpha treated as a 0-to-255 value. For example, TransitionAlpha 128 gives
            // 0.502, and with the strip alpha at 0.3 the result is 0.3.
            float tempAlpha = TransitionAlpha / (float)255;
            float a = tempAlpha;
            if (a > maxAlpha)
            {
                a = maxAlpha;
            }
            if (a < 0)
            {
                a = 0;
            }
            return a;
        }
        /// <summary>
        /// Moves the sliding entries one pixel at a time towards the destination. Reaching the
        /// start stops only the destination entry, so the entries after it take the same step.
        /// </summary>
        void MoveSlidingMenuEntries(int whereTo)
        {

            foreach (SlidingMenuEntry sme in SlidingMenuEntries)
            {
                for (int i = 0; i < Math.Abs(whereTo); i++)
                {
                    if (whereTo < 0)
                    {
                        sme.PositionX--;
                    }
                    if (whereTo > 0)
                    {
                        sme.PositionX++;
                    }
                    // Each single-pixel step re-runs UpdateSelectionState, which commits
                    // CurrentMenuSelection as soon as the destination entry is exactly on
                    // SMEstartX. Stepping one pixel at a time lets that exact match happen even
                    // when the remaining distance is not a multiple of 20.
                    bool stillMoving = UpdateSelectionState();
                    if (!stillMoving && sme.ID == DestinationMenuSelection)
                    {
                        break;
                    }
                }
            }
        }

        private bool UpdateSelectionState()
        {
            // Returns false, after copying DestinationMenuSelection into CurrentMenuSelection,
            // when the entry whose ID is the destination sits exactly on SMEstartX; returns true
            // while it is anywhere else.
            foreach (SlidingMenuEntry sme in SlidingMenuEntries)
            {
                if (sme.ID == DestinationMenuSelection && sme.PositionX == SMEstartX)
                {
                    CurrentMenuSelection = DestinationMenuSelection;
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region Sliding Entries
        /// <summary>
        /// One label of the strip. ID is its 1-based creation order and PositionX its horizontal
        /// centre. isSelected and selectionFade drive the yellow colour and the pulse, and
        /// SelectMenuEntry raises Selected.
        /// </summary>
        class SlidingMenuEntry
        {
            public string text;
            public int ID;
            public event EventHandler<EventArgs> Selected;
            public int PositionX;
            public float selectionFade;
            public bool isSelected;
            public SlidingMenuEntry(string title)
            {
                text = title;
            }
            public virtual void OnSelectEntry()
            {
                // Raises Selected with this entry as sender; with no subscribers, selecting it
                // does nothing.
                if (Selected != null)
                    Selected(this, EventArgs.Empty);
            }
        }
        #endregion

        #region intermingled random stuffs
        /// <summary>
        /// Taken in LoadContent by casting the game's component at index 9, so that slot must hold
        /// an AwardComponent or the cast throws.
        /// </summary>
        AwardComponent awardComponent;
        /// <summary>
        /// The selected entry of our menu.
        /// </summary>
        int CurrentMenuSelection;
        /// <summary>
        /// CurrentMenuSelection starts at 0 and the destination at 1, so the first active updates
        /// slide the whole strip left. The spacer at ID 1 starts at 600 and reaches SMEstartX 300
        /// after 15 updates of 20 pixels, which highlights Single Player.
        /// </summary>
        int DestinationMenuSelection = 1;
        int TotalSlidingMenuEntries;
        /// <summary>
        /// This default spacing is used while the constructor lays out entries; LoadContent
        /// replaces it from the title-safe area.
        /// </summary>
        int SpaceBetweenSlidingMenuEntries = 300;
        int SMEstartX = 300;
        /// <summary>
        /// Defaults to PlayerIndex.One until a pad moves or selects in the strip; the purchase
        /// checks and Tell a Friend use it.
        /// </summary>
        PlayerIndex ControllingPlayer;

        /// <summary>
        /// Holds one saved state per PlayerIndex. Default states report every button up, so a
        /// button already held when the screen opens registers as a press on the first update.
        /// </summary>
        GamePadState[] prevGamePadState = new GamePadState[4];//Create a default 4 to avoid trig

        //SlidingMenuEntry - holds all the info for the menu
        List<SlidingMenuEntry> SlidingMenuEntries = new List<SlidingMenuEntry>();
        /// <summary>
        /// Wait to for user input in order to buy the game
        /// </summary>
        bool WaitingToBuyFromGame = false;

        bool CanSelect = false;
        int TimeSinceActive = 0;

        /// <summary>
        /// Set when BuyMeMenuEntrySelected opens the Marketplace; Update clears it once the Guide
        /// closes with the game out of trial.
        /// </summary>
        bool JustWentToMarketplace = false;
        /// <summary>
        /// Armed when the profile may not buy; Update tries the Marketplace once after the Guide
        /// closes.
        /// </summary>
        bool WaitingToBuy = false;

        /// <summary>
        /// Starts at 0, so the strip fades in when the menu opens.
        /// </summary>
        float SlidingMenuAlpha = 0;

        /// <summary>
        /// Recomputed from Options[3] at each Play Game selection; true leads to the first-play
        /// offer.
        /// </summary>
        bool noob=true;
        #endregion
    }
}
