using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Xunit;

namespace GameStateManagement.Tests
{
    /// <summary>
    /// System Link and LIVE sessions, the lobby and the network game. A network game is played between
    /// two consoles in this process: two games, each with its own view of one session.
    /// </summary>
    public class NetworkTests
    {
        [Fact]
        public void ASystemLinkSessionIsCreatedShownInTheLobbyAndStartedWhenEveryoneIsReady()
        {
            using (var run = new GameRun(fullVersion: true))
            {
                run.Press("A");
                run.UntilScreen("Single Player", 900);
                run.Press("DPadRight", "A", "wait 40", "DPadDown", "DPadDown", "A", "wait 40");
                Assert.True(run.Has<CreateOrFindSessionScreen>());
                Assert.Contains("Create Session | Find Sessions | Back | System Link | Select", run.Screen);
                Assert.False(HighscoreComponent.Global.Enabled);

                run.Press("A");
                run.UntilScreen("Player1 (host): Not ready", 120);
                var session = (NetworkSession)run.Game.Services.GetService(typeof(NetworkSession));
                Assert.True(session.IsHost);
                Assert.Equal(NetworkSessionType.SystemLink, session.SessionType);
                Assert.Equal((int)GameStateManagementGame.SessionType.Game, session.SessionProperties[0]);
                Assert.Same(session, run.ScreenManager.networkSession);
                Assert.True(NetworkSessionComponent.IsInNetworkSession);

                // Everyone (the host alone) ready: the host starts the network game.
                run.Press("A");
                run.UntilScreen("Lives 3", 600);
                Assert.Equal(NetworkSessionState.Playing, session.SessionState);
                Assert.True(run.Has<GameplayScreen>());
                Assert.False(run.Has<LobbyScreen>());
            }
        }

        [Fact]
        public void AnErrorLeaveKeepsItsBoxUntilItIsAcceptedAndThenLeavesOnce()
        {
            using (var run = new GameRun(fullVersion: true))
            {
                run.Press("A");
                run.UntilScreen("Single Player", 900);
                run.Press("DPadRight", "A", "wait 40", "DPadDown", "DPadDown", "A", "wait 40", "A");
                run.UntilScreen("Player1 (host): Not ready", 120);

                NetworkSessionComponent.LeaveSession_Error(run.ScreenManager, "The link was lost");
                run.Frames(30);
                Assert.Contains("The link was lost", run.Screen);
                Assert.DoesNotContain("The network game ended", run.Screen);
                Assert.False(NetworkSessionComponent.IsInNetworkSession);
                run.Press("A", "wait 30");
                Assert.False(run.Has<MessageBoxScreen>());
                Assert.False(run.Has<LobbyScreen>());
                Assert.True(run.Has<CreateOrFindSessionScreen>());
            }
        }

        [Fact]
        public void FindSessionsListsTheHostedGamesAndAJoinThatFailsSaysWhy()
        {
            using (var run = new GameRun(fullVersion: true))
            {
                run.Press("A");
                run.UntilScreen("Single Player", 900);
                run.Press("DPadRight", "A", "wait 40", "DPadDown", "DPadDown", "A", "wait 40");

                run.Press("DPadDown", "A", "wait 20");
                Assert.Contains("No sessions found.", run.Screen);
                run.Press("A", "wait 20");

                // Another console's game (Player2 hosting) is listed; the high-score exchange
                // sessions are not.
                Guide.ShowSignIn(1, false);
                var properties = new NetworkSessionProperties();
                properties[0] = (int)GameStateManagementGame.SessionType.Game;
                NetworkSession other = NetworkSession.Create(NetworkSessionType.SystemLink,
                    new[] { Gamer.SignedInGamers[PlayerIndex.Two] }, 2, 0, properties);
                run.Press("A", "wait 20");
                Assert.Contains("Create Session | Find Sessions | Player2 (1/2) | Back", run.Screen);

                // That session ends before it is joined.
                other.Dispose();
                run.Press("DPadDown", "A", "wait 20");
                Assert.True(run.Has<NetworkErrorScreen>());
                Assert.Contains("This session could not be found.", run.Screen);
                run.Press("A", "wait 30");
                Assert.False(run.Has<NetworkErrorScreen>());
                Assert.True(run.Has<CreateOrFindSessionScreen>());
                Assert.Null(run.Game.Services.GetService(typeof(NetworkSession)));
            }
        }

