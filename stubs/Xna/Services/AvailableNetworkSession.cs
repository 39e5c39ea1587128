// Stand-in for XNA Framework 3.1: AvailableNetworkSession and AvailableNetworkSessionCollection, the
// result of NetworkSession.Find (sessions hosted in this process).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    /// <summary>
    /// Has no QualityOfService property, unlike XNA's AvailableNetworkSession.
    /// </summary>
    public sealed class AvailableNetworkSession
    {
        internal readonly SessionCore Core;
        /// <summary>The gamers given to Find, or null when Find was given a count.</summary>
        internal readonly List<SignedInGamer> LocalGamers;
        internal readonly int MaxLocalGamers;

        internal AvailableNetworkSession(SessionCore core, List<SignedInGamer> localGamers, int maxLocalGamers)
        {
            Core = core;
            LocalGamers = localGamers;
            MaxLocalGamers = maxLocalGamers;
        }

        public int CurrentGamerCount
        {
            get
            {
                lock (NetworkSession.SyncRoot)
                {
                    return Core.Members.Count;
                }
            }
        }

        public string HostGamertag
        {
            get { return Core.HostGamer.SignedInGamer.Gamertag; }
        }

        public int OpenPrivateGamerSlots
        {
            get { return Core.PrivateGamerSlots; }
        }

        public int OpenPublicGamerSlots
        {
            get { return Math.Max(0, Core.MaxGamers - Core.PrivateGamerSlots - CurrentGamerCount); }
        }

        public NetworkSessionProperties SessionProperties
        {
            get { return Core.Properties; }
        }
    }

    public sealed class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>, IDisposable
    {
        bool isDisposed;

        internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> sessions)
            : base(sessions)
        {
        }

        public bool IsDisposed
        {
            get { return isDisposed; }
        }

        public void Dispose()
        {
            isDisposed = true;
        }
    }
}
