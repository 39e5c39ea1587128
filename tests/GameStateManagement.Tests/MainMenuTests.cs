/*
 * These tests start the program and pick each main menu entry, then check the printed screen line,
 * the Guide lines written to the console, the static ScreenManager.Options array and the
 * options.xml in the save folder. Start clears BackgroundMusicComponent's static load flag and
 * sets the volume to a known value, so each run reads the volume from its options as a fresh start
 * would. Choose first gets past the splash when needed, then moves right and waits until the menu
 * takes a choice. Private fields are read and set through reflection. Tests that cover persistence
 * open a second run on the first run's save folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace GameStateManagement.Tests
{
    /// <summary>
    /// The main menu's entries, each chosen with A from the program's start.
    /// </summary>
    public class MainMenuTests
    {
        // How many times DPadRight moves the selection from Single Player to each entry (trial menu;
        // the full version has no Buy Game, so Tell a Friend and Exit sit one place earlier).
        const int Multiplayer = 1, Options = 2, HighScores = 3, Awardments = 4, Controls = 5, HowToPlay = 6,
            Credits = 7, BuyGame = 8, TellAFriend = 9, Exit = 10;

        [Fact]
        public void OptionsCycleOnAAndAreSavedWhenTheScreenClosesThenReadOnTheNextStart()
        {
            string save;
            using (var run = Start())
            {
                save = run.SaveFolder;
                // Choose's A opens Options.
                Choose(run, Options);
                // A fresh save starts this entry at its first value.
                run.UntilScreen("Destructo-Cam Replay Mode: Always", 60);

                // A moves the selected entry to its next value, which takes slot 0 from 0 to 1 at
                // once.
                run.Press("A");
                Assert.Contains("Destructo-Cam Replay Mode: Last Life", run.Screen);
                Assert.Equal(1, ScreenManager.Options[0]);
                // The second row writes slot 4, so row order and slot order are not the same.
                run.Press("DPadDown", "A");
                Assert.Contains("Camera View: Close Up", run.Screen);
                Assert.Equal(1, ScreenManager.Options[4]);

                // Two values wrap around: Rumble On, Off, On.
                run.Press("DPadDown", "DPadDown", "DPadDown", "A");
                Assert.Contains("Rumble: Off", run.Screen);
                run.Press("A");
                Assert.Contains("Rumble: On", run.Screen);
                // Slot 1 ends where it began after two presses.
                Assert.Equal(0, ScreenManager.Options[1]);

                // Closing the screen writes the file, which the second start reads.
                run.Press("B");
                run.Until(() => !run.Has<OptionsMenuScreen>(), 60, "options closed");
                Assert.True(File.Exists(Path.Combine(save, "Options", "options.xml")));
            }
            using (var run = Start(save))
            {
                Choose(run, Options);
                run.UntilScreen("Destructo-Cam Replay Mode: Last Life", 60);
                Assert.Contains("Camera View: Close Up", run.Screen);
                Assert.Contains("Rumble: On", run.Screen);
                Assert.Equal(1, ScreenManager.Options[0]);
                Assert.Equal(1, ScreenManager.Options[4]);
            }
        }

        [Fact]
        public void VolumeSetsTheMusicLiveAndKeepsItInSlot12ForTheNextStart()
        {
            string save;
            using (var run = Start())
            {
                save = run.SaveFolder;
                Choose(run, Options);
                run.Press("DPadUp", "DPadUp", "DPadUp", "A");   // up from the top wraps to Done, then Show Instructions, Volume
                Assert.True(run.Has<VolumeOptionScreen>());      // the A that opened it does not close it
                Assert.Contains("Volume:", run.Screen);

                // The music volume changes while the screen is open, before it is closed or saved.
                run.Press("DPadRight 20");
                Assert.InRange(BackgroundMusicComponent.MaxVolume, 0.44f, 0.46f);

                // Lets the screen's 500 ms guard pass so the B closes it.
                run.Frames(20);
                run.Press("B");
                run.Until(() => !run.Has<VolumeOptionScreen>(), 60, "volume closed");
                // Stored as a whole percent by truncation: 0.449 becomes 44 and 0.45 becomes 45.
                Assert.Equal((int)(BackgroundMusicComponent.MaxVolume * 100), ScreenManager.Options[12]);
                Assert.True(run.Has<OptionsMenuScreen>());       // the B that closed Volume leaves Options open

                run.Press("B");
                run.Until(() => !run.Has<OptionsMenuScreen>(), 60, "options closed");
            }
            // Options is static, so the value can still be read after the run is disposed.
            int saved = ScreenManager.Options[12];
            // Both 44 and 45 are accepted, because truncation can land on either.
            Assert.InRange(saved, 44, 45);
            // Start sets the volume back to 0.25, so a match below proves it was loaded from the
            // save.
            using (var run = Start(save))
            {
                run.Press("A");
                run.UntilScreen("Single Player", 900);
                Assert.Equal(saved, ScreenManager.Options[12]);
                // Compared to three decimal places: a saved 45 should give 0.45.
                Assert.Equal(saved / 100f, BackgroundMusicComponent.MaxVolume, 3);
            }
        }

        [Fact]
        public void ControlsShowTheControllerLabelsAndCloseWithAButtonAfterTheGuard()
        {
            using (var run = Start())
            {
                Choose(run, Controls);
                run.UntilScreen("Gift Life (Multiplayer Only)", 60);
                foreach (string label in new[] { "Shoot", "Turn", "Rotate Camera/Click to Recenter", "Cycle Camera" })
                    Assert.Contains(label, run.Screen);

                run.Press("B");                                  // within 500 ms of opening: ignored
                Assert.True(run.Has<InfoScreen>());

                // The ignored B took 13 frames; with these 20 that is 33 frames, past the 30
                // frames of the 500 ms guard.
                run.Frames(20);
                run.Press("B");
                run.Until(() => !run.Has<InfoScreen>(), 60, "controls closed");
                run.UntilScreen("Single Player", 120);           // the menu fades back in
                // The menu is back at full alpha once the info screen has gone.
                Assert.Equal(1f, run.Top<MainMenuScreen>().MainMenuALPHA);
            }
        }

        [Fact]
        public void HowToPlayShowsTheTrialWordingScrollsWithTheLeftStickAndClosesAfterTheGuard()
        {
            using (var run = Start())
            {
                Choose(run, HowToPlay);
                run.UntilScreen("How to Play:", 60);
                Assert.Contains("Each enemy tank you destroy will add 50 points to your score.", run.Screen);
                // Wording that the trial shows.
                Assert.Contains("If you have the full version of the game,", run.Screen);

                run.Press("B");                                  // within 500 ms of opening: ignored
                // Kept so its offset can still be read after later presses.
                InformationScreen info = run.Top<InformationScreen>();
                Assert.NotNull(info);

                run.Press("LeftThumbstickDown 20");
                // The stick scrolls the text but does not close the screen.
                Assert.True(run.Has<InformationScreen>());
                // Down moves the text up, so the offset goes negative.
                Assert.Equal(-60, Field<int>(info, "YOffSet"));

                run.Press("B");
                run.Until(() => !run.Has<InformationScreen>(), 60, "how to play closed");
                run.UntilScreen("Single Player", 120);
            }
        }

        [Fact]
        public void CreditsScrollByThemselvesTheLeftStickPushesThemBackAndAButtonClosesThem()
        {
            using (var run = Start())
            {
                Choose(run, Credits);
                run.UntilScreen("CREDITS", 120);
                CreditScreen credits = run.Top<CreditScreen>();

                run.Press("B");                                  // within 500 ms of opening: ignored
                // Read after the ignored B, so the scrolling is measured from here.
                int start = Field<int>(credits, "YOffSet");
                run.Frames(30);
                // The same screen stays up: the B did nothing and the screen was not replaced.
                Assert.Same(credits, run.Top<CreditScreen>());
                int scrolled = Field<int>(credits, "YOffSet");
                // Without any input the offset falls, so the credits scroll by themselves.
                Assert.True(scrolled < start);
                run.Press("LeftThumbstickUp 30");
                // Holding the stick up raises the offset above where the scroll had reached.
                Assert.True(Field<int>(credits, "YOffSet") > scrolled);

                run.Press("B");
                run.Until(() => !run.Has<CreditScreen>(), 120, "credits closed");
            }
        }

        [Fact]
        public void TellAFriendOpensTheComposeMessageAndWaitsWhileTheGuideIsOpen()
        {
            using (var run = Start())
            {
                Choose(run, TellAFriend);
                // Choose's A sends the first compose request.
                Assert.Equal(1, ComposeCount(run));

                // The second request comes while the Guide is still open: it is kept until the Guide closes.
                run.Press("A 1");
                Assert.Equal(2, ComposeCount(run));
                Assert.True(Guide.IsVisible);
                run.Press("A 1");
                // The extra frames let the Guide close, and the request that was kept then goes
                // through.
                run.Frames(12);
                Assert.Equal(3, ComposeCount(run));
                Assert.Contains("[Guide] compose message: Check out Awesome Tank on the Community Games Channel!", run.Output);
            }
        }

        [Fact]
        public void TellAFriendFromAPadWithNoProfileAsksForASignInOnceAndComposesNothing()
        {
            using (var run = Start())
            {
                // The leading 2 makes pad Two press A. That pad has no profile.
                Choose(run, TellAFriend, "2 A");
                // Sixty frames give a repeated sign-in request time to show.
                run.Frames(60);
                // Exactly one sign-in line appears.
                Assert.Single(run.Output.Split('\n'), l => l.StartsWith("[Guide] sign in: no profile"));
                Assert.Equal(0, ComposeCount(run));
            }
        }

        [Fact]
        public void BuyGameWithAProfileThatCannotBuyExplainsThenOffersSignInAndUnlocksNothing()
        {
            using (var run = Start())
            {
                // The signed-in profile can't buy, so the box explains instead of opening the
                // marketplace.
                Choose(run, BuyGame);
                Assert.Contains("You aren't allowed to make purchases with this account!", run.Screen);

                // Accepting offers a sign-in for Player2 in place of a purchase.
                run.Press("A");
                Assert.Contains("[Guide] sign in: Player2", run.Output);
                run.Frames(30);
                Assert.DoesNotContain("[Guide] marketplace", run.Output);
                // Nothing bought: still the trial, with no box left and Buy Game still on the
                // menu.
                Assert.True(Guide.IsTrialMode);
                Assert.False(run.Has<MessageBoxScreen>());
                Assert.Contains("Buy Game", run.Screen);
            }
        }

        [Fact]
        public void InTheTrialMultiplayerHighScoresAndAwardmentsShowTheirUpsellBoxWhichAAccepts()
        {
            using (var run = Start())
            {
                Choose(run, Multiplayer);
                Assert.Contains("Multiplayer is not available in the Trial!", run.Screen);
                CloseBoxWithB(run);
                Assert.False(run.Has<MultiplayerMenuScreen>());

                // The selection stays on Multiplayer after the box closes, so two more moves reach
                // High Scores.
                Choose(run, HighScores - Multiplayer);
                Assert.Contains("Highscores are not available in the Trial!", run.Screen);
                CloseBoxWithB(run);
                Assert.False(run.Has<HighScoreScreen>());

                // One more move reaches Awardments.
                Choose(run, Awardments - HighScores);
                Assert.Contains("Awardments are not available in the Trial!", run.Screen);
                run.Press("A");                                  // Buy Game: this profile can't buy
                Assert.Contains("You aren't allowed to make purchases with this account!", run.Screen);
            }
        }

        [Fact]
        public void AwardmentsInTheFullVersionListTheAwardsAndCloseBackToTheMenuAfterTheGuard()
        {
            using (var run = Start(fullVersion: true))
            {
                Choose(run, Awardments);
                // A fresh save has none of the 11 unlocked.
                run.UntilScreen("Awardments Unlocked: 0 / 11", 60);
                Assert.Contains("Play 10 Multiplayer games", run.Screen);
                Assert.Contains("????", run.Screen);             // a hidden award not yet earned
                MainMenuScreen menu = run.Top<MainMenuScreen>();
                // The main menu is hidden while the awards are up.
                Assert.Equal(0f, menu.MainMenuALPHA);

                run.Press("B");                                  // within 500 ms of opening: ignored
                Assert.Contains("Awardments Unlocked", run.Screen);

                run.Frames(20);
                run.Press("B");
                // Matched by type name.
                run.Until(() => !run.ScreenManager.GetScreens().Any(s => s.GetType().Name == "DisplayAwardsScreen"), 120, "awardments closed");
                // The menu's alpha is restored when the awards close.
                Assert.Equal(1f, menu.MainMenuALPHA);
                run.UntilScreen("Single Player", 120);
            }
        }

        [Fact]
        public void ExitInTheTrialOffersTheGameThenAsksAreYouSureThenEndsTheProgram()
        {
            using (var run = Start())
            {
                Choose(run, Exit);
                Assert.Contains("Would you like to buy this game?", run.Screen);
                // Turning down the purchase moves on to the exit question, with no exit yet.
                run.Press("B");
                Assert.Contains("Are you sure?", run.Screen);
                Assert.False(ExitRequested(run));
                run.Press("A");
                // Confirming sets the game's private exitRequested flag.
                Assert.True(ExitRequested(run));
            }
        }

        [Fact]
        public void ExitInTheFullVersionAsksToConfirmAndBAtTheMenuAsksTheSame()
        {
            using (var run = Start(fullVersion: true))
            {
                // The A gets past the title screen.
                run.Press("A");
                run.UntilScreen("Single Player", 900);
                Assert.DoesNotContain("Buy Game", run.Screen);

                // B at the menu takes the same guard as a choice.
                WaitUntilSelectable(run);
                run.Press("B");
                Assert.Contains("Are you sure you want to exit this game?", run.Screen);
                CloseBoxWithB(run);
                Assert.False(ExitRequested(run));

                // The full menu has no Buy Game, so Exit is one move closer.
                Choose(run, Exit - 1);
                Assert.Contains("Are you sure you want to exit this game?", run.Screen);
                run.Press("A");
                Assert.True(ExitRequested(run));
            }
        }

        [Fact]
        public void SinglePlayerOnAFirstRunOffersTheInstructionsAndPagesThroughThemBeforeTheGame()
        {
            using (var run = Start())
            {
                // No moves: Single Player. A fresh save gives the first-run prompt.
                Choose(run, 0);
                Assert.Contains("This is your first time playing!", run.Screen);

                // A accepts and opens the first instructions page.
                run.Press("A");
                Assert.Contains("Controls:", run.Screen);
                Assert.Equal(0, SavedOption(run, 3));           // instructions started: offered again next time
                run.Press("A");
                Assert.Contains("Enemies:", run.Screen);
                // B goes back one page instead of leaving.
                run.Press("B");
                Assert.Contains("Controls:", run.Screen);
                // Two pages on from Controls is Pellets.
                run.Press("A", "A");
                Assert.Contains("Pellets:", run.Screen);
                run.Press("A");
                Assert.Contains("Powerups:", run.Screen);
                run.Press("A");
                Assert.Contains("Winning:", run.Screen);

                // A on the last page starts the game.
                run.Press("A");
                run.UntilScreen("Lives 3", 900);
                // Slot 3 becomes 1 only once the instructions have been finished.
                Assert.Equal(1, SavedOption(run, 3));
                Assert.False(run.Has<MainMenuScreen>());
            }
        }

        [Fact]
        public void SkippingTheInstructionsStartsTheGameAndTheNextStartOffersThemNoMore()
        {
            string save;
            using (var run = Start())
            {
                save = run.SaveFolder;
                Choose(run, 0);
                // B skips the instructions and starts the game straight away.
                run.Press("B");
                run.UntilScreen("Lives 3", 900);
                // Skipping also marks the instructions as seen.
                Assert.Equal(1, SavedOption(run, 3));
            }
            using (var run = Start(save))
            {
                Choose(run, 0);
                // The second start goes straight to the game.
                Assert.DoesNotContain("This is your first time playing!", run.Screen);
                run.UntilScreen("Lives 3", 900);
            }
        }

        [Fact]
        public void AfterAPurchaseTheMainMenuIsBuiltAgainOnceWithoutBuyGame()
        {
            using (var run = Start())
            {
                // Gets past the title to the trial menu.
                run.Press("A");
                run.UntilScreen("Buy Game", 900);
                MainMenuScreen menu = run.Top<MainMenuScreen>();
                // Waits until the menu is active, so its update runs the purchase check.
                run.Until(() => menu.ScreenState == ScreenState.Active, 120, "main menu on");

                // The stand-in's marketplace sells nothing: stand in for a purchase that went through.
                SetField(menu, "JustWentToMarketplace", true);
                // The Guide now reports the full version.
                Guide.SimulateTrialMode = false;
                run.Frames(30);

                // A new menu has been added while the old one is still exiting, so there are two
                // for a while.
                Assert.Equal(2, run.ScreenManager.GetScreens().OfType<MainMenuScreen>().Count());
                Assert.True(menu.IsExiting);
                // Once the old menu finishes exiting it is removed, which leaves the new one only.
                run.Until(() => !run.ScreenManager.GetScreens().Contains(menu), 120, "old menu removed");
                Assert.Single(run.ScreenManager.GetScreens().OfType<MainMenuScreen>());
                run.UntilScreen("Single Player", 60);
                // The rebuilt menu is the full version menu.
                Assert.DoesNotContain("Buy Game", run.Screen);
            }
        }

        [Fact]
        public void AfterAPurchaseThePauseMenuIsBuiltAgainOnceWithoutTheUnlockEntry()
        {
            using (var run = Start())
            {
                Choose(run, 0);
                run.Press("B");
                run.UntilScreen("Lives 3", 900);
                // Start pauses the game, and the trial pause menu offers the unlock.
                run.Press("Start");
                run.UntilScreen("Unlock Full Game", 60);
                PauseMenuScreen pause = run.Top<PauseMenuScreen>();
                // Waits until the pause menu is active, so its update sees the flag below.
                run.Until(() => pause.ScreenState == ScreenState.Active, 60, "pause menu on");

                SetField(pause, "JustWentToMarketplace", true);
                Guide.SimulateTrialMode = false;
                run.Frames(20);

                // A second pause menu is built while the old one is still there.
                Assert.Equal(2, run.ScreenManager.GetScreens().OfType<PauseMenuScreen>().Count());
                run.Until(() => !run.ScreenManager.GetScreens().Contains(pause), 120, "old pause menu removed");
                Assert.Single(run.ScreenManager.GetScreens().OfType<PauseMenuScreen>());
                run.UntilScreen("Resume Game", 60);
                // The new pause menu has no unlock entry.
                Assert.DoesNotContain("Unlock Full Game", run.Screen);
            }
        }

        #region Helpers

        /// <summary>
        /// A start of the program. The music volume is read from the options once per process
        /// (BackgroundMusicComponent's static HasLoaded); a new GameRun is a new process, so it is read again.
        /// </summary>
        static GameRun Start(string saveFolder = null, bool fullVersion = false)
        {
            // HasLoaded is private and static, so reflection clears it before each run.
            typeof(BackgroundMusicComponent).GetField("HasLoaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            // A known starting volume, so a volume read from the save shows as a change.
            BackgroundMusicComponent.MaxVolume = 0.25f;
            // Unlike HighscoreTests, this defaults to the trial.
            return new GameRun(saveFolder, fullVersion);
        }

        /// <summary>
        /// Moves the main-menu selection right that many times, waits until the menu takes a
        /// choice (500 ms after it became active, and faded in) and chooses with A (pad 1 unless
        /// another line is given). Reaches the main menu first when the splash is still up.
        /// </summary>
        static void Choose(GameRun run, int rights, string select = "A")
        {
            // At the splash there is no main menu yet, so A gets past it first.
            if (!run.Has<MainMenuScreen>())
            {
                run.Press("A");
                run.UntilScreen("Single Player", 900);
            }
            for (int i = 0; i < rights; i++)
                run.Press("DPadRight 1");
            // The entry is only chosen once the menu can take a choice.
            WaitUntilSelectable(run);
            run.Press(select);
        }

        /// <summary>
        /// The menu is looked up once, before waiting on its private CanSelect flag and slide
        /// alpha.
        /// </summary>
        static void WaitUntilSelectable(GameRun run)
        {
            MainMenuScreen menu = run.Top<MainMenuScreen>();
            run.Until(() => Field<bool>(menu, "CanSelect") && Field<float>(menu, "SlidingMenuAlpha") > 0.1f, 120, "main menu ready");
        }

        static void CloseBoxWithB(GameRun run)
        {
            run.Press("B");
            // Waits until the message box is gone.
            run.Until(() => !run.Has<MessageBoxScreen>(), 60, "box closed");
        }

        /// <summary>
        /// Counts the compose lines in everything printed so far.
        /// </summary>
        static int ComposeCount(GameRun run) =>
            run.Output.Split('\n').Count(l => l.StartsWith("[Guide] compose message:"));

        /// <summary>
        /// Splitting on "&lt;int&gt;" leaves the text before the first value in values[0], so slot
        /// n is in values[n + 1]. For example "&lt;int&gt;0&lt;/int&gt;&lt;int&gt;1&lt;/int&gt;"
        /// with slot 1 gives "1&lt;/int&gt;", which is read up to its '&lt;' as 1.
        /// </summary>
        static int SavedOption(GameRun run, int slot)
        {
            string xml = File.ReadAllText(Path.Combine(run.SaveFolder, "Options", "options.xml"));
            string[] values = xml.Split(new[] { "<int>" }, StringSplitOptions.None);
            return int.Parse(values[slot + 1].Substring(0, values[slot + 1].IndexOf('<')));
        }

        /// <summary>
        /// exitRequested is private to the base Game class, so it is looked up on that type and not
        /// on the runtime type.
        /// </summary>
        static bool ExitRequested(GameRun run) =>
            Field<bool>(run.Game, "exitRequested", typeof(Microsoft.Xna.Framework.Game));

        /// <summary>
        /// Private fields of a base class are not found through the derived type, which is why a
        /// declaring type can be passed in.
        /// </summary>
        static T Field<T>(object o, string name, Type declaring = null) =>
            (T)(declaring ?? o.GetType()).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        static void SetField(object o, string name, object value) =>
            o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);

        #endregion
    }
}