        [Fact]
        public void LiveNeedsAProfileSignedInToLive()
        {
            using (var run = new GameRun(fullVersion: true))
            {
                run.Press("A");
                run.UntilScreen("Single Player", 900);
                run.Press("DPadRight", "A", "wait 40", "DPadDown", "A", "wait 30");
                Assert.Contains("[Guide] sign in: no profile", run.Output);
                Assert.Contains("Player1 is not signed in to Xbox LIVE.", run.Screen);
                Assert.False(run.Has<CreateOrFindSessionScreen>());

                run.Press("A", "wait 30");
                Assert.True(run.Has<MultiplayerMenuScreen>());
                Assert.Contains("Local | LIVE | System Link | Back", run.Screen);
            }
        }

        [Fact]
        public void AnInviteThatCannotBeJoinedEndsAtTheMainMenuWithTheReason()
        {
            // The stand-in has no other console to send an invite: the game's handler is called
            // with the invite of the profile on pad One, and joining it fails.
            using (var run = new GameRun(fullVersion: true))
            {
                run.Press("A");
                run.UntilScreen("Single Player", 900);
                NetworkSessionComponent.InviteAccepted(run.ScreenManager,
                    new InviteAcceptedEventArgs(Gamer.SignedInGamers[PlayerIndex.One], false));
                run.Until(() => run.Has<NetworkErrorScreen>(), 300, "the error");
                run.Frames(2);
                Assert.Contains("This session could not be found.", run.Screen);
                Assert.True(run.Has<MainMenuScreen>());
                Assert.Null(run.Game.Services.GetService(typeof(NetworkSession)));
            }
        }

