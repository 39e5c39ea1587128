using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;
using static GameStateManagement.Tests.HighscoreTests;

namespace GameStateManagement.Tests
{
    /// <summary>
    /// Awardments: earned by the rules of GameplayScreen, shown as a popup, kept in awards.xml and
    /// listed from the main menu.
    /// </summary>
    public class AwardTests
    {
        // DPadRight presses from Single Player to these main-menu entries.
        const int Multiplayer = 1, Awardments = 4;

        [Fact]
        public void ReachingLevel5UnlocksItsAwardmentWithAPopupAndTheListShowsItAfterARestart()
        {
            string save;
            using (var run = StartAtMenu())
            {
                save = run.SaveFolder;
                GameplayScreen game = StartSinglePlayer(run);
                SetField(game, "GAME_LEVEL", 5);

                run.UntilScreen("Awardment Unlocked!", 120);
                run.UntilScreen("Level 5 - 5a", 600);
                Assert.Equal(new[] { "Level 5" }, Awards(run).Where(a => a.HasGotten).Select(a => a.Title));
                Assert.True(File.Exists(Path.Combine(save, "Options", "awards.xml")));
            }
            using (var run = StartAtMenu(save))
            {
                Choose(run, Awardments);
                run.UntilScreen("Awardments Unlocked: 1 / 11", 120);
                Assert.Contains("Total a: 5a", run.Screen);
                Assert.Contains("Level 5 | Reach Level 5 in ", run.Screen);
                Assert.Contains("Completed by Player1 on ", run.Screen);
                Assert.Contains("Level 10 | Reach Level 10 in Single Player", run.Screen);
                Assert.Contains("???? | ??????", run.Screen);        // the hidden ones not yet earned
                Assert.DoesNotContain("Level 20", run.Screen);
                Assert.Equal(6, Awards(run).Count(a => a.Hidden));

                run.Frames(30);
                run.Press("B");
                run.Until(() => !run.ScreenManager.GetScreens().Any(s => s.GetType().Name == "DisplayAwardsScreen"), 120, "awardments closed");
            }
        }

        [Fact]
        public void AnAwardmentIsGivenOnceAndNeitherInTheTrialNorToAPlayerNotSignedIn()
        {
            using (var run = StartAtMenu())
            {
                AwardComponent awards = run.Game.Components.OfType<AwardComponent>().Single();
                AwardComponent.Award warlord = awards.AwardList.Single(a => a.Title == "Warlord");

                awards.GetAward("Warlord", PlayerIndex.One, "* Not Signed In *", "");
                Guide.SimulateTrialMode = true;
                awards.GetAward("Warlord", PlayerIndex.One, "Player1", "");
                Guide.SimulateTrialMode = false;
                Assert.False(warlord.HasGotten);
                Assert.False(File.Exists(Path.Combine(run.SaveFolder, "Options", "awards.xml")));

                awards.GetAward("Warlord", PlayerIndex.Two, "Player1", "Player2");
                DateTime when = warlord.gotWhen;
                run.Frames(5);
                awards.GetAward("Warlord", PlayerIndex.One, "Player3", "");
                Assert.True(warlord.HasGotten);
                Assert.Equal("Player1 & Player2", warlord.GamerWhoGotIt);
                Assert.Equal(when, warlord.gotWhen);
                Assert.Single(awards.AwardList, a => a.HasGotten);
            }
        }

        [Fact]
        public void TheTenthCoopGameUnlocksAllianceCountedApartFromDestroyedBlocksAndItsScoreIsAMultiplayerScore()
        {
            using (var run = StartAtMenu())
            {
                // Local co-op: both pads join; the profile missing on pad Two is signed in from the box.
                Choose(run, Multiplayer);
                run.UntilScreen("Local", 120);
                run.Frames(50);
                run.Press("A");
                run.UntilScreen("Player 1: Press A to join!", 120);
                run.Frames(40);
                run.Press("A", "2 A", "Start");
                run.UntilScreen("Player 2 does not have a signed in profile!", 60);
                run.Frames(40);
                run.Press("A");
                run.Press("Start");
                run.UntilScreen("Player2", 900);
                GameplayScreen game = run.ScreenManager.GetScreens().OfType<GameplayScreen>().Single(g => !Field<bool>(g, "DemoMode"));

                ScreenManager.Options[7] = 3;                    // destroyed blocks so far
                ScreenManager.Options[8] = 9;                    // multiplayer games so far
                SetField(game, "SCORE", 4321);
                SetLives(game, 2, 0);                            // player 2 is out of the game already...
                LoseLastLife(game, 1);                           // ...and player 1 loses the last life

                run.Until(() => run.Has<HighScoreScreen>(), 900, "high scores after the game");
                Assert.Equal(10, ScreenManager.Options[8]);
                Assert.Equal(3, ScreenManager.Options[7]);
                AwardComponent.Award alliance = Awards(run).Single(a => a.HasGotten);
                Assert.Equal("Alliance", alliance.Title);
                Assert.Equal("Player1 & Player2", alliance.GamerWhoGotIt);

                run.Until(() => run.Screen.StartsWith("Local Scores"), 120, "high scores shown");
                run.Press("X");
                Assert.Contains("Local Scores | Multiplayer | (1-1/1) | 1. | Lvl 1. | Score 4321.", run.Screen);
                run.UntilScreen("Player1 & Player2", 300);
            }
        }

        [Fact]
        public void WeaponlessIsJudgedLevelByLevel()
        {
            using (var run = new GameRun(fullVersion: true))
            {
                GameplayScreen game = SinglePlayerTests.StartSinglePlayer(run);
                SetField(game, "WEAPONLESS", false);          // a power-up taken on level 1
                run.Press("DPadLeft");
                SinglePlayerTests.CompleteLevel(run, game);
                Assert.DoesNotContain(Awards(run), a => a.Title == "Weaponless" && a.HasGotten);

                run.Press("wait 30", "DPadLeft");
                SinglePlayerTests.CompleteLevel(run, game);
                Assert.Contains(Awards(run), a => a.Title == "Weaponless" && a.HasGotten);
            }
        }

        static List<AwardComponent.Award> Awards(GameRun run) =>
            run.Game.Components.OfType<AwardComponent>().Single().AwardList;
    }
}
