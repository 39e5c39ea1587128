/*
 * Shows the post-match "play again?" prompt for a two-player network session and keeps both
 * players' answers in sync. Update polls all four controllers directly, flips a Yes/No choice and
 * locks it in with A. Each lock change goes to the other side as a type-12 packet, and ReadPackets
 * stores the remote answer in the OtherGuy fields. When both players lock in Yes the host ends the
 * game, and the screen moves to the lobby once the session reports the Lobby state. Locking in No
 * leaves the session, while losing every remote gamer, a type-15 packet or any exception returns
 * to the main menu.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;

namespace GameStateManagement
{
    class NetworkGameOverScreen : GameScreen
    {
        ContentManager content;
        Texture2D arrow;
        SpriteBatch spriteBatch;
        /// <summary>
        /// The TimeSince fields hold the Environment.TickCount of the last accepted move in each
        /// direction, not an elapsed time. They are shared by all four controllers, so one pad's
        /// move also delays the others.
        /// </summary>
        int TimeSinceDPadDown = 0;
        /// <summary>
        /// Minimum gap in milliseconds between two accepted moves in the same direction.
        /// </summary>
        int ThumbStickMoveDelay = 200;
        int DPadMoveDelay = 200;
        int TimeSinceDPadUp = 0;
        int TimeSinceThumbStickDown = 0;
        int TimeSinceThumbStickUp = 0;
        /// <summary>
        /// Dead zone: the stick's Y value must go beyond +0.3 or -0.3 before it counts as up or
        /// down.
        /// </summary>
        float ThumbstickSensitivity = .3f;
        NetworkSession networkSession;
        int P1ID;
        int P2ID;
        string P1GT;
        string P2GT;
        /// <summary>
        /// yesSelect and lockedIn are the local player's answer, and the OtherGuy pair mirrors the
        /// last values received from the remote player.
        /// </summary>
        bool yesSelect = true;
        bool OtherGuyYesSelect = true;
        bool lockedIn = false;
        bool OtherGuyLockedIn = false;
        PlayerIndex playerIndex;
        /// <summary>
        /// One entry per controller, indexed in the same order as the PlayerIndex loop in Update,
        /// so A presses can be detected as up-to-down edges.
        /// </summary>
        GamePadState[] prevGamePadState;
        PacketReader packetReader;
        PacketWriter packetWriter;
        bool thisIsHost;
        int TimeSinceStart = 0;
        bool iBeatU;

        Texture2D xboxButtonA;
        Texture2D xboxButtonB;
        Texture2D xboxButtonX;
        Texture2D xboxButtonY;
        Texture2D xboxDPad;
        Texture2D xboxLeftThumbstick;

        public NetworkGameOverScreen(NetworkSession iNetworkSession, PlayerIndex pIndex)
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            networkSession = iNetworkSession;
            playerIndex = pIndex;
            packetReader = new PacketReader();
            packetWriter = new PacketWriter();
            // Start time for the 750 ms window in Update during which A presses are ignored.
            TimeSinceStart = Environment.TickCount;
            prevGamePadState = new GamePadState[4];
        }

        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            arrow = content.Load<Texture2D>("arrow3");

            xboxButtonA = content.Load<Texture2D>("xboxControllerButtonA");
            xboxButtonB = content.Load<Texture2D>("xboxControllerButtonB");
            xboxButtonX = content.Load<Texture2D>("xboxControllerButtonX");
            xboxButtonY = content.Load<Texture2D>("xboxControllerButtonY");
            xboxDPad = content.Load<Texture2D>("xboxControllerDPad");
            xboxLeftThumbstick = content.Load<Texture2D>("xboxControllerLeftThumbstick");

            // This screen handles session loss itself, through the gamer count, the packet checks
            // and the catch block in Update.
            ScreenManager.ShouldReportNetworkError = false;
            // Resets the game clock so the time spent loading content is not treated as one long
            // frame.
            ScreenManager.Game.ResetElapsedTime();
        }
        public override void UnloadContent()
        {
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            if (IsActive)
            {
                int prevGamePadButtonIndex = 0;
                bool playAgain = false;
                bool leaveSession = false;
                int CurrentTime = Environment.TickCount;

                // Every connected controller can steer the single local choice, not just the one
                // in playerIndex.
                for (PlayerIndex i = new PlayerIndex(); (int)i < 4; ++i)
                {
                    GamePadState currentState = GamePad.GetState(i);
                    if (!lockedIn)
                    {
                        // Up and down both call DoSelect, which toggles, because there are only
                        // two options. Example: an up move accepted at tick 1000 blocks further up
                        // moves until tick 1201.
                        if (currentState.ThumbSticks.Left.Y > ThumbstickSensitivity)//up
                        {
                            if (CurrentTime > TimeSinceThumbStickUp + ThumbStickMoveDelay)
                            {
                                TimeSinceThumbStickUp = CurrentTime;
                                DoSelect();
                            }
                        }
                        if (currentState.ThumbSticks.Left.Y < -ThumbstickSensitivity)//down
                        {
                            if (CurrentTime > TimeSinceThumbStickDown + ThumbStickMoveDelay)
                            {
                                TimeSinceThumbStickDown = CurrentTime;
                                DoSelect();
                            }
                        }

                        if (currentState.DPad.Up == ButtonState.Pressed)//up
                        {
                            if (CurrentTime > TimeSinceDPadUp + DPadMoveDelay)
                            {
                                TimeSinceDPadUp = CurrentTime;
                                DoSelect();
                            }
                        }
                        if (currentState.DPad.Down == ButtonState.Pressed)//down
                        {
                            if (CurrentTime > TimeSinceDPadDown + DPadMoveDelay)
                            {
                                TimeSinceDPadDown = CurrentTime;
                                DoSelect();
                            }
                        }
                    }

                    // Ignoring input for 750 ms after the screen opens keeps a held A button from
                    // the previous screen from locking in a choice straight away.
                    if (CurrentTime > TimeSinceStart + 750)
                    {
                        // Only a fresh press counts, meaning A is down now and was up for this pad
                        // last frame. Each press flips the lock, so a second press unlocks the
                        // choice, and every change is sent to the remote player.
                        if (currentState.IsButtonDown(Buttons.A) && prevGamePadState[prevGamePadButtonIndex].IsButtonUp(Buttons.A))
                        {
                            lockedIn = !lockedIn;
                            WritePacket(yesSelect, lockedIn);
                        }

                        // Play again only when both sides are locked in and both chose Yes.
                        // Locking in No leaves at once, without waiting for the other player.
                        if (yesSelect == OtherGuyYesSelect && lockedIn == true && OtherGuyLockedIn == true && yesSelect) //both agreed, let's play again
                            playAgain = true;
                        if (!yesSelect && lockedIn)
                            leaveSession = true;

                    }

                    prevGamePadState[prevGamePadButtonIndex] = currentState;
                    prevGamePadButtonIndex++;
                }

                // Only the host may end the game, and only while the session is still Playing.
                // Ending the game moves the session to Lobby, which the lobby check below picks up
                // on this or a later frame.
                if (playAgain && networkSession.IsHost && networkSession.SessionState == NetworkSessionState.Playing)
                    networkSession.EndGame();

                if (leaveSession)
                {
                    // Locking in No leaves the session for every local gamer signed in to it.
                    lockedIn = false;
                    foreach (LocalNetworkGamer local in networkSession.LocalGamers)
                    {
                        PlayerIndex pIndex = local.SignedInGamer.PlayerIndex;
                        NetworkSessionComponent.LeaveSession(ScreenManager, pIndex);
                    }
                }

                try
                {
                    // Pumps the session so that gamer changes and incoming packets are processed
                    // before they are checked below.
                    networkSession.Update();
                    if (networkSession != null)
                    {
                        int remoteGamers = 0;

                        // RemoteGamers is only enumerated, so the remote gamers are counted by
                        // hand. Zero means the other player has gone.
                        foreach (NetworkGamer remote in networkSession.RemoteGamers)
                        {
                            remoteGamers++;
                        }

                        if (remoteGamers == 0)//no remote gamers
                        {
                            ExitScreen();
                            LoadingScreen.Load(ScreenManager, false, new GameScreen[] { new BackgroundScreen(), new MainMenuScreen(networkSession) });
                        }

                        //back in the lobby, so go to the lobby screen.
                        if (networkSession.SessionState == NetworkSessionState.Lobby)
                        {
                            ExitScreen();
                            ScreenManager.AddScreen(new LobbyScreen(networkSession));
                        }

                        // Reads packets after the state checks, so a received answer first affects
                        // playAgain and leaveSession on the next frame.
                        ReadPackets();
                    }
                }
                catch
                {
                    // Any exception thrown by the session calls or the screen changes above lands
                    // here and returns to the main menu with a message.
                    LoadingScreen.Load(ScreenManager, false, new GameScreen[] { new BackgroundScreen(), new MainMenuScreen(networkSession) });
                    ScreenManager.AddScreen(new MessageBoxScreen("The network game has ended.", true), ControllingPlayer);
                }

            }
        }

        /// <summary>
        /// Flips between Yes and No. It only runs while the choice is not locked in.
        /// </summary>
        private void DoSelect()
        {
            if (yesSelect)
                yesSelect = false;
            else
                yesSelect = true;
        }

        /// <summary>
        /// Packet layout: an int message type of 12, then the Yes/No choice and the lock flag.
        /// Reliable in-order delivery keeps the latest lock state from arriving before an older
        /// one.
        /// </summary>
        private void WritePacket(bool dataSelect, bool dataLock)
        {
            foreach (LocalNetworkGamer local in networkSession.LocalGamers)
            {
                packetWriter.Write(12);
                packetWriter.Write(dataSelect);
                packetWriter.Write(dataLock);
                local.SendData(packetWriter, SendDataOptions.ReliableInOrder);
            }
        }

        private void ReadPackets()
        {

            foreach (LocalNetworkGamer local in networkSession.LocalGamers)
            {
                // Drains every queued packet each frame, so only the last type-12 packet received
                // decides the stored remote state.
                while (local.IsDataAvailable)
                {
                    NetworkGamer sender;

                    local.ReceiveData(packetReader, out sender);

                    // Packets from local gamers are skipped, so this screen's own broadcasts
                    // cannot overwrite the remote answer.
                    if (!sender.IsLocal)
                    {
                        int messageType = packetReader.ReadInt32();
                        if (messageType == 12)
                        {
                            bool dataY_N = packetReader.ReadBoolean();
                            bool dataLock = packetReader.ReadBoolean();
                            OtherGuyLockedIn = dataLock;
                            OtherGuyYesSelect = dataY_N;
                        }
                        if (messageType == 15)
                        {
                            // The boolean in a type-15 packet is read but not used. The message
                            // alone sends this side back to the main menu.
                            bool someVar = packetReader.ReadBoolean();
                            ExitScreen();
                            LoadingScreen.Load(ScreenManager, false, new GameScreen[] { new BackgroundScreen(), new MainMenuScreen(networkSession) });
                        }
                    }
                }
            }
        }

        public override void HandleInput(InputState input)
        {
            // Only checks its argument. All input for this screen is read straight from GamePad in
            // Update.
            if (input == null)
                throw new ArgumentNullException("input");
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin();


            // Layout anchored at (300, 200): the title at y 100, the question at 160, Yes at 260
            // and No at 290, with the status line at 360.
            int x = 300;
            int y = 200;
            int ID1y = y + 60;
            int ID2y = y + 90;
            spriteBatch.DrawString(ScreenManager.Font, "Would you like to play again?", new Vector2(x, y-40), Color.White);
            spriteBatch.DrawString(ScreenManager.Font, "Yes", new Vector2(x, ID1y), Color.White);
            spriteBatch.DrawString(ScreenManager.Font, "No", new Vector2(x, ID2y), Color.White);

            Vector2 arrowSpot = Vector2.Zero;
            
            // The arrow sits 40 pixels left of the chosen option's row.
            if(yesSelect)
                arrowSpot = new Vector2(x - 40, ID1y);
            else
                arrowSpot = new Vector2(x - 40, ID2y);

            Rectangle rect2 = new Rectangle((int)arrowSpot.X, (int)arrowSpot.Y, 30, 30);
            // A second arrow, mirrored and 110 pixels to the right, frames the chosen option from
            // the other side.
            Rectangle rect3 = new Rectangle((int)arrowSpot.X + 110, (int)arrowSpot.Y, 30, 30);
            Color arrowColor = Color.White;
            // Gray arrows show that the choice is locked in.
            if (lockedIn)
                arrowColor = Color.Gray;
            spriteBatch.Draw(arrow, rect2, null, arrowColor, 0, new Vector2(0f, 0f), SpriteEffects.None, 0f);
            spriteBatch.Draw(arrow, rect3, null, arrowColor, 0, new Vector2(0f, 0f), SpriteEffects.FlipHorizontally, 0f);

            Rectangle rect = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;
            string move = "Move";
            string text2 = "Toggle Selection";
            SpriteFont font = ScreenManager.Font;
            int padMove = -40;
            // Both controller hints are right-aligned by the width of the longer label, so the
            // icons and labels line up in one column. The Move row sits 40 pixels above the A row,
            // near the bottom of the title-safe area.
            spriteBatch.Draw(xboxLeftThumbstick, new Rectangle((int)(rect.Width - font.MeasureString(text2).X - 40), rect.Height - (40) + padMove, 40, 40), Color.White);
            spriteBatch.DrawString(font, move, new Vector2(rect.Width - font.MeasureString(text2).X, rect.Height - (40) + padMove), Color.White);
            int xPad = 0;
            spriteBatch.Draw(xboxButtonA, new Rectangle((int)(rect.Width - font.MeasureString(text2).X - 40), rect.Height - (40) + xPad, 40, 40), Color.White);
            spriteBatch.DrawString(font, text2, new Vector2(rect.Width - font.MeasureString(text2).X, rect.Height - (40) + xPad), Color.White);

            string P2String = "";
            // Uses the first remote gamer's gamertag. It stays empty if no remote gamer is left.
            foreach (NetworkGamer remote in networkSession.RemoteGamers)
            {
                P2String = remote.Gamertag;
                break;
            }

            {
                string text = "";
                if (OtherGuyLockedIn)
                {
                    if (OtherGuyYesSelect)
                        text = P2String + " would like to play again!";
                    else
                        text = P2String + " would not like to play again.";
                }
                else
                    text = "Waiting for " + P2String + "'s responce...";
                spriteBatch.DrawString(ScreenManager.Font, text, new Vector2(x-100, y+160), Color.White);

                //writing info about what u selected
                {
                    string text2b = "";
                    text2b = "Game Over!";
                    spriteBatch.DrawString(ScreenManager.Font, text2b, new Vector2(x, y - 100), Color.White);
                    // Reuses text for a line at the bottom left that says what the current choice
                    // will do.
                    if(yesSelect)
                        text = "Signal you would like to play again";
                    else
                        text = "Immediately end the network game";
                    spriteBatch.DrawString(ScreenManager.Font, text, new Vector2(rect.X, rect.Height - ScreenManager.Font.MeasureString(text).Y), Color.White);
                    

                }
            }

            spriteBatch.End();

            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }

    }
}
