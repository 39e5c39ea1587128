/*
 * The menu of a LIVE or System Link game: "Create Session" hosts a new session, "Find Sessions"
 * looks for sessions of this game and lists each one found as an entry (host gamertag and gamer
 * count) above "Back"; choosing such an entry joins that session. Every operation runs
 * asynchronously behind a NetworkBusyScreen. A session created or joined is handed to
 * NetworkSessionComponent and the lobby opens on top of this screen; NetworkSessionComponent
 * unwinds back to this screen when the session is left. A failure shows a NetworkErrorScreen.
 * Only the controlling pad's gamer takes part (NetworkSessionComponent.ChooseGamers).
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;

namespace GameStateManagement
{
    class CreateOrFindSessionScreen : MenuScreen
    {
        NetworkSessionType sessionType;

        /// <summary>
        /// The entries of the sessions found last, kept so the next search can replace them. They
        /// sit between "Find Sessions" and "Back", and they change only when a search completes,
        /// which happens while "Find Sessions" is the selected entry, so the selection stays valid.
        /// </summary>
        List<MenuEntry> sessionEntries = new List<MenuEntry>();

        public CreateOrFindSessionScreen(NetworkSessionType sessionType)
            : base(GetMenuTitle(sessionType))
        {
            this.sessionType = sessionType;

            IsPopup = true;
            // MenuScreen lets B cancel only when Type is not 1.
            Type = 2;

            MenuEntry createSessionMenuEntry = new MenuEntry("Create Session");
            MenuEntry findSessionsMenuEntry = new MenuEntry("Find Sessions");
            MenuEntry backMenuEntry = new MenuEntry("Back");

            createSessionMenuEntry.Selected += CreateSessionMenuEntrySelected;
            findSessionsMenuEntry.Selected += FindSessionsMenuEntrySelected;
            backMenuEntry.Selected += OnCancel;

            MenuEntries.Add(createSessionMenuEntry);
            MenuEntries.Add(findSessionsMenuEntry);
            MenuEntries.Add(backMenuEntry);
        }

        static string GetMenuTitle(NetworkSessionType sessionType)
        {
            if (sessionType == NetworkSessionType.SystemLink)
            {
                return "System Link";
            }
            return "LIVE";
        }

        public override void LoadContent()
        {
            base.LoadContent();
            ScreenManager.buttonComponent.AddPrompt("a", "Select", new Vector2(40, 40), ScreenManager.Font, ButtonPromptsComponent.ButtonPromptPosition.TopRight);
            ScreenManager.buttonComponent.AddPrompt("b", "Back", new Vector2(40, 40), ScreenManager.Font, ButtonPromptsComponent.ButtonPromptPosition.TopRight);
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
            ScreenManager.buttonComponent.ReleasePrompts();
        }

        /// <summary>
        /// Key 0 of the properties names the kind of session; the game's sessions use
        /// SessionType.Game, which keeps them apart from the high-score exchange sessions.
        /// </summary>
        static NetworkSessionProperties GetSessionProperties()
        {
            NetworkSessionProperties sessionProperties = new NetworkSessionProperties();
            sessionProperties[(int)GameStateManagementGame.SessionProperty.SessionType] =
                (int)GameStateManagementGame.SessionType.Game;
            return sessionProperties;
        }

        #region Create

        void CreateSessionMenuEntrySelected(object sender, EventArgs e)
        {
            try
            {
                IEnumerable<SignedInGamer> localGamers =
                    NetworkSessionComponent.ChooseGamers(sessionType, ControllingPlayer.Value);

                IAsyncResult asyncResult = NetworkSession.BeginCreate(sessionType, localGamers,
                    NetworkSessionComponent.MaxGamers, 0, GetSessionProperties(), null, null);

                NetworkBusyScreen busyScreen = new NetworkBusyScreen(asyncResult);
                busyScreen.OperationCompleted += CreateSessionOperationCompleted;

                ScreenManager.AddScreen(busyScreen, ControllingPlayer);
            }
            catch (Exception exception)
            {
                ScreenManager.AddScreen(new NetworkErrorScreen(exception), ControllingPlayer);
            }
        }

        void CreateSessionOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            try
            {
                NetworkSession networkSession = NetworkSession.EndCreate(e.AsyncResult);

                NetworkSessionComponent.Create(ScreenManager, networkSession);

                ScreenManager.AddScreen(new LobbyScreen(networkSession), ControllingPlayer);
            }
            catch (Exception exception)
            {
                ScreenManager.AddScreen(new NetworkErrorScreen(exception), ControllingPlayer);
            }
        }

        #endregion

        #region Find and Join

        void FindSessionsMenuEntrySelected(object sender, EventArgs e)
        {
            try
            {
                IEnumerable<SignedInGamer> localGamers =
                    NetworkSessionComponent.ChooseGamers(sessionType, ControllingPlayer.Value);

                IAsyncResult asyncResult = NetworkSession.BeginFind(sessionType, localGamers,
                    GetSessionProperties(), null, null);

                NetworkBusyScreen busyScreen = new NetworkBusyScreen(asyncResult);
                busyScreen.OperationCompleted += FindSessionsOperationCompleted;

                ScreenManager.AddScreen(busyScreen, ControllingPlayer);
            }
            catch (Exception exception)
            {
                ScreenManager.AddScreen(new NetworkErrorScreen(exception), ControllingPlayer);
            }
        }

        void FindSessionsOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            try
            {
                AvailableNetworkSessionCollection availableSessions = NetworkSession.EndFind(e.AsyncResult);

                foreach (MenuEntry entry in sessionEntries)
                {
                    MenuEntries.Remove(entry);
                }
                sessionEntries.Clear();

                foreach (AvailableNetworkSession availableSession in availableSessions)
                {
                    MenuEntry entry = new MenuEntry(String.Format("{0} ({1}/{2})",
                        availableSession.HostGamertag, availableSession.CurrentGamerCount,
                        availableSession.CurrentGamerCount + availableSession.OpenPublicGamerSlots));

                    AvailableNetworkSession sessionToJoin = availableSession;
                    entry.Selected += (s, a) => JoinSession(sessionToJoin);

                    // Before "Back", the last entry.
                    MenuEntries.Insert(MenuEntries.Count - 1, entry);
                    sessionEntries.Add(entry);
                }

                if (sessionEntries.Count == 0)
                {
                    ScreenManager.AddScreen(new MessageBoxScreen("No sessions found."), ControllingPlayer);
                }
            }
            catch (Exception exception)
            {
                ScreenManager.AddScreen(new NetworkErrorScreen(exception), ControllingPlayer);
            }
        }

        void JoinSession(AvailableNetworkSession availableSession)
        {
            try
            {
                IAsyncResult asyncResult = NetworkSession.BeginJoin(availableSession, null, null);

                NetworkBusyScreen busyScreen = new NetworkBusyScreen(asyncResult);
                busyScreen.OperationCompleted += JoinSessionOperationCompleted;

                ScreenManager.AddScreen(busyScreen, ControllingPlayer);
            }
            catch (Exception exception)
            {
                ScreenManager.AddScreen(new NetworkErrorScreen(exception), ControllingPlayer);
            }
        }

        void JoinSessionOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            try
            {
                NetworkSession networkSession = NetworkSession.EndJoin(e.AsyncResult);

                NetworkSessionComponent.Create(ScreenManager, networkSession);

                ScreenManager.AddScreen(new LobbyScreen(networkSession), ControllingPlayer);
            }
            catch (Exception exception)
            {
                ScreenManager.AddScreen(new NetworkErrorScreen(exception), ControllingPlayer);
            }
        }

        #endregion
    }
}