        [Fact]
        public void TheNetworkGameStaysTheSameOnTheHostAndTheJoinedConsole()
        {
            using (var host = new GameRun(fullVersion: true))
            using (var guest = new GameRun(fullVersion: true))
            {
                var c = new Consoles(host, guest);
                c.StartGame();
                GameplayScreen h = host.Top<GameplayScreen>(), g = guest.Top<GameplayScreen>();
                Assert.Equal("Player1", F(h, "Player1GamerTag"));
                Assert.Equal("Player2", F(g, "Player2GamerTag"));

                // The enemies play at random: the tanks are shielded from their rams, and they hold their fire.
                foreach (GameplayScreen x in new[] { h, g })
                {
                    foreach (object p in Players(x))
                        Set(p, "InvincabilityTime", TimeSpan.FromSeconds(60));
                    foreach (object e in Enemies(x))
                        Set(e, "TimeSinceLastShot", int.MaxValue / 2);
                }

                // Positions: the host runs the enemies, each console its own tank.
                c.Tick(c.Both, 30);
                for (int id = 1; id <= 2; id++)
                    Assert.True(Vector3.Distance(Position(h, id), Position(g, id)) < 1f, "player " + id);
                Assert.Equal(Enemies(h).Count(), Enemies(g).Count());
                foreach (var pair in Enemies(h).Zip(Enemies(g)))
                    Assert.True(Vector3.Distance((Vector3)F(pair.First, "position"), (Vector3)F(pair.Second, "position")) < 1f);

                // A pellet taken on the joined console scores on both: 25 for each pickup gone on the
                // host, as a moving tank also takes what lies on its road.
                object pellet = Alive(g, "pellets").First();
                Set(Player(g, 2), "position", F(pellet, "position"));
                c.Tick(c.Both, 6);
                Assert.DoesNotContain(F(pellet, "ID"), Alive(h, "pellets").Select(p => F(p, "ID")));
                int score = c.SameScore(h, g);
                Assert.Equal(25 * Gone(h), score);
                Assert.Equal(Alive(h, "pellets").Count(), Alive(g, "pellets").Count());

                // So does an enemy it destroys.
                object enemy = Enemies(g).First();
                CreateBullet(g, (Vector3)F(enemy, "position"), true, 2);
                c.Tick(c.Both, 6);
                score = c.SameScore(h, g);
                Assert.Equal(50 + 25 * Gone(h), score);
                Assert.Equal(Enemies(h).Count(e => (bool)F(e, "Alive")), Enemies(g).Count(e => (bool)F(e, "Alive")));

                // X on the joined console's pad gifts a life: both consoles agree.
                c.Press(c.OnlyGuest, "2 X");
                c.Tick(c.Both, 6);
                Assert.Equal(4, Lives(h, 1));
                Assert.Equal(2, Lives(h, 2));
                Assert.Equal(4, Lives(g, 1));
                Assert.Equal(2, Lives(g, 2));
                Assert.True((bool)F(h, "Warlord") == false && (bool)F(g, "Warlord") == false);

                // The rest of level 1's pellets: the host completes the level, both go to level 2 with
                // the same score.
                while ((int)F(g, "GAME_LEVEL") == 1 && Alive(g, "pellets").Any())
                {
                    Set(Player(g, 2), "position", F(Alive(g, "pellets").First(), "position"));
                    c.Tick(c.Both, 4);
                }
                c.Tick(c.Both, 10);
                Assert.Equal(2, F(h, "GAME_LEVEL"));
                Assert.Equal(2, F(g, "GAME_LEVEL"));
                Assert.Equal(F(h, "SCORE"), F(g, "SCORE"));
                Assert.Contains("Level: 2", c.ScreenGuest);
                Assert.Contains("Prepare for level 2!", c.ScreenGuest);

                // A new level has no pellet taken yet: the Warlord bonus is open on both.
                Assert.True((bool)F(h, "Warlord"));
                Assert.True((bool)F(g, "Warlord"));
            }
        }

        [Fact]
        public void TheHostsEnemiesSeeEitherTankAndTurnBackFromEachOther()
        {
            using (var host = new GameRun(fullVersion: true))
            using (var guest = new GameRun(fullVersion: true))
            {
                var c = new Consoles(host, guest);
                c.StartGame();
                GameplayScreen h = host.Top<GameplayScreen>();
                foreach (object p in Players(h))
                    Set(p, "InvincabilityTime", TimeSpan.FromSeconds(60));
                var enemies = Enemies(h).ToList();
                foreach (object e in enemies)
                    Set(e, "position", new Vector3(1000, 0, 1000 + 10 * enemies.IndexOf(e)));

                // An enemy due to look for a target faces the first tank from far below it, and the
                // second tank is off its line: it sees the first.
                object first = Players(h).First(), enemy = enemies[0];
                Vector3 at = (Vector3)F(first, "position");
                Set(Players(h).Last(), "position", at + new Vector3(40, 0, 0));
                Place(enemy, at + new Vector3(0, 0, -200), Direction.Up);
                Set(enemy, "HasJustSeenPlayer", false);
                Set(enemy, "TimeSinceShootCheck", int.MinValue / 2);
                c.OnlyHost();
                Assert.True((bool)F(enemy, "HasJustSeenPlayer"));

                // Two enemies head for each other on a crossing's road to the right: the first frame
                // they touch, each turns back once.
                var pivots = ((IEnumerable)F(h, "pivots")).Cast<object>().ToList();
                Func<Vector3, char, bool> piece = (p, kind) => pivots.Any(q => (char)F(q, "chrKind") == kind
                    && Vector3.Distance((Vector3)F(q, "position"), p) < 0.01f);
                Vector3 cross = pivots.Select(q => (Vector3)F(q, "position"))
                    .First(p => piece(p, '5') && piece(p + new Vector3(4, 0, 0), 'l'));
                Place(enemies[0], cross + new Vector3(1, 0, 0), Direction.Right);
                Place(enemies[1], cross + new Vector3(2.9f, 0, 0), Direction.Left);
                c.OnlyHost();
                Assert.Equal(Direction.Left, F(enemies[0], "curDir"));
                Assert.Equal(Direction.Right, F(enemies[1], "curDir"));
            }
        }

