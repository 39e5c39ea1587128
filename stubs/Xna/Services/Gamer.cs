// Stand-in for XNA Framework 3.1: Gamer, SignedInGamer and the gamer's privileges and presence.
// The console's profiles are local ones: not signed in to LIVE, no guests, no privileges.
namespace Microsoft.Xna.Framework.GamerServices
{
    public abstract class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        readonly string gamertag;

        internal Gamer(string gamertag)
        {
            this.gamertag = gamertag;
        }

        /// <summary>The profiles signed in on this console; "Player1" on pad One at start.</summary>
        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }

        public string Gamertag
        {
            get { return gamertag; }
        }

        public string DisplayName
        {
            get { return gamertag; }
        }

        public object Tag { get; set; }
    }

    public sealed class SignedInGamer : Gamer
    {
        readonly PlayerIndex playerIndex;
        readonly GamerPrivileges privileges = new GamerPrivileges();
        readonly GamerPresence presence = new GamerPresence();

        internal SignedInGamer(string gamertag, PlayerIndex playerIndex)
            : base(gamertag)
        {
            this.playerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }

        public bool IsSignedInToLive
        {
            get { return false; }
        }

        public bool IsGuest
        {
            get { return false; }
        }

        public GamerPrivileges Privileges
        {
            get { return privileges; }
        }

        public GamerPresence Presence
        {
            get { return presence; }
        }
    }

    /// <summary>A local profile has none of the LIVE privileges.</summary>
    public sealed class GamerPrivileges
    {
        internal GamerPrivileges() { }

        public bool AllowOnlineSessions { get { return false; } }
        public bool AllowPremiumContent { get { return false; } }
        public bool AllowPurchaseContent { get { return false; } }
        public bool AllowTradeContent { get { return false; } }
    }

    public sealed class GamerPresence
    {
        internal GamerPresence() { }

        public GamerPresenceMode PresenceMode { get; set; }
    }

    public enum GamerPresenceMode
    {
        None,
        SinglePlayer,
        Multiplayer,
        LocalCoOp,
        InTitleScreen,
        ConfiguringSettings,
        LookingForGames
    }
}
