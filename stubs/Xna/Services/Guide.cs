// Stand-in for XNA Framework 3.1: Guide (the system sign-in and marketplace screens).
// Nothing is shown and nothing is bought. Show* makes IsVisible true for a few frames (counted down by
// Game.Tick through AdvanceFrame) and prints what the player would see. The game is always a trial
// unless SimulateTrialMode is set to false.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        /// <summary>How many frames a Show* call keeps the Guide visible.</summary>
        const int VisibleFrames = 10;

        static bool simulateTrialMode = true;
        static int visibleFramesLeft;
        static readonly StorageDevice storageDevice = new StorageDevice();

        /// <summary>The one trial switch: true (the default) means the game is unpaid.</summary>
        public static bool SimulateTrialMode
        {
            get { return simulateTrialMode; }
            set { simulateTrialMode = value; }
        }

        public static bool IsTrialMode
        {
            get { return simulateTrialMode; }
        }

        public static bool IsVisible
        {
            get { return visibleFramesLeft > 0; }
        }

        /// <summary>
        /// Signs local profiles in on the next free pads, one per pane, named after the pad
        /// ("Player2" on pad Two). Local profiles are not LIVE profiles, so onlineOnly signs nobody in.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            Show();

            List<string> names = new List<string>();
            if (!onlineOnly)
            {
                for (int pad = 0; pad < 4 && names.Count < paneCount; pad++)
                {
                    PlayerIndex index = (PlayerIndex)pad;
                    if (Gamer.SignedInGamers[index] == null)
                        names.Add(Gamer.SignedInGamers.SignIn(index).Gamertag);
                }
            }

            Console.WriteLine("[Guide] sign in: " + (names.Count > 0 ? string.Join(", ", names) : "no profile"));
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Show();
            Console.WriteLine("[Guide] marketplace: Player" + ((int)player + 1));
        }

        public static void ShowComposeMessage(PlayerIndex player, string text, IEnumerable<Gamer> recipients)
        {
            Show();
            Console.WriteLine("[Guide] compose message: " + text);
        }

        /// <summary>There is one storage device; the selector completes at once without being shown.</summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            return CompletedAsyncResult.Run(() => storageDevice, callback, state);
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return CompletedAsyncResult.Run(() => storageDevice, callback, state);
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return CompletedAsyncResult.End<StorageDevice>(result);
        }

        static void Show()
        {
            if (IsVisible)
                throw new GuideAlreadyVisibleException("The Guide is already visible.");
            visibleFramesLeft = VisibleFrames;
        }

        /// <summary>Called once per frame by Game.Tick.</summary>
        internal static void AdvanceFrame()
        {
            if (visibleFramesLeft > 0)
                visibleFramesLeft--;
        }

        /// <summary>Called by the Game constructor: a new console with "Player1" signed in on pad One.</summary>
        internal static void ResetConsole()
        {
            visibleFramesLeft = 0;
            Gamer.SignedInGamers.Reset();
        }
    }

    public class GuideAlreadyVisibleException : Exception
    {
        public GuideAlreadyVisibleException() { }
        public GuideAlreadyVisibleException(string message) : base(message) { }
        public GuideAlreadyVisibleException(string message, Exception innerException) : base(message, innerException) { }
    }
}
