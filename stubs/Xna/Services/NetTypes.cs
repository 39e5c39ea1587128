// Stand-in for XNA Framework 3.1: the small types of Microsoft.Xna.Framework.Net (enums, session
// properties, event arguments, exceptions).
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionType
    {
        Local,
        SystemLink,
        PlayerMatch,
        Ranked
    }

    public enum NetworkSessionState
    {
        Lobby,
        Playing,
        Ended
    }

    public enum NetworkSessionEndReason
    {
        ClientSignedOut,
        HostEndedSession,
        RemovedByHost,
        Disconnected
    }

    public enum NetworkSessionJoinError
    {
        SessionNotFound,
        SessionNotJoinable,
        SessionFull
    }

    [Flags]
    public enum SendDataOptions
    {
        None = 0,
        Reliable = 1,
        InOrder = 2,
        ReliableInOrder = Reliable | InOrder,
        Chat = 4
    }

    /// <summary>Eight optional integers that describe a session and are matched by Find.</summary>
    public class NetworkSessionProperties : IEnumerable<int?>
    {
        readonly int?[] values = new int?[8];

        public int Count
        {
            get { return values.Length; }
        }

        public int? this[int index]
        {
            get { return values[index]; }
            set { values[index] = value; }
        }

        public IEnumerator<int?> GetEnumerator()
        {
            return ((IEnumerable<int?>)values).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class GamerJoinedEventArgs : EventArgs
    {
        readonly NetworkGamer gamer;

        public GamerJoinedEventArgs(NetworkGamer gamer)
        {
            this.gamer = gamer;
        }

        public NetworkGamer Gamer { get { return gamer; } }
    }

    public class GamerLeftEventArgs : EventArgs
    {
        readonly NetworkGamer gamer;

        public GamerLeftEventArgs(NetworkGamer gamer)
        {
            this.gamer = gamer;
        }

        public NetworkGamer Gamer { get { return gamer; } }
    }

    public class GameStartedEventArgs : EventArgs
    {
    }

    public class GameEndedEventArgs : EventArgs
    {
    }

    public class NetworkSessionEndedEventArgs : EventArgs
    {
        readonly NetworkSessionEndReason endReason;

        public NetworkSessionEndedEventArgs(NetworkSessionEndReason endReason)
        {
            this.endReason = endReason;
        }

        public NetworkSessionEndReason EndReason { get { return endReason; } }
    }

    public class InviteAcceptedEventArgs : EventArgs
    {
        readonly SignedInGamer gamer;
        readonly bool isCurrentSession;

        public InviteAcceptedEventArgs(SignedInGamer gamer, bool isCurrentSession)
        {
            this.gamer = gamer;
            this.isCurrentSession = isCurrentSession;
        }

        public SignedInGamer Gamer { get { return gamer; } }
        public bool IsCurrentSession { get { return isCurrentSession; } }
    }

    public class NetworkException : Exception
    {
        public NetworkException() { }
        public NetworkException(string message) : base(message) { }
        public NetworkException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class NetworkSessionJoinException : NetworkException
    {
        readonly NetworkSessionJoinError joinError;

        public NetworkSessionJoinException() { }
        public NetworkSessionJoinException(string message) : base(message) { }
        public NetworkSessionJoinException(string message, Exception innerException) : base(message, innerException) { }

        public NetworkSessionJoinException(string message, NetworkSessionJoinError joinError)
            : base(message)
        {
            this.joinError = joinError;
        }

        public NetworkSessionJoinError JoinError { get { return joinError; } }
    }
}
