/*
 * Keeps the game's high-score tables and shares them with other consoles. Table 0 holds the tank
 * game's scores, whose message starts with "1" (single player) or "2" (co-op) followed by the
 * level; tables 1 to 7 hold the surf tracks' scores. Every table is kept best first. Scores made
 * on this console are marked IsLocal; scores received from another console are not.
 *
 * The tables are loaded from storage once the storage device is ready, and saved when a score is
 * added or saveSoon_ is set. While the component is enabled it swaps its records with other
 * consoles: every so often it looks for a session of its own kind (the session properties given
 * to the constructor), joins one or else hosts one, sends all its records, merges the records that
 * arrive, and leaves again. One instance exists, reached through Global.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace GameStateManagement
{
    public class HighscoreComponent : GameComponent
    {
        #region Fields

        /// <summary>
        /// The one instance, set by the constructor.
        /// </summary>
        public static HighscoreComponent Global;

        /// <summary>
        /// Names this console's part in the score exchange; Highscore.cs puts it in front of its
        /// trace lines.
        /// </summary>
        public static string HostType = "Highscores";

        /// <summary>
        /// Asks for a save; the next Update writes the tables once storage is ready.
        /// </summary>
        public bool saveSoon_;

        /// <summary>
        /// Raised when a table gains a score, with that table's best score.
        /// </summary>
        public event HighscoresChanged HighscoresChanged;

        /// <summary>
        /// The table that holds the tank game's scores; the surf tracks use their track numbers.
        /// </summary>
        const int GameTable = 0;

        const string FileName = "highscores.dat";

        /// <summary>
        /// Time between two exchanges, time a hosted session stays open for others to find, and
        /// time spent in a joined session before leaving it.
        /// </summary>
        internal static readonly TimeSpan RetryTime = TimeSpan.FromSeconds(30);
        static readonly TimeSpan HostTime = TimeSpan.FromSeconds(60);
        static readonly TimeSpan JoinTime = TimeSpan.FromSeconds(5);

        const int MaxGamers = 8;

        /// <summary>
        /// A packet is sent once it holds more than this many bytes of records.
        /// </summary>
        const int PacketBytes = 1000;

        Dictionary<int, List<Highscore>> tables = new Dictionary<int, List<Highscore>>();

        NetworkSessionProperties sessionProperties;
        string gameName;
        bool loaded;

        /// <summary>
        /// The exchange: at most one of the three operations runs at a time, and the session
        /// exists only between a finished create or join and the end of the exchange.
        /// </summary>
        IAsyncResult findResult;
        IAsyncResult createResult;
        IAsyncResult joinResult;
        NetworkSession session;
        bool sendRecords;
        TimeSpan timer = RetryTime;

        PacketWriter packetWriter = new PacketWriter();
        PacketReader packetReader = new PacketReader();

        #endregion

        #region Initialization

        public HighscoreComponent(Game game, NetworkSessionProperties props, string gameName)
            : base(game)
        {
            sessionProperties = props;
            this.gameName = gameName;
            Global = this;

            // This handler is added before the game's own (GameStateManagementGame hooks the
            // event after adding this component), so the exchange session is gone before the
            // invited session is joined.
            NetworkSession.InviteAccepted += delegate(object sender, InviteAcceptedEventArgs e)
            {
                EndExchange();
            };
        }

        #endregion

        #region Scores

        /// <summary>
        /// Records a tank game score made with pads: one gamer's name for a single player game,
        /// both names for a co-op game.
        /// </summary>
        public void SetNewScore(PlayerIndex p1, PlayerIndex p2, long score, string message, bool multiplayer, out DateTime when)
        {
            SetNewScore(PlayerIndexExtensions.NameFromPlayer(p1), PlayerIndexExtensions.NameFromPlayer(p2),
                score, message, multiplayer, out when);
        }

        /// <summary>
        /// Records a tank game score made by gamertags (the network game).
        /// </summary>
        public void SetNewScore(string gamertag1, string gamertag2, long score, string message, bool multiplayer, out DateTime when)
        {
            when = DateTime.Now;

            string gamer = gamertag1;
            if (multiplayer)
            {
                gamer = gamertag1 + " & " + gamertag2;
            }

            AddScore(GameTable, gamer, score, message, when, true);
        }

        /// <summary>
        /// Records a surf track score made on this console.
        /// </summary>
        public void SetNewScore(int track, PlayerIndex player, int score, string message)
        {
            AddScore(track, PlayerIndexExtensions.NameFromPlayer(player), score, message, DateTime.Now, true);
        }

        /// <summary>
        /// Hands over a surf track score from Scores' global lists, which already carries its
        /// time; a record the table knows already is not added again.
        /// </summary>
        public void SetNewScore(int track, string gamer, int score, string message, DateTime when)
        {
            AddScore(track, gamer, score, message, when, false);
        }

        void AddScore(int track, string gamer, long score, string message, DateTime when, bool isLocal)
        {
            Highscore hs = new Highscore();
            hs.When = when;
            hs.Gamer = gamer;
            hs.Score = score;
            hs.Message = message;
            hs.IsLocal = isLocal;

            if (Merge(track, hs))
            {
                saveSoon_ = true;
                Save();
            }
        }

        /// <summary>
        /// Fills dest best first with the tank game's scores whose message starts with filter
        /// ("1" single player, "2" multiplayer; an empty filter takes all). The rest of dest is
        /// cleared, so the first null ends the list.
        /// </summary>
        public void GetHighscores(Highscore[] dest, string filter)
        {
            Array.Clear(dest, 0, dest.Length);

            int count = 0;
            foreach (Highscore hs in GetTable(GameTable))
            {
                if (count == dest.Length)
                {
                    break;
                }

                if (!string.IsNullOrEmpty(filter) && !hs.Message.StartsWith(filter))
                {
                    continue;
                }

                dest[count] = hs;
                count++;
            }
        }

        /// <summary>
        /// The "show all" list of HighScoreScreen: every score of the filter, whoever made it, so
        /// the player makes no difference to what is listed.
        /// </summary>
        public void GetHighscores(Highscore[] dest, PlayerIndex player, string filter)
        {
            GetHighscores(dest, filter);
        }

        /// <summary>
        /// Fills dest best first with a surf track's scores and returns how many were written.
        /// </summary>
        public int GetHighscores(int track, Highscore[] dest)
        {
            List<Highscore> table = GetTable(track);

            int count = Math.Min(table.Count, dest.Length);
            table.CopyTo(0, dest, 0, count);

            return count;
        }

        /// <summary>
        /// Removes every record that repeats an earlier one of its table; the one kept stays
        /// local if either was.
        /// </summary>
        public void RemoveDuplicates()
        {
            foreach (List<Highscore> table in tables.Values)
            {
                for (int i = 0; i < table.Count; i++)
                {
                    for (int j = table.Count - 1; j > i; j--)
                    {
                        if (SameRecord(table[i], table[j]))
                        {
                            table[i].IsLocal = table[i].IsLocal || table[j].IsLocal;
                            table.RemoveAt(j);
                            saveSoon_ = true;
                        }
                    }
                }
            }
        }

        List<Highscore> GetTable(int track)
        {
            List<Highscore> table;
            if (!tables.TryGetValue(track, out table))
            {
                table = new List<Highscore>();
                tables.Add(track, table);
            }
            return table;
        }

        /// <summary>
        /// Adds a record its table does not know yet and keeps the table best first
        /// (Highscore.CompareTo puts the higher score first). Returns whether it was added.
        /// </summary>
        bool Merge(int track, Highscore hs)
        {
            List<Highscore> table = GetTable(track);

            foreach (Highscore known in table)
            {
                if (SameRecord(known, hs))
                {
                    return false;
                }
            }

            table.Add(hs);
            table.Sort();

            if (HighscoresChanged != null)
            {
                HighscoresChanged(this, table[0]);
            }

            return true;
        }

        static bool SameRecord(Highscore a, Highscore b)
        {
            return a.When == b.When && a.Gamer == b.Gamer && a.Score == b.Score && a.Message == b.Message;
        }

        #endregion

        #region Update

        /// <summary>
        /// Loads the tables once storage is ready, saves them when asked, and, while enabled,
        /// runs the exchange. GameplayScreen also calls this directly at game over, which may
        /// happen while the component is disabled, so the exchange checks Enabled itself.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (!loaded)
            {
                Load();
            }

            if (saveSoon_)
            {
                Save();
            }

            if (Enabled)
            {
                UpdateExchange(gameTime);
            }
        }

        /// <summary>
        /// MultiplayerMenuScreen disables the component before the player creates or looks for a
        /// session, so the exchange ends here, before the player's own session exists.
        /// </summary>
        protected override void OnEnabledChanged(object sender, EventArgs args)
        {
            base.OnEnabledChanged(sender, args);

            if (!Enabled)
            {
                EndExchange();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                EndExchange();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Storage

        /// <summary>
        /// Reads the file written by Save. The storage device is chosen elsewhere (ScreenManager);
        /// until it is ready nothing is read and the next Update tries again. Records read are
        /// merged, so scores made before the load are kept.
        /// </summary>
        void Load()
        {
            if (ScreenManager.storageDevice == null || !ScreenManager.storageDevice.IsConnected)
            {
                return;
            }

            try
            {
                using (StorageContainer container = ScreenManager.storageDevice.OpenContainer(gameName))
                {
                    // Counted as loaded once the container opens, even if the file turns out to be
                    // unreadable; a container that fails to open is tried again next time.
                    loaded = true;

                    string filepath = Path.Combine(container.Path, FileName);

                    if (File.Exists(filepath))
                    {
                        using (BinaryReader reader = new BinaryReader(File.OpenRead(filepath)))
                        {
                            int count = reader.ReadInt32();
                            for (int i = 0; i < count; i++)
                            {
                                int track = reader.ReadInt32();
                                Highscore hs = new Highscore();
                                hs.IsLocal = reader.ReadBoolean();
                                hs.When = new DateTime(reader.ReadInt64());
                                hs.Gamer = reader.ReadString();
                                hs.Score = reader.ReadInt64();
                                hs.Message = reader.ReadString();
                                Merge(track, hs);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(String.Format("{0}: {1}", HostType, e.Message));
            }
        }

        /// <summary>
        /// Writes every table: the number of records, then for each its table, IsLocal and the
        /// fields of Highscore.Write. The file is written with a BinaryWriter of its own, because
        /// Highscore.Write needs a PacketWriter and Highscore.Encode separates the fields with ';',
        /// which a surf track message may hold. The file is read first if it has not been yet
        /// (Update does not run while the component is disabled, as during a network game), so a
        /// save never replaces scores not yet loaded.
        /// </summary>
        void Save()
        {
            if (!loaded)
            {
                Load();
            }

            if (!loaded || !ScreenManager.storageDevice.IsConnected)
            {
                return;
            }

            saveSoon_ = false;

            try
            {
                using (StorageContainer container = ScreenManager.storageDevice.OpenContainer(gameName))
                {
                    string filepath = Path.Combine(container.Path, FileName);

                    using (BinaryWriter writer = new BinaryWriter(File.Create(filepath)))
                    {
                        int count = 0;
                        foreach (List<Highscore> table in tables.Values)
                        {
                            count += table.Count;
                        }
                        writer.Write(count);

                        foreach (KeyValuePair<int, List<Highscore>> table in tables)
                        {
                            foreach (Highscore hs in table.Value)
                            {
                                writer.Write(table.Key);
                                writer.Write(hs.IsLocal);
                                writer.Write(hs.When.Ticks);
                                writer.Write(hs.Gamer);
                                writer.Write(hs.Score);
                                writer.Write(hs.Message);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(String.Format("{0}: {1}", HostType, e.Message));
            }
        }

        #endregion

        #region Exchange

        /// <summary>
        /// One step of the exchange. The rule that keeps it out of the player's way: it runs only
        /// while no other NetworkSession is registered in Game.Services (NetworkSessionComponent
        /// registers the player's session there), and it is ended at once when such a session
        /// shows up, when the component is disabled (before the player creates or finds a
        /// session) and when an invite is accepted. So the exchange session never exists at the
        /// same time as the player's own.
        /// </summary>
        void UpdateExchange(GameTime gameTime)
        {
            if (Game.Services.GetService(typeof(NetworkSession)) != null)
            {
                EndExchange();
                return;
            }

            timer -= gameTime.ElapsedGameTime;

            try
            {
                if (findResult != null)
                {
                    if (findResult.IsCompleted)
                    {
                        IAsyncResult result = findResult;
                        findResult = null;

                        AvailableNetworkSessionCollection available = NetworkSession.EndFind(result);

                        // Join the first session found; when there is none, host one for the
                        // others to find.
                        if (available.Count > 0)
                        {
                            joinResult = NetworkSession.BeginJoin(available[0], null, null);
                        }
                        else
                        {
                            createResult = NetworkSession.BeginCreate(sessionType, localGamers, MaxGamers, 0,
                                sessionProperties, null, null);
                        }
                    }
                }
                else if (createResult != null)
                {
                    if (createResult.IsCompleted)
                    {
                        IAsyncResult result = createResult;
                        createResult = null;

                        StartSession(NetworkSession.EndCreate(result), HostTime);
                    }
                }
                else if (joinResult != null)
                {
                    if (joinResult.IsCompleted)
                    {
                        IAsyncResult result = joinResult;
                        joinResult = null;

                        StartSession(NetworkSession.EndJoin(result), JoinTime);
                    }
                }
                else if (session != null)
                {
                    UpdateSession();

                    if (timer <= TimeSpan.Zero || session.SessionState == NetworkSessionState.Ended)
                    {
                        EndExchange();
                    }
                }
                else if (timer <= TimeSpan.Zero)
                {
                    timer = RetryTime;
                    BeginExchange();
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(String.Format("{0}: {1}", HostType, e.Message));
                EndExchange();
            }
        }

        /// <summary>
        /// The gamer and the session type of the exchange being made, chosen by BeginExchange.
        /// </summary>
        List<SignedInGamer> localGamers;
        NetworkSessionType sessionType;

        /// <summary>
        /// Looks for an exchange session with the first signed-in gamer: over LIVE when that
        /// gamer may play online, otherwise over System Link. Without a signed-in gamer it waits
        /// for the next turn.
        /// </summary>
        void BeginExchange()
        {
            SignedInGamer gamer = null;
            foreach (SignedInGamer g in Gamer.SignedInGamers)
            {
                gamer = g;
                break;
            }

            if (gamer == null)
            {
                return;
            }

            localGamers = new List<SignedInGamer>();
            localGamers.Add(gamer);

            if (gamer.IsSignedInToLive && gamer.Privileges.AllowOnlineSessions)
            {
                sessionType = NetworkSessionType.PlayerMatch;
            }
            else
            {
                sessionType = NetworkSessionType.SystemLink;
            }

            findResult = NetworkSession.BeginFind(sessionType, localGamers, sessionProperties, null, null);
        }

        void StartSession(NetworkSession newSession, TimeSpan time)
        {
            session = newSession;
            timer = time;

            if (session.IsHost)
            {
                HostType = "Highscores host";
            }
            else
            {
                HostType = "Highscores client";
            }

            // Records go out as soon as the session is there, and again whenever someone joins,
            // so a console that joins later also gets them.
            sendRecords = true;
            session.GamerJoined += delegate(object sender, GamerJoinedEventArgs e)
            {
                sendRecords = true;
            };
        }

        /// <summary>
        /// Pumps the session, sends the records when asked and merges the records that arrive
        /// from other consoles (a gamer's own packets come back to it and are skipped).
        /// </summary>
        void UpdateSession()
        {
            session.Update();

            foreach (LocalNetworkGamer gamer in session.LocalGamers)
            {
                if (sendRecords)
                {
                    SendRecords(gamer);
                    sendRecords = false;
                }

                while (gamer.IsDataAvailable)
                {
                    NetworkGamer sender;
                    gamer.ReceiveData(packetReader, out sender);

                    if (sender != null && !sender.IsLocal)
                    {
                        ReadRecords();
                    }
                }
            }
        }

        /// <summary>
        /// Each record is its table number (a byte) followed by Highscore.Write; a packet holds
        /// as many records as fit in about PacketBytes.
        /// </summary>
        void SendRecords(LocalNetworkGamer gamer)
        {
            foreach (KeyValuePair<int, List<Highscore>> table in tables)
            {
                foreach (Highscore hs in table.Value)
                {
                    packetWriter.Write((byte)table.Key);
                    hs.Write(packetWriter);

                    if (packetWriter.Length > PacketBytes)
                    {
                        gamer.SendData(packetWriter, SendDataOptions.ReliableInOrder);
                    }
                }
            }

            if (packetWriter.Length > 0)
            {
                gamer.SendData(packetWriter, SendDataOptions.ReliableInOrder);
            }
        }

        void ReadRecords()
        {
            bool added = false;

            while (packetReader.Position < packetReader.Length)
            {
                int track = packetReader.ReadByte();

                Highscore hs = new Highscore();
                if (!hs.Read(packetReader))
                {
                    break;
                }

                if (Merge(track, hs))
                {
                    added = true;
                }
            }

            if (added)
            {
                saveSoon_ = true;
            }
        }

        /// <summary>
        /// Ends the exchange: an operation still running is finished (End waits for it) and any
        /// session it makes is disposed at once, then the exchange session is disposed. The next
        /// exchange starts after RetryTime.
        /// </summary>
        void EndExchange()
        {
            try
            {
                if (findResult != null)
                {
                    NetworkSession.EndFind(findResult);
                }
                if (createResult != null)
                {
                    NetworkSession.EndCreate(createResult).Dispose();
                }
                if (joinResult != null)
                {
                    NetworkSession.EndJoin(joinResult).Dispose();
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(String.Format("{0}: {1}", HostType, e.Message));
            }

            findResult = null;
            createResult = null;
            joinResult = null;

            if (session != null)
            {
                session.Dispose();
                session = null;
            }

            HostType = "Highscores";
            timer = RetryTime;
        }

        #endregion
    }
}