        /// <summary>Puts an enemy at a place, heading one way at the slowest speed, with no turn due.</summary>
        static void Place(object enemy, Vector3 position, Direction dir)
        {
            Set(enemy, "position", position);
            Set(enemy, "curDir", dir);
            Set(enemy, "nextDir", dir);
            Set(enemy, "SpeedLevel", 1);
            Set(enemy, "PivotsToDirChange", 10);
        }

        [Fact]
        public void TheNetworkGameOverIsSharedAndBothVotingYesReturnsToTheLobby()
        {
            using (var host = new GameRun(fullVersion: true))
            using (var guest = new GameRun(fullVersion: true))
            {
                var c = new Consoles(host, guest);
                c.StartGame();
                GameplayScreen h = host.Top<GameplayScreen>(), g = guest.Top<GameplayScreen>();

                // The host's lives reach the joined console in their own packet.
                foreach (object p in Players(h))
                    Set(p, "Lives", 1);
                c.Tick(c.Both, 6);
                Assert.Equal(1, Lives(g, 1));
                Assert.Equal(1, Lives(g, 2));

                // The host sees its bullets hit: player 1 is out on both consoles ...
                CreateBullet(h, Position(h, 1), false, 0);
                c.Until(() => c.ScreenHost.Contains("Player1 is out of the game!") && c.ScreenGuest.Contains("Player1 is out of the game!"), 120, "player 1 out");

                // ... player 2 plays on and is hit too: game over on both, one score on each.
                c.Press(c.Both, "wait 80", "2 DPadUp 10");
                CreateBullet(h, Position(h, 2), false, 0);
                c.Until(() => host.Has<HighScoreScreen>() && guest.Has<HighScoreScreen>(), 600, "high scores");
                var scores = new Highscore[10];
                HighscoreComponent.Global.GetHighscores(scores, "2");
                Assert.Equal(2, scores.Count(s => s != null && s.Gamer == "Player1 & Player2"));

                c.Press(c.Both, "wait 60", "A 12", "2 A 12");
                c.Until(() => host.Has<NetworkGameOverScreen>() && guest.Has<NetworkGameOverScreen>(), 600, "the vote");
                Assert.Contains("Game Over! | ", c.ScreenHost);
                Assert.Contains("Would you like to play again?", c.ScreenHost);
                Assert.Contains("Waiting for Player2's responce...", c.ScreenHost);
                Assert.Contains("Waiting for Player1's responce...", c.ScreenGuest);

                // Each console votes Yes with its own pad.
                c.Tick(c.Both, 50);
                c.Press(c.OnlyHost, "A");
                c.Tick(c.OnlyGuest, 3);
                Assert.Contains("Player1 would like to play again!", c.ScreenGuest);
                c.Press(c.OnlyGuest, "2 A");
                c.Until(() => host.Has<LobbyScreen>() && guest.Has<LobbyScreen>(), 120, "both lobbies");
                NetworkSession session = (NetworkSession)host.Game.Services.GetService(typeof(NetworkSession));
                Assert.Equal(NetworkSessionState.Lobby, session.SessionState);
                c.Tick(c.Both, 40);
                Assert.Contains("Player1 (host): Not ready | Player2: Not ready", c.ScreenHost);
                Assert.Contains("Player1 (host): Not ready | Player2: Not ready", c.ScreenGuest);
            }
        }

