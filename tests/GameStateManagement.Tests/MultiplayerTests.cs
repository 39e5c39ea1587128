using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace GameStateManagement.Tests
{
    /// <summary>
    /// Local two-player: Multiplayer → Local, two pads join, and the co-op game on one console.
    /// </summary>
    public class MultiplayerTests
    {
        [Fact]
        public void LocalTwoPlayerRunsFromTheStartToASharedGameOver()
        {
            using (var run = new GameRun(fullVersion: true))
            {
                run.Press("A");
                run.UntilScreen("Single Player", 900);
                run.Press("DPadRight", "A", "wait 40", "A", "wait 40");
                Assert.True(run.Has<MultiplayerSignInScreen>());
                Assert.Contains("Player 1: Press A to join! | Player 2: Press A to join! | Waiting...", run.Screen);
                Assert.Contains("Toggle Ready / Not Ready", run.Screen);

                run.Press("A", "2 A");
                Assert.Contains("Ready! | Press START to begin!", run.Screen);

                // Pad 2 has no profile: the box offers the sign-in; the press that accepts it leaves
                // player 1 ready, and Start again begins with both gamertags.
                run.Press("Start");
                Assert.Contains("Player 2 does not have a signed in profile!", run.Screen);
                run.Press("A", "wait 20");
                Assert.Contains("[Guide] sign in: Player2", run.Output);
                Assert.Contains("Ready! | Press START to begin!", run.Screen);
                run.Press("Start");
                run.UntilScreen("Lives 3", 900);
                GameplayScreen game = run.Top<GameplayScreen>();
                Assert.Contains("Player1", run.Screen);
                Assert.Contains("Player2", run.Screen);
                Assert.Equal(2, Players(game).Count());

                // Each pad steers its own tank.
                run.Press("2 DPadUp 20", "2 DPadDown 10");
                Assert.Equal("Up", F(Player(game, 2), "nextDir").ToString());
                Assert.Equal("Down", F(Player(game, 1), "nextDir").ToString());
                run.Press("DPadRight 10");
                Assert.Equal("Right", F(Player(game, 1), "nextDir").ToString());
                Assert.Equal("Up", F(Player(game, 2), "nextDir").ToString());

                // X gifts a life to the partner.
                run.Press("X");
                Assert.Equal(2, Lives(game, 1));
                Assert.Equal(4, Lives(game, 2));
                Assert.Contains("Lives 2", run.Screen);
                Assert.Contains("Lives 4", run.Screen);

                // Player 2 down to one life and hit: out of the game, player 1 plays on.
                run.Press("2 X", "2 X", "2 X", "2 X");
                Assert.Equal(1, Lives(game, 2));
                EnemyBulletAt(game, 2);
                run.UntilScreen("Player2 is out of the game!", 900);
                Assert.Equal(5, Lives(game, 1));
                run.Press("A", "wait 40", "DPadUp 10");

                // Player 1's last life: the shared game over records one score for both.
                SetLives(game, 1, 1);
                EnemyBulletAt(game, 1);
                run.Until(() => run.Has<HighScoreScreen>(), 900, "high scores");
                var scores = new Highscore[10];
                HighscoreComponent.Global.GetHighscores(scores, "2");
                Assert.Equal("Player1 & Player2", scores.Single(s => s != null).Gamer);
                Assert.Equal("21", scores[0].Message);
            }
        }

        [Fact]
        public void JoiningNeedsTwoPadsAndPlayingOnWithoutAProfileSavesNoScore()
        {
            using (var run = new GameRun(fullVersion: true))
            {
                run.Press("A");
                run.UntilScreen("Single Player", 900);
                run.Press("DPadRight", "A", "wait 40", "A", "wait 40");

                // A again on the same pad takes back its slot instead of taking the second one,
                // and Start does nothing while a slot is empty.
                run.Press("3 A", "3 A");
                Assert.Contains("Player 1: Press A to join! | Player 2: Press A to join!", run.Screen);
                run.Press("3 A", "Start");
                Assert.Contains("Ready! | Player 2: Press A to join! | Waiting...", run.Screen);
                Assert.False(run.Has<MessageBoxScreen>());

                // Pad 3 holds player 1 without a profile; pad 1 (Player1) becomes player 2.
                run.Press("A", "Start");
                Assert.Contains("Player 1 does not have a signed in profile!", run.Screen);

                // B plays on with placeholder names, and its game over records no score.
                run.Press("B");
                run.UntilScreen("Lives 3", 900);
                Assert.Contains("* Not Signed In *", run.Screen);
                Assert.DoesNotContain("Player1 |", run.Screen);
                GameplayScreen game = run.Top<GameplayScreen>();
                run.Press("3 DPadUp 10");
                SetLives(game, 2, 0);
                SetLives(game, 1, 1);
                EnemyBulletAt(game, 1);
                run.UntilScreen("Local Scores | Single Player", 900);
                run.Press("X");
                Assert.Contains("Local Scores | Multiplayer | (0-0/0)", run.Screen);
            }
        }

        [Fact]
        public void LeavingTheJoinScreenAndTheCameraButtonInTwoPlayer()
        {
            using (var run = new GameRun(fullVersion: true))
            {
                run.Press("A");
                run.UntilScreen("Single Player", 900);
                run.Press("DPadRight", "A", "wait 40", "A", "wait 40");

                // B goes back to the multiplayer menu.
                run.Press("B", "wait 30");
                Assert.False(run.Has<MultiplayerSignInScreen>());
                Assert.True(run.Has<MultiplayerMenuScreen>());
                Assert.Contains("Local | LIVE | System Link | Back", run.Screen);

                // In the two-player game the camera stays fixed, so RB leaves the saved
                // single-player camera alone.
                run.Press("A", "wait 40", "A", "2 A", "Start", "B");
                run.UntilScreen("Lives 3", 900);
                int camera = ScreenManager.Options[4];
                run.Press("RightShoulder", "2 RightShoulder");
                Assert.Equal(camera, ScreenManager.Options[4]);
            }
        }

        [Fact]
        public void EnemiesSeeEitherTank()
        {
            using (var run = new GameRun(fullVersion: true))
            {
                run.Press("A");
                run.UntilScreen("Single Player", 900);
                run.Press("DPadRight", "A", "wait 40", "A", "wait 40", "A", "2 A", "Start", "B");
                run.UntilScreen("Lives 3", 900);
                GameplayScreen game = run.Top<GameplayScreen>();
                run.Press("DPadUp 10", "2 DPadUp 10");

                // An enemy due to look for a target faces the first tank from far below it, and the
                // second tank is off its line: it sees the first.
                object first = Players(game).First(), second = Players(game).Last();
                var enemies = ((IEnumerable)F(game, "enemies")).Cast<object>().ToList();
                foreach (object e in enemies)
                    Set(e, "position", new Vector3(1000, 0, 1000 + 10 * enemies.IndexOf(e)));
                object enemy = enemies[0];
                Vector3 at = (Vector3)F(first, "position");
                Set(second, "position", at + new Vector3(40, 0, 0));
                Set(enemy, "position", at + new Vector3(0, 0, -200));
                Set(enemy, "curDir", Direction.Up);
                Set(enemy, "nextDir", Direction.Up);
                Set(enemy, "HasJustSeenPlayer", false);
                Set(enemy, "TimeSinceShootCheck", int.MinValue / 2);
                run.Frames(1);
                Assert.True((bool)F(enemy, "HasJustSeenPlayer"));
            }
        }

        static IEnumerable<object> Players(GameplayScreen g) => ((IEnumerable)F(g, "players")).Cast<object>();

        static object Player(GameplayScreen g, int id) => Players(g).Single(p => (int)F(p, "PlayerID") == id);

        static Vector3 Position(GameplayScreen g, int id) => (Vector3)F(Player(g, id), "position");

        static int Lives(GameplayScreen g, int id) => (int)F(Player(g, id), "Lives");

        static void SetLives(GameplayScreen g, int id, int lives) =>
            Player(g, id).GetType().GetField("Lives").SetValue(Player(g, id), lives);

        /// <summary>An enemy bullet, made by the game's own CreateBullet, on the player's tank.</summary>
        static void EnemyBulletAt(GameplayScreen g, int id) =>
            typeof(GameplayScreen).GetMethod("CreateBullet", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(g, new object[] { Position(g, id), Vector3.Zero, Vector3.Zero, false, 0 });

        static void Set(object o, string name, object value) =>
            o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, value);

        static object F(object o, string name) =>
            o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);
    }
}
