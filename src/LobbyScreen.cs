/*
 * The lobby of a network session: it lists every gamer with their ready state. A on a local
 * gamer's pad toggles that gamer's ready state, B asks to leave the session through
 * NetworkSessionComponent. When everyone is ready the host starts the game; when the session is
 * playing, every console loads the network GameplayScreen. The host's gamer is player 1 and the
 * other gamer player 2 on both consoles; GameplayScreen matches these ids against the gamers that
 * join to give each its tank. The session itself is pumped by NetworkSessionComponent.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;

namespace GameStateManagement
{
    class LobbyScreen : GameScreen
    {
        NetworkSession networkSession;

        public LobbyScreen(NetworkSession networkSession)
        {
            this.networkSession = networkSession;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // Every session, created, joined or back from a game, passes through the lobby, so
            // network errors are reported again from here on (NetworkGameOverScreen turns that
            // off).
            ScreenManager.ShouldReportNetworkError = true;

            ScreenManager.buttonComponent.ReleasePrompts(true);
            ScreenManager.buttonComponent.AddPrompt("a", "Toggle Ready / Not Ready", new Vector2(40, 40), ScreenManager.Font, ButtonPromptsComponent.ButtonPromptPosition.TopRight);
            ScreenManager.buttonComponent.AddPrompt("b", "Leave", new Vector2(40, 40), ScreenManager.Font, ButtonPromptsComponent.ButtonPromptPosition.TopRight);
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
            ScreenManager.buttonComponent.ReleasePrompts();
        }

        public override void HandleInput(InputState input)
        {
            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
            {
                PlayerIndex playerIndex = gamer.SignedInGamer.PlayerIndex;

                if (input.IsMenuSelect(playerIndex))
                {
                    gamer.IsReady = !gamer.IsReady;
                }

                if (input.IsMenuCancel(playerIndex))
                {
                    NetworkSessionComponent.LeaveSession(ScreenManager, playerIndex);
                }
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // A lobby that is going away (the game is loading, or the session was left and
            // disposed) does nothing more.
            if (IsExiting)
            {
                return;
            }

            if (networkSession.SessionState == NetworkSessionState.Playing)
            {
                LoadGame();
            }
            else if (networkSession.IsHost && networkSession.IsEveryoneReady)
            {
                networkSession.StartGame();
            }
        }

        /// <summary>
        /// Player 1 is the host's gamer and player 2 the first other gamer. A host who starts
        /// alone plays with no player 2: the id -1 matches no gamer.
        /// </summary>
        void LoadGame()
        {
            NetworkGamer host = networkSession.Host;
            int p2Id = -1;
            string p2Tag = "";

            foreach (NetworkGamer gamer in networkSession.AllGamers)
            {
                if (gamer != host)
                {
                    p2Id = gamer.Id;
                    p2Tag = gamer.Gamertag;
                    break;
                }
            }

            LoadingScreen.Load(ScreenManager, true,
                new GameplayScreen(host.Id, p2Id, host.Gamertag, p2Tag, networkSession.IsHost, networkSession));
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            Rectangle safeRect = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;

            // Slide in from the left while transitioning, as the menus do.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            Vector2 position = new Vector2(safeRect.X + 100 - transitionOffset * 256, safeRect.Y + 150);

            Color titleColor = new Color(192, 192, 192, TransitionAlpha);
            Color color = new Color(255, 255, 255, TransitionAlpha);

            spriteBatch.Begin();

            spriteBatch.DrawString(font, "Lobby", new Vector2(position.X, safeRect.Y + 50), titleColor);

            // A left session is disposed before this screen has finished going away.
            if (!networkSession.IsDisposed)
            {
                foreach (NetworkGamer gamer in networkSession.AllGamers)
                {
                    string text = gamer.Gamertag;

                    if (gamer.IsHost)
                    {
                        text += " (host)";
                    }

                    if (gamer.IsReady)
                    {
                        text += ": Ready";
                    }
                    else
                    {
                        text += ": Not ready";
                    }

                    spriteBatch.DrawString(font, text, position, color);
                    position.Y += font.LineSpacing;
                }
            }

            spriteBatch.End();
        }
    }
}