        [Fact]
        public void WhenTheHostEndsTheSessionTheJoinedConsoleIsToldSo()
        {
            using (var host = new GameRun(fullVersion: true))
            using (var guest = new GameRun(fullVersion: true))
            {
                var c = new Consoles(host, guest);
                c.StartGame();

                c.Press(c.OnlyHost, "Start", "wait 30", "DPadUp", "wait 10");
                Assert.Contains("Return to Lobby | End Session", c.ScreenHost);
                c.Press(c.OnlyHost, "A", "wait 10");
                Assert.Contains("Are you sure you want to end this session?", c.ScreenHost);
                c.Press(c.OnlyHost, "A");

                c.Until(() => c.ScreenGuest.Contains("Host ended the session"), 300, "the guest's message");
                Assert.Contains("Single Player | Multiplayer", c.ScreenGuest);
                c.Until(() => c.ScreenHost.Contains("Single Player | Multiplayer"), 300, "the host's main menu");
                Assert.DoesNotContain("error", c.ScreenGuest);
                Assert.Null(host.Game.Services.GetService(typeof(NetworkSession)));
                Assert.Null(guest.Game.Services.GetService(typeof(NetworkSession)));
                Assert.False(NetworkSessionComponent.IsInNetworkSession);
            }
        }

        [Fact]
        public void VotingNoLeavesTheSessionAndTheOtherConsoleGoesBackToTheMainMenu()
        {
            using (var host = new GameRun(fullVersion: true))
            using (var guest = new GameRun(fullVersion: true))
            {
                var c = new Consoles(host, guest);
                c.StartGame();
                GameplayScreen h = host.Top<GameplayScreen>();
                Set(Player(h, 1), "Lives", 1);
                Set(Player(h, 2), "Lives", 0);
                c.Tick(c.Both, 6);
                CreateBullet(h, Position(h, 1), false, 0);
                c.Until(() => host.Has<HighScoreScreen>() && guest.Has<HighScoreScreen>(), 600, "high scores");
                c.Press(c.Both, "wait 60", "A 12", "2 A 12");
                c.Until(() => host.Has<NetworkGameOverScreen>() && guest.Has<NetworkGameOverScreen>(), 600, "the vote");
                c.Tick(c.Both, 50);

                c.Press(c.OnlyGuest, "2 DPadDown", "2 A", "wait 10");
                Assert.Contains("Immediately end the network game", c.ScreenGuest);
                Assert.Contains("Are you sure you want to leave this session?", c.ScreenGuest);
                c.Press(c.OnlyGuest, "2 A");

                c.Until(() => c.ScreenHost.Contains("The network game ended."), 300, "the host's message");
                Assert.Contains("Single Player | Multiplayer", c.ScreenHost);
                c.Until(() => c.ScreenGuest.Contains("Single Player | Multiplayer"), 300, "the guest's main menu");
                Assert.Null(host.Game.Services.GetService(typeof(NetworkSession)));
                Assert.Null(guest.Game.Services.GetService(typeof(NetworkSession)));
            }
        }

        static IEnumerable<object> Players(GameplayScreen g) => ((IEnumerable)F(g, "players")).Cast<object>();

        static object Player(GameplayScreen g, int id) => Players(g).Single(p => (int)F(p, "PlayerID") == id);

        static Vector3 Position(GameplayScreen g, int id) => (Vector3)F(Player(g, id), "position");

        static int Lives(GameplayScreen g, int id) => (int)F(Player(g, id), "Lives");

        static IEnumerable<object> Enemies(GameplayScreen g) => ((IEnumerable)F(g, "enemies")).Cast<object>();

        static IEnumerable<object> Alive(GameplayScreen g, string list) =>
            ((IEnumerable)F(g, list)).Cast<object>().Where(x => (bool)F(x, "Alive"));

        /// <summary>The pellets and power-ups taken.</summary>
        static int Gone(GameplayScreen g) =>
            ((IEnumerable)F(g, "pellets")).Cast<object>().Concat(((IEnumerable)F(g, "powerups")).Cast<object>()).Count(x => !(bool)F(x, "Alive"));

