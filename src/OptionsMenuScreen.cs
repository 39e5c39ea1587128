/*
 * Shows a menu of game settings and opens a separate volume screen. Each setting is a static label
 * array paired with a static index, and selecting its entry moves the index forward, wrapping at
 * the end. LoadContent reads the indices from ScreenManager.Options. Every change rewrites both
 * the entry text and the Options slots through SetMenuEntryText, and UnloadContent saves them.
 * While the volume screen is on the stack, Update counts it each frame and skips its own B-button
 * exit check, so one press does not close both screens. The screen also draws the particle system
 * itself and sets gamer presence when it opens and closes.
 */
#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// The options screen lets the player cycle through the game settings
    /// and opens the volume screen.
    /// </summary>
    class OptionsMenuScreen : MenuScreen
    {
        #region Fields

        MenuEntry CameraMenuEntry;
        MenuEntry RumbleMenuEntry;
        MenuEntry TrumpetSoundMenuEntry;
        MenuEntry TutorialMenuEntry;
        MenuEntry cameraTypeModeEntry;
        MenuEntry HUDmodeMenuEntry;
        MenuEntry ScoreMenuEntry;
        MenuEntry BulletMenuEntry;
        MenuEntry PowerupNoticeMenuEntry;
        MenuEntry MinimapModeMenuEntry;
        /// <summary>
        /// Keeps the fixed label "Volume", which SetMenuEntryText never changes; selecting it opens
        /// VolumeOptionScreen.
        /// </summary>
        MenuEntry volumeMenuEntry;

        /// <summary>
        /// Set when the volume screen is opened, and cleared by Update once no VolumeOptionScreen
        /// remains in the screen manager's list.
        /// </summary>
        bool WaitingToExitVolume;

        /// <summary>
        /// Each label array pairs with the static index after it, and the index must stay within 0
        /// to Length - 1; the handlers keep it there by taking it modulo the array length. Because
        /// the indices are static, every instance shares them and they survive between visits,
        /// though LoadContent overwrites them from the stored options.
        /// </summary>
        static string[] cameraModes = { "Always", "Last Life", "Never", "Random" };
        static int currentCameraModes = 0;

        static string[] rumbleModes = { "On", "Off" };
        static int currentRumbleMode = 0;

        static string[] trumpetModes = { "On", "Off" };
        static int currentTrumpetMode = 0;

        static string[] tutorialModes = { "Yes", "No" };
        static int currentTutorialMode = 0;

        static string[] cameraTypeModes = { "Bird's Eye", "Close Up", "Turning" };
        static int currentCameraTypeMode = 0;

        static string[] HUDmodes = { "On", "When Needed", "Off" };
        static int currentHUDmode = 0;

        static string[] ScoreModes = { "On", "When Needed", "Off" };
        static int currentScoreMode = 0;

        static string[] BulletModes = { "Bullet", "Missile" };
        static int currentBulletMode = 0;

        static string[] PowerupNotices = { "On", "Off" };
        static int currentPowerupNotice = 0;

        static string[] MinimapModes = { "On", "Off" };
        static int currentMinimapMode = 0;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="inGame">The tutorial option is only offered outside a game</param>
        public OptionsMenuScreen(bool inGame)
            : base("")
        {
            // Create our menu entries.
            CameraMenuEntry = new MenuEntry(string.Empty);
            RumbleMenuEntry = new MenuEntry(string.Empty);
            TrumpetSoundMenuEntry = new MenuEntry(string.Empty);
            TutorialMenuEntry = new MenuEntry(string.Empty);
            cameraTypeModeEntry = new MenuEntry(string.Empty);
            HUDmodeMenuEntry = new MenuEntry(string.Empty);
            ScoreMenuEntry = new MenuEntry(string.Empty);
            volumeMenuEntry = new MenuEntry("Volume");
            BulletMenuEntry = new MenuEntry(string.Empty);
            PowerupNoticeMenuEntry = new MenuEntry(string.Empty);
            MinimapModeMenuEntry = new MenuEntry(string.Empty);

            MenuEntry doneMenuEntry = new MenuEntry("Done");

            // Hook up menu event handlers.
            CameraMenuEntry.Selected += CameraMenuEntrySelected;
            RumbleMenuEntry.Selected += RumbleMenuEntrySelected;
            TrumpetSoundMenuEntry.Selected += TrumpetSoundMenuEntrySelected;
            TutorialMenuEntry.Selected += TutorialMenuEntrySelected;
            cameraTypeModeEntry.Selected += CameraTypeModeMenuEntrySelected;
            doneMenuEntry.Selected += OnCancel;
            HUDmodeMenuEntry.Selected += HUDmodeMenuEntrySelected;
            ScoreMenuEntry.Selected += ScoreMenuEntrySelected;
            volumeMenuEntry.Selected += VolumeMenuEntrySelected;
            BulletMenuEntry.Selected += BulletMenuEntrySelected;
            PowerupNoticeMenuEntry.Selected += PowerupNoticeMenuEntrySelected;
            MinimapModeMenuEntry.Selected += MinimapMenuEntrySelected;

            // Add entries to the menu.
            MenuEntries.Add(CameraMenuEntry);
            MenuEntries.Add(cameraTypeModeEntry);
            MenuEntries.Add(HUDmodeMenuEntry);
            MenuEntries.Add(ScoreMenuEntry);
            MenuEntries.Add(RumbleMenuEntry);
            MenuEntries.Add(PowerupNoticeMenuEntry);
            MenuEntries.Add(MinimapModeMenuEntry);
            MenuEntries.Add(TrumpetSoundMenuEntry);
            MenuEntries.Add(volumeMenuEntry);
            // The tutorial entry is left out during a game, but its handler and text stay wired,
            // so its value still round-trips through Options[3].
            if (!inGame)
            {
                MenuEntries.Add(TutorialMenuEntry);
            }
            // Done is added last so it always ends the list, and selecting it runs OnCancel.
            MenuEntries.Add(doneMenuEntry);

            // Gives each entry its text from the current static indices so no entry shows an empty
            // label.
            SetMenuEntryText();

            // Presence shows the player as configuring settings while this screen exists;
            // UnloadContent resets it.
            iGamerPresence.Set(GamerPresenceMode.ConfiguringSettings);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // Both prompts go to the top-right corner, and UnloadContent removes them with
            // ReleasePrompts.
            ScreenManager.buttonComponent.AddPrompt("a", "Change Option", new Vector2(40, 40), ScreenManager.Font, ButtonPromptsComponent.ButtonPromptPosition.TopRight);
            ScreenManager.buttonComponent.AddPrompt("b", "Back", new Vector2(40, 40), ScreenManager.Font, ButtonPromptsComponent.ButtonPromptPosition.TopRight);

            // Read the stored options into the current selections.
            ScreenManager.LoadOptions();
            // Slots 0 to 4 and 10, 11, 13, 14 and 15 map to the selections, slot 12 holds the
            // volume, and this screen does not use slots 5 to 9. Each stored value must be a valid
            // index into its label array, or the array lookups in SetMenuEntryText throw.
            currentCameraModes = ScreenManager.Options[0];
            currentRumbleMode = ScreenManager.Options[1];
            currentTrumpetMode = ScreenManager.Options[2];
            currentTutorialMode = ScreenManager.Options[3];
            currentCameraTypeMode = ScreenManager.Options[4];
            currentHUDmode = ScreenManager.Options[10];
            currentScoreMode = ScreenManager.Options[11];
            currentBulletMode = ScreenManager.Options[13];
            currentPowerupNotice = ScreenManager.Options[14];
            currentMinimapMode = ScreenManager.Options[15];

            ScreenManager.SyncComponentList();
            // Turns off the particle system's automatic drawing so Draw can render it at a chosen
            // point; UnloadContent turns it back on.
            ScreenManager.ParticleSystem_SetAutoDraw(false);

            // Rebuilds the text now that the indices hold the stored values rather than whatever
            // the statics held before.
            SetMenuEntryText();
        }

        public override void UnloadContent()
        {
            base.UnloadContent();

            // Writes the Options slots to storage; every SetMenuEntryText call has kept them
            // current.
            ScreenManager.SaveOptions();
            ScreenManager.ParticleSystem_SetAutoDraw(true);
            ScreenManager.buttonComponent.ReleasePrompts();

            // Presence returns to looking for games once the settings screen goes away, undoing
            // the value set in the constructor.
            iGamerPresence.Set(GamerPresenceMode.LookingForGames);
        }

        #endregion

        #region Draw and Update

        public override void Draw(GameTime gameTime)
        {
            // Particles are drawn first so the menu from base.Draw is painted over them.
            ScreenManager.ParticleSystem_ManualDraw(gameTime);
            base.Draw(gameTime);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Wait until the volume screen has been closed.
            if (WaitingToExitVolume)
            {
                // Counts VolumeOptionScreen instances among all screens; when the count reaches
                // zero the volume screen has closed and the B check below resumes.
                int volumeScreenCount = 0;
                foreach (GameScreen screen in ScreenManager.GetScreens())
                {
                    if (screen is VolumeOptionScreen)
                        volumeScreenCount++;
                }

                if (volumeScreenCount == 0)
                    WaitingToExitVolume = false;
            }

            if (!WaitingToExitVolume)
            {
                // Polls all four pads directly, so holding B on any one of them exits this screen.
                for (PlayerIndex playerIndex = PlayerIndex.One; playerIndex <= PlayerIndex.Four; playerIndex++)
                {
                    GamePadState gamePadState = GamePad.GetState(playerIndex);
                    if (gamePadState.IsButtonDown(Buttons.B))
                    {
                        ExitScreen();
                    }
                }
            }
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Fills in the latest values for the options screen menu text
        /// and stores the selections in the options list.
        /// </summary>
        void SetMenuEntryText()
        {
            // Each label is looked up by its index, so an index outside its array throws
            // IndexOutOfRangeException here.
            CameraMenuEntry.Text = "Destructo-Cam Replay Mode: " + cameraModes[currentCameraModes];
            RumbleMenuEntry.Text = "Rumble: " + rumbleModes[currentRumbleMode];
            TrumpetSoundMenuEntry.Text = "Trumpet Charge Sound: " + trumpetModes[currentTrumpetMode];
            TutorialMenuEntry.Text = "Show Instructions at the start of the next game: " + tutorialModes[currentTutorialMode];
            cameraTypeModeEntry.Text = "Camera View: " + cameraTypeModes[currentCameraTypeMode];
            HUDmodeMenuEntry.Text = "HUD Mode: " + HUDmodes[currentHUDmode];
            ScoreMenuEntry.Text = "Score/Time/Level Information Mode: " + ScoreModes[currentScoreMode];
            BulletMenuEntry.Text = "Bullet Type (cosmetic only): " + BulletModes[currentBulletMode];
            PowerupNoticeMenuEntry.Text = "Powerup Glow: " + PowerupNotices[currentPowerupNotice];
            MinimapModeMenuEntry.Text = "Minimap: " + MinimapModes[currentMinimapMode];

            // Copies the selections back into their Options slots so that SaveOptions in
            // UnloadContent stores what the player last chose.
            ScreenManager.Options[0] = currentCameraModes;
            ScreenManager.Options[1] = currentRumbleMode;
            ScreenManager.Options[2] = currentTrumpetMode;
            ScreenManager.Options[3] = currentTutorialMode;
            ScreenManager.Options[4] = currentCameraTypeMode;
            ScreenManager.Options[10] = currentHUDmode;
            ScreenManager.Options[11] = currentScoreMode;
            // Slot 12 takes the music volume as a whole percentage: a MaxVolume of 0.75 gives 75,
            // and because the cast truncates, 0.756 also gives 75.
            ScreenManager.Options[12] = (int)(BackgroundMusicComponent.MaxVolume * 100f);
            ScreenManager.Options[13] = currentBulletMode;
            ScreenManager.Options[14] = currentPowerupNotice;
            ScreenManager.Options[15] = currentMinimapMode;
        }

        void MinimapMenuEntrySelected(object sender, EventArgs e)
        {
            // Advancing and wrapping modulo the label count keeps the index valid. With two
            // labels, "On" (0) becomes "Off" (1), and then (1 + 1) % 2 = 0 returns to "On".
            currentMinimapMode = (currentMinimapMode + 1) % MinimapModes.Length;
            SetMenuEntryText();
        }

        void PowerupNoticeMenuEntrySelected(object sender, EventArgs e)
        {
            currentPowerupNotice = (currentPowerupNotice + 1) % PowerupNotices.Length;
            SetMenuEntryText();
        }

        void BulletMenuEntrySelected(object sender, EventArgs e)
        {
            currentBulletMode = (currentBulletMode + 1) % BulletModes.Length;
            SetMenuEntryText();
        }

        void VolumeMenuEntrySelected(object sender, EventArgs e)
        {
            // The flag keeps Update from exiting this screen on B while the volume screen is open
            // above it.
            ScreenManager.AddScreen(new VolumeOptionScreen());
            WaitingToExitVolume = true;
        }

        void ScoreMenuEntrySelected(object sender, EventArgs e)
        {
            currentScoreMode = (currentScoreMode + 1) % ScoreModes.Length;
            SetMenuEntryText();
        }

        void HUDmodeMenuEntrySelected(object sender, EventArgs e)
        {
            // With three HUD labels, "Off" at index 2 wraps to (2 + 1) % 3 = 0, which is "On".
            currentHUDmode = (currentHUDmode + 1) % HUDmodes.Length;
            SetMenuEntryText();
        }

        void CameraTypeModeMenuEntrySelected(object sender, EventArgs e)
        {
            currentCameraTypeMode = (currentCameraTypeMode + 1) % cameraTypeModes.Length;
            SetMenuEntryText();
        }

        void CameraMenuEntrySelected(object sender, EventArgs e)
        {
            currentCameraModes = (currentCameraModes + 1) % cameraModes.Length;
            SetMenuEntryText();
        }

        void RumbleMenuEntrySelected(object sender, EventArgs e)
        {
            currentRumbleMode = (currentRumbleMode + 1) % rumbleModes.Length;
            SetMenuEntryText();
        }

        void TrumpetSoundMenuEntrySelected(object sender, EventArgs e)
        {
            currentTrumpetMode = (currentTrumpetMode + 1) % trumpetModes.Length;
            SetMenuEntryText();
        }

        void TutorialMenuEntrySelected(object sender, EventArgs e)
        {
            currentTutorialMode = (currentTutorialMode + 1) % tutorialModes.Length;
            SetMenuEntryText();
        }

        #endregion
    }
}
