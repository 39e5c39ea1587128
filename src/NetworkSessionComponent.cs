/*
 * Ties one network session to the game's component list and its services, and turns the session's
 * events into screen changes. Create registers the session and adds the component. Update then
 * pumps the session each frame and sets a static flag telling whether a session exists. A session
 * that ends or fails goes through the private LeaveSession, which disposes of the component,
 * unwinds the screen stack and shows the stored end message. The static helpers handle joining
 * from an invite, confirmed or error-driven leaving, and choosing which signed-in gamers take
 * part. Only one such component is expected, because FindSessionComponent returns the first one it
 * finds.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using System.Collections.Generic;
using System.Linq;

namespace GameStateManagement
{
    class NetworkSessionComponent : GameComponent
    {
        public const int MaxGamers = 2;
        public const int MaxLocalGamers = 1;

        ScreenManager screenManager;
        NetworkSession networkSession;
        /// <summary>
        /// Found in Initialize; join and leave notices are shown only when this display exists.
        /// </summary>
        IMessageDisplay messageDisplay;
        bool notifyWhenPlayersJoinOrLeave;
        /// <summary>
        /// Set by the session-ended event or by an update error, and read by LeaveSession. When it
        /// is null or empty, no message box is shown.
        /// </summary>
        string sessionEndMessage;
        public static bool InFailZone;
        public static bool IsInNetworkSession = false;

        /// <summary>
        /// Private constructor, so instances come only from Create, which also registers the
        /// session as a service.
        /// </summary>
        NetworkSessionComponent(ScreenManager screenManager,NetworkSession networkSession) : base(screenManager.Game)
        {
            this.screenManager = screenManager;
            this.networkSession = networkSession;

            networkSession.GamerJoined += GamerJoined;
            networkSession.GamerLeft += GamerLeft;
            networkSession.SessionEnded += NetworkSessionEnded;
        }
        public static void Create(ScreenManager screenManager, NetworkSession networkSession)
        {
            Game game = screenManager.Game;
            game.Services.AddService(typeof(NetworkSession), networkSession);
            screenManager.networkSession = networkSession;
            game.Components.Add(new NetworkSessionComponent(screenManager, networkSession));
        }
        public override void Initialize()
        {
            base.Initialize();

            // Looked up here rather than in the constructor, so a display registered after Create
            // but before initialization is still found.
            messageDisplay = (IMessageDisplay)Game.Services.GetService(typeof(IMessageDisplay));

            if (messageDisplay != null)
            {
                notifyWhenPlayersJoinOrLeave = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removes the component and the session service together, so FindSessionComponent
                // returns null afterwards and later callers see no session. No Update runs after
                // this, so IsInNetworkSession is cleared here.
                Game.Components.Remove(this);
                Game.Services.RemoveService(typeof(NetworkSession));
                IsInNetworkSession = false;

                if (networkSession != null)
                {
                    networkSession.Dispose();
                    networkSession = null;
                }
            }
            base.Dispose(disposing);
        }
        public override void Update(GameTime gameTime)
        {
            if (networkSession == null)
            {
                IsInNetworkSession = false;
                return;
            }
            IsInNetworkSession = true;
            try
            {
                // Pumping the session is what raises the joined, left and ended events handled
                // below. An ended state found here leads to LeaveSession, which disposes of this
                // component.
                networkSession.Update();

                if (networkSession.SessionState == NetworkSessionState.Ended)
                {
                    LeaveSession();
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("NetworkSession.Update threw " + e);

                if (screenManager.ShouldReportNetworkError)
                {
                    // The error text is picked by the screen manager's flag. Both paths then leave
                    // the session, so any failure during an update ends the game.
                    sessionEndMessage = "There was an error while\naccessing the network";
                }
                else
                {
                    sessionEndMessage = "The network game ended.\n Press A to continue";
                }

                LeaveSession();
            }


        }
        void GamerJoined(object sender, GamerJoinedEventArgs e)
        {
            if (notifyWhenPlayersJoinOrLeave)
            {
                messageDisplay.ShowMessage("{0} joined", e.Gamer.Gamertag);
            }
        }
        void GamerLeft(object sender, GamerLeftEventArgs e)
        {
            if (notifyWhenPlayersJoinOrLeave)
            {
                messageDisplay.ShowMessage("{0} left", e.Gamer.Gamertag);
            }
        }
        /// <summary>
        /// ClientSignedOut leaves the message null, so leaving shows no box. Every other reason,
        /// including unknown ones, stores a line that LeaveSession will show.
        /// </summary>
        void NetworkSessionEnded(object sender, NetworkSessionEndedEventArgs e)
        {
            switch (e.EndReason)
            {
                case NetworkSessionEndReason.ClientSignedOut:
                    sessionEndMessage = null;
                    break;
                case NetworkSessionEndReason.HostEndedSession:
                    sessionEndMessage = "Host ended the session";
                    break;
                case NetworkSessionEndReason.RemovedByHost:
                    sessionEndMessage = "Host kicked you out of the session";
                    break;
                case NetworkSessionEndReason.Disconnected:
                default:
                    sessionEndMessage = "Lost connection to the network session";
                    break;

            }

            // Notices are switched off so that gamers dropping out while the session closes do not
            // each show a message.
            notifyWhenPlayersJoinOrLeave = false;
        }
        public static void InviteAccepted(ScreenManager screenManager,
                                           InviteAcceptedEventArgs e)
        {
            //Dispose of any previous


            NetworkSessionComponent oldSessionComponent = FindSessionComponent(screenManager.Game);

            if (oldSessionComponent != null)
            {
                // Disposing of the old component also removes it from the game and disposes of its
                // session, so the join starts with no session registered.
                oldSessionComponent.Dispose();
            }

            try
            {
                // Try to join the network session we have been invited to.
                IEnumerable<SignedInGamer> gamers = ChooseGamers(NetworkSessionType.PlayerMatch,
                                              e.Gamer.PlayerIndex);

                // The join runs asynchronously. The busy screen watches this result and raises
                // OperationCompleted, which finishes the join below.
                IAsyncResult asyncResult = NetworkSession.BeginJoinInvited(gamers, null, null);

                NetworkBusyScreen newScreen = new NetworkBusyScreen(asyncResult);

                newScreen.OperationCompleted += JoinInvitedOperationCompleted;

                LoadingScreen.Load(screenManager, false,
                                    null,
                                    new BackgroundScreen(),
                                    newScreen);
            }
            catch (Exception exception)
            {
                // Create an error screen describing what went wrong.
                NetworkErrorScreen newScreen = new NetworkErrorScreen(exception);

                // Tell the LoadingScreen to proceed to the error, after first
                // going back through the menu system to pop any other screens
                // that were displayed while we were trying to log in.
                LoadingScreen.Load(screenManager, false,
                                    null,
                                    new BackgroundScreen(),
                                    new MainMenuScreen(),
                                    newScreen);
            }
        }

        /// <summary>
        /// The sender is the busy screen, and its manager is used to add the next screens. On
        /// success the joined session is registered and the lobby opens. On failure the main menu
        /// is added first and the error screen second, so the error sits on top of the menu.
        /// </summary>
        static void JoinInvitedOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            ScreenManager screenManager = ((GameScreen)sender).ScreenManager;

            try
            {
                NetworkSession networkSession = NetworkSession.EndJoinInvited(e.AsyncResult);

                Create(screenManager, networkSession);

                screenManager.AddScreen(new LobbyScreen(networkSession), null);
            }
            catch (Exception joinException)
            {
                screenManager.AddScreen(new MainMenuScreen(), null);

                screenManager.AddScreen(new NetworkErrorScreen(joinException), null);
            }

        }
        /// <summary>
        /// Sets every current screen's MainMenuALPHA to 1. The private LeaveSession does the same
        /// before it loads the menu.
        /// </summary>
        public void ResetMainMenuAlpha()
        {
            foreach (GameScreen sc in screenManager.GetScreens())
            {
                sc.MainMenuALPHA = 1;
            }
        }
        /// <summary>
        /// Local and SystemLink sessions count as offline, and PlayerMatch and Ranked as online.
        /// Any other value throws NotSupportedException, so callers must pass one of these four.
        /// </summary>
        public static bool IsOnlineSessionType(NetworkSessionType sessionType)
        {
            switch (sessionType)
            {
                case NetworkSessionType.Local:
                case NetworkSessionType.SystemLink:
                    return false;

                case NetworkSessionType.PlayerMatch:
                case NetworkSessionType.Ranked:
                    return true;

                default:
                    throw new NotSupportedException();
            }
        }

        #region from Example
        public static IEnumerable<SignedInGamer> ChooseGamers(NetworkSessionType sessionType,
                                               PlayerIndex playerIndex)
        {
            List<SignedInGamer> gamers = new List<SignedInGamer>();

            // Find the gamer who pressed the button.
            SignedInGamer playerIndexGamer = Gamer.SignedInGamers[playerIndex];

            // No gamer signed in on that controller is reported as a privilege exception. The
            // callers catch it and show it as an error screen.
            if (playerIndexGamer == null)
            {
                throw new GamerPrivilegeException();
            }

            gamers.Add(playerIndexGamer);

            // For online sessions, also allow input from someone on the same
            // console as the controlling player. This never happens for system
            // link sessions, because system link networking does not allow
            // more than one player on the same console.
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                // MaxLocalGamers is 1 and the controlling gamer has already been added, so this
                // breaks on the first pass. As a result, only the controlling gamer is ever
                // returned.
                if (gamers.Count >= MaxLocalGamers)
                {
                    break;
                }

                if (gamer == playerIndexGamer)
                {
                    continue;
                }

                if (IsOnlineSessionType(sessionType) &&
                    (!gamer.IsSignedInToLive ||
                     !gamer.Privileges.AllowOnlineSessions))
                {
                    continue;
                }

                // Make sure guests always come directly after their host.
                if (playerIndexGamer.IsGuest && !gamer.IsGuest && gamers[0] == playerIndexGamer)
                {
                    gamers.Insert(0, gamer);
                }
                else
                {
                    gamers.Add(gamer);
                }
            }

            return gamers;
        }
        /// <summary>
        /// Asks for confirmation before leaving; the wording depends on whether this machine hosts
        /// the session. Nothing happens when no session component exists. The session is left only
        /// if the box is accepted.
        /// </summary>
        public static void LeaveSession(ScreenManager screenManager, PlayerIndex playerIndex)
        {
            NetworkSessionComponent self = FindSessionComponent(screenManager.Game);

            if (self != null)
            {
                // Check if user is host
                string str = "";
                if (self.networkSession.IsHost)
                {
                    str = "Are you sure you want to end this session?";
                }
                else
                {
                    str = "Are you sure you want to leave this session?";
                }

                MessageBoxScreen s = new MessageBoxScreen(str);
                s.Accepted += delegate(object sender, EventArgs e)
                {
                    self.LeaveSession();
                };


                screenManager.AddScreen(s, playerIndex);
            }
        }
        public static void LeaveSession_Error(ScreenManager screenManager, string errorMsg)
        {
            NetworkSessionComponent self = FindSessionComponent(screenManager.Game);

            if (self != null)
            {
                MessageBoxScreen s = new MessageBoxScreen(errorMsg);

                // The component and its session are disposed of at once, before the player sees
                // the box. Accepting the box then runs the usual leave path to clean up the screens.
                self.Dispose();

                s.Accepted += delegate(object sender, EventArgs e)
                {
                    self.LeaveSession();
                };

                screenManager.AddScreen(s, null);

                CONST.NumNetSessions = 0;
            }
        }
        void LeaveSession()
        {
            // Dispose runs first, so the component and the session service are gone before any
            // screen reacts.
            Dispose();

            MessageBoxScreen msgBox;
            if (!string.IsNullOrEmpty(sessionEndMessage))
            {
                msgBox = new MessageBoxScreen(sessionEndMessage, false);
            }
            else
            {
                msgBox = null;
            }

            GameScreen[] screens = screenManager.GetScreens();

            // When a CreateOrFindSessionScreen is on the stack, every screen above it exits and
            // the stored message goes on top. For example, with menu, create-or-find, lobby and
            // gameplay screens, the lobby and gameplay screens exit.
            for (int i = 0; i < screens.Length; i++)
            {
                if (screens[i] is CreateOrFindSessionScreen)
                {
                    for (int j = i + 1; j < screens.Length; j++)
                    {
                        screens[j].ExitScreen();
                    }

                    if (msgBox != null)
                    {
                        screenManager.AddScreen(msgBox, null);
                    }

                    return;
                }
            }

            foreach (GameScreen sc in screenManager.GetScreens())
            {
                sc.MainMenuALPHA = 1;
            }

            // Without that screen, the game reloads through the loading screen. It passes a new
            // GameplayScreen(true), the main menu and the message box, which may be null.
            LoadingScreen.Load(screenManager, false,
            null,
            new GameplayScreen(true),
            new MainMenuScreen(),
            msgBox);
            
        }

        /// <summary>
        /// Returns the first NetworkSessionComponent in the game's components, or null when none is
        /// registered.
        /// </summary>
        static NetworkSessionComponent FindSessionComponent(Game game)
        {
            return game.Components.OfType<NetworkSessionComponent>().FirstOrDefault();
        }
        #endregion
    } 
}
