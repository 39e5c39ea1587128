/*
 * Tests that drive the whole game through a GameRun harness and check both the text it puts on
 * screen and the private state of GameplayScreen and the objects it owns. The harness runs frames,
 * queues pad presses and waits for screen text. The reflection helpers at the top read and write
 * that private state. Most tests begin with StartSinglePlayer, which plays from the program's
 * start into level 1, and then press DPadLeft to end the level's wait before anything moves.
 * ScreenManager.Options is static and saved, so a test that writes it must do so before the screen
 * that reads it is built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace GameStateManagement.Tests
{
    /// <summary>
    /// The single-player tank game (GameplayScreen as Main Menu > Single Player builds it), its pause
    /// menu, the level flow with the trial limit and game over, and the demo game under the menus.
    /// The game keeps its state in private fields; a test reads them (and, to reach a later level or
    /// the last life quickly, sets them) by reflection.
    /// </summary>
    public class SinglePlayerTests
    {
        #region Helpers

        /// <summary>
        /// Walks from the runtime type up through each base type with DeclaredOnly, because
        /// GetField with NonPublic does not return private fields declared on a base class. The
        /// most-derived declaration wins when names repeat. If no type in the chain has the field,
        /// it throws MissingFieldException naming the runtime type, so a renamed field fails the
        /// test at once instead of yielding null.
        /// </summary>
        static FieldInfo Field(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            throw new MissingFieldException(o.GetType().Name, name);
        }

        /// <summary>
        /// Reflection returns value-type fields such as Vector3 or int as boxed copies, so changing
        /// a result does not reach the object; write back through Set.
        /// </summary>
        static object Get(object o, string name) => Field(o, name).GetValue(o);

        /// <summary>
        /// Unboxing needs the field's exact type: Get&lt;int&gt; on a field of any other type
        /// throws InvalidCastException.
        /// </summary>
        static T Get<T>(object o, string name) => (T)Get(o, name);

        /// <summary>
        /// The value is boxed and must already be of the field's type: an int for GAME_LEVEL, a
        /// TimeSpan for InvincabilityTime, a Direction for curDir.
        /// </summary>
        static void Set(object o, string name, object value) => Field(o, name).SetValue(o, value);

        /// <summary>
        /// Returns the game's own list object, not a snapshot, so later reads see any additions and
        /// removals; items stay in it after they die, which is why callers filter on Alive.
        /// </summary>
        static IList List(object o, string name) => (IList)Get(o, name);

        /// <summary>The player's game (not the demo under the menus).</summary>
        static GameplayScreen Game(GameRun run) =>
            run.ScreenManager.GetScreens().OfType<GameplayScreen>().LastOrDefault(g => !Get<bool>(g, "DemoMode"));

        /// <summary>
        /// Null when no demo is running; Game picks the last non-demo screen instead, so the two
        /// never return the same screen.
        /// </summary>
        static GameplayScreen Demo(GameRun run) =>
            run.ScreenManager.GetScreens().OfType<GameplayScreen>().FirstOrDefault(g => Get<bool>(g, "DemoMode"));

        /// <summary>
        /// The single-player tank is the first entry of the players list.
        /// </summary>
        static object Tank(GameplayScreen g) => List(g, "players")[0];

        /// <summary>
        /// Every game object these tests move or locate (tanks, enemies, bullets, pellets,
        /// power-ups, pivots, blocks) keeps its place in a field named position.
        /// </summary>
        static Vector3 Position(object o) => Get<Vector3>(o, "position");

        /// <summary>
        /// A pellet or power-up counts as taken once this is false, which is what Pickups relies
        /// on.
        /// </summary>
        static bool Alive(object o) => Get<bool>(o, "Alive");

        /// <summary>25 for each pellet or power-up taken: a moving tank takes what lies on its road, and they lie at random.</summary>
        static int Pickups(GameplayScreen g) =>
            25 * List(g, "pellets").Cast<object>().Concat(List(g, "powerups").Cast<object>()).Count(p => !Alive(p));

        /// <summary>
        /// From the program's start: splash, main menu, Single Player, "skip instructions" (a first
        /// run asks), until level 1 waits for the first press. destructoCam sets the player's
        /// Destructo-Cam option (2 = Never) before the game reads it. Unless told otherwise the tank
        /// is shielded from the enemies, which play at random, for a minute of play.
        /// </summary>
        internal static GameplayScreen StartSinglePlayer(GameRun run, int destructoCam = 0, bool shield = true)
        {
            // Waits for the splash screen's text, then A leaves it for the main menu.
            run.UntilScreen("RenneTia.com", 10);
            run.Press("A");
            run.UntilScreen("Single Player", 900);
            // Written and saved while the main menu is up, so the GameplayScreen built after
            // Single Player reads this value.
            ScreenManager.Options[0] = destructoCam;
            ScreenManager.SaveOptions();
            run.Press("wait 40", "A");
            // B answers the first-run prompt by skipping the instructions.
            run.UntilScreen("first time playing");
            run.Press("B");
            // Both checks are needed: the demo GameplayScreen already exists under the menu, so
            // the wait ends only once a non-demo game exists and its HUD reads level 1.
            run.Until(() => Game(run) != null && run.Screen.StartsWith("Level: 1"), 900, "level 1");
            // The shield goes on only after the game exists, because the tank is found through
            // that game's players list.
            if (shield)
                Shield(Game(run));
            return Game(run);
        }

        /// <summary>Drives the tank over every pellet left, placing it on each in turn.</summary>
        static void CollectPellets(GameRun run, GameplayScreen g)
        {
            // Iterates a copy, so the loop still works if the list changes while frames run inside
            // it.
            foreach (object pellet in List(g, "pellets").Cast<object>().ToList())
            {
                // The tank may already have driven over some pellets on its own, and those are
                // skipped.
                if (!Alive(pellet)) continue;
                // The tank is moved straight onto the pellet, and one frame lets the game's update
                // see the overlap and take it. The level ends after the last one, which
                // CompleteLevel waits for.
                Set(Tank(g), "position", Position(pellet));
                run.Frames(1);
            }
        }

        /// <summary>Collects every pellet and continues from the "Level complete" box.</summary>
        internal static void CompleteLevel(GameRun run, GameplayScreen g)
        {
            CollectPellets(run, g);
            // The box may open a few frames after the last pellet, so this waits for its text
            // instead of checking at once.
            run.UntilScreen("Level complete", 60);
            run.Press("A");
        }

        /// <summary>Shields the tank from the enemies for a minute of play.</summary>
        static void Shield(GameplayScreen g) => Set(Tank(g), "InvincabilityTime", TimeSpan.FromSeconds(60));

        /// <summary>
        /// Null when the player has no live shot; the bullets list also keeps spent and enemy
        /// shots, hence both filters.
        /// </summary>
        static object PlayerBullet(GameplayScreen g) =>
            List(g, "bullets").Cast<object>().FirstOrDefault(b => Alive(b) && Get<bool>(b, "FromPlayer"));

        /// <summary>Puts the enemy just ahead of the shot in flight, so the shot meets it.</summary>
        static void MeetShot(GameRun run, GameplayScreen g, object enemy)
        {
            object bullet = PlayerBullet(g);
            // Places the enemy 1.5 units ahead along the shot's unit direction. Example: a shot at
            // (10, 0.5, -4) moving (0, 0, -3) gives (10, 0.5, -5.5), then Y is set to 0, giving
            // (10, 0, -5.5).
            Vector3 ahead = Position(bullet) + Vector3.Normalize(Get<Vector3>(bullet, "velocity")) * 1.5f;
            // Y is dropped so the enemy stays on the ground plane wherever the bullet flies.
            ahead.Y = 0;
            Set(enemy, "position", ahead);
            // Fails the test if the enemy is still alive after 10 frames.
            run.Until(() => !Alive(enemy), 10, "the enemy hit");
        }

        /// <summary>Presses A and lets the shot meet the enemy.</summary>
        static void Shoot(GameRun run, GameplayScreen g, object enemy)
        {
            // Enqueue only queues the press; the Until below runs the frames in which it is read
            // and the shot appears.
            GamePad.Enqueue("A");
            run.Until(() => PlayerBullet(g) != null, 20, "a shot");
            MeetShot(run, g, enemy);
            // Frames run after each hit before the caller's next Shoot; DestroyingEveryEnemy
            // shoots all eight enemies back to back through this.
            run.Frames(13);
        }

        /// <summary>Another tank drives into ours.</summary>
        static void Ram(GameRun run, GameplayScreen g)
        {
            // First throws if no enemy is alive; the dead ones are left where they are.
            object enemy = List(g, "enemies").Cast<object>().First(Alive);
            Set(enemy, "position", Position(Tank(g)));
            // Fails if the tank survives 5 frames, so callers must have left it unshielded.
            run.Until(() => !Alive(Tank(g)), 5, "the tank destroyed");
        }

        /// <summary>
        /// Type names in the order GetScreens returns them; the tests expect the GameplayScreen
        /// before the menus above it, for example "GameplayScreen,MainMenuScreen".
        /// </summary>
        static string Stack(GameRun run) =>
            string.Join(",", run.ScreenManager.GetScreens().Select(s => s.GetType().Name));

        #endregion

        #region Level start, driving, shooting, pickups

        [Fact]
        public void LevelWaitsForAPressThenTheTimerCountsOnlyPlayingTime()
        {
            using (var run = new GameRun())
            {
                GameplayScreen g = StartSinglePlayer(run);

                // Nothing moves and the clock stands while the level waits (two seconds here).
                Vector3 enemyStart = Position(List(g, "enemies")[0]);
                // 120 frames, the two seconds of the comment above.
                run.Frames(120);
                Assert.True(Get<bool>(g, "Waiting"));
                Assert.Equal(enemyStart, Position(List(g, "enemies")[0]));
                // The clock still shows its starting 1000.
                Assert.Contains("Time: 1000", run.Screen);

                // In play the clock ticks down.
                run.Press("DPadLeft");
                Assert.False(Get<bool>(g, "Waiting"));
                // After 47 frames of play the enemy has moved and Time has left 1000. The range
                // 1..999 checks that it fell without running out.
                run.Frames(47);
                Assert.NotEqual(enemyStart, Position(List(g, "enemies")[0]));
                int time = Get<int>(g, "Time");
                Assert.InRange(time, 1, 999);
                // The full HUD line at level start: 3 lives and every upgrade at 1 of 3.
                Assert.Contains("Time: " + time + " | Player1 | Lives 3 | Ammo 1/3 | Speed 1/3 | Bullet Speed 1/3", run.Screen);
            }
        }

        [Fact]
        public void TurnsWaitForTheNextIntersectionThatHasTheRoad()
        {
            using (var run = new GameRun())
            {
                GameplayScreen g = StartSinglePlayer(run);
                object tank = Tank(g);
                // Road pieces; turnedAt finds the one within 0.2 of the tank, the one it turned
                // on.
                IList pivots = List(g, "pivots");
                // The road piece the tank turned on (it has moved one step on since).
                Func<object> turnedAt = () => pivots.Cast<object>()
                    .First(p => Vector3.Distance(Position(p), Position(tank)) < 0.2f);

                // The tank leaves its start heading up the screen; Left is taken at the crossing above.
                Vector3 start = Position(tank);
                run.Press("DPadLeft");
                run.Until(() => Get<Direction>(tank, "curDir") == Direction.Left, 120, "the left turn");
                object first = turnedAt();
                // The crossing is one road piece (4 units) above the start; -Z is up the screen.
                Assert.Equal(start + new Vector3(0, 0, -4), Position(first));
                // '5' marks a crossing, the kind the tests also use for respawn spots and the
                // enemies' meeting point.
                Assert.Equal('5', Get<char>(first, "chrKind"));

                // Down is held past the straight piece next to it and taken at the next crossing.
                run.Press("DPadDown");
                run.Until(() => Get<Direction>(tank, "curDir") == Direction.Up, 120, "the turn down");
                object second = turnedAt();
                // The second turn comes 8 units left, two pieces on, so the straight piece at -4
                // was passed with Down still held.
                Assert.Equal(Position(first) + new Vector3(-8, 0, 0), Position(second));
                Assert.Equal('5', Get<char>(second, "chrKind"));

                // Reversing needs no crossing.
                run.Press("DPadUp");
                Assert.Equal(Direction.Down, Get<Direction>(tank, "curDir"));
            }
        }

        [Fact]
        public void OneShotAtATimeAndFiftyPointsPerEnemy()
        {
            using (var run = new GameRun())
            {
                GameplayScreen g = StartSinglePlayer(run);
                run.Press("DPadLeft");

                // The only bullet is in flight: a second press fires nothing.
                GamePad.Enqueue("A");
                run.Until(() => PlayerBullet(g) != null, 20, "a shot");
                run.Frames(12);
                Assert.Contains("Ammo 0/3", run.Screen);
                run.Press("A");
                // Still one live player shot after the second A.
                Assert.Equal(1, List(g, "bullets").Cast<object>().Count(b => Alive(b) && Get<bool>(b, "FromPlayer")));
                // No enemy has been hit yet, so the score is only what the moving tank picked up.
                Assert.Contains("Score: " + Pickups(g) + " ", run.Screen);

                // A hit destroys the enemy, scores 50 and gives the bullet back.
                object enemy = List(g, "enemies")[0];
                MeetShot(run, g, enemy);
                // One frame lets the HUD show the hit.
                run.Frames(1);
                Assert.Contains("Score: " + (50 + Pickups(g)) + " ", run.Screen);
                Assert.Contains("Ammo 1/3", run.Screen);
                // The level starts with eight enemies (level 2 is checked for 8 too), so one hit
                // leaves 7.
                Assert.Equal(7, List(g, "enemies").Cast<object>().Count(Alive));
            }
        }

        [Fact]
        public void PowerUpsRaiseTheTankAndScoreTwentyFiveEach()
        {
            using (var run = new GameRun())
            {
                GameplayScreen g = StartSinglePlayer(run);
                run.Press("DPadLeft");
                IList powerups = List(g, "powerups");
                // Power-up types index this array, so any Type outside 0..4 would throw here.
                int[] count = new int[5];
                foreach (object p in powerups)
                {
                    // Each power-up is counted by its type, then taken by moving the tank onto it
                    // for one frame.
                    count[Get<int>(p, "Type")]++;
                    Set(Tank(g), "position", Position(p));
                    run.Frames(1);
                    Assert.False(Alive(p));
                }
                run.Frames(2);
                Assert.Contains("Score: " + Pickups(g) + " ", run.Screen);
                // Each type 1 adds one to Ammo, type 2 to Bullet Speed and type 3 to Speed, from a
                // base of 1. Example: two type-3 power-ups give "Speed 3/3" and MoveSpeed 3.
                Assert.Contains("Ammo " + (1 + count[1]) + "/3", run.Screen);
                Assert.Contains("Bullet Speed " + (1 + count[2]) + "/3", run.Screen);
                Assert.Contains("| Speed " + (1 + count[3]) + "/3", run.Screen);
                // Level 1 lays out no type 4, the extra life.
                Assert.Equal(0, count[4]);
                Assert.Equal(1 + count[3], Get<int>(Tank(g), "MoveSpeed"));

                // Level 5 puts an extra life among its power-ups.
                Set(g, "GAME_LEVEL", 4);
                CompleteLevel(run, g);
                run.Press("wait 30", "DPadLeft");
                // Single throws unless level 5 has exactly one type-4 power-up.
                object life = List(g, "powerups").Cast<object>().Single(p => Get<int>(p, "Type") == 4);
                Set(Tank(g), "position", Position(life));
                run.Frames(2);
                Assert.Contains("Level: 5 |", run.Screen);
                // The extra life takes the lives from 3 to 4.
                Assert.Contains("Lives 4 |", run.Screen);
            }
        }

        [Fact]
        public void DestructibleBlocksOfTheSecondLevelTakeThreeHits()
        {
            using (var run = new GameRun())
            {
                GameplayScreen g = StartSinglePlayer(run);
                run.Press("DPadLeft");
                CompleteLevel(run, g);
                // Waits for both the level 2 HUD and the box to close, since the box and HUD are
                // on screen together for a while.
                run.Until(() => run.Screen.StartsWith("Level: 2") && !run.Screen.Contains("Level complete"), 120, "level 2");

                // A block that stands two road pieces above a road: the tank faces it from there.
                IList pivots = List(g, "pivots");
                IList blocks = List(g, "blocks");
                // A point counts as road if a pivot lies there and no block stands there;
                // subtracting the block's own Y compares blocks by their ground position only.
                Func<Vector3, bool> road = at => pivots.Cast<object>().Any(p => Vector3.Distance(Position(p), at) < 0.01f)
                    && !blocks.Cast<object>().Any(b => Vector3.Distance(Position(b) - new Vector3(0, Position(b).Y, 0), at) < 0.01f);
                object block = blocks.Cast<object>().First(b =>
                {
                    if (!Get<bool>(b, "Destructible")) return false;
                    Vector3 ground = Position(b); ground.Y = 0;
                    // +Z is down the screen, so this asks for road one and two pieces below the
                    // block.
                    return road(ground + new Vector3(0, 0, 4)) && road(ground + new Vector3(0, 0, 8));
                });
                // The tank starts two pieces (8 units) below the block's ground point.
                Vector3 from = Position(block); from.Y = 0; from.Z += 8;
                object tank = Tank(g);
                Set(tank, "position", from);
                // Down is the value the game holds while the tank heads to -Z, up the screen; the
                // turn test sees the same value after DPadUp.
                Set(tank, "curDir", Direction.Down);
                Set(tank, "nextDir", Direction.Down);
                run.Press("wait 30", "DPadUp");

                // Health counts down from 3, so hits 1, 2 and 3 leave 2, 1 and 0; each waits up to
                // 60 frames for that value.
                for (int hit = 1; hit <= 3; hit++)
                {
                    GamePad.Enqueue("A");
                    run.Until(() => Get<int>(block, "Health") == 3 - hit, 60, "hit " + hit);
                    // With one bullet at a time, the next A fires only once this shot has ended.
                    run.Frames(12);
                }
                Assert.False(Alive(block));
                Assert.Equal(1, Get<int>(g, "TotalBlocksDestroyedThisLevel"));

                // The road through it is open.
                run.Until(() => Position(tank).Z < Position(block).Z, 120, "the tank through the block");

                // Block instances built again with the dead block in the list: one per block, the dead one hidden.
                var shadow = Get<ShadowComponent>(g, "shadowComponent");
                // The ref parameter needs a List<Block>; the IList read earlier is that same list
                // object.
                var list = (List<Block>)blocks;
                // Rebuilds the instances from the list that still holds the dead block.
                shadow.InitBlockInstances(ref list, Get<int>(g, "CurrentWorld"));
                shadow.RemoveInstancedBlockModel(list, 0);
                run.Frames(1);
                Matrix[] instances = Get<Matrix[]>(shadow, "blockInstanceTransforms");
                // One transform per entry, dead blocks included.
                Assert.Equal(list.Count, instances.Length);
                // M42 is the translation's Y in an XNA matrix; the dead block's copy sits at Y =
                // -100, out of sight.
                Assert.Equal(-100f, instances[list.IndexOf((Block)block)].M42);
                // M41 is the translation's X; matching the first and last blocks shows the
                // transforms follow the list order.
                Assert.Equal(Position(list[0]).X, instances[0].M41);
                Assert.Equal(Position(list.Last()).X, instances.Last().M41);
            }
        }

        [Fact]
        public void EnemiesThatMeetTurnBackFromEachOther()
        {
            using (var run = new GameRun())
            {
                GameplayScreen g = StartSinglePlayer(run);
                run.Press("DPadLeft");

                // Two enemies head for each other on a crossing's road to the right; the others are parked far off.
                IList pivots = List(g, "pivots");
                Func<Vector3, char, bool> piece = (at, kind) => pivots.Cast<object>()
                    .Any(p => Get<char>(p, "chrKind") == kind && Vector3.Distance(Position(p), at) < 0.01f);
                // A crossing whose right neighbour, 4 units along X, is a piece of kind 'l'.
                Vector3 cross = pivots.Cast<object>().Select(Position)
                    .First(at => piece(at, '5') && piece(at + new Vector3(4, 0, 0), 'l'));
                var enemies = List(g, "enemies").Cast<object>().ToList();
                // Parked enemies get X values 10 apart, so they do not touch each other either.
                for (int i = 2; i < enemies.Count; i++)
                    Set(enemies[i], "position", new Vector3(1000 + 10 * i, 0, 1000));
                object a = enemies[0], b = enemies[1];
                // Starting 1.9 apart and facing each other, a at +1 heading right and b at +2.9
                // heading left. Equal SpeedLevel and PivotsToDirChange make both behave alike.
                foreach (var (enemy, x, dir) in new[] { (a, 1f, Direction.Right), (b, 2.9f, Direction.Left) })
                {
                    Set(enemy, "position", cross + new Vector3(x, 0, 0));
                    Set(enemy, "curDir", dir);
                    Set(enemy, "nextDir", dir);
                    Set(enemy, "SpeedLevel", 1);
                    Set(enemy, "PivotsToDirChange", 10);
                }

                // The first frame they touch, each turns back once, and they part.
                run.Frames(1);
                Assert.Equal(Direction.Left, Get<Direction>(a, "curDir"));
                Assert.Equal(Direction.Right, Get<Direction>(b, "curDir"));
                run.Frames(5);
                // They begin 1.9 apart, so a gap over 2 after five frames shows they moved apart.
                Assert.True(Position(b).X - Position(a).X > 2f);
            }
        }

        #endregion

        #region Death, level flow, trial limit, game over

        [Fact]
        public void AnEnemyTankCostsALifeAndTheRespawnIsInvincible()
        {
            using (var run = new GameRun())
            {
                // Destructo-Cam 2 (Never) and no shield, so the ram kills the tank.
                GameplayScreen g = StartSinglePlayer(run, destructoCam: 2, shield: false);
                run.Press("DPadLeft");
                Ram(run, g);
                // The level goes back to waiting as soon as the tank dies.
                Assert.True(Get<bool>(g, "Waiting"));

                run.UntilScreen("Ouch!", 450);
                Assert.Contains("Lives 2 |", run.Screen);
                Assert.True(run.Has<MessageBoxScreen>());

                // The respawn takes a crossing clear of enemies and their shots, pellets and power-ups,
                // asking 20 of room, 10 after 100 tries and 5 after 150. Spent shots lying 5.7 off every
                // crossing leave none with 10: the first crossing tried after 150 tries is taken, and the
                // respawn stops there.
                var shots = List(g, "bullets").Cast<object>().Where(b => !Alive(b) && !Get<bool>(b, "FromPlayer")).ToList();
                var spots = new List<Vector3>();
                // A crossing is used only if it is at least 10 from every spot chosen so far. Its
                // shot goes at offset (4, 0, 4), whose length √32 ≈ 5.66 is under 10 and over 5.
                foreach (object cross in List(g, "pivots").Cast<object>().Where(p => Get<char>(p, "chrKind") == '5'))
                    if (!spots.Any(at => Vector3.Distance(at, Position(cross)) < 10))
                        spots.Add(Position(cross) + new Vector3(4, 0, 4));
                for (int i = 0; i < spots.Count; i++)
                    Set(shots[i], "position", spots[i]);
                run.Press("A");
                Assert.False(run.Has<MessageBoxScreen>());
                // NumPPloops is the number of tries the respawn took.
                Assert.InRange(Get<int>(g, "NumPPloops"), 151, 200);
                object tank = Tank(g);
                Assert.True(Alive(tank));
                // With most of its five seconds left, the respawned tank gives off red sparkles every
                // frame (they thin out as the time runs down). The power-up glow, which shares them,
                // is switched off.
                run.Press("wait 30");
                // 1 here turns the power-up glow off.
                Set(g, "Options_PowerupGlow", 1);
                object sparkles = run.Game.Components[17];
                // firstFreeParticle advances as particles are given off, so its change counts new
                // sparkles.
                int before = Get<int>(sparkles, "firstFreeParticle");
                GamePad.Enqueue("DPadLeft");
                run.Until(() => !Get<bool>(g, "Waiting"), 10, "the level going on");
                run.Frames(15);
                Assert.True(Get<bool>(tank, "Invincible"));
                // 14 to 20 new particles over the 15 frames, about one a frame.
                Assert.InRange(Get<int>(sparkles, "firstFreeParticle") - before, 14, 20);

                // An enemy tank now drives through it.
                object enemy = List(g, "enemies").Cast<object>().First(Alive);
                // While Invincible, an enemy on the tank's spot neither kills it nor costs a life.
                Set(enemy, "position", Position(tank));
                run.Frames(5);
                Assert.True(Alive(tank));
                Assert.Contains("Lives 2 |", run.Screen);
            }
        }

        [Fact]
        public void PelletsCompleteTheLevelWithTimeAndPacifistBonus()
        {
            using (var run = new GameRun())
            {
                GameplayScreen g = StartSinglePlayer(run);
                run.Press("DPadLeft");
                CollectPellets(run, g);
                run.UntilScreen("Level complete", 60);
                // The score gains the remaining Time and 1000 for the pacifist bonus. Example: 75
                // from pickups and Time 940 give 2015.
                int time = Get<int>(g, "Time"), score = Pickups(g) + time + 1000;
                Assert.Contains("Time Bonus: " + time + " Pacifist Bonus: 1000 Prepare for level 2!", run.Screen);
                Assert.Equal(score, Get<int>(g, "SCORE"));

                // The next level is built in place and waits; the box's A does not start it.
                run.Press("A");
                run.Until(() => !run.Has<MessageBoxScreen>(), 60, "the box closed");
                Assert.True(Get<bool>(g, "Waiting"));
                // The score carries over and the clock is back at 1000.
                Assert.Contains("Level: 2 | Score: " + score + " | Time: 1000", run.Screen);
                Assert.Equal(8, List(g, "enemies").Cast<object>().Count(Alive));
                Assert.Equal(10, List(g, "pellets").Cast<object>().Count(Alive));
                // MaxBullets is 1 on the new level, even if level 1's power-ups raised it.
                Assert.Equal(1, Get<int>(Tank(g), "MaxBullets"));
                run.Press("wait 30", "DPadLeft");
                Assert.False(Get<bool>(g, "Waiting"));
            }
        }

        [Fact]
        public void DestroyingEveryEnemyCompletesTheLevelWithWarlordBonus()
        {
            using (var run = new GameRun())
            {
                GameplayScreen g = StartSinglePlayer(run);
                // A pellet taken loses the bonus: the pellets are lifted out of the moving tank's reach.
                foreach (object pellet in List(g, "pellets"))
                    Set(pellet, "position", Position(pellet) + new Vector3(0, 100, 0));
                run.Press("DPadLeft");
                foreach (object enemy in List(g, "enemies"))
                    Shoot(run, g, enemy);
                // 50 an enemy, and the power-ups the moving tank ran over.
                int score = 400 + Pickups(g);
                Assert.Contains("Score: " + score + " ", run.Screen);

                // The camera follows the last wreck, then the level ends.
                Assert.True(Get<bool>(g, "EnemyCoolCam"));
                run.UntilScreen("Level complete", 900);
                int time = Get<int>(g, "Time");
                Assert.Contains("Time Bonus: " + time + " Warlord Bonus: 300 Prepare for level 2!", run.Screen);
                // The level adds the remaining Time and the 300 Warlord bonus to the score.
                Assert.Equal(score + time + 300, Get<int>(g, "SCORE"));
            }
        }

        [Fact]
        public void EveryFourthLevelIsANewWorldThatKeepsTheGame()
        {
            // The full version, so the trial limit after level 3 does not stop the run.
            using (var run = new GameRun(fullVersion: true))
            {
                GameplayScreen g = StartSinglePlayer(run);
                Set(g, "GAME_LEVEL", 3);
                // Completing level 3 with CurrentWorldCounter at 3 goes through a LoadingScreen to
                // a new GameplayScreen, so `next` differs from g.
                Set(g, "CurrentWorldCounter", 3);
                Set(Tank(g), "Lives", 5);
                run.Press("DPadLeft");
                CompleteLevel(run, g);
                int score = Get<int>(g, "SCORE");

                run.Until(() => run.Has<LoadingScreen>(), 60, "the loading screen");
                run.Until(() => Game(run) != null && Game(run) != g && run.Screen.StartsWith("Level: 4"), 600, "level 4");
                GameplayScreen next = Game(run);
                Assert.Equal(2, Get<int>(next, "CurrentWorld"));
                // The new game gets the old one's lives (set to 5 here) and its score.
                Assert.Equal(5, Get<int>(Tank(next), "Lives"));
                Assert.Contains("Level: 4 | Score: " + score + " | Time: 1000 | Player1 | Lives 5 |", run.Screen);
            }
        }

        [Fact]
        public void TheTrialEndsAfterLevelThreeAndCannotBeBought()
        {
            using (var run = new GameRun())
            {
                GameplayScreen g = StartSinglePlayer(run);
                Set(g, "GAME_LEVEL", 3);
                run.Press("DPadLeft");
                CompleteLevel(run, g);
                run.UntilScreen("The trial has ended!", 600);
                // The upsell screen is left alone on the stack; the game screen is gone.
                Assert.Equal("TrialUpsellScreen", Stack(run));

                // Buying is refused: the account may not buy; sign-in is offered.
                run.Press("wait 40", "A");
                run.UntilScreen("You aren't allowed to make purchases", 30);
                run.Press("A");
                run.Frames(30);
                // Output records the sign-in request the game made after the refused purchase.
                Assert.Contains("[Guide] sign in", run.Output);
                Assert.True(Guide.IsTrialMode);
                Assert.True(run.Has<TrialUpsellScreen>());

                // B leaves for the main menu over a new demo.
                run.Press("wait 40", "B");
                run.UntilScreen("Single Player", 900);
                // Leaving the upsell screen starts a new demo GameplayScreen under the main menu.
                Assert.Equal("GameplayScreen,MainMenuScreen", Stack(run));
                Assert.NotNull(Demo(run));
            }
        }

        [Fact]
        public void GameOverInTheTrialOffersTheFullGameOnTheMainMenu()
        {
            using (var run = new GameRun())
            {
                GameplayScreen g = StartSinglePlayer(run, destructoCam: 2, shield: false);
                // One life, so the ram ends the game.
                Set(Tank(g), "Lives", 1);
                run.Press("DPadLeft");
                Ram(run, g);
                run.UntilScreen("Highscores are not available in the Trial!", 900);
                Assert.Equal("GameplayScreen,MainMenuScreen,MessageBoxScreen", Stack(run));
                Assert.NotNull(Demo(run));
                // No "Ouch!" box appears when the last life is lost.
                Assert.DoesNotContain("Ouch!", run.Output);
            }
        }

        [Fact]
        public void GameOverInTheFullVersionRecordsTheScore()
        {
            using (var run = new GameRun(fullVersion: true))
            {
                GameplayScreen g = StartSinglePlayer(run, destructoCam: 2, shield: false);
                Set(Tank(g), "Lives", 1);
                // A set score makes the high score entry easy to find on screen.
                Set(g, "SCORE", 4321);
                run.Press("DPadLeft");
                Ram(run, g);
                run.Until(() => run.Has<HighScoreScreen>() && run.Screen.Contains("Score 4321"), 900, "the high scores");
                // The entry also records the level reached.
                Assert.Contains("Lvl 1", run.Screen);
                Assert.Equal("GameplayScreen,HighScoreScreen", Stack(run));
                Assert.NotNull(Demo(run));
            }
        }

        #endregion

        #region Pause menu

        [Fact]
        public void StartPausesTheGameAndResumeGoesOnWhereItStopped()
        {
            using (var run = new GameRun())
            {
                GameplayScreen g = StartSinglePlayer(run);
                run.Press("DPadLeft", "wait 30");
                run.Press("Start");
                Assert.True(run.Has<PauseMenuScreen>());
                // The menu's entries in order; the later pause tests reach them by counting
                // DPadDown and DPadUp presses from Resume Game.
                Assert.Contains("Resume Game | Options | Controls | Unlock Full Game | Tell A Friend | Restart | Quit Game", run.Screen);
                // The HUD is hidden while paused.
                Assert.DoesNotContain("Lives", run.Screen);

                // Frozen under the menu.
                Vector3 at = Position(Tank(g));
                // The third '|' field of the HUD line is the clock, for example " Time: 980 ".
                string time = run.Screen.Split('|')[2];
                run.Frames(60);
                Assert.Equal(at, Position(Tank(g)));
                Assert.Equal(time, run.Screen.Split('|')[2]);

                // Resume Game is the selected first entry.
                run.Press("A");
                run.Until(() => !run.Has<PauseMenuScreen>(), 60, "the menu closed");
                Assert.False(Get<bool>(g, "GameIsPaused"));
                Assert.Contains("Lives 3", run.Screen);
                run.Frames(10);
                Assert.NotEqual(at, Position(Tank(g)));

                // Back pauses too.
                run.Press("Back");
                Assert.True(run.Has<PauseMenuScreen>());
            }
        }

        [Fact]
        public void PauseOptionsControlsUnlockAndTellAFriendReturnToThePause()
        {
            using (var run = new GameRun())
            {
                GameplayScreen g = StartSinglePlayer(run);
                run.Press("DPadLeft", "Start", "wait 30");

                // A view chosen in the options is taken when the game resumes.
                run.Press("DPadDown", "A");
                run.UntilScreen("Camera View: Bird's Eye", 60);
                run.Press("wait 30", "DPadDown", "A");
                run.UntilScreen("Camera View: Close Up", 30);
                run.Press("B");
                run.Until(() => run.Top<GameScreen>() is PauseMenuScreen, 120, "back at the pause");

                // The selection stays on the entry last chosen, so one more DPadDown goes from
                // Options to Controls, the screen with "Cycle Camera".
                run.Press("DPadDown", "A");
                run.UntilScreen("Cycle Camera", 60);
                run.Press("wait 30", "B");
                run.Until(() => run.Top<GameScreen>() is PauseMenuScreen, 120, "back at the pause");

                // Unlock Full Game in the trial gives the refused-purchase box.
                run.Press("DPadDown", "A");
                run.UntilScreen("You aren't allowed to make purchases", 60);
                run.Press("B");
                run.Until(() => run.Top<GameScreen>() is PauseMenuScreen, 120, "back at the pause");

                run.Press("DPadDown", "A");
                run.Until(() => run.Output.Contains("[Guide] compose message"), 60, "the message to a friend");
                run.Frames(30);
                Assert.Equal("GameplayScreen,PauseMenuScreen", Stack(run));
                // While paused the camera mode is still 0; the Close Up choice is taken only when
                // the game resumes.
                Assert.Equal(0, Get<int>(g, "Options_CameraTypeMode"));

                // Four DPadUp presses go from Tell A Friend, the fifth entry, back to Resume Game.
                run.Press("DPadUp", "DPadUp", "DPadUp", "DPadUp", "A");
                run.Until(() => !run.Has<PauseMenuScreen>(), 60, "the game resumed");
                Assert.False(Get<bool>(g, "GameIsPaused"));
                Assert.Equal(1, Get<int>(g, "Options_CameraTypeMode"));
            }
        }

        [Fact]
        public void RestartAndQuitAskFirst()
        {
            using (var run = new GameRun())
            {
                GameplayScreen g = StartSinglePlayer(run);
                run.Press("DPadLeft");
                CollectPellets(run, g);
                run.UntilScreen("Level complete", 60);
                // Closes the box, starts level 2 and pauses it, so the restart has something to
                // undo.
                run.Press("A", "wait 30", "DPadLeft", "Start", "wait 30");

                // Restart: B keeps the game, A starts level 1 again from nothing.
                run.Press("DPadUp", "DPadUp", "A");
                run.UntilScreen("Are you sure you want to restart?", 60);
                run.Press("B");
                // The same GameplayScreen instance survives B.
                Assert.Same(g, Game(run));
                // The selection is still on Restart, so A asks again.
                run.Press("A");
                run.UntilScreen("Are you sure you want to restart?", 60);
                run.Press("A");
                // The new game is a different GameplayScreen instance, back at level 1 with score
                // 0.
                run.Until(() => Game(run) != null && Game(run) != g && run.Screen.StartsWith("Level") && run.Screen.Contains("Lives 3"), 600, "the new game");
                Assert.Contains("Level: 1 | Score: 0 | Time: 1000 | Player1 | Lives 3 |", run.Screen);

                // Quit: to the main menu over the demo.
                run.Press("DPadLeft", "Start", "wait 30", "DPadUp", "A");
                run.UntilScreen("Are you sure you want to quit this game?", 60);
                run.Press("A");
                run.UntilScreen("Single Player", 600);
                Assert.Equal("GameplayScreen,MainMenuScreen", Stack(run));
                // Game is null once only the demo GameplayScreen remains.
                Assert.Null(Game(run));
            }
        }

        #endregion

        #region Pads and camera

        [Fact]
        public void ThePadThatStartsTheLevelKeepsTheTank()
        {
            using (var run = new GameRun())
            {
                GameplayScreen g = StartSinglePlayer(run);
                // A leading number names the pad; pad two starts the level.
                run.Press("2 DPadLeft");
                Assert.Equal(PlayerIndex.Two, Get<PlayerIndex>(g, "ControllingPlayer"));

                // An unprefixed press is pad one's, and it neither takes control nor changes the
                // tank's next turn.
                run.Press("DPadRight");
                Assert.Equal(PlayerIndex.Two, Get<PlayerIndex>(g, "ControllingPlayer"));
                Assert.Equal(Direction.Left, Get<Direction>(Tank(g), "nextDir"));
            }
        }

        [Fact]
        public void RightStickTiltsTheViewAndItsClickRecentres()
        {
            using (var run = new GameRun())
            {
                GameplayScreen g = StartSinglePlayer(run);
                run.Press("DPadLeft");
                run.Press("RightThumbstickUp 120");
                // Holding the stick up raises the tilt's Y to 120.
                Assert.Equal(120f, Get<Vector3>(g, "CameraPivotRotation").Y);
                run.Press("RightThumbstickDown 20");
                Assert.True(Get<Vector3>(g, "CameraPivotRotation").Y < 120);
                run.Press("RightStick");
                // The click puts Y back at 45.
                Assert.Equal(45f, Get<Vector3>(g, "CameraPivotRotation").Y);

                // Only the pad that plays moves it now.
                run.Press("2 RightThumbstickUp 20");
                // Pad two did not start this level, so its stick leaves the view at 45.
                Assert.Equal(45f, Get<Vector3>(g, "CameraPivotRotation").Y);
            }
        }

        [Fact]
        public void ShoulderCyclesTheViewOnAnyPadOncePerPressAndSavesIt()
        {
            using (var run = new GameRun())
            {
                GameplayScreen g = StartSinglePlayer(run);
                run.Press("DPadLeft");

                // The mode cycles 0, 1, 2 and back to 0, one step per press even when the shoulder
                // is held, whichever pad presses it.
                run.Press("3 RightShoulder 20");
                Assert.Equal(1, Get<int>(g, "Options_CameraTypeMode"));
                run.Press("4 RightShoulder");
                Assert.Equal(2, Get<int>(g, "Options_CameraTypeMode"));
                run.Press("2 RightShoulder 20");
                Assert.Equal(0, Get<int>(g, "Options_CameraTypeMode"));
                run.Press("RightShoulder");
                Assert.Equal(1, Get<int>(g, "Options_CameraTypeMode"));

                // The in-memory option is overwritten and reloaded; reading 1 back shows the last
                // cycle was saved.
                ScreenManager.Options[4] = 0;
                ScreenManager.LoadOptions();
                Assert.Equal(1, ScreenManager.Options[4]);
            }
        }

        #endregion

        #region Demo and screensaver

        [Fact]
        public void TheDemoTankPlaysOnUnderTheMenuAndAdvancesLevels()
        {
            using (var run = new GameRun())
            {
                run.UntilScreen("RenneTia.com", 10);
                run.Press("A");
                run.UntilScreen("Single Player", 900);
                GameplayScreen demo = Demo(run);
                object tank = Tank(demo);
                // The demo tank may be between lives when the menu appears, so this waits for it
                // before shielding it.
                run.Until(() => Alive(tank), 400, "the demo tank back");
                Shield(demo);

                // In the trial the left stick leaves the menu up.
                run.Press("LeftStick", "wait 40");
                Assert.Equal("GameplayScreen,MainMenuScreen", Stack(run));

                Vector3 at = Position(tank);
                run.Frames(30);
                Assert.NotEqual(at, Position(tank));

                // Levels advance without a box; lives stay.
                CollectPellets(run, demo);
                run.Frames(2);
                // The demo goes on to level 2 with no box and keeps its 3 lives.
                Assert.Equal(2, Get<int>(demo, "GAME_LEVEL"));
                Assert.Equal(3, Get<int>(tank, "Lives"));

                // The fourth level is a new demo game behind the menu.
                Set(demo, "GAME_LEVEL", 3);
                Set(demo, "CurrentWorldCounter", 3);
                CollectPellets(run, demo);
                // Demo returns a different screen once the new demo game replaces the old one.
                run.Until(() => Demo(run) != demo, 10, "a new demo");
                run.Frames(2);
                Assert.Equal(4, Get<int>(Demo(run), "GAME_LEVEL"));
                Assert.Equal(2, Get<int>(Demo(run), "CurrentWorld"));
                // The stack is again the demo with the main menu over it.
                Assert.Equal("GameplayScreen,MainMenuScreen", Stack(run));
                Assert.Contains("Single Player", run.Screen);
            }
        }

        [Fact]
        public void LeftStickClickLeavesTheDemoAsAScreensaverInTheFullVersion()
        {
            using (var run = new GameRun(fullVersion: true))
            {
                run.UntilScreen("RenneTia.com", 10);
                run.Press("A");
                run.UntilScreen("Single Player", 900);
                // In the full version the left stick removes the menu, leaving only the demo.
                run.Press("LeftStick");
                run.Until(() => !run.Has<MainMenuScreen>(), 120, "the menu gone");
                Assert.Equal("GameplayScreen", Stack(run));

                // B brings the main menu back over the same stack.
                run.Press("wait 40", "B");
                run.UntilScreen("Single Player", 120);
                Assert.Equal("GameplayScreen,MainMenuScreen", Stack(run));
            }
        }

        #endregion
    }
}
