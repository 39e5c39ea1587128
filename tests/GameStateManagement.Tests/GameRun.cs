using System;
using System.IO;
using System.Linq;
using GameStateManagement;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace GameStateManagement.Tests
{
    /// <summary>
    /// One start of the program: the game as Program.Main builds it, driven frame by frame through the pads,
    /// with its own save folder and the screen lines it prints.
    /// </summary>
    sealed class GameRun : IDisposable
    {
        public readonly GameStateManagementGame Game;
        public readonly ScreenManager ScreenManager;
        readonly StringWriter output = new StringWriter();
        readonly TextWriter console = Console.Out;

        public static string NewSaveFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "gsm-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <param name="saveFolder">a folder of an earlier run to start again on, or null for a first run</param>
        /// <param name="fullVersion">the full version instead of the trial (the one switch tests may set)</param>
        public GameRun(string saveFolder = null, bool fullVersion = false)
        {
            SaveFolder = saveFolder ?? NewSaveFolder();
            Environment.SetEnvironmentVariable("XNA_SAVE_DIR", SaveFolder);
            Guide.SimulateTrialMode = !fullVersion;
            ScreenManager.Options = null;
            GraphicsDevice.LastScreenLine = null;
            Console.SetOut(output);
            Game = new GameStateManagementGame();
            ScreenManager = Game.Components.OfType<ScreenManager>().Single();
        }

        public string SaveFolder { get; }

        /// <summary>Everything printed so far.</summary>
        public string Output => output.ToString();

        public string Screen => GraphicsDevice.LastScreenLine ?? "";

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Game.Tick();
        }

        /// <summary>Queues pad lines and runs the frames they take (held frames plus 6 released).</summary>
        public void Press(params string[] lines)
        {
            foreach (string line in lines)
            {
                GamePad.Enqueue(line);
                Frames(FramesOf(line) + 1);
            }
        }

        /// <summary>The frames a pad line takes: "wait N" takes N, a press its held frames (default 6) plus 6 released.</summary>
        public static int FramesOf(string line)
        {
            var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
            if (parts[0] == "wait")
                return int.Parse(parts[1]);
            if (parts.Count > 1 && parts[0].Length == 1 && char.IsDigit(parts[0][0])) parts.RemoveAt(0);
            return (parts.Count > 1 ? int.Parse(parts[1]) : 6) + 6;
        }

        /// <summary>Runs frames until the condition holds; fails after the limit.</summary>
        public void Until(Func<bool> condition, int maxFrames = 1200, string what = "condition")
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return;
                Game.Tick();
            }
            throw new Xunit.Sdk.XunitException("Not reached within " + maxFrames + " frames: " + what + "\nScreen: " + Screen);
        }

        public void UntilScreen(string text, int maxFrames = 1200) =>
            Until(() => Screen.Contains(text), maxFrames, "screen showing \"" + text + "\"");

        public T Top<T>() where T : GameScreen => ScreenManager.GetScreens().OfType<T>().LastOrDefault();

        public bool Has<T>() where T : GameScreen => Top<T>() != null;

        public void Dispose()
        {
            Console.SetOut(console);
            Game.Dispose();
            Guide.SimulateTrialMode = true;
        }
    }
}
