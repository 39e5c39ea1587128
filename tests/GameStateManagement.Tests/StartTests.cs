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
                run.UntilScreen("RenneTia.com", 10);
                run.Press("A");
                run.UntilScreen("Single Player", 900);
                Assert.Contains("Tell a Friend", run.Screen);
                Assert.Contains("Buy Game", run.Screen);
                Assert.True(run.Has<MainMenuScreen>());
                Assert.True(run.Has<GameplayScreen>());
            }
        }
    }
}