        /// <summary>A bullet made by the game's own CreateBullet: an enemy's (fromPlayer false) or a player's.</summary>
        static void CreateBullet(GameplayScreen g, Vector3 position, bool fromPlayer, int playerId) =>
            typeof(GameplayScreen).GetMethod("CreateBullet", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(g, new object[] { position, Vector3.Zero, Vector3.Zero, fromPlayer, playerId });

        static void Set(object o, string name, object v) =>
            o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, v);

        static object F(object o, string name) =>
            o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);

        /// <summary>
        /// Two consoles in one process, the host and the guest. They share the pads: a tick of either
        /// moves the pad lines on by a frame, so a line meant for one console is played while only that
        /// console ticks. A console's screen is the line it presented last.
        /// </summary>
        sealed class Consoles
        {
            readonly GameRun host, guest;
            public string ScreenHost = "", ScreenGuest = "";

            public Consoles(GameRun host, GameRun guest)
            {
                this.host = host;
                this.guest = guest;
            }

            public void OnlyHost() { host.Game.Tick(); ScreenHost = GraphicsDevice.LastScreenLine ?? ""; }
            public void OnlyGuest() { guest.Game.Tick(); ScreenGuest = GraphicsDevice.LastScreenLine ?? ""; }
            public void Both() { OnlyHost(); OnlyGuest(); }

            public void Tick(Action tick, int count)
            {
                for (int i = 0; i < count; i++)
                    tick();
            }

            /// <summary>Plays pad lines; while both consoles tick, a frame of a line takes a tick of each.</summary>
            public void Press(Action tick, params string[] lines)
            {
                int perTick = tick == Both ? 2 : 1;
                foreach (string line in lines)
                {
                    GamePad.Enqueue(line);
                    Tick(tick, (GameRun.FramesOf(line) + perTick) / perTick);
                }
            }

            /// <summary>Ticks until the joined console has the score that the host sends; returns it.</summary>
            public int SameScore(GameplayScreen h, GameplayScreen g)
            {
                Until(() => Equals(F(h, "SCORE"), F(g, "SCORE")), 10, "the same score");
                return (int)F(h, "SCORE");
            }

            public void Until(Func<bool> condition, int maxTicks, string what)
            {
                for (int i = 0; i < maxTicks; i++)
                {
                    if (condition()) return;
                    Both();
                }
                throw new Xunit.Sdk.XunitException("Not reached: " + what + "\nHost: " + ScreenHost + "\nGuest: " + ScreenGuest);
            }

            /// <summary>
            /// Both consoles from the start to the main menu; the host creates a System Link session
            /// with pad 1, the guest (pad 2, whose profile the Guide signs in) finds and joins it, both
            /// get ready and the network game starts on both; both tanks set off.
            /// </summary>
            public void StartGame()
            {
                Press(Both, "A");
                Until(() => ScreenHost.Contains("Single Player") && ScreenGuest.Contains("Single Player"), 1200, "main menus");
                Press(OnlyHost, "DPadRight", "A", "wait 40", "DPadDown", "DPadDown", "A", "wait 40", "A");
                Until(() => ScreenHost.Contains("Player1 (host): Not ready"), 300, "host lobby");
                Press(OnlyGuest, "2 DPadRight", "2 A", "wait 40", "2 DPadDown", "2 DPadDown", "2 A", "wait 40", "2 DPadDown", "2 A", "wait 20");
                Assert.Contains("[Guide] sign in: Player2", guest.Output);
                Assert.Contains("Player1 (1/2)", ScreenGuest);
                Press(OnlyGuest, "2 DPadDown", "2 A");
                Until(() => ScreenHost.Contains("Player1 (host): Not ready | Player2: Not ready")
                         && ScreenGuest.Contains("Player1 (host): Not ready | Player2: Not ready"), 300, "both lobbies");
                Press(OnlyHost, "A");
                Press(OnlyGuest, "2 A");
                Until(() => host.Has<GameplayScreen>() && guest.Has<GameplayScreen>()
                         && ScreenHost.Contains("Lives 3") && ScreenGuest.Contains("Lives 3"), 900, "both games");
                Press(Both, "DPadUp 10", "2 DPadUp 10");
            }
        }
    }
}
