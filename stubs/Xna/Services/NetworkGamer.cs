// Stand-in for XNA Framework 3.1: NetworkGamer and LocalNetworkGamer. Each NetworkSession object (one
// console's view of a session) has its own gamer objects, so Tag is per view; Id, Gamertag and IsReady
// are shared by all views of the session.
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public class NetworkGamer : Gamer
    {
        readonly NetworkSession session;
        internal readonly GamerEntry Entry;

        internal NetworkGamer(NetworkSession session, GamerEntry entry)
            : base(entry.SignedInGamer.Gamertag)
        {
            this.session = session;
            Entry = entry;
        }

        /// <summary>Unique within the session and the same in every view of it.</summary>
        public byte Id
        {
            get { return Entry.Id; }
        }

        /// <summary>True when the gamer plays on the console whose view this is.</summary>
        public bool IsLocal
        {
            get { return Entry.Owner == session; }
        }

        public bool IsHost
        {
            get { return session.Core.HostGamer == Entry; }
        }

        public bool IsReady
        {
            get { return Entry.IsReady; }
        }

        public NetworkSession Session
        {
            get { return session; }
        }
    }

    public sealed class LocalNetworkGamer : NetworkGamer
    {
        readonly Queue<Packet> inbound = new Queue<Packet>();

        internal LocalNetworkGamer(NetworkSession session, GamerEntry entry)
            : base(session, entry)
        {
        }

        public SignedInGamer SignedInGamer
        {
            get { return Entry.SignedInGamer; }
        }

        public new bool IsReady
        {
            get { return Entry.IsReady; }
            set { Entry.IsReady = value; }
        }

        public bool IsDataAvailable
        {
            get
            {
                lock (NetworkSession.SyncRoot)
                {
                    return inbound.Count > 0;
                }
            }
        }

        /// <summary>
        /// Delivers a copy of the written bytes to every gamer of the session, this one included,
        /// and empties the writer. Delivery is immediate, reliable and in order whatever the options.
        /// </summary>
        public void SendData(PacketWriter data, SendDataOptions options)
        {
            Session.Send(Entry, data.TakeData(), null);
        }

        /// <summary>Delivers a copy of the written bytes to one gamer only and empties the writer.</summary>
        public void SendData(PacketWriter data, SendDataOptions options, NetworkGamer recipient)
        {
            Session.Send(Entry, data.TakeData(), recipient.Entry);
        }

        /// <summary>
        /// Replaces the reader's contents with the next packet (read from its start) and gives the
        /// sender as this view's gamer object. Returns the packet's length, or 0 when none is waiting.
        /// </summary>
        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            Packet packet;
            lock (NetworkSession.SyncRoot)
            {
                if (inbound.Count == 0)
                {
                    sender = null;
                    data.SetData(new byte[0]);
                    return 0;
                }
                packet = inbound.Dequeue();
                sender = Session.GamerFor(packet.Sender);
            }
            data.SetData(packet.Data);
            return packet.Data.Length;
        }

        /// <summary>Called under NetworkSession.SyncRoot.</summary>
        internal void Deliver(byte[] data, GamerEntry sender)
        {
            inbound.Enqueue(new Packet(data, sender));
        }
    }

    internal struct Packet
    {
        public readonly byte[] Data;
        public readonly GamerEntry Sender;

        public Packet(byte[] data, GamerEntry sender)
        {
            Data = data;
            Sender = sender;
        }
    }
}
