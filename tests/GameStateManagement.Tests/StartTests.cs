using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace GameStateManagement.Tests
{
    public class StartTests
    {
        [Fact]
        public void SplashLeadsToTheMainMenuOverTheDemoGame()
        {
            using (var run = new GameRun())
            {
                // Any pad leaves the splash at once (it would time out after 300 frames).
                run.UntilScreen("RenneTia.com", 10);
                run.Press("4 A");
                run.UntilScreen("Single Player", 200);
                Assert.Contains("Tell a Friend", run.Screen);
                Assert.Contains("Buy Game", run.Screen);
                Assert.True(run.Has<MainMenuScreen>());
                Assert.True(run.Has<GameplayScreen>());

                // A first run reads the defaults: every slot 0 but the music volume, 25 %; nothing is
                // written until something saves.
                Assert.Equal(101, ScreenManager.Options.Count);
                Assert.Equal(25, ScreenManager.Options[12]);
                Assert.Equal(0, ScreenManager.Options[3]);
                Assert.False(File.Exists(Path.Combine(run.SaveFolder, "Options", "options.xml")));
            }
        }

        [Fact]
        public void DPadLeftAndRightMoveTheMainMenuSelectionWithinItsEntries()
        {
            using (var run = new GameRun())
            {
                run.Press("A");
                run.UntilScreen("Single Player", 900);
                MainMenuScreen menu = run.Top<MainMenuScreen>();
                Assert.Equal(1, Selection(menu));   // Single Player

                run.Press("DPadRight", "DPadRight");
                Assert.Equal(3, Selection(menu));   // Options
                run.Until(() => Field<int>(menu, "CurrentMenuSelection") == 3, 120, "the entries slide to Options");
                Assert.Equal(new[] { 300 }, Spacings(menu));   // each slide keeps the entries' spacing

                run.Press("DPadLeft");
                Assert.Equal(2, Selection(menu));   // Multiplayer

                // Left stops at the first entry, right at Exit (the eleventh).
                run.Press("DPadLeft 1", "DPadLeft 1", "DPadLeft 1");
                Assert.Equal(1, Selection(menu));
                for (int i = 0; i < 12; i++)
                    run.Press("DPadRight 1");
                Assert.Equal(11, Selection(menu));
            }
        }

        [Fact]
        public void AScreenThatIsNoPopupHidesTheOneBelowUntilItHasTransitionedOff()
        {
            using (var run = new GameRun())
            {
                run.Press("A");
                run.UntilScreen("Single Player", 900);
                MainMenuScreen menu = run.Top<MainMenuScreen>();
                run.Until(() => menu.ScreenState == ScreenState.Active, 120, "main menu on");
                run.Frames(30);

                // Options covers the menu: the menu transitions off, then is hidden and not drawn.
                run.Press("DPadRight", "DPadRight", "A");
                OptionsMenuScreen options = run.Top<OptionsMenuScreen>();
                Assert.NotNull(options);
                Assert.Equal(ScreenState.TransitionOff, menu.ScreenState);
                run.Until(() => menu.ScreenState == ScreenState.Hidden, 120, "main menu hidden");
                Assert.Equal(ScreenState.Active, options.ScreenState);
                Assert.DoesNotContain("Single Player", run.Screen);

                // Closing it: it transitions off and is removed, and the menu comes back on.
                run.Press("B");
                Assert.True(options.IsExiting);
                run.Until(() => !run.Has<OptionsMenuScreen>(), 60, "options removed");
                run.Until(() => menu.ScreenState == ScreenState.Active, 120, "main menu back on");
                Assert.True(menu.IsActive);
                Assert.Contains("Single Player", run.Screen);

                // A popup (the trial box) keeps the menu on screen but takes the focus from it.
                run.Frames(30);
                run.Press("DPadLeft", "A");
                Assert.True(run.Has<MessageBoxScreen>());
                Assert.Equal(ScreenState.Active, menu.ScreenState);
                Assert.False(menu.IsActive);
                Assert.Contains("Single Player", run.Screen);
                Assert.Contains("Multiplayer is not available in the Trial!", run.Screen);
            }
        }

        static int Selection(MainMenuScreen menu) => Field<int>(menu, "DestinationMenuSelection");

        static int[] Spacings(MainMenuScreen menu)
        {
            var x = ((IEnumerable)Field<object>(menu, "SlidingMenuEntries")).Cast<object>().Select(e => Field<int>(e, "PositionX", BindingFlags.Public)).ToList();
            return x.Zip(x.Skip(1), (a, b) => b - a).Distinct().ToArray();
        }

        static T Field<T>(object o, string name, BindingFlags access = BindingFlags.NonPublic) =>
            (T)o.GetType().GetField(name, access | BindingFlags.Instance).GetValue(o);
    }
}
