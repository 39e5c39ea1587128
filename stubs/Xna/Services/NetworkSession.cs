// Stand-in for XNA Framework 3.1: NetworkSession, a game-server stand-in whose sessions live in this
// process only. Each NetworkSession object is one console's view of a session: Create hosts one,
// Find lists the joinable ones hosted in this process, Join gives another view in which the host's
// gamers are remote. Membership changes at once; the events of a view are queued and raised by that
// view's Update. All shared state is guarded by SyncRoot, because the game updates the session from
// its loading thread too. Invites never arrive: there is no other console.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    /// <summary>
    /// Lacks some members that XNA's NetworkSession has, such as FindGamerById and the
    /// BytesPerSecondSent and BytesPerSecondReceived counters.
    /// </summary>
    public sealed class NetworkSession : IDisposable
    {
        internal static readonly object SyncRoot = new object();
        static readonly List<SessionCore> hostedSessions = new List<SessionCore>();

        readonly SessionCore core;
        readonly Dictionary<GamerEntry, NetworkGamer> gamers = new Dictionary<GamerEntry, NetworkGamer>();
        readonly GamerCollection<NetworkGamer> allGamers = new GamerCollection<NetworkGamer>();
        readonly GamerCollection<LocalNetworkGamer> localGamers = new GamerCollection<LocalNetworkGamer>();
        readonly GamerCollection<NetworkGamer> remoteGamers = new GamerCollection<NetworkGamer>();
        readonly List<Action> pendingEvents = new List<Action>();
        volatile bool isDisposed;

        NetworkSession(SessionCore core)
        {
            this.core = core;
            SimulatedLatency = TimeSpan.Zero;
        }

        internal SessionCore Core
        {
            get { return core; }
        }

        #region Events

        EventHandler<GamerJoinedEventArgs> gamerJoined;

        /// <summary>
        /// A handler added late is also told, on the next Update, of every gamer already in the session.
        /// </summary>
        public event EventHandler<GamerJoinedEventArgs> GamerJoined
        {
            add
            {
                lock (SyncRoot)
                {
                    gamerJoined += value;
                    foreach (NetworkGamer gamer in allGamers)
                    {
                        NetworkGamer g = gamer;
                        Queue(() => value(this, new GamerJoinedEventArgs(g)));
                    }
                }
            }
            remove { lock (SyncRoot) gamerJoined -= value; }
        }
        public event EventHandler<GamerLeftEventArgs> GamerLeft;
        public event EventHandler<GameStartedEventArgs> GameStarted;
        public event EventHandler<GameEndedEventArgs> GameEnded;
        public event EventHandler<NetworkSessionEndedEventArgs> SessionEnded;

        /// <summary>Never raised: there is no other console to send an invite.</summary>
        public static event EventHandler<InviteAcceptedEventArgs> InviteAccepted;

        #endregion

        #region Create, Find and Join

        /// <summary>Hosts a session with the first maxLocalGamers signed-in gamers.</summary>
        public static NetworkSession Create(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers)
        {
            return Create(sessionType, maxLocalGamers, maxGamers, 0, null);
        }

        public static NetworkSession Create(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers,
                                            int privateGamerSlots, NetworkSessionProperties sessionProperties)
        {
            // Nothing checks maxLocalGamers, maxGamers or privateGamerSlots against any range
            // here, while XNA throws ArgumentOutOfRangeException for values outside its limits; in
            // this stub a maxLocalGamers of 0 instead gives an empty list and the
            // InvalidOperationException of the overload below.
            List<SignedInGamer> gamers = new List<SignedInGamer>();
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                if (gamers.Count >= maxLocalGamers)
                    break;
                gamers.Add(gamer);
            }
            return Create(sessionType, gamers, maxGamers, privateGamerSlots, sessionProperties);
        }

        public static NetworkSession Create(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers,
                                            int maxGamers, int privateGamerSlots, NetworkSessionProperties sessionProperties)
        {
            List<SignedInGamer> gamers = new List<SignedInGamer>(localGamers);
            if (gamers.Count == 0)
                throw new InvalidOperationException("A session needs at least one signed-in gamer.");

            // The session keeps its own copy of the properties; all views share it.
            NetworkSessionProperties properties = new NetworkSessionProperties();
            if (sessionProperties != null)
            {
                for (int i = 0; i < properties.Count; i++)
                    properties[i] = sessionProperties[i];
            }

            lock (SyncRoot)
            {
                SessionCore newCore = new SessionCore(sessionType, maxGamers, privateGamerSlots, properties);
                NetworkSession session = new NetworkSession(newCore);
                newCore.HostView = session;
                newCore.Views.Add(session);
                foreach (SignedInGamer gamer in gamers)
                    newCore.AddGamer(gamer, session);
                newCore.HostGamer = newCore.Members[0];
                hostedSessions.Add(newCore);
                return session;
            }
        }

        public static IAsyncResult BeginCreate(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers,
                                               AsyncCallback callback, object asyncState)
        {
            return CompletedAsyncResult.Run(() => Create(sessionType, maxLocalGamers, maxGamers), callback, asyncState);
        }

        public static IAsyncResult BeginCreate(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers,
                                               int privateGamerSlots, NetworkSessionProperties sessionProperties,
                                               AsyncCallback callback, object asyncState)
        {
            return CompletedAsyncResult.Run(
                () => Create(sessionType, maxLocalGamers, maxGamers, privateGamerSlots, sessionProperties),
                callback, asyncState);
        }

        public static IAsyncResult BeginCreate(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers,
                                               int maxGamers, int privateGamerSlots, NetworkSessionProperties sessionProperties,
                                               AsyncCallback callback, object asyncState)
        {
            return CompletedAsyncResult.Run(
                () => Create(sessionType, localGamers, maxGamers, privateGamerSlots, sessionProperties),
                callback, asyncState);
        }

        public static NetworkSession EndCreate(IAsyncResult result)
        {
            return CompletedAsyncResult.End<NetworkSession>(result);
        }

        /// <summary>
        /// The sessions hosted in this process of that type whose properties match every non-null
        /// search property, that are not full and that are in the lobby (or allow join in progress).
        /// Joining one of them later takes up to maxLocalGamers signed-in gamers not yet in it.
        /// </summary>
        public static AvailableNetworkSessionCollection Find(NetworkSessionType sessionType, int maxLocalGamers,
                                                             NetworkSessionProperties searchProperties)
        {
            return Find(sessionType, null, maxLocalGamers, searchProperties);
        }

        public static AvailableNetworkSessionCollection Find(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers,
                                                             NetworkSessionProperties searchProperties)
        {
            List<SignedInGamer> gamers = new List<SignedInGamer>(localGamers);
            return Find(sessionType, gamers, gamers.Count, searchProperties);
        }

        static AvailableNetworkSessionCollection Find(NetworkSessionType sessionType, List<SignedInGamer> localGamers,
                                                      int maxLocalGamers, NetworkSessionProperties searchProperties)
        {
            List<AvailableNetworkSession> found = new List<AvailableNetworkSession>();
            lock (SyncRoot)
            {
                foreach (SessionCore candidate in hostedSessions)
                {
                    // A session counts as full only when all MaxGamers places are taken, private
                    // slots included; XNA keeps private slots for gamers who join by invite, so
                    // there a search does not fill them.
                    if (candidate.Type != sessionType ||
                        candidate.Members.Count >= candidate.MaxGamers ||
                        (candidate.State != NetworkSessionState.Lobby && !candidate.AllowJoinInProgress) ||
                        !candidate.Matches(searchProperties))
                    {
                        continue;
                    }
                    found.Add(new AvailableNetworkSession(candidate, localGamers, maxLocalGamers));
                }
            }
            return new AvailableNetworkSessionCollection(found);
        }

        public static IAsyncResult BeginFind(NetworkSessionType sessionType, int maxLocalGamers,
                                             NetworkSessionProperties searchProperties,
                                             AsyncCallback callback, object asyncState)
        {
            return CompletedAsyncResult.Run(() => Find(sessionType, maxLocalGamers, searchProperties), callback, asyncState);
        }

        public static IAsyncResult BeginFind(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers,
                                             NetworkSessionProperties searchProperties,
                                             AsyncCallback callback, object asyncState)
        {
            return CompletedAsyncResult.Run(() => Find(sessionType, localGamers, searchProperties), callback, asyncState);
        }

        public static AvailableNetworkSessionCollection EndFind(IAsyncResult result)
        {
            return CompletedAsyncResult.End<AvailableNetworkSessionCollection>(result);
        }

        /// <summary>
        /// A new view of the session. Its local gamers are the gamers given to Find, or else up to
        /// Find's maxLocalGamers signed-in gamers, leaving out those already in the session.
        /// </summary>
        public static NetworkSession Join(AvailableNetworkSession availableSession)
        {
            lock (SyncRoot)
            {
                SessionCore joined = availableSession.Core;
                if (!hostedSessions.Contains(joined))
                    throw new NetworkSessionJoinException("The session no longer exists.", NetworkSessionJoinError.SessionNotFound);
                if (joined.State != NetworkSessionState.Lobby && !joined.AllowJoinInProgress)
                    throw new NetworkSessionJoinException("The session is not joinable.", NetworkSessionJoinError.SessionNotJoinable);

                List<SignedInGamer> joining = new List<SignedInGamer>();
                IEnumerable<SignedInGamer> candidates = availableSession.LocalGamers;
                if (candidates == null)
                    candidates = Gamer.SignedInGamers;
                foreach (SignedInGamer gamer in candidates)
                {
                    if (joining.Count >= availableSession.MaxLocalGamers)
                        break;
                    if (!joined.Contains(gamer))
                        joining.Add(gamer);
                }

                if (joining.Count == 0)
                    throw new NetworkSessionJoinException("No signed-in gamer is free to join the session.", NetworkSessionJoinError.SessionNotJoinable);
                // The check against MaxGamers lets joiners take private slots as well, unlike XNA,
                // which keeps them for invited gamers.
                if (joined.Members.Count + joining.Count > joined.MaxGamers)
                    throw new NetworkSessionJoinException("The session is full.", NetworkSessionJoinError.SessionFull);

                NetworkSession session = new NetworkSession(joined);
                foreach (GamerEntry entry in joined.Members)
                    session.GamerAdded(entry);
                joined.Views.Add(session);
                foreach (SignedInGamer gamer in joining)
                    joined.AddGamer(gamer, session);
                return session;
            }
        }

        public static IAsyncResult BeginJoin(AvailableNetworkSession availableSession, AsyncCallback callback, object asyncState)
        {
            return CompletedAsyncResult.Run(() => Join(availableSession), callback, asyncState);
        }

        public static NetworkSession EndJoin(IAsyncResult result)
        {
            return CompletedAsyncResult.End<NetworkSession>(result);
        }

        /// <summary>Completes at once; EndJoinInvited throws, as no invite can exist.</summary>
        public static IAsyncResult BeginJoinInvited(IEnumerable<SignedInGamer> localGamers, AsyncCallback callback, object asyncState)
        {
            return CompletedAsyncResult.Run(() =>
            {
                throw new NetworkSessionJoinException("There is no invited session to join.", NetworkSessionJoinError.SessionNotFound);
            }, callback, asyncState);
        }

        public static NetworkSession EndJoinInvited(IAsyncResult result)
        {
            return CompletedAsyncResult.End<NetworkSession>(result);
        }

        #endregion

        #region Properties

        public GamerCollection<NetworkGamer> AllGamers
        {
            get { return allGamers; }
        }

        public GamerCollection<LocalNetworkGamer> LocalGamers
        {
            get { return localGamers; }
        }

        public GamerCollection<NetworkGamer> RemoteGamers
        {
            get { return remoteGamers; }
        }

        public NetworkGamer Host
        {
            get
            {
                lock (SyncRoot)
                {
                    return GamerFor(core.HostGamer);
                }
            }
        }

        public bool IsHost
        {
            get { return core.HostView == this; }
        }

        public bool IsEveryoneReady
        {
            get
            {
                lock (SyncRoot)
                {
                    if (allGamers.Count == 0)
                        return false;
                    foreach (NetworkGamer gamer in allGamers)
                    {
                        if (!gamer.IsReady)
                            return false;
                    }
                    return true;
                }
            }
        }

        /// <summary>Ended once the host has left, and for a view that has been disposed.</summary>
        public NetworkSessionState SessionState
        {
            get
            {
                lock (SyncRoot)
                {
                    return (isDisposed || core.Ended) ? NetworkSessionState.Ended : core.State;
                }
            }
        }

        public NetworkSessionType SessionType
        {
            get { return core.Type; }
        }

        /// <summary>Shared by all views of the session; keeps what is set.</summary>
        public NetworkSessionProperties SessionProperties
        {
            get { return core.Properties; }
        }

        public int MaxGamers
        {
            get { return core.MaxGamers; }
        }

        public int PrivateGamerSlots
        {
            get { return core.PrivateGamerSlots; }
        }

        public bool AllowHostMigration
        {
            get { return core.AllowHostMigration; }
            // The value is only stored; nothing here reads it. When the host's view is disposed,
            // the session ends even if host migration is allowed, while XNA then moves the host
            // role to another console.
            set { core.AllowHostMigration = value; }
        }

        public bool AllowJoinInProgress
        {
            get { return core.AllowJoinInProgress; }
            set { core.AllowJoinInProgress = value; }
        }

        /// <summary>Kept as set; delivery is never delayed.</summary>
        public TimeSpan SimulatedLatency { get; set; }

        /// <summary>Kept as set; no packet is ever lost.</summary>
        public float SimulatedPacketLoss { get; set; }

        public bool IsDisposed
        {
            get { return isDisposed; }
        }

        #endregion

        #region Methods

        /// <summary>Host only: Lobby to Playing; every view gets GameStarted.</summary>
        public void StartGame()
        {
            lock (SyncRoot)
            {
                CheckHostCall();
                if (core.State != NetworkSessionState.Lobby)
                    throw new InvalidOperationException("The game can only be started from the lobby.");
                core.State = NetworkSessionState.Playing;
                foreach (NetworkSession view in core.Views)
                    view.Queue(() => Raise(view.GameStarted, view, new GameStartedEventArgs()));
            }
        }

        /// <summary>Host only: Playing back to Lobby with nobody ready; every view gets GameEnded.</summary>
        public void EndGame()
        {
            lock (SyncRoot)
            {
                CheckHostCall();
                if (core.State != NetworkSessionState.Playing)
                    throw new InvalidOperationException("The game can only be ended while it is playing.");
                core.State = NetworkSessionState.Lobby;
                core.ResetReady();
                foreach (NetworkSession view in core.Views)
                    view.Queue(() => Raise(view.GameEnded, view, new GameEndedEventArgs()));
            }
        }

        /// <summary>Host only: marks every gamer as not ready.</summary>
        public void ResetReady()
        {
            lock (SyncRoot)
            {
                CheckHostCall();
                core.ResetReady();
            }
        }

        /// <summary>Raises the events queued for this view, in order.</summary>
        public void Update()
        {
            List<Action> events;
            lock (SyncRoot)
            {
                if (isDisposed)
                    throw new ObjectDisposedException("NetworkSession");
                events = new List<Action>(pendingEvents);
                pendingEvents.Clear();
            }

            foreach (Action raise in events)
            {
                // A handler may dispose of the session (the game does on SessionEnded).
                if (isDisposed)
                    break;
                raise();
            }
        }

        /// <summary>
        /// Leaves the session: the other views get GamerLeft for this view's gamers; if this view is
        /// the host's, the session ends and the other views get SessionEnded (HostEndedSession) first.
        /// May be called more than once.
        /// </summary>
        public void Dispose()
        {
            lock (SyncRoot)
            {
                if (isDisposed)
                    return;
                isDisposed = true;
                pendingEvents.Clear();

                core.Views.Remove(this);
                List<GamerEntry> leaving = core.Members.FindAll(entry => entry.Owner == this);
                foreach (GamerEntry entry in leaving)
                    core.Members.Remove(entry);

                // The session ends when the host's view leaves, whatever AllowHostMigration says.
                if (core.HostView == this)
                {
                    core.Ended = true;
                    hostedSessions.Remove(core);
                    foreach (NetworkSession view in core.Views)
                    {
                        NetworkSession v = view;
                        v.Queue(() => Raise(v.SessionEnded, v, new NetworkSessionEndedEventArgs(NetworkSessionEndReason.HostEndedSession)));
                    }
                }

                foreach (NetworkSession view in core.Views)
                {
                    foreach (GamerEntry entry in leaving)
                        view.GamerRemoved(entry);
                }
            }
        }

        #endregion

        #region Internals (called under SyncRoot)

        void CheckHostCall()
        {
            if (isDisposed)
                throw new ObjectDisposedException("NetworkSession");
            if (!IsHost)
                throw new InvalidOperationException("Only the host can do this.");
        }

        void Queue(Action raise)
        {
            pendingEvents.Add(raise);
        }

        static void Raise<T>(EventHandler<T> handler, NetworkSession sender, T args) where T : EventArgs
        {
            if (handler != null)
                handler(sender, args);
        }

        /// <summary>Adds this view's object for a gamer who is in (or has just joined) the session.</summary>
        internal void GamerAdded(GamerEntry entry)
        {
            NetworkGamer gamer;
            if (entry.Owner == this)
            {
                LocalNetworkGamer local = new LocalNetworkGamer(this, entry);
                localGamers.AddGamer(local);
                gamer = local;
            }
            else
            {
                gamer = new NetworkGamer(this, entry);
                remoteGamers.AddGamer(gamer);
            }
            gamers[entry] = gamer;
            allGamers.AddGamer(gamer);
            // Handlers added later hear of this gamer from their own replay.
            EventHandler<GamerJoinedEventArgs> handlers = gamerJoined;
            Queue(() => Raise(handlers, this, new GamerJoinedEventArgs(gamer)));
        }

        internal void GamerRemoved(GamerEntry entry)
        {
            NetworkGamer gamer = gamers[entry];
            allGamers.RemoveGamer(gamer);
            remoteGamers.RemoveGamer(gamer);
            Queue(() => Raise(GamerLeft, this, new GamerLeftEventArgs(gamer)));
        }

        /// <summary>This view's object for a gamer; kept after the gamer leaves, for packets still queued.</summary>
        internal NetworkGamer GamerFor(GamerEntry entry)
        {
            NetworkGamer gamer;
            gamers.TryGetValue(entry, out gamer);
            return gamer;
        }

        /// <summary>Delivers a packet to every local gamer of every view (or only to the recipient).</summary>
        internal void Send(GamerEntry sender, byte[] data, GamerEntry recipient)
        {
            lock (SyncRoot)
            {
                if (isDisposed)
                    throw new ObjectDisposedException("NetworkSession");
                foreach (NetworkSession view in core.Views)
                {
                    foreach (LocalNetworkGamer gamer in view.localGamers)
                    {
                        if (recipient == null || gamer.Entry == recipient)
                            gamer.Deliver(data, sender);
                    }
                }
            }
        }

        #endregion
    }

    /// <summary>The state one session shares between its views.</summary>
    internal sealed class SessionCore
    {
        internal readonly List<NetworkSession> Views = new List<NetworkSession>();
        internal readonly List<GamerEntry> Members = new List<GamerEntry>();
        internal readonly NetworkSessionType Type;
        internal readonly int MaxGamers;
        internal readonly int PrivateGamerSlots;
        internal readonly NetworkSessionProperties Properties;
        internal NetworkSessionState State = NetworkSessionState.Lobby;
        internal bool Ended;
        internal bool AllowHostMigration;
        internal bool AllowJoinInProgress;
        internal NetworkSession HostView;
        internal GamerEntry HostGamer;
        byte nextId;

        internal SessionCore(NetworkSessionType type, int maxGamers, int privateGamerSlots, NetworkSessionProperties properties)
        {
            Type = type;
            MaxGamers = maxGamers;
            PrivateGamerSlots = privateGamerSlots;
            Properties = properties;
        }

        internal void AddGamer(SignedInGamer gamer, NetworkSession owner)
        {
            GamerEntry entry = new GamerEntry(nextId++, gamer, owner);
            Members.Add(entry);
            foreach (NetworkSession view in Views)
                view.GamerAdded(entry);
        }

        internal bool Contains(SignedInGamer gamer)
        {
            foreach (GamerEntry entry in Members)
            {
                if (entry.SignedInGamer == gamer)
                    return true;
            }
            return false;
        }

        internal bool Matches(NetworkSessionProperties searchProperties)
        {
            if (searchProperties == null)
                return true;
            for (int i = 0; i < searchProperties.Count; i++)
            {
                if (searchProperties[i].HasValue && searchProperties[i] != Properties[i])
                    return false;
            }
            return true;
        }

        internal void ResetReady()
        {
            foreach (GamerEntry entry in Members)
                entry.IsReady = false;
        }
    }

    /// <summary>One gamer of a session, as all views share it.</summary>
    internal sealed class GamerEntry
    {
        internal readonly byte Id;
        internal readonly SignedInGamer SignedInGamer;
        internal readonly NetworkSession Owner;
        internal volatile bool IsReady;

        internal GamerEntry(byte id, SignedInGamer signedInGamer, NetworkSession owner)
        {
            Id = id;
            SignedInGamer = signedInGamer;
            Owner = owner;
        }
    }
}
