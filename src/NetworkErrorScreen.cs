/*
 * A message box that tells the player why a network operation failed. The exception is turned into
 * a plain sentence: a failed join says why it failed, a missing profile or privilege says so, and
 * any other network failure gets a general line; other exceptions show their own message. Closing
 * the box returns to the menu underneath it.
 */
using System;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;

namespace GameStateManagement
{
    class NetworkErrorScreen : MessageBoxScreen
    {
        public NetworkErrorScreen(Exception exception)
            : base(GetErrorMessage(exception), false)
        {
        }

        static string GetErrorMessage(Exception exception)
        {
            System.Diagnostics.Trace.WriteLine("Network operation threw " + exception);

            // NetworkSessionJoinException is a NetworkException, so it is tested first.
            if (exception is NetworkSessionJoinException)
            {
                switch (((NetworkSessionJoinException)exception).JoinError)
                {
                    case NetworkSessionJoinError.SessionFull:
                        return "This session is already full.\nA button = Continue";

                    case NetworkSessionJoinError.SessionNotJoinable:
                        return "This session is playing a game.\nWait for it to return to the lobby.\nA button = Continue";

                    default:
                        return "This session could not be found.\nIt may have ended, or the network\ncannot reach its host.\nA button = Continue";
                }
            }

            if (exception is GamerPrivilegeException)
            {
                return "You need a signed in profile that is\nallowed to play this kind of session.\nA button = Continue";
            }

            if (exception is NetworkException)
            {
                return "There was an error while\naccessing the network.\nA button = Continue";
            }

            return exception.Message + "\nA button = Continue";
        }
    }
}
