// Stand-in for XNA Framework 3.1: GamePad. The four pads are driven by script lines
// "[pad] Button[+Button...] [frames]" (pad 1-4, default 1; frames default 6): the buttons are held
// that many frames, then released for 6 frames, then the next line is taken; "wait N" holds nothing
// for N frames; blank lines and lines starting with '#' are skipped. Lines come from standard input
// (read on a background thread) and from Enqueue (tests). All four pads are connected.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Microsoft.Xna.Framework.Input
{
    public static class GamePad
    {
        const int DefaultHoldFrames = 6;
        const int ReleaseFrames = 6;

        static readonly object sync = new object();
        static readonly Queue<string> lines = new Queue<string>();
        static readonly Buttons[] held = new Buttons[4];
        static bool holding;
        static int framesLeft;
        static Thread stdinReader;

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            lock (sync)
            {
                return new GamePadState(held[(int)playerIndex], true);
            }
        }

        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            return true;
        }

        /// <summary>
        /// Queues a script line as if it came from standard input.
        /// </summary>
        internal static void Enqueue(string line)
        {
            lock (sync)
            {
                lines.Enqueue(line);
            }
        }

        /// <summary>
        /// Moves the script on by one frame; the game calls it once per step, before Update.
        /// </summary>
        internal static void AdvanceFrame()
        {
            StartStdinReader();
            lock (sync)
            {
                while (framesLeft == 0)
                {
                    Array.Clear(held, 0, held.Length);
                    if (holding)
                    {
                        holding = false;
                        framesLeft = ReleaseFrames;
                    }
                    else if (lines.Count == 0)
                    {
                        return;
                    }
                    else
                    {
                        TakeLine(lines.Dequeue());
                    }
                }
                framesLeft--;
            }
        }

        /// <summary>
        /// A new console: no buttons held, no lines queued.
        /// </summary>
        internal static void ResetConsole()
        {
            lock (sync)
            {
                lines.Clear();
                Array.Clear(held, 0, held.Length);
                holding = false;
                framesLeft = 0;
            }
            StartStdinReader();
        }

        static void TakeLine(string line)
        {
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
                return;

            try
            {
                if (string.Equals(words[0], "wait", StringComparison.OrdinalIgnoreCase))
                {
                    framesLeft = Frames(words[1]);
                    return;
                }

                int pad = 1;
                int next = 0;
                if (words.Length > 1 && int.TryParse(words[0], out pad))
                    next = 1;
                else
                    pad = 1;
                if (pad < 1 || pad > 4)
                    throw new FormatException("pad must be 1-4");

                Buttons buttons = 0;
                foreach (string name in words[next].Split('+'))
                {
                    Buttons button;
                    if (name.Length == 0 || !char.IsLetter(name[0]) || !Enum.TryParse(name, true, out button))
                        throw new FormatException("unknown button '" + name + "'");
                    buttons |= button;
                }

                int frames = words.Length > next + 1 ? Frames(words[next + 1]) : DefaultHoldFrames;

                held[pad - 1] = buttons;
                holding = true;
                framesLeft = frames;
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is OverflowException)
            {
                Console.Error.WriteLine("[GamePad] skipped line '" + line + "': " + e.Message);
            }
        }

        static int Frames(string word)
        {
            int frames = int.Parse(word);
            if (frames < 0)
                throw new FormatException("frames must not be negative");
            return frames;
        }

        static void StartStdinReader()
        {
            lock (sync)
            {
                if (stdinReader != null)
                    return;
                stdinReader = new Thread(ReadStdin);
                stdinReader.IsBackground = true;
                stdinReader.Name = "GamePad script reader";
                stdinReader.Start();
            }
        }

        static void ReadStdin()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
                Enqueue(line);
        }
    }
}
