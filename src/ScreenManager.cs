/*
 * The screen manager keeps the stack of screens: every screen is updated each frame from the top
 * down, told whether another screen has the focus or covers it, the top active screen gets the
 * input, and the screens are drawn bottom up. It also holds what the screens share: the
 * SpriteBatch and fonts, the options list and storage device, the particle systems' draw mode, the
 * network session, and the state of the surf levels (scores, challenge, avatar and menu textures).
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// The screen manager is a component which manages one or more GameScreen
    /// instances. It maintains a stack of screens, calls their Update and Draw
    /// methods at the appropriate times, and automatically routes input to the
    /// topmost active screen.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        #region Fields

        List<GameScreen> screens = new List<GameScreen>();
        List<GameScreen> screensToUpdate = new List<GameScreen>();

        InputState input = new InputState();

        SpriteBatch spriteBatch;
        SpriteFont font;
        Texture2D blankTexture;

        bool isInitialized;

        /// <summary>
        /// Particle systems found in Game.Components by the last SyncComponentList.
        /// </summary>
        List<ParticleSystem> particleSystems = new List<ParticleSystem>();

        public SpriteFont Font_Small;

        /// <summary>
        /// Font whose glyphs are the controller buttons.
        /// </summary>
        public SpriteFont buttonsFont;

        /// <summary>
        /// Given the SpriteBatch and the title-safe area in LoadContent: it is built before any
        /// graphics device exists.
        /// </summary>
        public ButtonPromptsComponent buttonComponent;

        /// <summary>
        /// Settings kept in the storage container "Options"; null until LoadOptions has read them.
        /// </summary>
        public static List<int> Options;

        public static StorageDevice storageDevice;

        public NetworkSession networkSession;

        /// <summary>
        /// Picks the error text NetworkSessionComponent shows when a session ends.
        /// </summary>
        public bool ShouldReportNetworkError = true;

        #endregion

        #region Surf level fields

        /// <summary>
        /// The surf level being played.
        /// </summary>
        public GameplayScreenParent gamePlay;

        public ChallengeWinConditions challengeWinConditions = new ChallengeWinConditions();

        /// <summary>
        /// Kept in the storage container "Options" as scores.xml.
        /// </summary>
        public Scores scores = new Scores();

        public string playerName;

        public Avatar playerAvatar;

        public bool isTrialMode;

        /// <summary>
        /// Whether the player on the controlling pad may buy the game.
        /// </summary>
        public bool isBuyable;

        /// <summary>
        /// Set when new scores should be written; the next return to a level select saves them.
        /// </summary>
        public bool saveNeeded;

        /// <summary>
        /// Title images indexed by MenuScreen.titleNumber: 0 press start, 2 how to play,
        /// 3 credits, 4 level and challenge select, 5 high scores.
        /// </summary>
        public Texture2D[] MenuTitles;

        public Texture2D titlePNG;
        public Texture2D chalkBoard;
        public Texture2D howToPlayImg1;
        public Texture2D howToPlayImg2;

        /// <summary>
        /// One preview per level, in level order.
        /// </summary>
        public Texture2D[] levelPreviews;

        /// <summary>
        /// Level names in level order (levelNumber 1 to 6).
        /// </summary>
        public string[] trackNames = { "Tug Boat Trauma", "Ice With That", "Pieces of Eight",
                                       "Flower Power", "Army Level", "Fruit Level" };

        #endregion

        #region Properties


        /// <summary>
        /// A default SpriteBatch shared by all the screens. This saves
        /// each screen having to bother creating their own local instance.
        /// </summary>
        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }


        /// <summary>
        /// A default font shared by all the screens. This saves
        /// each screen having to bother loading their own local copy.
        /// </summary>
        public SpriteFont Font
        {
            get { return font; }
        }


        #endregion

        #region Initialization


        /// <summary>
        /// Constructs a new screen manager component.
        /// </summary>
        public ScreenManager(Game game)
            : base(game)
        {
        }


        /// <summary>
        /// Initializes the screen manager component.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            isInitialized = true;

            playerAvatar = new Avatar(AvatarDescription.CreateRandom());
            playerName = PlayerIndex.One.NameFromPlayer();
            isTrialMode = Guide.IsTrialMode;
            isBuyable = PlayerIndex.One.CanBuyGame();

            // Ask for the storage device that holds the options and scores.
            Guide.BeginShowStorageDeviceSelector(StorageDeviceSelected, null);
        }


        /// <summary>
        /// Load your graphics content.
        /// </summary>
        protected override void LoadContent()
        {
            // Load content belonging to the screen manager.
            ContentManager content = Game.Content;

            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = content.Load<SpriteFont>("menufont");
            Font_Small = content.Load<SpriteFont>("Fonts\\TextFont");
            buttonsFont = content.Load<SpriteFont>("ControllerText");
            blankTexture = content.Load<Texture2D>("blank");

            // The button prompts were built before the device existed.
            if (buttonComponent != null)
            {
                buttonComponent.spriteBatch = spriteBatch;
                buttonComponent.safeRect = GraphicsDevice.Viewport.TitleSafeArea;
            }

            // Surf level menus.
            MenuTitles = new Texture2D[6];
            for (int i = 0; i < MenuTitles.Length; i++)
                MenuTitles[i] = content.Load<Texture2D>("Menu\\title" + i);
            titlePNG = content.Load<Texture2D>("Menu\\titleLogo");
            chalkBoard = content.Load<Texture2D>("Menu\\chalkBoard");
            howToPlayImg1 = content.Load<Texture2D>("Menu\\howToPlay1");
            howToPlayImg2 = content.Load<Texture2D>("Menu\\howToPlay2");
            levelPreviews = new Texture2D[trackNames.Length];
            for (int i = 0; i < levelPreviews.Length; i++)
                levelPreviews[i] = content.Load<Texture2D>("Menu\\preview" + (i + 1));

            // Tell each of the screens to load their content.
            foreach (GameScreen screen in GetScreens())
            {
                screen.LoadContent();
            }
        }


        /// <summary>
        /// Called when the storage device selector closes: keeps the device and reads the
        /// options and scores from it.
        /// </summary>
        void StorageDeviceSelected(IAsyncResult result)
        {
            storageDevice = Guide.EndShowStorageDeviceSelector(result);

            LoadOptions();
            LoadScores();
        }


        /// <summary>
        /// Unload your graphics content.
        /// </summary>
        protected override void UnloadContent()
        {
            // Tell each of the screens to unload their content.
            foreach (GameScreen screen in GetScreens())
            {
                screen.UnloadContent();
            }
        }


        #endregion

        #region Update and Draw


        /// <summary>
        /// Allows each screen to run logic.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Read the keyboard and gamepad.
            input.Update();

            isTrialMode = Guide.IsTrialMode;

            // Make a copy of the master screen list, to avoid confusion if
            // the process of updating one screen adds or removes others.
            screensToUpdate.Clear();

            foreach (GameScreen screen in screens)
                screensToUpdate.Add(screen);

            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;

            // Loop as long as there are screens waiting to be updated.
            while (screensToUpdate.Count > 0)
            {
                // Pop the topmost screen off the waiting list.
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];

                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                // Update the screen.
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active)
                {
                    // If this is the first active screen we came across,
                    // give it a chance to handle input.
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(input);

                        otherScreenHasFocus = true;
                    }

                    // If this is an active non-popup, inform any subsequent
                    // screens that they are covered by it.
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }
        }


        /// <summary>
        /// Tells each screen to draw itself, bottom up, skipping hidden ones.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            foreach (GameScreen screen in GetScreens())
            {
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;

                screen.Draw(gameTime);
            }
        }


        #endregion

        #region Public Methods


        /// <summary>
        /// Adds a new screen to the screen manager.
        /// </summary>
        public void AddScreen(GameScreen screen)
        {
            AddScreen(screen, screen.ControllingPlayer);
        }


        /// <summary>
        /// Adds a new screen to the screen manager, controlled by the given player
        /// (null accepts input from any player).
        /// </summary>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;

            // If we have a graphics device, tell the screen to load content.
            if (isInitialized)
            {
                screen.LoadContent();
            }

            screens.Add(screen);
        }


        /// <summary>
        /// Adds a new screen at the bottom of the stack, behind every other screen.
        /// </summary>
        public void AddScreenToBack(GameScreen screen)
        {
            screen.ScreenManager = this;
            screen.IsExiting = false;

            if (isInitialized)
            {
                screen.LoadContent();
            }

            screens.Insert(0, screen);
        }


        /// <summary>
        /// Removes a screen from the screen manager. You should normally
        /// use GameScreen.ExitScreen instead of calling this directly, so
        /// the screen can gradually transition off rather than just being
        /// instantly removed.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            // If we have a graphics device, tell the screen to unload content.
            if (isInitialized)
            {
                screen.UnloadContent();
            }

            screens.Remove(screen);
            screensToUpdate.Remove(screen);
        }


        /// <summary>
        /// Expose an array holding all the screens. We return a copy rather
        /// than the real master list, because screens should only ever be added
        /// or removed using the AddScreen and RemoveScreen methods.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }


        /// <summary>
        /// Helper draws a translucent black fullscreen sprite, used for fading
        /// screens in and out, and for darkening the background behind popups.
        /// </summary>
        public void FadeBackBufferToBlack(int alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;

            spriteBatch.Begin();

            spriteBatch.Draw(blankTexture,
                             new Rectangle(0, 0, viewport.Width, viewport.Height),
                             new Color(0, 0, 0, (byte)alpha));

            spriteBatch.End();
        }


        #endregion

        #region Particle Systems


        /// <summary>
        /// Collects the particle systems now in Game.Components.
        /// </summary>
        public void SyncComponentList()
        {
            particleSystems.Clear();

            foreach (IGameComponent component in Game.Components)
            {
                ParticleSystem particleSystem = component as ParticleSystem;

                if (particleSystem != null)
                    particleSystems.Add(particleSystem);
            }
        }


        /// <summary>
        /// Switches automatic drawing of every particle system on or off.
        /// </summary>
        public void ParticleSystem_SetAutoDraw(bool mode)
        {
            SyncComponentList();

            foreach (ParticleSystem particleSystem in particleSystems)
                particleSystem.AutoDraw = mode;
        }


        /// <summary>
        /// Draws every particle system now, for screens that turned automatic drawing off.
        /// </summary>
        public void ParticleSystem_ManualDraw(GameTime gameTime)
        {
            SyncComponentList();

            foreach (ParticleSystem particleSystem in particleSystems)
            {
                particleSystem.AutoDraw = true;
                particleSystem.Draw(gameTime);
                particleSystem.AutoDraw = false;
            }
        }


        #endregion

        #region Options and Scores


        /// <summary>
        /// Reads the options from the storage device, or gives the first-run defaults when none
        /// were saved. Without a storage device Options is left as it is.
        /// </summary>
        public static void LoadOptions()
        {
            if (storageDevice == null || !storageDevice.IsConnected)
                return;

            using (StorageContainer container = storageDevice.OpenContainer("Options"))
            {
                string filepath = Path.Combine(container.Path, "options.xml");

                if (File.Exists(filepath))
                {
                    using (FileStream stream = File.Open(filepath, FileMode.Open))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(List<int>));

                        Options = (List<int>)serializer.Deserialize(stream);
                    }
                }
                else
                {
                    // Every index the game uses (0 to 100) starts at 0, except the music volume
                    // in percent.
                    Options = new List<int>();
                    for (int i = 0; i <= 100; i++)
                    {
                        Options.Add(0);
                    }
                    Options[12] = 25;
                }
            }
        }


        /// <summary>
        /// Writes the options to the storage device.
        /// </summary>
        public static void SaveOptions()
        {
            if (storageDevice == null || !storageDevice.IsConnected)
                return;

            using (StorageContainer container = storageDevice.OpenContainer("Options"))
            {
                string filepath = Path.Combine(container.Path, "options.xml");

                using (FileStream stream = File.Create(filepath))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(List<int>));

                    serializer.Serialize(stream, Options);
                }
            }
        }


        /// <summary>
        /// Reads saved scores from the storage device into scores.
        /// </summary>
        void LoadScores()
        {
            if (storageDevice == null || !storageDevice.IsConnected)
                return;

            using (StorageContainer container = storageDevice.OpenContainer("Options"))
            {
                string filepath = Path.Combine(container.Path, "scores.xml");

                if (File.Exists(filepath))
                {
                    using (FileStream stream = File.Open(filepath, FileMode.Open))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(Scores));

                        scores.importScores((Scores)serializer.Deserialize(stream));
                    }
                }
            }
        }


        /// <summary>
        /// Writes scores to the storage device.
        /// </summary>
        public void saveScores()
        {
            if (storageDevice == null || !storageDevice.IsConnected)
                return;

            using (StorageContainer container = storageDevice.OpenContainer("Options"))
            {
                string filepath = Path.Combine(container.Path, "scores.xml");

                using (FileStream stream = File.Create(filepath))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(Scores));

                    serializer.Serialize(stream, scores);
                }
            }

            saveNeeded = false;
        }


        #endregion

        #region Surf Level Menus


        /// <summary>
        /// From the press start screen on to the main menu, with the demo game behind it.
        /// </summary>
        public void StartPressed(PlayerIndex playerIndex)
        {
            playerName = playerIndex.NameFromPlayer();
            isBuyable = playerIndex.CanBuyGame();

            LoadingScreen.Load(this, false, playerIndex, new GameplayScreen(true), new MainMenuScreen());
        }


        /// <summary>
        /// Leaves the level for the challenge select over the main menu and its demo game, saving new
        /// scores on the way.
        /// </summary>
        public void ReturnToChallengeLevelSelect(PlayerIndex playerIndex)
        {
            int highestChallengeCompleted = scores.getMaxChallengeCompleted(playerName);

            LoadingScreen.Load(this, false, playerIndex, new GameplayScreen(true), new MainMenuScreen(),
                               new ChallengeSelectScreen(highestChallengeCompleted),
                               saveNeeded ? new SaverScreen() : null);
        }


        /// <summary>
        /// Leaves the level for the free play level select over the main menu and its demo game, saving
        /// new scores on the way.
        /// </summary>
        public void ReturnToFreePlayLevelSelect(PlayerIndex playerIndex)
        {
            LoadingScreen.Load(this, false, playerIndex, new GameplayScreen(true), new MainMenuScreen(),
                               new LevelSelectScreen(trackNames),
                               saveNeeded ? new SaverScreen() : null);
        }


        /// <summary>
        /// Closes the popups above the menu and shows the message there.
        /// </summary>
        public void fallBack(string message)
        {
            GameScreen[] screenArray = GetScreens();

            for (int i = screenArray.Length - 1; i >= 0 && !(screenArray[i] is MenuScreen); i--)
                screenArray[i].ExitScreen();

            AddScreen(new MessageBoxScreen(message, false));
        }


        #endregion
    }
}
