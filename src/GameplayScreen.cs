/*
 * Holds the per-match state of the gameplay screen and the constructors for each way of starting
 * it. Every constructor sets half-second transitions and creates the nine empty entity lists, then
 * picks a mode. GAME_TYPE stays 1 for one local player, becomes 2 for two local players and
 * becomes 3 for a network session. The demo constructors set DemoMode and turn off both
 * cool-camera flags. The longer overload in each mode also takes level, score, world and world
 * counter, and lives where the mode has players, so progress can carry into a fresh screen.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

#endregion

namespace GameStateManagement
{
    /// <summary>
    /// This screen implements the actual game logic.
    /// </summary>
    partial class GameplayScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Compile-time constant, so any branch that tests it is fixed when the code is built
        /// rather than at run time.
        /// </summary>
        const bool isDEV = false;

        BloomComponent bloomComponent;

        // Network Game things
        bool isNetworkGame = false;
        /// <summary>
        /// Only the two network constructors assign the session and the packet reader and writer;
        /// in every other mode these stay null after construction.
        /// </summary>
        NetworkSession networkSession;
        int thisPlayerID;
        PacketReader packetReader;
        PacketWriter packetWriter;
        int framesBetweenPackets = 3; // 3 is best! (Or 2 if you can afford it)
        int framesSinceLastSend = 0;
        
        /// <summary>
        /// Both flags start false in every mode; no constructor sets them.
        /// </summary>
        bool ClientRecievedPowerups = false;
        bool ClientRecievedPellets = false;
        
        int rollingAverageSampleValues = 100;
        RollingAverage rollingAverage;
        
        NetworkQuality networkQuality = NetworkQuality.Perfect;
        int Options_BulletType;
        
        Model missileModel;
        Model missile2Model;

        int Options_PowerupGlow; // 0 == no, 1 == yes
        int Options_Minimap;
        /// <summary>
        /// The minimap is 200 in size, drawn at alpha 0.75, that is three-quarters opaque on XNA's
        /// 0 to 1 alpha scale.
        /// </summary>
        int Minimap_size = 200;
        float Minimap_Alpha = 0.75f;
        int Player2ID;
        int Player1GamerID;
        int Player2GamerID;
        /// <summary>
        /// Stays false unless a network constructor passes host as true, so local and demo screens
        /// never count as host.
        /// </summary>
        bool IsHost = false;

        /// <summary>
        /// No initializer: the network constructors set it false explicitly, and the other
        /// constructors leave the bool default, which is also false.
        /// </summary>
        bool CHEATS_ENABLED;
        bool WEAPONLESS = true;
        public bool CHEATER = false;
        bool JustStartedGame = true;
        int TotalBlocksDestroyedThisLevel = 0;

        AwardComponent awardComponent;

        SkySphere skySphere = new SkySphere();

        #region Networking variables
        PlayerIndex Player1Index;
        PlayerIndex Player2Index;
        string Player1GamerTag;
        string Player2GamerTag;
        #endregion
        DebugCounter debugCounter;

        ShadowComponent shadowComponent;
        int TotalShadowedModels = 0;

        List<ShadowedModel> shadowedModels = new List<ShadowedModel>();
        /// <summary>
        /// Built from the identity matrix only as a starting value; it describes no camera view
        /// until it is replaced.
        /// </summary>
        BoundingFrustum cameraFrustum = new BoundingFrustum(Matrix.Identity);

        #region Tank Shard variables
        /// <summary>
        /// The pool size is 1000 shards; tankShardPool itself starts null because no constructor
        /// allocates it.
        /// </summary>
        int tankShardPoolCount = 1000;
        TankShard[] tankShardPool;
        int DustCounterAmount = 2;

        /// <summary>
        /// Each Min/Max pair bounds one random range for a shard: horizontal speed 0.25 to 1.5,
        /// vertical speed 1.5 to 4, spin 0.05 to 0.25 on each axis and scale 0.15 to 0.5 on each
        /// axis. Keep each minimum no larger than its maximum.
        /// </summary>
        const float TankShard_MinHorzVelocity = 0.25f;
        const float TankShard_MaxHorzVelocity = 1.5f;
        const float TankShard_MinVertVelocity = 1.5f;
        const float TankShard_MaxVertVelocity = 4f;
        const float TankShard_MinRotXVelocity = 0.05f;
        const float TankShard_MaxRotXVelocity = 0.25f;
        const float TankShard_MinRotYVelocity = 0.05f;
        const float TankShard_MaxRotYVelocity = 0.25f;
        const float TankShard_MinRotZVelocity = 0.05f;
        const float TankShard_MaxRotZVelocity = 0.25f;
        const float TankShard_MinXscale = 0.15f;
        const float TankShard_MaxXscale = 0.5f;
        const float TankShard_MinYscale = 0.15f;
        const float TankShard_MaxYscale = 0.5f;
        const float TankShard_MinZscale = 0.15f;
        const float TankShard_MaxZscale = 0.5f;
        #endregion

        Vector3 lightPos;
        /// <summary>
        /// A plane with an upward normal and distance 0 is the ground plane y = 0 in XNA's
        /// normal·point + D = 0 form.
        /// </summary>
        Plane lightPlane = new Plane(Vector3.Up, 0);
        float lightRotation = 0.85f;

        // Random Camera stuff
        double DemoCameraAngle = 0.0f;
        int DemoCamera_TimeSinceChange = 0;
        float CameraMoveSpeed = 0.8f;
        int Options_CameraTypeMode;             // 0 == 3rd person camera, 1 == top down camera
        int Options_CameraMode;                 // 0 == normal mode, 1 == follow enemy
        int Options_RumbleMode;                 // 0 == no, 1 == yes
        int Options_TrumpetSoundMode;           // 0 == no, 1 == yes
        int Options_HUDmode = 0;                // 0 == no, 1 == yes
        int Options_ScoreHUDmode = 0;                // 0 == no, 1 == yes

        float Speed_Multiple = 1.5f;
        float Speed_Multiple_Enemy = 1.35f;
        float Speed_Multiple_Bullets = 1.4f;

        int EnemyInFocus;
        int TotalEnemies;

        bool CameraIsReturning = false;
        bool CoolCam = false;
        bool DoEnemyCoolCam = true;
        bool DoCoolCam = true;

        int DemoCameraMode = 1; // 1 = third person mode, 2 = top down mode
        int DemoCamera_ChangeDelay = 2500;

        Vector3 OldCameraPosition = Vector3.Zero;
        Vector3 CoolCameraOffset = Vector3.Zero;
        Vector3 OldCameraLookAt = Vector3.Zero;

        int numProjectiles = 0;
        int PlayerDeathDelay = 3 * 1000; // 3 secs
        int EnemyDeathDelay = 3 * 1000; // 3 secs

        /// <summary>
        /// Starting at 1000 and losing TimeStep's 20 each time, Time reaches 0 after 50 decrements.
        /// </summary>
        int Time = 1000;
        int TimeStep = 20; // decrease by 20 milliseconds (0.02secs)
        bool Pacifist = true;
        bool Warlord = true;
        bool Waiting = true;

        List<Projectile> projectiles = new List<Projectile>();
        Vector2 playerPosition = new Vector2(100, 100);
        Vector2 enemyPosition = new Vector2(100, 100);

        // Sprites
        Sprite SkyboxSprite;
        Sprite SkyboxSprite2;
        Sprite SkyboxSprite3;
        Sprite SkyboxSprite4;
        /// <summary>
        /// The current and previous close-up factors both start at 1.35, so the two agree before
        /// any change is made.
        /// </summary>
        float CloseUpCameraMul = 1.35f;
        float prevCloseUpCameraMul = 1.35f;
        
        // fixed camera angle and position
        Vector3 ArrowRotation = Vector3.Zero;
        Vector3 OffsetEveryThingBy = new Vector3(-50, 0, -40);
        const float MultiplyEveryThingBy = 4f;
        Random random = new Random();

        Vector3 CameraPivotRotation = new Vector3(0, 45, 0);
        Vector3 cameraPostion = new Vector3(0, 90, 75);
        Vector3 cameraLookAt = new Vector3(0, 0, 0);
        int GAME_LEVEL = 1;
        int GAME_TYPE = 1;
        float GroundSpriteTextureScale = 150f;
        float LevelLimit_Left, LevelLimit_Right, LevelLimit_Top, LevelLimit_Bottom;

        PlayerIndex ControllingPlayer;
        /// <summary>
        /// These previous-state arrays hold 3, 4, 5 and 5 entries, so indexes must stay below those
        /// sizes; each entry starts as a default GamePadState.
        /// </summary>
        GamePadState[] prevGamePadState = new GamePadState[3];
        GamePadState[] prevCamPad = new GamePadState[4];
        GamePadState[] prevCheatState = new GamePadState[5];
        GamePadState[] LastStates = new GamePadState[5];

        // Player lives
        int Player1Lives = 3;
        int Player2Lives = 3;
        int Player1ID = 1;

        // HUDs stuffz

        float ScoreHUDalpha = 0.0f;
        float ScoreHUDdestAlpha = 1.0f;
        TimeSpan ScoreHUDtimeLeft;

        TimeSpan DefaultScoreHUDtimeSpan = TimeSpan.FromSeconds(2.0);
        TimeSpan DefaultHUDtimeSpan = TimeSpan.FromSeconds(2.0);

        int ScoreHUDlastOn = 0;

        int HUDlastOn     = 0;
        TimeSpan HUDtimeLeft;

        bool HasSelectedPlayer = false;
        int TimeSinceLastDec = 0;
        int TimeMilli = 0;
        bool DoTime;

        /// <summary>
        /// Player-one HUD arrays have 20 life slots and 4 slots each for ammo, speed and bullet
        /// speed, so valid indices are 0 to 19 and 0 to 3. The HUD2 arrays below mirror these sizes
        /// for player two and must be kept in step if either set changes.
        /// </summary>
        float[] HUD_LifeAlpha         = new float[20];
        float[] HUD_LifeDestAlpha     = new float[20];
        bool [] HUD_LifeJustFilled    = new bool[20];
        float[] HUD_AmmoAlpha         = new float[4];
        float[] HUD_AmmoDestAlpha     = new float[4];
        bool [] HUD_AmmoJustFilled    = new bool[4];
        float[] HUD_SpeedAlpha        = new float[4];
        float[] HUD_SpeedDestAlpha    = new float[4];
        bool [] HUD_SpeedJustFilled   = new bool[4];
        float[] HUD_BulletSpeedAlpha  = new float[4];
        float[] HUD_BulletSpeedDestAlpha = new float[4];
        bool [] HUD_BulletSpeedJustFilled = new bool[4];

        float[] HUD2_LifeAlpha         = new float[20];
        float[] HUD2_LifeDestAlpha     = new float[20];
        bool [] HUD2_LifeJustFilled = new bool[20];
        float[] HUD2_AmmoAlpha         = new float[4];
        float[] HUD2_AmmoDestAlpha     = new float[4];
        bool [] HUD2_AmmoJustFilled    = new bool[4];
        float[] HUD2_SpeedAlpha        = new float[4];
        float[] HUD2_SpeedDestAlpha    = new float[4];
        bool [] HUD2_SpeedJustFilled   = new bool[4];
        float[] HUD2_BulletSpeedAlpha  = new float[4];
        float[] HUD2_BulletSpeedDestAlpha = new float[4];
        bool [] HUD2_BulletSpeedJustFilled = new bool[4];
         
        Texture BlockTex1;
        Texture2D PowerUpSpriteTexture_ExtraAmmo;
        Texture2D PowerUpSpriteTexture_SpeedBoost;
        Texture2D PowerUpSpriteTexture_BulletSpeedBoost;
        Texture2D PowerUpSpriteTexture_ExtraLife;
        Texture2D TankTreadTexture;
        Texture2D pelletTexture;

        AudioEngine audioEngine;
        SoundBank soundBank;
        WaveBank waveBank;
        SpriteFont Font1;

        Matrix cameraProjectionMatrix;
        Matrix cameraViewMatrix;
        Matrix cameraShadowProjectionMatrix;
        Matrix cameraShadowProjectionMatrix1;
        Matrix cameraShadowProjectionMatrix2;

        Texture2D powerupMoreBulletsTexture;
        Texture2D powerupFastBulletsTexture;
        Texture2D powerupSpeedBoostTexture;
        Texture2D playerTexture;
        Texture2D player2Texture;
        Texture2D bulletTexture;
        Texture2D bulletImage;
        Texture2D tankImage;
        Texture2D speedImage;
        Texture2D bspeedImage;
        Texture2D enemyDeadTexture;
        Texture2D blank;
        SpriteFont HUDfont;
        Texture2D enemyTexture;

        Sprite GroundSprite;

        int TimeSinceLevel = 0;
        int TimeSincePlayerDeath = 0;
        int SCORE = 0;
        bool playerDead = false;
        string errorMessage;

        ExplosionParticleSystem explosionParticles;
        ExplosionSmokeParticleSystem explosionSmokeParticles;
        ProjectileTrailParticleSystem projectileTrailParticles;
        SmokePlumeParticleSystem smokePlumeParticles;
        FireParticleSystem fireParticles;
        TankTreadParticleSystem tankTreadParticles;
        /// <summary>
        /// Both particle multipliers are constant 1.0, so scaling a count by them leaves it as it
        /// is.
        /// </summary>
        const float ParticleMultiplier_Explosion      = 1.0f;
        const float ParticleMultiplier_ExplosionSmoke = 1.0f;
        OrbParticleSystem orbParticles;
        PowerupYellowParticleSystem yellowParticles;
        PowerupRedParticleSystem redParticles;
        PowerupGrayParticleSystem grayParticles;

        List<PowerupParticle> powerupParticles = new List<PowerupParticle>();
        
        GraphicHUD graphicHUD;

        int GraphicsHUD_Player1_NameID;
        int GraphicsHUD_Player1_LiveID;
        int GraphicsHUD_Player1_AmmoID;
        int GraphicsHUD_Player1_SpeedID;
        int GraphicsHUD_Player1_BulletSpeedID;

        int GraphicsHUD_Player2_NameID;
        int GraphicsHUD_Player2_LiveID;
        int GraphicsHUD_Player2_AmmoID;
        int GraphicsHUD_Player2_SpeedID;
        int GraphicsHUD_Player2_BulletSpeedID;

        /// <summary>
        /// GameIsRunning starts true and UseDemoCamera false; the demo constructors set DemoMode,
        /// not UseDemoCamera.
        /// </summary>
        bool GameIsRunning = true, UseDemoCamera = false;
        ContentManager content;
        SpriteFont gameFont;
        Model playerModel; 
        Model playerXModel;
        Model playerLowPolyModel;
        Model enemyModel;
        Model enemyLowPolyModel;
        Model enemyXModel;
        Model enemyUnshadedModel;
        Model blockModel;
        Model groundModel;
        Model bulletModel;
        Model bullet2Model;
        Model powerupMoreBulletsModel;
        Model powerupFastBulletModel;
        Model powerupSpeedBoost;
        Model powerupExtraLifeModel;
        Model pelletModel;
        Model arrowModel;
        Model skysphereModel;
        Model blockBroken1Model;
        Model blockBroken2Model;
        Model blockBroken3Model;

        Texture2D SkySphereTexture;

        Vector3 ArrowPos;

        float ArrowMinPos;
        float ArrowMaxPos;
        bool ArrowDirUp;
        bool ArrowHasInit = false;

        float ArrowAlpha = 1.0f;

        Texture2D GroundTex;
        Texture2D GroundTex2;

        int Millisecs = 0;
        public int TotalPellets = 0;
        bool DemoMode = false;

        bool DontResetPosition = false;

        float YOFFSET = -6.75f;
        bool GameIsPaused = false;
        bool WaitingToBuy = false;

        List<Block> blocks;
        List<Pivot> pivots;
        List<Player> players;
        List<Enemy> enemies;
        List<PowerUp> powerups;
        List<Pellet> pellets;
        List<PowerUpSprite> PowerSprites;
        List<TankTreadSprite> TankTreadSprites;
        List<TankShard> TankShards;

        const float BlockMoveDownAmount = 1.5f;

        int Player_Died_ID;
        int NumPPloops;
        int LastAIupdateTime = 0;
        int AIshootDelay = 500;
        int AIfreq = 500;
        int AIshootTime;
        Vector3 AIdest = Vector3.Zero;
        bool CanReleaseWait = true;
        bool CanShowPointer = false;
        bool PlayerJustDied = false;

        int CurrentWorld = 1;
        /// <summary>
        /// World theme ids run from 1 to 3. CurrentWorld starts at 1, the desert theme, unless a
        /// constructor passes another world.
        /// </summary>
        const int WORLDTHEME_DESERT = 1;
        const int WORLDTHEME_SNOW = 2;
        const int WORLDTHEME_TECH = 3;

        Vector3 prevCameraPosition = Vector3.Zero;

        int ArrowTimeSinceTurnOff = 0;

        int loops = 0;
        bool EnemyCoolCam = false; // can turn off through menu

        int TotalBlocks = 0;

        /// <summary>
        /// Fixed count of 50 bullets; the bullets array is not allocated by any constructor and
        /// starts null.
        /// </summary>
        const int NumBullets = 50;
        Bullet[] bullets;

        Model powerupParticleMesh;

        BloomSettings currentBloomSetting = new BloomSettings("current",     0.65f, 3, 1.1f, 1.1f,     1, 1.1f);

        int TimeSinceRumbleStarted = 0;

        int CurrentWorldCounter = 0;

        bool DoUpdate = true;
        bool DoDraw = true;

        float XOFFSET = 0.0f, ZOFFSET = 0.0f;
        bool PlayerHasXPloded = false;
        /// <summary>
        /// Bounds for an enemy's direction-change wait, 3000 to 10000; the minimum must stay below
        /// the maximum.
        /// </summary>
        const int EnemyDirChangeMinDelay = 3000;
        const int EnemyDirChangeMaxDelay = 10000;

        #endregion

        #region Initialization

        /// <summary>
        /// Single local player: records the controlling pad and looks up its gamertag. The progress
        /// fields keep their defaults, so play starts on level 1, world 1, world counter 0 and
        /// score 0 with 3 lives.
        /// </summary>
        public GameplayScreen(PlayerIndex idx)
        {
            // Half a second for the transition in and half a second for the transition out; every
            // constructor uses the same values.
            TransitionOnTime = TimeSpan.FromSeconds(0.5); 
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            // None of these list fields has an initializer, so every constructor must create all
            // nine; leaving one out would leave that list null.
            blocks = new List<Block>();
            pivots = new List<Pivot>();
            players = new List<Player>();
            enemies = new List<Enemy>();
            powerups = new List<PowerUp>();
            pellets = new List<Pellet>();
            PowerSprites = new List<PowerUpSprite>();
            TankTreadSprites = new List<TankTreadSprite>();
            TankShards = new List<TankShard>();

            ControllingPlayer = idx;

            // Placeholder kept when no signed-in gamer sits on this pad.
            Player1GamerTag = "* Not Signed In *";

            // GAME_TYPE still holds its initializer value 1 here, so the lookup runs. It scans
            // Gamer.SignedInGamers and takes the gamertag whose PlayerIndex equals idx. Example:
            // if idx is PlayerIndex.Two and only pad One is signed in, nothing matches and the
            // placeholder stays.
            if (GAME_TYPE == 1)
            {
                foreach (SignedInGamer sg in Gamer.SignedInGamers)
                {
                    if (sg.PlayerIndex == idx)
                        Player1GamerTag = sg.Gamertag;
                }
            }
        }

        /// <summary>
        /// Single-player overload for carrying progress: the caller's lives, level, score, world
        /// and world counter replace the defaults, then the same gamertag lookup runs as in the
        /// basic constructor.
        /// </summary>
        public GameplayScreen(PlayerIndex idx, int lives, int level, int scr, int curWorld, int curWorldCnt)
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            blocks = new List<Block>();
            pivots = new List<Pivot>();
            players = new List<Player>();
            enemies = new List<Enemy>();
            powerups = new List<PowerUp>();
            pellets = new List<Pellet>();
            PowerSprites = new List<PowerUpSprite>();
            TankTreadSprites = new List<TankTreadSprite>();
            TankShards = new List<TankShard>();

            ControllingPlayer = idx;

            GAME_LEVEL = level;
            SCORE = scr;
            CurrentWorld = curWorld;
            CurrentWorldCounter = curWorldCnt;
            Player1Lives = lives;

            Player1GamerTag = "* Not Signed In *";

            if (GAME_TYPE == 1)
            {
                foreach (SignedInGamer sg in Gamer.SignedInGamers)
                {
                    if (sg.PlayerIndex == idx)
                        Player1GamerTag = sg.Gamertag;
                }
            }
        }

        /// <summary>
        /// Two local players on one console: both pad indices and both gamertags come from the
        /// caller with no lookup, and GAME_TYPE becomes 2. ControllingPlayer is not assigned, so it
        /// keeps the enum default, PlayerIndex.One.
        /// </summary>
        public GameplayScreen(PlayerIndex p1, PlayerIndex p2, string p1gt, string p2gt)
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            blocks = new List<Block>();
            pivots = new List<Pivot>();
            players = new List<Player>();
            enemies = new List<Enemy>();
            powerups = new List<PowerUp>();
            pellets = new List<Pellet>();
            PowerSprites = new List<PowerUpSprite>();
            TankTreadSprites = new List<TankTreadSprite>();
            TankShards = new List<TankShard>();

            Player1Index = p1;
            Player2Index = p2;
            Player1GamerTag = p1gt;
            Player2GamerTag = p2gt;
            GAME_TYPE = 2;
        }

        /// <summary>
        /// Two-player overload for carrying progress: l1 and l2 set each player's lives, and level,
        /// score, world and world counter are applied as in the one-player version.
        /// </summary>
        public GameplayScreen(PlayerIndex p1, PlayerIndex p2, string p1gt, string p2gt, int l1, int l2, int level, int scr, int curWorld, int curWorldCnt)
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            blocks = new List<Block>();
            pivots = new List<Pivot>();
            players = new List<Player>();
            enemies = new List<Enemy>();
            powerups = new List<PowerUp>();
            pellets = new List<Pellet>();
            PowerSprites = new List<PowerUpSprite>();
            TankTreadSprites = new List<TankTreadSprite>();
            TankShards = new List<TankShard>();

            Player1Index = p1;
            Player2Index = p2;
            Player1GamerTag = p1gt;
            Player2GamerTag = p2gt;
            GAME_TYPE = 2;
            Player1Lives = l1;
            Player2Lives = l2;

            GAME_LEVEL = level;
            SCORE = scr;
            CurrentWorld = curWorld;
            CurrentWorldCounter = curWorldCnt;
        }

        /// <summary>
        /// Network game: the caller supplies both gamer ids and tags, whether this machine hosts,
        /// and the open session. GAME_TYPE becomes 3 and isNetworkGame becomes true; lives and
        /// progress keep their defaults.
        /// </summary>
        public GameplayScreen(int p1gamerID, int p2gamerID, string p1gamerTag, string p2gamerTag, bool host, NetworkSession netSession)
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            blocks = new List<Block>();
            pivots = new List<Pivot>();
            players = new List<Player>();
            enemies = new List<Enemy>();
            powerups = new List<PowerUp>();
            pellets = new List<Pellet>();
            PowerSprites = new List<PowerUpSprite>();
            TankTreadSprites = new List<TankTreadSprite>();
            TankShards = new List<TankShard>();

            // The reader and writer are created only in the network constructors, so packet work
            // outside network play has nothing to use.
            packetReader = new PacketReader();
            packetWriter = new PacketWriter();

            Player1GamerID  = p1gamerID;
            Player2GamerID  = p2gamerID;
            Player1GamerTag = p1gamerTag;
            Player2GamerTag = p2gamerTag;
            IsHost = host;
            GAME_TYPE = 3;
            isNetworkGame = true;
            networkSession = netSession;

            // Cheats are switched off explicitly for network play.
            CHEATS_ENABLED = false;
        }

        /// <summary>
        /// Network overload for carrying progress: it repeats the basic network setup, then applies
        /// lives for both players plus level, score, world and world counter.
        /// </summary>
        public GameplayScreen(int p1gamerID, int p2gamerID, string p1gamerTag, string p2gamerTag, bool host, NetworkSession netSession,
                              int l1, int l2, int level, int scr, int curWorld, int curWorldCnt)
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            blocks = new List<Block>();
            pivots = new List<Pivot>();
            players = new List<Player>();
            enemies = new List<Enemy>();
            powerups = new List<PowerUp>();
            pellets = new List<Pellet>();
            PowerSprites = new List<PowerUpSprite>();
            TankTreadSprites = new List<TankTreadSprite>();
            TankShards = new List<TankShard>();

            packetReader = new PacketReader();
            packetWriter = new PacketWriter();

            Player1GamerID = p1gamerID;
            Player2GamerID = p2gamerID;
            Player1GamerTag = p1gamerTag;
            Player2GamerTag = p2gamerTag;
            IsHost = host;
            GAME_TYPE = 3;
            isNetworkGame = true;
            networkSession = netSession;

            CHEATS_ENABLED = false;

            GAME_LEVEL = level;
            SCORE = scr;
            CurrentWorld = curWorld;
            CurrentWorldCounter = curWorldCnt;
            Player1Lives = l1;
            Player2Lives = l2;
        }

        /// <summary>
        /// like the RandomCamera Screen
        /// </summary>
        public GameplayScreen(bool isDemo)
        {
            // Demo screen: after the shared setup it sets DemoMode and turns off both cool-camera
            // flags. Level, world and score stay at their defaults, GAME_TYPE stays 1 and no
            // gamertag is looked up.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            blocks = new List<Block>();
            pivots = new List<Pivot>();
            players = new List<Player>();
            enemies = new List<Enemy>();
            powerups = new List<PowerUp>();
            pellets = new List<Pellet>();
            PowerSprites = new List<PowerUpSprite>();
            TankTreadSprites = new List<TankTreadSprite>();
            TankShards = new List<TankShard>();

            DemoMode = true;

            DoCoolCam = false;
            DoEnemyCoolCam = false;
        }

        /// <summary>
        /// like the RandomCamera Screen
        /// </summary>
        public GameplayScreen(bool isDemo, int game_level, int currentWorld, int curWorldcounter, bool waitForInputToBringBackMenu)
        {
            // Demo overload that also picks the level, world and world counter to show, and stores
            // whether the demo waits for input before bringing the menu back.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            blocks = new List<Block>();
            pivots = new List<Pivot>();
            players = new List<Player>();
            enemies = new List<Enemy>();
            powerups = new List<PowerUp>();
            pellets = new List<Pellet>();
            PowerSprites = new List<PowerUpSprite>();
            TankTreadSprites = new List<TankTreadSprite>();
            TankShards = new List<TankShard>();

            DemoMode = true;

            GameplayScreen_WaitForInputToBringBackMenu = waitForInputToBringBackMenu;
            DoCoolCam = false;
            DoEnemyCoolCam = false;

            GAME_LEVEL = game_level;
            CurrentWorld = currentWorld;
            CurrentWorldCounter = curWorldcounter;
        }

        #endregion
    }
}
