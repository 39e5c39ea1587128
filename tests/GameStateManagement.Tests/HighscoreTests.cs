/*
 * These tests cover the high score flow, from a game over to the high score screen and its
 * storage, and the swap of records with another console. Each test gets a GameRun to the main menu
 * and picks an entry by pressing DPadRight and A, then checks the last screen line the game
 * printed. State the pads can't reach quickly is set by reflection on non-public members: the
 * score, the lives, the death timer and the PlayerDeath method. Tests that span two starts give
 * the first run's save folder to a second GameRun, so only what was stored is seen again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Xunit;

namespace GameStateManagement.Tests
{
    /// <summary>
    /// High scores: recorded at game over, shown and filtered by HighScoreScreen, kept in storage,
    /// and swapped with other consoles by HighscoreComponent.
    /// </summary>
    public class HighscoreTests
    {
        // DPadRight presses from Single Player to the High Scores entry of the main menu.
        const int HighScores = 3;

        [Fact]
        public void AGameOverShowsTheScoreThenLeavesToTheHighScoresEntryAndTheScoreIsKeptForTheNextStart()
        {
            // Declared outside the using so the second start can open the same folder after the
            // first run is disposed.
            string save;
            using (var run = StartAtMenu())
            {
                save = run.SaveFolder;
                GameplayScreen game = StartSinglePlayer(run);
                // A known score, so the exact number can be looked for on the high score screen.
                SetField(game, "SCORE", 1234);
                LoseLastLife(game, 1);

                // Up to 900 frames for the game over to run its course and open the high scores.
                run.Until(() => run.Has<HighScoreScreen>(), 900, "high scores after the game");
                run.UntilScreen("Score 1234.", 120);
                Assert.Contains("Local Scores | Single Player | (1-1/1) | 1. | Lvl 1. | Score 1234.", run.Screen);
                // Allows 300 frames because the gamertag only shows in its turn.
                run.UntilScreen("Player1", 300);                 // the gamertag takes turns with the date
                Assert.True(File.Exists(Path.Combine(save, "Awesome Tank", "highscores.dat")));

                // Thirty frames are half a second at the 60 frames per second the tests assume, so
                // the screen's 500 ms guard is over and the B counts.
                run.Frames(30);
                run.Press("B");
                run.Until(() => !run.Has<HighScoreScreen>(), 120, "high scores closed");
                // Closing the high scores returns to the one existing main menu and does not stack
                // another.
                Assert.Single(run.ScreenManager.GetScreens().OfType<MainMenuScreen>());
                WaitUntilSelectable(run);
                run.Press("A");                                  // the menu opened on High Scores
                Assert.True(run.Has<HighScoreScreen>());
            }
            // The second start reads only from storage, so the score it shows must have been saved
            // by the first.
            using (var run = StartAtMenu(save))
            {
                Choose(run, HighScores);
                UntilAlone(run, "Score 1234.");
                Assert.Contains("Local Scores | Single Player | (1-1/1)", run.Screen);
            }
        }

        [Fact]
        public void XCyclesLocalAndGlobalSingleAndMultiplayerTheStickScrollsAndBLeaves()
        {
            using (var run = StartAtMenu())
            {
                // Twelve single player scores, 100 to 1200, made in a mixed order, and one co-op score.
                DateTime when;
                // Each score is (i * 7 % 12 + 1) * 100, so i = 1 gives 800, i = 2 gives 300 and i
                // = 12 gives 100. Because 7 and 12 share no factor, i * 7 % 12 takes each value 0
                // to 11 once, so 100 to 1200 each appear once. The level shown is the message
                // without its first character, so "112" shows as Lvl 12.
                for (int i = 1; i <= 12; i++)
                    HighscoreComponent.Global.SetNewScore(PlayerIndex.One, PlayerIndex.One, (i * 7 % 12 + 1) * 100, "1" + i, false, out when);
                // The true flag files this score under Multiplayer, so the single player list must
                // not show it.
                HighscoreComponent.Global.SetNewScore("Player1", "Player2", 5000, "24", true, out when);

                Choose(run, HighScores);
                run.Press("B");                                  // within 500 ms of opening: ignored
                UntilAlone(run, "Score 1200.");
                // Only ten of the twelve rows fit on a page.
                Assert.Contains("Local Scores | Single Player | (1-10/12)", run.Screen);
                // Rows run from the highest score down.
                Assert.True(run.Screen.IndexOf("Score 1200.") < run.Screen.IndexOf("Score 300."));
                // 200 is the eleventh row, one below the first page.
                Assert.DoesNotContain("Score 200.", run.Screen);
                Assert.DoesNotContain("Score 5000.", run.Screen);

                // Each X moves to the next of four lists. The fourth press comes back to where it
                // started.
                run.Press("X");
                Assert.Contains("Local Scores | Multiplayer | (1-1/1) | 1. | Lvl 4. | Score 5000.", run.Screen);
                run.Press("X");
                Assert.Contains("Global Scores | Single Player | (1-10/12)", run.Screen);
                run.Press("X");
                Assert.Contains("Global Scores | Multiplayer | (1-1/1)", run.Screen);
                run.Press("X");
                Assert.Contains("Local Scores | Single Player | (1-10/12)", run.Screen);

                // Up and down move one row, left and right ten, within the list.
                run.Press("LeftThumbstickDown 1");
                // One row down shifts the window to rows 2 to 11. This drops 1200 and brings in
                // 200.
                Assert.Contains("(2-11/12)", run.Screen);
                Assert.Contains("Score 200.", run.Screen);
                Assert.DoesNotContain("Score 1200.", run.Screen);
                // Ten rows on from row 2 would pass the end, so the list stops at row 12, the only
                // row left.
                run.Press("LeftThumbstickRight 1");
                Assert.Contains("(12-12/12) | 12. | Lvl 12. | Score 100.", run.Screen);
                run.Press("DPadUp 1");
                Assert.Contains("(11-12/12)", run.Screen);
                // Ten rows back from 11 stops at row 1.
                run.Press("LeftThumbstickLeft 1");
                Assert.Contains("(1-10/12)", run.Screen);

                run.Press("B");
                run.Until(() => !run.Has<HighScoreScreen>(), 120, "high scores closed");
                run.UntilScreen("Single Player", 120);
                Assert.Single(run.ScreenManager.GetScreens().OfType<MainMenuScreen>());
            }
        }

        [Fact]
        public void RecordsAreSwappedWithAnotherConsoleAndTheOnesReceivedAreKeptAsGlobalScores()
        {
            string save;
            // A fixed time, so the record that comes back can be compared exactly.
            DateTime mine, theirs = new DateTime(2009, 6, 1, 12, 0, 0);
            using (var run = StartAtMenu())
            {
                save = run.SaveFolder;
                HighscoreComponent.Global.SetNewScore(PlayerIndex.One, PlayerIndex.One, 500, "13", false, out mine);

                // The other console: its gamer, on pad Two, hosts an exchange session; the component
                // finds and joins it when its timer runs out.
                Guide.ShowSignIn(1, false);
                // Marks the session with the type that HighscoreComponent looks for when it
                // searches for an exchange.
                NetworkSessionProperties props = new NetworkSessionProperties();
                props[(int)GameStateManagementGame.SessionProperty.SessionType] = (int)GameStateManagementGame.SessionType.HighscoresComponent;
                // Hosted by pad Two's gamer, for up to 8 gamers, with no private slots.
                using (NetworkSession other = NetworkSession.Create(NetworkSessionType.SystemLink,
                    new[] { Gamer.SignedInGamers[PlayerIndex.Two] }, 8, 0, props))
                {
                    LocalNetworkGamer gamer = other.LocalGamers[0];
                    PacketReader reader = new PacketReader();
                    List<Highscore> received = new List<Highscore>();
                    bool sent = false;
                    Highscore[] scores = new Highscore[10];

                    // The condition runs once a frame. It also drives the other console: it
                    // updates its session, reads what arrived, and answers once, so both sides
                    // move forward together.
                    run.Until(() =>
                    {
                        other.Update();
                        while (gamer.IsDataAvailable)
                        {
                            NetworkGamer sender;
                            gamer.ReceiveData(reader, out sender);
                            // Packets from the console's own gamer are skipped. Each packet may
                            // hold several records, and each one starts with its table byte.
                            while (!sender.IsLocal && reader.Position < reader.Length)
                            {
                                Assert.Equal(0, reader.ReadByte());      // the tank game's table
                                Highscore hs = new Highscore();
                                Assert.True(hs.Read(reader));
                                received.Add(hs);
                            }
                        }
                        // Sends once, and only after the component has joined, which shows as a
                        // remote gamer.
                        if (!sent && other.RemoteGamers.Count > 0)
                        {
                            PacketWriter writer = new PacketWriter();
                            // Same layout as the records received: the table byte, then the
                            // record.
                            writer.Write((byte)0);
                            new Highscore { When = theirs, Gamer = "Far Away", Score = 700, Message = "15" }.Write(writer);
                            gamer.SendData(writer, SendDataOptions.ReliableInOrder);
                            sent = true;
                        }
                        // Reads the table for the "1" key into the ten slots.
                        HighscoreComponent.Global.GetHighscores(scores, "1");
                        // Done when the component's record has arrived and a second entry fills
                        // slot 1.
                        return received.Count > 0 && scores[1] != null;
                    }, (int)(HighscoreComponent.RetryTime.TotalSeconds * 60) + 300, "the exchange");

                    // Exactly one record is expected: the single local score.
                    Highscore got = received.Single();
                    Assert.Equal(new object[] { mine, "Player1", 500L, "13" }, new object[] { got.When, got.Gamer, got.Score, got.Message });
                    // The received 700 sorts above the local 500 and is marked as not local.
                    Assert.Equal(new object[] { theirs, "Far Away", 700L, false }, new object[] { scores[0].When, scores[0].Gamer, scores[0].Score, scores[0].IsLocal });
                }
                run.Frames(2);                                   // the next update saves
            }
            // The received score must have been stored as well, because this start sees it.
            using (var run = StartAtMenu(save))
            {
                Choose(run, HighScores);
                UntilAlone(run, "Score 500.");
                Assert.Contains("Local Scores | Single Player | (1-1/1)", run.Screen);
                Assert.DoesNotContain("Score 700.", run.Screen);
                // Two X presses go from Local Single Player to Global Single Player.
                run.Press("X", "X");
                Assert.Contains("Global Scores | Single Player | (1-2/2) | 1. | Lvl 5. | Score 700.", run.Screen);
            }
        }

        [Fact]
        public void InTheTrialAGameOverRecordsNoScoreAndOffersTheFullGame()
        {
            // Set explicitly because StartAtMenu defaults to the full version.
            using (var run = StartAtMenu(fullVersion: false))
            {
                GameplayScreen game = StartSinglePlayer(run);
                SetField(game, "SCORE", 1234);
                LoseLastLife(game, 1);

                run.UntilScreen("Highscores are not available in the Trial!", 900);
                Assert.False(run.Has<HighScoreScreen>());
                Highscore[] scores = new Highscore[10];
                HighscoreComponent.Global.GetHighscores(scores, "");
                Assert.Null(scores[0]);
                // Neither the score table nor its file were written.
                Assert.False(File.Exists(Path.Combine(run.SaveFolder, "Awesome Tank", "highscores.dat")));
            }
        }

        #region Helpers

        /// <summary>
        /// Unlike GameRun, this defaults to the full version, because the trial blocks the high
        /// scores. The A press gets past the title screen.
        /// </summary>
        internal static GameRun StartAtMenu(string saveFolder = null, bool fullVersion = true)
        {
            GameRun run = new GameRun(saveFolder, fullVersion);
            run.Press("A");
            run.UntilScreen("Single Player", 900);
            return run;
        }

        /// <summary>
        /// Moves the main-menu selection right that many times and chooses with A once the menu
        /// takes a choice.
        /// </summary>
        internal static void Choose(GameRun run, int rights)
        {
            for (int i = 0; i < rights; i++)
                run.Press("DPadRight 1");
            WaitUntilSelectable(run);
            run.Press("A");
        }

        /// <summary>
        /// Reads the menu's private CanSelect flag and waits for its fade past 0.1 alpha, since an
        /// A pressed earlier is not taken.
        /// </summary>
        internal static void WaitUntilSelectable(GameRun run)
        {
            MainMenuScreen menu = run.Top<MainMenuScreen>();
            run.Until(() => Field<bool>(menu, "CanSelect") && Field<float>(menu, "SlidingMenuAlpha") > 0.1f, 120, "main menu ready");
        }

        /// <summary>
        /// Waits until the high scores show the text on their own: the main menu below has faded
        /// out (a string drawn twice in a frame is printed once).
        /// </summary>
        static void UntilAlone(GameRun run, string text) =>
            run.Until(() => run.Screen.StartsWith("Local Scores") && run.Screen.Contains(text), 180, "high scores showing \"" + text + "\"");

        /// <summary>Single Player from the main menu, skipping the instructions, until the tank is in play.</summary>
        internal static GameplayScreen StartSinglePlayer(GameRun run)
        {
            // Single Player is the first entry, so there are no moves.
            Choose(run, 0);
            // This prompt only comes on a first run, as a fresh save folder gives.
            run.UntilScreen("This is your first time playing!", 120);
            run.Press("B");
            run.UntilScreen("Lives 3", 900);
            // Picks the screen not in demo mode. Single throws unless exactly one such screen is
            // found.
            return run.ScreenManager.GetScreens().OfType<GameplayScreen>().Single(g => !Field<bool>(g, "DemoMode"));
        }

        /// <summary>
        /// Finds the players through the private list, then sets Lives on each one whose public
        /// PlayerID matches.
        /// </summary>
        internal static void SetLives(GameplayScreen game, int playerId, int lives)
        {
            foreach (object player in (IList)Field<object>(game, "players"))
            {
                if ((int)player.GetType().GetField("PlayerID").GetValue(player) == playerId)
                    player.GetType().GetField("Lives").SetValue(player, lives);
            }
        }

        /// <summary>
        /// The player with that ID is on the last life and is killed; the death delay is taken as
        /// already over, so the game's own code goes on at the next update.
        /// </summary>
        internal static void LoseLastLife(GameplayScreen game, int playerId)
        {
            // With one life left, the death that follows ends the game.
            SetLives(game, playerId, 1);
            // PlayerDeath is private and takes the player ID and a second argument passed as null.
            game.GetType().GetMethod("PlayerDeath", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(game, new object[] { playerId, null });
            // Puts the death 20000 ms before the current Millisecs, so any death delay under 20
            // seconds has already run out.
            SetField(game, "TimeSincePlayerDeath", Field<int>(game, "Millisecs") - 20000);
        }

        /// <summary>
        /// Looks only on the object's own runtime type. A private field declared on a base class is
        /// not found this way.
        /// </summary>
        internal static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        internal static void SetField(object o, string name, object value) =>
            o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);

        #endregion
    }
}
