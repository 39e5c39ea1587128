using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace GameStateManagement.Tests
{
    /// <summary>
    /// The surf levels and their screens. No route reaches them from the start, so each test opens the
    /// challenge select where the program has a place for it (over the main menu, or through
    /// ScreenManager.ReturnToChallengeLevelSelect) and drives it with pad lines. The levels' maps are
    /// blank placeholders here, so a test lays out coins and buoys with the calls the level's map
    /// reader makes (Coins.addCoin, Boyds.addYellow/addRed); with the right trigger held a level runs
    /// about 9 s from the start of play to the finish line.
    /// </summary>
    public class SurfTests
    {
        static void OpenChallengeSelect(GameRun run, int highestChallengeCompleted)
        {
            run.Press("A");
            run.UntilScreen("Single Player", 900);
            run.ScreenManager.AddScreen(new ChallengeSelectScreen(highestChallengeCompleted), PlayerIndex.One);
            run.UntilScreen("A  OK", 120);
        }

        /// <summary>Chooses the highlighted challenge; returns its level once play starts (the HUD score alone on screen).</summary>
        static GameplayScreenParent StartLevel(GameRun run)
        {
            run.Press("A");
            run.Until(() => run.Screen == "0", 900, "the level in play");
            Assert.Same(run.ScreenManager.gamePlay, run.Top<GameplayScreenParent>());
            return run.ScreenManager.gamePlay;
        }

        [Fact]
        public void ChallengeOneStartsItsLevelWhichPlaysToItsResult()
        {
            using (var run = new GameRun())
            {
                OpenChallengeSelect(run, 0);
                Assert.Contains("Challenge #1 | Locked | Collect 100 coins, don't wipe out more than 5 times", run.Screen);
                GameplayScreenParent level = StartLevel(run);
                Assert.IsType<GamePlayScreenLevel_TugBoatTrauma>(level);
                Assert.Equal(1, run.ScreenManager.challengeWinConditions.challengeNumber);
                Assert.DoesNotContain(level.coins.coinState, state => state < 30);   // no coin until one is placed

                // A coin on the far left and a yellow buoy in the middle; steer left with boost held.
                level.coins.addCoin(100);
                level.boyds.addYellow(0);
                GamePad.Enqueue("LeftThumbstickLeft+RightTrigger 540");
                run.Until(() => level.coins.coinsCollected == 1 && level.boyds.numBoydsPassedTotal == 1, 300, "coin and buoy");
                Assert.Equal(10 + 100, level.score);

                // A red buoy in the surfer's path: a full boost meter pays 500 first, then the hit wipes out 20%.
                level.boyds.addRed(100);
                int before = 0;
                run.Until(() => { if (level.timesWipedOut == 1) return true; before = level.score; return false; }, 400, "wipe-out");
                Assert.Equal(610, before);
                Assert.Equal(488, level.score);

                // The finish: results one by one (score, buoys passed, streak, coins, wipe-outs), the notice and the menu.
                run.UntilScreen("Return to Menu | Restart Level", 1200);
                Assert.Contains("488 | 1  (50%) | 1", run.Output);
                Assert.Contains("Return to Menu | Restart Level | Dude, just missed out this time Try again...", run.Screen);
                Assert.True(run.ScreenManager.saveNeeded);

                // Restart Level plays the level again from its intro, without the coins placed before it.
                level.coins.addCoin(0);
                run.Press("A", "DPadDown", "A");
                run.Until(() => !run.Has<EndOfLevelMenu>(), 60, "menu closed");
                Assert.DoesNotContain(level.coins.coinState, state => state < 30);
                Assert.Equal(0, level.score);
                Assert.Equal(0, level.coins.coinsCollected);
                Assert.Equal(0, level.timesWipedOut);
                run.Until(() => run.Screen == "0", 400, "the level in play again");
            }
        }

        [Fact]
        public void ClearedChallengeUnlocksTheNextAndItsScoreIsSavedAndShown()
        {
            string folder;
            using (var run = new GameRun())
            {
                folder = run.SaveFolder;
                OpenChallengeSelect(run, 0);
                int components = run.Game.Components.Count;
                GameplayScreenParent level = StartLevel(run);

                // Challenge 1 asks for 100 coins: fifty at a time (the level keeps 50) in the surfer's path.
                GamePad.Enqueue("RightTrigger 540");
                for (int i = 0; i < 50; i++) level.coins.addCoin(0);
                run.Until(() => level.coins.coinsCollected == 50, 300, "fifty coins");
                for (int i = 0; i < 50; i++) level.coins.addCoin(0);
                run.Until(() => level.coins.coinsCollected == 100, 400, "a hundred coins");
                level.score += 8000;   // enough to enter the global table too

                run.UntilScreen("Return to Menu | Restart Level", 1200);
                Assert.Contains("9500 | 0  (0%) | 0 | 100", run.Output);
                Assert.Contains(9500, run.ScreenManager.scores.scoresTrack1);
                Assert.Contains(9500, run.ScreenManager.scores.GBL_scoresTrack1);
                Assert.Contains("Challenge Clear - sweet! But can you beat the next one?", run.Screen);

                // The notice, then Return to Menu: the scores are saved on the way to the challenge select.
                run.Press("A", "A");
                run.UntilScreen("Updating scores & saving...", 300);
                run.UntilScreen("Challenge #1 - Complete | Challenge #2 | Locked | Don't miss more than one buoy", 600);
                run.Until(() => !run.Has<SaverScreen>(), 120, "saved");
                Assert.False(run.ScreenManager.saveNeeded);
                Assert.True(File.Exists(Path.Combine(folder, "Options", "scores.xml")));
                Assert.Equal(components, run.Game.Components.Count);   // the level's particle systems left with it

                // Backing out clears the challenge and returns to the main menu.
                Assert.True(run.ScreenManager.challengeWinConditions.conditionsSet);
                run.Press("B");
                Assert.False(run.ScreenManager.challengeWinConditions.conditionsSet);
                run.Until(() => !run.Has<ChallengeSelectScreen>(), 60, "challenge select closed");
                run.UntilScreen("Single Player", 120);
            }

            // A restart reads the saved scores: the progress and the high score are still there.
            using (var run = new GameRun(folder))
            {
                run.Press("A");
                run.UntilScreen("Single Player", 900);
                run.ScreenManager.ReturnToChallengeLevelSelect(PlayerIndex.One);
                run.UntilScreen("Challenge #1 - Complete | Challenge #2 | Locked", 600);

                run.ScreenManager.AddScreen(new HighScoresScreen(), PlayerIndex.One);
                run.UntilScreen("Local Scores", 120);
                Assert.Contains("Tug Boat Trauma", run.Screen);
                Assert.Contains("GAMERTAG: Player1", run.Screen);
                Assert.Contains("SCORE:   9500", run.Screen);
                Assert.Contains("COINS:   100", run.Screen);

                // Left from the first track wraps to the last; Y shows the global table, which a trial hides.
                run.Press("DPadLeft");
                Assert.Contains("Fruit Level", run.Screen);
                Assert.DoesNotContain("Player1", run.Screen);
                run.Press("Y");
                Assert.Contains("Global Scores are not available in trial mode", run.Screen);
                run.Press("B");
                run.Until(() => !run.Has<HighScoresScreen>(), 60, "high scores closed");
            }
        }

        [Fact]
        public void LockedAndTrialChallengesShowTheirNotices()
        {
            using (var run = new GameRun())
            {
                OpenChallengeSelect(run, 1);
                Assert.Contains("Challenge #1 - Complete | Challenge #2 | Locked", run.Screen);

                // The trial starts only the first challenge; this player cannot buy, so a plain notice.
                run.Press("A");
                run.UntilScreen("Only the first level is available in this trial", 60);
                Assert.DoesNotContain("unlock the full game", run.Screen);
                run.Press("A");

                run.Press("DPadDown");
                Assert.Contains("Challenge Locked", run.Screen);
                run.Press("A");
                run.UntilScreen("Complete the previous challenge to unlock this one", 60);

                Assert.Null(run.ScreenManager.gamePlay);
                Assert.False(run.ScreenManager.challengeWinConditions.conditionsSet);

                // All twelve cleared: the last is highlighted with its goal, and the trial keeps to the first.
                run.ScreenManager.AddScreen(new ChallengeSelectScreen(12), PlayerIndex.One);
                run.UntilScreen("Challenge #12 - Complete", 120);
                Assert.Contains("Clear all buoys, don't wipe out, AND get 100 coins", run.Screen);
                run.Press("A");
                run.UntilScreen("Only the first level is available in this trial", 60);
            }
        }
    }
}
