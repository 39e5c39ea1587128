/*
 * Runs a two-controller lobby: any of the four gamepads can press A to claim the player 1 slot, a
 * second pad then claims player 2, and Start launches gameplay once both slots are filled. Update
 * polls the pads directly and keeps each pad's previous state, so A toggles only on a fresh press,
 * while B returns to the multiplayer menu. Before gameplay loads, CheckIfEveryoneIsSignedIn looks
 * for a signed-in profile on each claimed pad; if one is missing it opens a message box whose
 * handlers either show the sign-in guide or start play with placeholder names.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace GameStateManagement
{
    class MultiplayerSignInScreen : GameScreen
    {
        /// <summary>
        /// Readiness of each slot and the pad that holds it; an index means something only while
        /// its flag is true, and Update keeps the two slots on different pads.
        /// </summary>
        bool Player1SignedIn;
        bool Player2SignedIn;
        PlayerIndex Player1Index;
        PlayerIndex Player2Index;

        /// <summary>
        /// Millisecond tick count at construction; Update ignores every pad for the first 500 ms
        /// after it.
        /// </summary>
        int TimeSinceStart;

        /// <summary>
        /// Indexed 1 to 4 by Update's counter for PlayerIndex.One to Four, so element 0 is never
        /// used.
        /// </summary>
        GamePadState[] prevGamePadState;

        ContentManager content;
        Texture2D blank;

        public MultiplayerSignInScreen()
        {
            prevGamePadState = new GamePadState[5];

            TransitionOnTime = TimeSpan.FromSeconds(0.75);
            TransitionOffTime = TimeSpan.FromSeconds(0.50);

            TimeSinceStart = Environment.TickCount;
        }

        /// <summary>
        /// Set by DontSave when play starts without profiles.
        /// </summary>
        bool DoNotSaveScores;

        public override void LoadContent()
        {
            base.LoadContent();

            // Created once and reused if LoadContent runs again.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            blank = content.Load<Texture2D>("blank");

            // Both prompts go to the top-right slot and are released when leaving through B or
            // when play starts.
            ScreenManager.buttonComponent.AddPrompt("a", "Toggle Ready / Not Ready", new Vector2(40, 40), ScreenManager.Font, ButtonPromptsComponent.ButtonPromptPosition.TopRight);
            ScreenManager.buttonComponent.AddPrompt("b", "Back", new Vector2(40, 40), ScreenManager.Font, ButtonPromptsComponent.ButtonPromptPosition.TopRight);
        }

        /// <summary>
        /// Gamertags passed to GameplayScreen: filled by CheckIfEveryoneIsSignedIn from matching
        /// profiles, or by DontSave with placeholder text.
        /// </summary>
        string P1GT = "";
        string P2GT = "";

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (IsActive)
            {
                if (Environment.TickCount >= TimeSinceStart + 500)
                {
                    // index is p plus one (One gives 1, Four gives 4) and addresses
                    // prevGamePadState.
                    int index = 0;
                    for (PlayerIndex p = PlayerIndex.One; p <= PlayerIndex.Four; p++)
                    {
                        index += 1;

                        GamePadState tempGamePadState = GamePad.GetState(p);
                        // Both slot blocks below see the same press in one pass, so each refuses a
                        // pad that holds the other slot. With nobody ready, pad Two pressing A
                        // becomes player 1 in the first block; the second block then sees p ==
                        // Player1Index and leaves player 2 empty.
                        if (tempGamePadState.IsButtonDown(Buttons.A))
                        {
                            // Slot 1 is free or owned by this pad; a fresh press toggles it, so
                            // its owner pressing A again un-readies player 1.
                            if (!Player1SignedIn || (Player1SignedIn && p == Player1Index))
                                if (prevGamePadState[index].IsButtonUp(Buttons.A))
                                {
                                    bool AdditionalCheck = true;

                                    // A pad holding slot 2 cannot also take slot 1, even when slot
                                    // 1 is free.
                                    if (Player2SignedIn && p == Player2Index)
                                        AdditionalCheck = false;

                                    if (AdditionalCheck)
                                    {
                                        Player1SignedIn = !Player1SignedIn;
                                        Player1Index = p;
                                    }
                                }

                            // Slot 2 is offered only once slot 1 is taken; its owner pressing A
                            // again frees it, and other pads pressing A while it is held change
                            // nothing.
                            if (Player1SignedIn)
                            {
                                if (!Player2SignedIn || (Player2SignedIn && p == Player2Index))
                                {
                                    if (prevGamePadState[index].IsButtonUp(Buttons.A))
                                    {
                                        bool AdditionalCheck = true;

                                        if (Player1SignedIn && p == Player1Index)
                                            AdditionalCheck = false;

                                        if (AdditionalCheck)
                                        {
                                            Player2SignedIn = !Player2SignedIn;
                                            Player2Index = p;
                                        }
                                    }
                                }
                            }
                        }

                        // B acts while held, not only on a fresh press, and it releases the
                        // prompts with true before switching to the multiplayer menu.
                        if (tempGamePadState.IsButtonDown(Buttons.B))
                        {
                            ScreenManager.buttonComponent.ReleasePrompts(true);

                            ExitScreen();
                            ScreenManager.AddScreen(new MultiplayerMenuScreen());
                        }

                        // Gameplay loads only when CheckIfEveryoneIsSignedIn returns true;
                        // otherwise that method has already added its message box or found a slot
                        // still empty.
                        if (tempGamePadState.IsButtonDown(Buttons.Start))
                        {
                            if (CheckIfEveryoneIsSignedIn())
                            {
                                ScreenManager.buttonComponent.ReleasePrompts();

                                LoadingScreen.Load(ScreenManager, true, new GameplayScreen(Player1Index, Player2Index, P1GT, P2GT));
                            }
                        }

                        // Stored after all checks, so the next update compares against this frame.
                        prevGamePadState[index] = tempGamePadState;
                    }
                }
            }
            else
            {
                // Kept current under a message box, so the press that closes it is not new here.
                for (int index = 1; index <= 4; index++)
                    prevGamePadState[index] = GamePad.GetState((PlayerIndex)(index - 1));
            }
        }

        private bool CheckIfEveryoneIsSignedIn()
        {


            // Nothing is checked until both slots are ready; then each signed-in gamer is matched
            // by PlayerIndex to the claimed pads.
            if (Player1SignedIn && Player2SignedIn)
            {
                bool player1HasProfile = false;
                bool player2HasProfile = false;

                foreach (SignedInGamer g in Gamer.SignedInGamers)
                {
                    if (g != null)
                    {
                        if (Player1SignedIn && g.PlayerIndex == Player1Index)
                        {
                            player1HasProfile = true;
                            P1GT = g.Gamertag;
                        }

                        if (Player2SignedIn && g.PlayerIndex == Player2Index)
                        {
                            player2HasProfile = true;
                            P2GT = g.Gamertag;
                        }
                    }
                }

                if (!player1HasProfile || !player2HasProfile)
                {
                    string MessageStuff = "";
                    if (!player1HasProfile && player2HasProfile) // Player 1 is not signed in
                        MessageStuff = "Player 1 does not have a signed in profile!";
                    if (player1HasProfile && !player2HasProfile) // Player 2 is not signed in
                        MessageStuff = "Player 2 does not have a signed in profile!";
                    if (!player1HasProfile && !player2HasProfile) // Neither player is signed in.
                        MessageStuff = "Neither player has a signed in profile!";

                    // The box is built without its default usage text and spells out its own A and
                    // B choices; this screen stays underneath, and the method returns false.
                    MessageBoxScreen boxScreen = new MessageBoxScreen(MessageStuff + "\n" + "You will not be able to save your\nhighscore if both players are not signed in!\n" + "A button = Sign In" + "\n" + "B button = Continue without saving scores", false);

                    boxScreen.Accepted += SignIn;
                    boxScreen.Cancelled += DontSave;

                    ScreenManager.AddScreen(boxScreen);
                }
                else
                    return true;
            }

            return false;
        }

        private void SignIn(object sender, EventArgs e)
        {
            // Opens the sign-in guide with one pane and without requiring online profiles; Start
            // must be pressed again for the profile check to run again.
            Guide.ShowSignIn(1, false);
        }

        private void DontSave(object sender, EventArgs e)
        {
            // Placeholder names replace any gamertags found earlier, so GameplayScreen gets both
            // slots as not signed in.
            P1GT = "* Not Signed In *";
            P2GT = "* Not Signed In *";

            ScreenManager.buttonComponent.ReleasePrompts();

            DoNotSaveScores = true;

            GameplayScreen gameplayScreen = new GameplayScreen(Player1Index, Player2Index, P1GT, P2GT);
            gameplayScreen.CHEATER = DoNotSaveScores;
            LoadingScreen.Load(ScreenManager, true, gameplayScreen);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            Rectangle TitleSafeArea = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;
            // Centre of the title safe area, so the layout stays inside it at any resolution.
            Point Center = new Point(TitleSafeArea.X + TitleSafeArea.Width / 2, TitleSafeArea.Y + TitleSafeArea.Height / 2);

            spriteBatch.Begin();

            // A 600x300 panel centred on that point, with a 2 pixel outline and a 6 pixel shadow.
            Rectangle Back = new Rectangle(Center.X - 300, Center.Y - 150, 600, 300);
            DrawOutlinedBox(spriteBatch, blank, Back, 2, 6, Color.CornflowerBlue, Color.Wheat);

            string Player1Sign = "Player 1: Press A to join!";
            if (Player1SignedIn) Player1Sign = "Ready!";

            string Player2Sign = "Player 2: Press A to join!";
            if (Player2SignedIn) Player2Sign = "Ready!";

            SpriteFont font = ScreenManager.Font;

            // Player 1's line ends at the centre line and player 2's line starts there; each is
            // centred horizontally by its measured width.
            DrawOutlinedString(spriteBatch, font, Player1Sign, new Vector2(Center.X - font.MeasureString(Player1Sign).X / 2, Center.Y - font.MeasureString(Player1Sign).Y / 2 - 0), Color.White, Color.Black);
            DrawOutlinedString(spriteBatch, font, Player2Sign, new Vector2(Center.X - font.MeasureString(Player2Sign).X / 2, Center.Y + font.MeasureString(Player2Sign).Y / 2 + 0), Color.White, Color.Black);

            string PressStartText = "Waiting...";
            if (Player1SignedIn && Player2SignedIn) PressStartText = "Press START to begin!";
            // Anchored so the prompt's bottom edge meets the bottom of the title safe area.
            DrawOutlinedString(spriteBatch, font, PressStartText, new Vector2(Center.X - font.MeasureString(PressStartText).X / 2, TitleSafeArea.Y + TitleSafeArea.Height - font.MeasureString(PressStartText).Y), Color.White, Color.Black);

            spriteBatch.End();
        }

        /// <summary>
        /// Draws the shadow first, offset by ShadowSize, then the fill, then four OutlineSize
        /// strips along the inside edges, so the outline overlaps the fill instead of enlarging the
        /// rectangle. Fill and outline are capped at 85% opacity and the shadow at 30%.
        /// </summary>
        private void DrawOutlinedBox(SpriteBatch spriteBatch, Texture2D blankTexture2D, Rectangle rectangle, int OutlineSize, int ShadowSize, Color BackgroundColor, Color OutlineColor)
        {
            BackgroundColor = new Color(BackgroundColor, GetAlpha(0.85f));
            OutlineColor = new Color(OutlineColor, GetAlpha(0.85f));

            spriteBatch.Draw(blankTexture2D, new Rectangle(rectangle.X + ShadowSize, rectangle.Y + ShadowSize, rectangle.Width, rectangle.Height), new Color(Color.Black, GetAlpha(0.30f)));
            spriteBatch.Draw(blankTexture2D, rectangle, BackgroundColor);

            spriteBatch.Draw(blankTexture2D, new Rectangle(rectangle.X, rectangle.Y, OutlineSize, rectangle.Height), OutlineColor);
            spriteBatch.Draw(blankTexture2D, new Rectangle(rectangle.X + rectangle.Width - OutlineSize, rectangle.Y, OutlineSize, rectangle.Height), OutlineColor);
            spriteBatch.Draw(blankTexture2D, new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, OutlineSize), OutlineColor);
            spriteBatch.Draw(blankTexture2D, new Rectangle(rectangle.X, rectangle.Y + rectangle.Height - OutlineSize, rectangle.Width, OutlineSize), OutlineColor);
        }

        private void DrawOutlinedString(SpriteBatch spriteBatch, SpriteFont font, string text, Vector2 position, Color textColor, Color backColor)
        {
            // The shadow copy sits one pixel right and down at up to 75% opacity, drawn before the
            // full-opacity text.
            Vector2 backPosition = new Vector2(position.X, position.Y);
            backPosition.X += 1;
            backPosition.Y += 1;

            spriteBatch.DrawString(font, text, backPosition, new Color(backColor, GetAlpha(0.75f)));
            spriteBatch.DrawString(font, text, position, new Color(textColor, GetAlpha(1f)));
        }

        /// <summary>
        /// Converts TransitionAlpha (0 to 255) to 0 to 1 and clamps it to [0, maxAlpha]: a fully
        /// shown screen, 255, gives 1, capped to 0.85 for the box, while 127 gives about 0.5 and
        /// passes through.
        /// </summary>
        float GetAlpha(float maxAlpha)
        {
            // 1f = 255 out of 255
            // 0f = 0 out of 255

            float alpha = TransitionAlpha / 255f;

            if (alpha > maxAlpha) alpha = maxAlpha;
            if (alpha < 0) alpha = 0;

            return alpha;
        }
    }
}
