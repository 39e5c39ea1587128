/*
 * Runs one surfing level as a game screen. LoadContent loads the models, sounds and HUD textures
 * and builds the water quad. Update steps a per-frame state machine: intro camera moves in states
 * 0 to 2, play in state 3, results in state 100. During play the left stick, averaged over 20
 * frames, steers the surfer sideways, while the triggers drive a turbo/drag machine that sets
 * scrollSpeed for boyds and coins, which report passes, pickups and wipeouts back through
 * surferState. HandleInput turns the camera values from Update into view matrices, and Draw
 * renders refraction and reflection maps, then the water, scene and HUD.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;
using SkinnedModel;

namespace GameStateManagement
{
    /// <summary>
    /// This screen implements the actual game logic.
    /// </summary>
    public class GameplayScreenParent : GameScreen
    {// Model, ContentManager & SpriteFont for below
        #region model fields		
		/// <summary>
		/// Created in LoadContent only when still null and emptied by UnloadContent; every model,
		/// sound, texture and effect of the level is loaded through it.
		/// </summary>
		protected ContentManager content;// holds loaded resourses 
        SpriteFont gameFont;
        
		const float rotationSpeed = 0.3f;
		const float moveSpeed = 30f;

        //---------------------

		protected int levelNumber;
		protected Texture2D LevelInfo;
		protected Color[] LevelInfoPixels;
		protected int numLevelInfoLines; 
        /// <summary>
        /// The reader position, timer, release minimum and end flag are restored by resetFields on
        /// construction and on every restart.
        /// </summary>
        protected int levelInfoReaderLine;
        protected float levelInfoReaderCounter;
        protected float levelInfoReaderReleaseMin;
        protected bool levelInfoReaderEOF;

		protected Model beach;
		/// <summary>
		/// DrawScene draws the beach model at this position; resetFields places it at Z 1000 just
		/// above the water.
		/// </summary>
		protected Vector3 finishLinePos;
		

        /// <summary>
        /// viewMatrix drives the main scene and the refraction pass, and waterViewMatrix only the
        /// water quad; both are rebuilt from cameraPosition and cameraLookAt in UpdateViewMatrix.
        /// </summary>
        Matrix viewMatrix;
        Matrix waterViewMatrix;
        protected Matrix projectionMatrix;

        Vector3 cameraPosition;
        Vector3 cameraLookAt;
        /// <summary>
        /// Smoothed copy of the surfer's X that the camera follows, closing 1/50 of the remaining
        /// gap on each play frame.
        /// </summary>
        float camLagX;

        float cameraBearing;
        float cameraPitch;
        float aditionalCamLookAtZ;
        
        /// <summary>
        /// Full value of the turbo meter turboCount.
        /// </summary>
        const int maxTurboTime = 120;
        float standardScrollSpeed;
        float scrollSpeedMultiplier;
        /// <summary>
        /// Forward speed for the current frame, passed to boyds and coins. Each play frame rebuilds
        /// it from standardScrollSpeed * scrollSpeedMultiplier before any trigger modifier is added
        /// or taken off.
        /// </summary>
        protected float scrollSpeed;
        float turboModifier;
        float dragModifier;
        Random random = new Random();
        
        /// <summary>
        /// With the alternator flipping each boosting frame, turbo fills the meter once every two
        /// frames, while drag fills it every frame.
        /// </summary>
        bool turboCountAlternator;
        int turboCount;
        int turboState;
        /// <summary>
        /// Only Z is used: up to +20 while boosting and down to -20 while braking. It is subtracted
        /// at 0.7 scale from both the camera position and the look-at point.
        /// </summary>
        Vector3 turboCameraLag;

        private Color turboBarBorderColour = Color.Black;
        private Color turboBarFillColour = new Color(0, 0, 0, 120);
        private const int turboBarBorder = 2;
        /// <summary>
        /// Position of the meter fill. Its 120-pixel width equals maxTurboTime, and the fill is
        /// drawn turboCount pixels wide, so it reaches the end exactly when the meter is full.
        /// </summary>
        private Rectangle turboBar = new Rectangle(900, 50, 120, 24);
        private Rectangle turboBarTexPos = new Rectangle(723, 29, 324, 66);
        private Rectangle turboBarBorderTop;
        private Rectangle turboBarBorderBottom;
        private Rectangle turboBarBorderLeft;
        private Rectangle turboBarBorderRight;
        /// <summary>
        /// Base bonus for releasing boost at a full meter, multiplied by boyds.pointsMultiplier.
        /// For example 500 * 3 = 1500.
        /// </summary>
        int turboMaxOutPoints;

        SoundEffect turboMaxOutSFX;
        SoundEffect turboSFX;
        SoundEffect dragSFX;
        /// <summary>
        /// LoadContent creates these instances once and sets the turbo and drag loops to looping at
        /// quarter volume, so Stop and Play can be called on them every frame without reloading.
        /// </summary>
        SoundEffectInstance turboSFXInstance;
        SoundEffectInstance dragSFXInstance;
        SoundEffectInstance applauseSFXInstance;
        SoundEffect GameSong;
        SoundEffectInstance GameSongInstance;


		protected Model terrain;        
		protected HeightMapInfo terrainHeightMap;
        protected Model skyDome;
        
        Model Surfer;
        AnimationClip SurfClip;
        AnimationPlayer SurferAnimationPlayer;
		/// <summary>
		/// World position that the surfer, avatar, camera and wake particles all follow; the Y of
		/// -300 sits just above waterHeight.
		/// </summary>
		protected Vector3 SurferPosition = new Vector3(0, -300, 0);
        float maxXpos = 100f;
        const float surferScale = 0.5f;
		Vector3 playerAvatarOffset = new Vector3(0.8f, 0.5f, 0);
        		
		Model wave;
        Model waveBreakPt1;
		Vector3 wavePos = new Vector3(0, -300.1f, 0);
		float waveRot1 = 0;
        float waveRot2 = 1.5f;
        
		/// <summary>
		/// 1 means riding. boyds.update and coins.Update take it by ref and may set it to 2, which
		/// starts the wipeout sequence handled later in Update.
		/// </summary>
		protected int surferState = 1;
        int state2counter = 0;
        /// <summary>
        /// The wipeout lasts until state2counter passes this value: 61 frames at the default of 60,
        /// after which surferState returns to 1.
        /// </summary>
        int state2time = 60;
		float surferRoll = 0f;
		
		public int score = 0;
		/// <summary>
		/// Score as shown on the HUD, which counts up toward score each frame instead of jumping.
		/// </summary>
		int drawScore = 0;
		Texture2D wipeoutTex;
		public int timesWipedOut = 0;
		/// <summary>
		/// Fraction of the score kept on each wipeout, for example 1000 becomes 800.
		/// </summary>
		float wipeOutPointsLossMultiplier = 0.8f;
		Color wipeoutColour = new Color(255,255,255,0);

        Texture2D boostBarTex;
        Texture2D scoreBarTex;

        Texture2D boostTex1X;
        Texture2D boostTex2X;
        Texture2D boostTex3X;
        Texture2D boostTex5X;
        /// <summary>
        /// 0 hides the boost bonus banner. Any other value holds the points multiplier at the
        /// moment of the max-out, which picks among the 1X, 2X, 3X and 5X textures in Draw.
        /// </summary>
        int boostMaxOutTexToUse = 0;
        Color boostMaxOutColour = new Color(255,255,255,0);
        Vector2 boostTexPos = new Vector2(265, 100);
        Vector2 scoreTexPos = new Vector2(100, 29);

        Texture2D buoyBlank;
        Texture2D buoyTick;
        Texture2D finalScoreBoard;

        public Boyds boyds;
        public Coins coins;

        /// <summary>
        /// The int and float copies hold the same frame count, so the averaging loop and the divide
        /// need no cast.
        /// </summary>
        private readonly int framesToTrackLX_int = 20;
		private readonly float framesToTrackLX_float = 20;
        private int trackerFrameLX = 0;
        /// <summary>
        /// Ring buffer of the last 20 stick X values. trackerFrameLX is the next slot to overwrite,
        /// and resetFields reallocates it zeroed.
        /// </summary>
        private float[] stickTrackerLX;
        private float avgStickLX = 0;

        private ParticleSystem surferWakeParticles;
        /// <summary>
        /// Scaled by scrollSpeed each frame into the particle gravity Z. At the standard speed of
        /// 0.7 that gives about -200.
        /// </summary>
        private float surferWakeGravityZ;
		float  particleRelease = 0f;
		
		//--------------------------
		Effect effect4; // shader
        /// <summary>
        /// Shared by the water quad heights, both clip planes, the mirrored reflection camera, and
        /// the boyds and coins constructors, so all of them agree on the surface level.
        /// </summary>
        protected float waterHeight = -300.5f;

        #endregion

        #region water
        /// <summary>
        /// Both render targets match the back buffer size. Their textures are taken each frame
        /// after drawing and handed to the water shader as reflection and refraction maps.
        /// </summary>
        RenderTarget2D refractionRenderTarget;
        Texture2D refractionMap;

        RenderTarget2D reflectionRenderTarget;
        Texture2D reflectionMap;
        Matrix reflectionViewMatrix;

        VertexBuffer waterVertexBuffer;
        VertexDeclaration waterVertexDeclaration;

        Texture2D waterBumpMap;
        Vector3 windDirection = new Vector3(-0.1f, 0, 1);
        /// <summary>
        /// Reset to 0 at the top of every Update and then set by the current state. This lets the
        /// water shader animate more strongly while boosting.
        /// </summary>
        float windForce = 0;

        /// <summary>
        /// The water quad spans plus and minus terrainWidth in X and runs from +terrainLength to
        /// -terrainLength in Z.
        /// </summary>
        protected float terrainWidth = 1920;
        protected float terrainLength = 3840;
        #endregion

        MouseState originalMouseState;

        /// <summary>
        /// Values 0 to 3 and 100, as listed in resetFields. Update and Draw branch on it each
        /// frame.
        /// </summary>
        protected int gameState;
        protected int gameStateCounter;

        /// <summary>
        /// Avatar facing during the intro. drawSurfer uses it until it passes 4.712389 (3π/2).
        /// </summary>
        float initialAvatarRot;
        Vector3 staringCameraPosition;
        Vector3 staringCameraLookAt;
        Vector3 gameState1CamOffset;
        Vector3 gameState2CamOffset;
        Vector3 gameState2CamLookAtOffset;

        Vector3 postGameDesiredCameraPosition;
        /// <summary>
        /// Camera position and look-at captured on the first post-game frame. They are blended
        /// toward the desired values over 90 frames.
        /// </summary>
        Vector3 camPosAtFinish;
        Vector3 postGameDesiredCameraLookAt;
        Vector3 camLookAtAtFinish;

        SoundEffect applauseSFX;
        Texture2D blank;

        /// <summary>
        /// Scratch array for absolute bone transforms, shared by drawPart and by the boyds and
        /// coins draw calls. drawPart replaces it with a larger array when a model has more bones
        /// than it holds.
        /// </summary>
        protected Matrix[] transforms = new Matrix[10];


        //----------------------
        private void resetFields()
        {
            #region level reader
            // Puts every per-run value back to its starting state. The constructor and
            // restartLevel both call it, so any new per-run field needs resetting here too.
            levelInfoReaderLine = 0;
            levelInfoReaderCounter = 0;
            levelInfoReaderReleaseMin = 7.5f;
            levelInfoReaderEOF = false;  //overrall reader switch
            #endregion

            #region camera
            finishLinePos = new Vector3(0, -299.8f, 1000);
            cameraPosition = new Vector3(500, -100, -50);
            cameraLookAt = new Vector3();
            camLagX = 0;
            cameraBearing = MathHelper.PiOver2;
            cameraPitch = 0.0f;
            aditionalCamLookAtZ = 10.0f;
            standardScrollSpeed = 0.7f;
            scrollSpeedMultiplier = 1.0f;
            scrollSpeed = 0.7f;
            turboModifier = 0.7f;
            dragModifier = 0.35f;
            turboCountAlternator = false;
            turboCount = 0;
            turboState = 0; //0 = off, 1 = on, 2 = drag, 3 = slowing down
            turboCameraLag = new Vector3(0, 0, 0);
            turboMaxOutPoints = 500;
            #endregion

            #region surfer
            SurferPosition = new Vector3(0, -300, 0);
            maxXpos= 100f;
            wavePos = new Vector3(0, -300.1f, 0);
            playerAvatarOffset = new Vector3(0.8f, 0.5f, 0);

            surferState = 1;
            state2counter = 0;
            state2time = 60;
            surferRoll = 0f;
            
            score = 0;
            drawScore = 0;
            timesWipedOut = 0;
            wipeOutPointsLossMultiplier = 0.8f;

            wipeoutColour = new Color(255, 255, 255, 0);
            boostMaxOutTexToUse = 0;
            boostMaxOutColour = new Color(255,255,255,0);
            boostTexPos = new Vector2(265, 100);
            scoreTexPos = new Vector2(100, 29);

            trackerFrameLX = 0;
            // A fresh zeroed array makes the stick average start at 0 instead of carrying the last
            // run's swing.
            stickTrackerLX = new float[framesToTrackLX_int];
            avgStickLX = 0;
            #endregion

            #region particles
			// -285.7143 * 0.7 ≈ -200, the wake gravity at the standard scroll speed.
			surferWakeGravityZ = -285.7143f;
            particleRelease = 0f;
            #endregion

            waterHeight = -300.5f;

            #region ambient
			windDirection = new Vector3(-0.1f, 0, 1);
            windForce = 0;
			terrainWidth = 1920;
			terrainLength = 3840;

            #endregion
            gameState = 0; //0 = game warmep, 1 = water lift, 2 = stand up, 3 = game, 100 = post game
            gameStateCounter = 0;

            #region game wamup
            initialAvatarRot = 3.5f;
            staringCameraPosition = new Vector3(0f, -210, -60f);
            staringCameraLookAt = new Vector3(0, -300, 10);
            gameState1CamOffset = new Vector3(0.1f, 0.01f, 0.1f); // * (120 - gameStateCounter)
            gameState2CamOffset = new Vector3(-0.33f, -0.73f, 1f);
            gameState2CamLookAtOffset = new Vector3(0.005f, 0.05f, 0.01f);
            #endregion
        }

		public virtual void restartLevel()
		{
			// The sound instances survive the reset, so they are stopped first. The song is then
			// given a new instance after the reset.
			GameSongInstance.Stop();
			turboSFXInstance.Stop();
			dragSFXInstance.Stop();
			applauseSFXInstance.Stop();
			
			// This sets gameState back to 0, so the next Update replays the intro camera sequence
			// from the start.
			resetFields();
			
			// boyds and coins keep their loaded models and sounds; only their per-run state is
			// cleared here.
			boyds.reset();
            coins.reset();

			ScreenManager.playerAvatar.StartAnimation(AvatarGenderNeutralAnimationPreset.Wave, true);
			
            // A new instance starts the song from the beginning instead of resuming the stopped
            // one.
            GameSongInstance = GameSong.CreateInstance();
			GameSongInstance.Play();
		}


        //------------------------------ constructor ------------------------------
        /// <summary>
        /// Constructor.
        /// </summary>
        public GameplayScreenParent()
        {//------- constructor stuff ---------
        	// resetFields runs here so every field is valid before LoadContent, which places the
        	// avatar using SurferPosition.
        	TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            resetFields();
        }
        //------------------------------------
        public virtual bool levelSpecificLoad()
		{                      
			// Override point for level setup. LoadContent calls it last and does not use the
			// returned value.
			return (false);
		}
        //------------------------------------
        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {//------------------------------------------------------------------ LoadContent ------
            // The manager is kept across LoadContent calls if one already exists.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            //---------------------------------------- set up audio ----------------------------------------
			turboMaxOutSFX = content.Load<SoundEffect>("Sounds//turboMaxOut");
            applauseSFX = content.Load<SoundEffect>("Sounds//applause");
            // Applause is a one-shot, played once on the first post-game frame.
            applauseSFXInstance = applauseSFX.CreateInstance();
			applauseSFXInstance.IsLooped = false;
			
            //--------- water noises -----------
            turboSFX = content.Load<SoundEffect>("Sounds//turbo");
            turboSFXInstance = turboSFX.CreateInstance();
			turboSFXInstance.Volume = 0.25f;
			turboSFXInstance.IsLooped = true;

            dragSFX = content.Load<SoundEffect>("Sounds//drag");
            dragSFXInstance = dragSFX.CreateInstance();
			dragSFXInstance.Volume = 0.25f;
			dragSFXInstance.IsLooped = true;
			//------------------------------------
        	
			GameSong = content.Load<SoundEffect>("Sounds//Music//Riptide");
			GameSongInstance = GameSong.CreateInstance();

            //------ set up avatar ---------------
			try
			{
				// Avatar setup is wrapped so that a failure there does not stop the rest of the
				// level from loading.
				ScreenManager.playerAvatar.StartAnimation(AvatarGenderNeutralAnimationPreset.Wave,false);
				// The avatar rides at a fixed offset from the surfer; Update repeats this
				// placement every active frame.
				ScreenManager.playerAvatar.Position = SurferPosition + playerAvatarOffset;
				ScreenManager.playerAvatar.Update(new GameTime());
			}
			catch
			{
				DELETEME_showError("creating avatar 2 - seting animation");
			}

            #region objects

            // Constructed with the shared water height; its models, sounds and popup textures are
            // assigned right after.
            boyds = new Boyds(waterHeight, ScreenManager.Game, content);
			
            boyds.redBoyd = content.Load<Model>("Models//redBoyd");
            // lightModel turns on default lighting for each red and yellow model so they are lit
            // like the rest of the scene.
            lightModel(boyds.redBoyd);
            boyds.yellowBoyd = content.Load<Model>("Models//yellowBoyd");
            lightModel(boyds.yellowBoyd);
            boyds.surferHitSFX = content.Load<SoundEffect>("Sounds//boydHit");
            boyds.missSFX = content.Load<SoundEffect>("Sounds//boydMiss");
            boyds.blingSFX = content.Load<SoundEffect>("Sounds//bling");
            boyds.beepSFX = content.Load<SoundEffect>("Sounds//beep1");
            boyds.plus100 = content.Load<Texture2D>("HudItems//plus100");
            boyds.plus200 = content.Load<Texture2D>("HudItems//plus200");
            boyds.plus300 = content.Load<Texture2D>("HudItems//plus300");
            boyds.plus500 = content.Load<Texture2D>("HudItems//plus500");
            boyds.miss = content.Load<Texture2D>("HudItems//miss");
            boyds.multLost = content.Load<Texture2D>("HudItems//multiplierLost");

            coins = new Coins(waterHeight);
            coins.coinModel = content.Load<Model>("Models//coin");
            // Must run after coinModel is assigned, since it works on the loaded model.
            coins.lightCoin();
            coins.coinCollectSFX = content.Load<SoundEffect>("Sounds//coinCollect");

            #endregion


            #region setup surfer model
            Surfer = content.Load<Model>("Models\\surfBoard1");
            // The skinned surfboard model carries its animation data in Tag. Without it no
            // AnimationPlayer can be built, so loading stops with an exception.
            SkinningData skinningData = Surfer.Tag as SkinningData;
            if (skinningData == null)
                throw new InvalidOperationException("This model does not contain a SkinningData tag.");
            SurferAnimationPlayer = new AnimationPlayer(skinningData);			
            // The clip named "Default Take" is started once here and then advanced every active
            // frame in Update.
            SurfClip = skinningData.AnimationClips["Default Take"];
			SurferAnimationPlayer.StartClip(SurfClip);
            #endregion
			
            #region water
			effect4 = content.Load<Effect>("shaders\\Series4Effects");

            PresentationParameters pp = ScreenManager.GraphicsDevice.PresentationParameters;
            // Both targets are the size of the back buffer, so the maps line up pixel for pixel
            // with the screen the water shader samples for.
            refractionRenderTarget = new RenderTarget2D(
                ScreenManager.GraphicsDevice, 
                pp.BackBufferWidth, pp.BackBufferHeight, 
                1, ScreenManager.GraphicsDevice.DisplayMode.Format);
            
			reflectionRenderTarget = new RenderTarget2D(
                ScreenManager.GraphicsDevice, 
                pp.BackBufferWidth, pp.BackBufferHeight, 
                1, ScreenManager.GraphicsDevice.DisplayMode.Format);

            // Builds the water quad from the current terrainWidth, terrainLength and waterHeight,
            // so those values must be set before this call.
            SetUpWaterVertices();
            waterVertexDeclaration = new VertexDeclaration(ScreenManager.GraphicsDevice, VertexPositionTexture.VertexElements);
            waterBumpMap = content.Load<Texture2D>("shaders\\waterbump2");
			
            // Adding the particle system to Game.Components lets the game update and draw it. This
            // screen only adds particles and sets its camera.
            surferWakeParticles = new SmokePlumeParticleSystem(ScreenManager.Game, content);
            ScreenManager.Game.Components.Add(surferWakeParticles);
            #endregion
			
            wave = content.Load<Model>("Models//wave");
            waveBreakPt1 = content.Load<Model>("Models//waterBreak1");
			// The wave break model is drawn at 20% opacity by setting Alpha on each of its
			// effects.
			alphaModel(waveBreakPt1,0.2f);

            wipeoutTex = content.Load<Texture2D>("HudItems//wipeout");
            boostTex1X = content.Load<Texture2D>("HudItems//boost500");
            boostTex2X = content.Load<Texture2D>("HudItems//boost1000");
            boostTex3X = content.Load<Texture2D>("HudItems//boost1500");
            boostTex5X = content.Load<Texture2D>("HudItems//boost2500");
            boostBarTex = content.Load<Texture2D>("HudItems//boostBar");
            scoreBarTex = content.Load<Texture2D>("HudItems//scoreBar");
            buoyBlank = content.Load<Texture2D>("HudItems//buoyBlank");
            buoyTick = content.Load<Texture2D>("HudItems//buoyTick");
            finalScoreBoard = content.Load<Texture2D>("HudItems//finalScoreboard");

            blank = content.Load<Texture2D>("blank");

            // Border rectangles are worked out once from turboBar, since the bar never moves.
            initialiseSprites();

            // Create a new perspective projection matrix. It will be used to render the
            // 3D transformed objects.
            projectionMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, ScreenManager.GraphicsDevice.Viewport.AspectRatio, 0.3f, 10000f);
            gameFont = content.Load<SpriteFont>("gamefont");

            // Called last so a level override can rely on everything above being loaded, and can
            // override positions such as SurferPosition before the intro starts.
            levelSpecificLoad();

            // Keeps the time spent loading from showing up as one long first frame.
            ScreenManager.Game.ResetElapsedTime();

        }
        //------------------------------------------------------------------ UnloadContent ------
		public override void UnloadContent()
        {
        	// Stops any MediaPlayer playback; the SoundEffect instances are freed when their
        	// content is unloaded. The particle systems added in LoadContent leave the game's
        	// components, and the water's targets and buffers, which the content manager does not
        	// hold, are disposed.
        	MediaPlayer.Stop();
            ScreenManager.Game.Components.Remove(surferWakeParticles);
            boyds.removeFlares(ScreenManager.Game);
            refractionRenderTarget.Dispose();
            reflectionRenderTarget.Dispose();
            waterVertexBuffer.Dispose();
            waterVertexDeclaration.Dispose();
            content.Unload();	
        }

        #region water
        void SetUpWaterVertices()
        {
            float lineLength = 2f;
            float farScale = 5f;
            float closeScale = farScale / 10;

            float[] waveDistance = new float[10];
            float[] waveHeight = new float[10];
            float[] textureCoord = new float[10];

            waveDistance[0] = terrainLength;
			waveDistance[1] = -5;
			waveDistance[9] = -terrainLength;
			
			waveHeight[0] = waterHeight;
            waveHeight[1] = waterHeight;
            waveHeight[9] = waterHeight;

            //get rest of distances and heights
            for (int line = 2; line < 9; line++)
            {
                waveDistance[line] = waveDistance[line - 1] - lineLength;
                waveHeight[line] = waveHeight[line - 1] - closeScale;
            }
            waveHeight[8] = waterHeight;

            //texture co-ords
            textureCoord[0] = 1.0f;
            textureCoord[9] = 0.0f;
            for (int line = 1; line < 9; line++)
            {
                textureCoord[line] = (waveDistance[line] + terrainLength) / (2.0f * terrainLength);
            }
            //rotate each line lightly...
            float Rot = 0.5f;
            for (int line = 3; line < 9; line++)
            {
                waveDistance[line] = waveDistance[line] - ((line - 2) * Rot);
                Rot = Rot + 0.2f;
            }
            
            //adjust texture co-ords
            float adjust = 0.0f;
            float adjust2 = 0.000f;
            float adjust3 = 0.00001f;
            for (int line = 3; line < 9; line++)
            {
                textureCoord[line] = textureCoord[line] - ((-1.0f) * adjust);
                adjust = adjust + adjust2;
                adjust2 = adjust2 + adjust3;
            }


            //Create Vertices
            VertexPositionTexture[] waveVertices = new VertexPositionTexture[54];
            // 9 line pairs × 2 triangles × 3 vertices gives the 54 entries of the array.
            int v = 0;  //to iterate the waveVertices

            // Each pair of lines becomes two triangles spanning X from -terrainWidth to
            // +terrainWidth, with U 0 on the left edge and 1 on the right.
            for (int line = 0; line < 9; line++)
            {
				// first triangle
				waveVertices[v] = new VertexPositionTexture(new Vector3(-terrainWidth, waveHeight[line], waveDistance[line]), new Vector2(0, textureCoord[line]));
                v++;                                     
                waveVertices[v] = new VertexPositionTexture(new Vector3(-terrainWidth, waveHeight[line + 1], waveDistance[line + 1]), new Vector2(0, textureCoord[line + 1]));
                v++;                                     
                waveVertices[v] = new VertexPositionTexture(new Vector3(terrainWidth, waveHeight[line + 1], waveDistance[line + 1]), new Vector2(1, textureCoord[line + 1]));
                v++;
                // second triangle
                waveVertices[v] = new VertexPositionTexture(new Vector3(-terrainWidth, waveHeight[line], waveDistance[line]), new Vector2(0, textureCoord[line]));
                v++;                                     
                waveVertices[v] = new VertexPositionTexture(new Vector3(terrainWidth, waveHeight[line + 1], waveDistance[line + 1]), new Vector2(1, textureCoord[line + 1]));
                v++;                                     
                waveVertices[v] = new VertexPositionTexture(new Vector3(terrainWidth, waveHeight[line], waveDistance[line]), new Vector2(1, textureCoord[line]));
                v++;
            }

            //Create Vertex Buffer
            waterVertexBuffer = new VertexBuffer(ScreenManager.GraphicsDevice, waveVertices.Length * VertexPositionTexture.SizeInBytes, BufferUsage.WriteOnly);
            waterVertexBuffer.SetData(waveVertices);

        }
        #endregion


        virtual public void LevelSpecificUpdate (GameTime gameTime)
		{
		}
#region update
        // This method updates the state of the game. It checks to see If the
        // player is playing yet, or if the user won or lost.			
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {//					------------- Update ---------

            // Gradually fade in or out depending on whether we are covered by the pause screen.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
			
            // Each state below sets its own wind; states that set none leave the water calm.
            windForce = 0;
            #region update

            // Post-game (state 100) keeps running even when the screen is not active, so the
            // camera pan, the result timings and the menus added at counter 260 still go ahead
            // once other screens cover it.
            if (IsActive || gameState==100)
            {								
				// ControllingPlayer must be set, since .Value is read directly.
				GamePadState gamepadState = GamePad.GetState(ControllingPlayer.Value);

                // Cleared each frame and only refilled during play, so in the intro and post-game
                // the surfer lean and animation speed use a centred stick.
                avgStickLX = 0;
				
                //***** GAME WARMUP *****
                if(gameState==0)//---------------------------------gamestate 0
				{ //place surfer position in the water for raise animation
                    //please note Surfer position is set in levelspecific load
                    cameraPosition = SurferPosition + new Vector3(20.0f, 30, 100);
                    // State 0 lasts one frame. It places the camera, switches any MediaPlayer
                    // music to the level song, and moves on to state 1.
                    cameraLookAt = SurferPosition + new Vector3(0, 5, 0);
                    MediaPlayer.Stop();
					GameSongInstance.Play();			
					gameState++;
				}
				else if(gameState==1)//---------------------------------gamestate 1
				{	//surfer rises in water...
					
                    // At counter 0 the look-at is pulled by 120*(start/-3000); at 120 it reaches
                    // start + 90*gameState2CamLookAtOffset. That is exactly where state 2 begins,
                    // so the camera does not jump.
                    cameraLookAt = staringCameraLookAt +
                        ((120 - gameStateCounter) * (staringCameraLookAt / -3000)) + (90 * gameState2CamLookAtOffset);
					
                    // Position ends at staringCameraPosition + 90*gameState2CamOffset, the same
                    // value state 2 starts from.
                    cameraPosition = staringCameraPosition +
                        (90 * gameState2CamOffset) +
                        ((120 - gameStateCounter) * gameState1CamOffset);

                    // 120 frames at 0.002 turn the avatar from 3.5 to 3.74 radians.
                    initialAvatarRot += 0.002f;                    
			
					gameStateCounter++;
					if(gameStateCounter==120)
					{
						gameState++;
						gameStateCounter = 0;
					}
				}
                else if (gameState==2)//---------------------------------gamestate 2
				{
					// Over 90 frames both offsets shrink to zero, so the camera settles exactly at
					// the starting position and look-at before play begins.
					cameraLookAt = staringCameraLookAt +
                        ((90 - gameStateCounter) * gameState2CamLookAtOffset);
					
                    cameraPosition = staringCameraPosition +
                        ((90 - gameStateCounter) * gameState2CamOffset);
					
                    // At 0.05 per frame the rotation passes 4.712389 after about 20 frames.
                    // drawSurfer then clamps the facing to π/2, which equals -3π/2 as an angle, so
                    // the switch is seamless.
                    initialAvatarRot += 0.05f;                    
			
					gameStateCounter++;
					if(gameStateCounter==90)
					{
						gameState++;
						gameStateCounter = 0;
						// Play (state 3) starts with the avatar blending into its celebrate pose.
						ScreenManager.playerAvatar.blendTo(PlayerAvatarPreset.Celebrate);
					}
							
					windForce = 0.0005f;

				}			
                
                
                else if (gameState == 100)//---------------------------------gamestate 100
                {
                    // The first post-game frame captures where the camera is, so the pan can start
                    // from there, then stops the water loops and starts applause.
                    if(gameStateCounter ==0)
                    {
                        camPosAtFinish = cameraPosition;
                        postGameDesiredCameraPosition = SurferPosition + new Vector3(-25, 4, 10);
                        camLookAtAtFinish = cameraLookAt;
                        postGameDesiredCameraLookAt = SurferPosition + new Vector3(0, 9, -5);
						
						turboSFXInstance.Stop();
						dragSFXInstance.Stop();
						applauseSFXInstance.Play();

                        
                        // The score and stats are submitted once. A true result marks that saved
                        // data needs writing.
                        if (ScreenManager.scores.submitScore(levelNumber, score, ScreenManager.playerName, boyds.numBoydsPassedTotal, boyds.maxStreak, coins.coinsCollected, timesWipedOut, (PlayerIndex)ControllingPlayer))
                        { // if this returns true, then there is new scores to load
                            ScreenManager.saveNeeded = true;


                        }
                      
                    }
                    // Linear blend over 90 frames: at counter 45 the camera is halfway between its
                    // finish position and the close-up beside the surfer.
                    if (gameStateCounter < 90)//90 is post game turn2 time
                    {
                        //gradually pan camera                         
                        cameraPosition = ((90f - gameStateCounter) / 90f) * camPosAtFinish +
                            (gameStateCounter / 90f) * postGameDesiredCameraPosition;
                        cameraLookAt = ((90f - gameStateCounter) / 90f) * camLookAtAtFinish +
                            (gameStateCounter / 90f) * postGameDesiredCameraLookAt;
                    }
                    else
                    {
                        cameraPosition = postGameDesiredCameraPosition;
                        cameraLookAt = postGameDesiredCameraLookAt;
                    }
                    windForce = 0.0001f;
                    // The counter stops at 300, so the final camera and the stat display stay put
                    // afterward.
                    if (gameStateCounter < 300)//---------------------------------gamestate 100 counter < 300
                    {
                        // At frame 260 the end-of-level menu is added. This happens once, because
                        // the counter moves on past 260 right after.
                        if (gameStateCounter == 260)
                        { // This was 210, but looking to see if waiting around a bit longer means people check out all the stats - as there was some negative feedback about losing the options in a wipeout


                            ScreenManager.AddScreen(new EndOfLevelMenu(), ControllingPlayer);

                            // Check to see if the player has completed the challenge levels - and so should unlock a challenge level
                            if (ScreenManager.challengeWinConditions.conditionsSet)
                            {

                                // Reaching the check with challenge conditions set marks a save as
                                // needed, whatever the result.
                                ScreenManager.saveNeeded = true; // as the player has met the conditions for completing the level successfully

                                // The whole screen is passed to the victory check, which can read
                                // the public score, timesWipedOut, boyds and coins.
                                if (ScreenManager.challengeWinConditions.CheckVictoryConditions(this))
                                { // user has won a challenge!
                                    ScreenManager.scores.setChallengeCompleted(ScreenManager.playerName, ScreenManager.challengeWinConditions.challengeNumber);
                                    // Challenge number 12 gets its own message; every other
                                    // cleared challenge gets the same one.
                                    if (ScreenManager.challengeWinConditions.challengeNumber == 12)
                                    {
                                        ScreenManager.AddScreen(new MessageBoxScreen("All Challenge Clear!" + "\n" +
                                            "Dude, you like just won The Cup!", false), ControllingPlayer);
                                    }
                                    else
                                    {
                                        ScreenManager.AddScreen(new MessageBoxScreen("Challenge Clear - sweet!" + "\n" +
                                            "But can you beat the next one?", false), ControllingPlayer);
                                    }
                                }
                                else
                                {
                                    ScreenManager.AddScreen(new MessageBoxScreen("Dude, just missed out this time" + "\n" +
                                        "Try again...", false), ControllingPlayer);
                                }

                            }
                            

                        }
                        gameStateCounter++;
                    }


                    // Speed 0 keeps coins in place while their state still updates after the
                    // finish.
                    coins.Update(0.0f, SurferPosition, ref surferState, 1);
                    if (gameStateCounter < 120) // to give boyds chance to get behind you
                    {
                        boyds.update(0.0f, SurferPosition, ref surferState);
                    }
					
                }
                else//---------------------------------No "gamestate", just gameplay
                {

                    #region control surfer
                    #region LX tracker
                    //---- track left stick over last x frames (work out swing)
                    if (surferState == 1)
                    {
                        // Only a riding surfer's stick counts. During a wipeout zeros are written,
                        // so the average decays toward 0 and steering eases off.
                        stickTrackerLX[trackerFrameLX] = gamepadState.ThumbSticks.Left.X;
                    }
                    else
                    {
                        stickTrackerLX[trackerFrameLX] = 0;
                    }
                    // Wraps at 20, so the buffer always holds the latest 20 frames.
                    trackerFrameLX++;
                    if (trackerFrameLX >= framesToTrackLX_int)
                    {
                        trackerFrameLX = 0;
                    }
                    for (int x = 0; x < framesToTrackLX_int; x++)
                    {
                        avgStickLX += stickTrackerLX[x];
                    }
                    // Plain mean over 20 frames. Holding the stick at 1.0 from a centred start
                    // raises the average by 0.05 per frame, reaching 1.0 after 20 frames.
                    avgStickLX = avgStickLX / framesToTrackLX_float;
                    #endregion

                    // Rebuilt from the base each frame so trigger modifiers never pile up across
                    // frames: 0.7 * 1.0 = 0.7 with the defaults.
                    scrollSpeed = standardScrollSpeed * scrollSpeedMultiplier;//reset scrollSpeed at every loop

                    windForce = 0.0005f;
    				//--------- adjust scroll speed for trigger pressing
    				//------ turbo is a state machine so that momentum will continue after the trigger is released
    				switch (turboState)
    				{
    					case 0://turbo off
    						// A right trigger past 0.1 starts boost. Otherwise a left trigger past
    						// 0.1 starts drag. Neither can start during a wipeout.
    						if( (gamepadState.Triggers.Right > 0.1f) && (surferState==1))
    						{
    							turboState = 1;
    							turboSFXInstance.Play();
    						}
    						else
    						{
    							if( (gamepadState.Triggers.Left > 0.1f) && (surferState==1))
    							{
    								turboState = 2;
    								dragSFXInstance.Play();
    							}
    						}
    						turboCameraLag.Z = 0;
    						break;
    						
    					case 1: //turbo on
    						// While held, boost adds 0.7 to the 0.7 base for 1.4, giving windForce
    						// 1.4/1400 = 0.001. It continues until the meter hits 120, which takes
    						// 240 frames at the half rate.
    						if( (gamepadState.Triggers.Right > 0.1f) && (turboCount < maxTurboTime) && (surferState==1) )
    						{
    							scrollSpeed += turboModifier * scrollSpeedMultiplier;
    							windForce = scrollSpeed / 1400;
    							
    							//increase the turbo meter
    							turboCountAlternator = !turboCountAlternator;
    							if (turboCountAlternator)
    							{
    								turboCount++;
    							}
    							//act up the camera lag
    							if (turboCount < 20)
    							{
    								turboCameraLag.Z = turboCount;
    							}
    							else
    							{
    								turboCameraLag.Z = 20;
    							}
    						}
    						else
    						{
    							// Releasing the trigger, filling the meter or wiping out all lead
    							// to state 3, where the meter drains.
    							turboState = 3;
    							turboSFXInstance.Stop();
    							// Only a full meter pays out: turboMaxOutPoints times the current
    							// multiplier, plus a sound and the banner chosen by that
    							// multiplier.
    							if (turboCount == maxTurboTime)
    							{
    								turboMaxOutSFX.Play();
    								score += (turboMaxOutPoints * boyds.pointsMultiplier);
    								boostMaxOutColour.A = 255;
    								boostMaxOutTexToUse = boyds.pointsMultiplier;    								
    							}
    						}
    						break;
    					
    					case 2://drag on
    						// Drag takes 0.35 from the base for 0.35 and fills the same meter one
    						// step per frame, so it runs out after 120 frames.
    						if( (gamepadState.Triggers.Left > 0.1f) && (turboCount < maxTurboTime) && (surferState==1) )
    						{
    							scrollSpeed -= dragModifier * scrollSpeedMultiplier;
    						
    							turboCount++;
    							//act up the camera lag
    							if (turboCount < 20)
    							{
    								turboCameraLag.Z = -turboCount;
    							}
    							else
    							{
    								turboCameraLag.Z = -20;
    							}
    						}
    						else
    						{
    							turboState = 3;
    							dragSFXInstance.Stop();
    						}
    						break;
    					
    					case 3://stop accelerating - lag from catapult effect
    						// The meter drains one step per frame and the camera lag shrinks by
    						// 10% per frame. A maxed meter therefore needs 120 frames before
    						// either trigger can act again.
    						if(turboCount > 0)
    						{
    							turboCount--;
    							turboCameraLag.Z *= 0.9f;
    						}
    						else
    						{
    							turboCount = 0;
    							turboState = 0;
    							turboCameraLag.Z = 0;
    						}
    						break;
    				}
    				
                    // An average of 1.0 moves the surfer 2 units per frame, so it takes 50 frames
                    // to go from the centre to the 100-unit limit.
                    SurferPosition.X -= avgStickLX * 2;
    				
    				
    				//limit x movements
    				if (SurferPosition.X > maxXpos)
    				{
    					// SurferPosition.X is always clamped to ±maxXpos after steering.
    					SurferPosition.X  = maxXpos;
    				}
    				if (SurferPosition.X < -maxXpos)
    				{
    					SurferPosition.X  = -maxXpos;
    				}
    				
    				// The look-at follows half the surfer's X and sits aditionalCamLookAtZ ahead
    				// of it.
    				cameraLookAt.X = SurferPosition.X * 0.5f;
    				cameraLookAt.Y = SurferPosition.Y;
    				cameraLookAt.Z = SurferPosition.Z + aditionalCamLookAtZ;
    				
    				// Moves 1/50 of the remaining gap each frame. From 0 toward a surfer at 100 it
    				// first moves 2, then 1.96, and so on.
    				camLagX += (SurferPosition.X - camLagX)/50; //-- the bigger the divisor, the longer the camera takes to catch up with the surfer
    				
                    // The camera stays 90 above and 60 behind the surfer, following half of the
                    // lagged X.
                    cameraPosition.X = camLagX * 0.5f;
                    cameraPosition.Y = SurferPosition.Y + 90;
                    cameraPosition.Z = SurferPosition.Z - 60;
                    
                    // Boost pulls the camera and target back by up to 14 units and drag pushes
                    // them forward, which gives a sense of speed.
                    cameraPosition -= (turboCameraLag * 0.7f);
                    cameraLookAt -= (turboCameraLag * 0.7f);
    				
                    //update wave
                    wavePos.Z = (SurferPosition.Z * 2 + cameraPosition.Z) / 3; 
    				#endregion


    				// Hook for subclasses, called once per play frame before the objects update.
    				updateLevelInfoReader();


                    //surfer state is set inside these updates
                    score += (boyds.update(scrollSpeed, SurferPosition, ref surferState) * boyds.pointsMultiplier) * boyds.pointsPerbuoy;
                    // coins.Update returns the coins collected this frame, scored with the same
                    // multiplier.
                    score += (coins.Update(scrollSpeed, SurferPosition, ref surferState, 1) * boyds.pointsMultiplier) * coins.pointsPerCoin;

                    // Runs after scoring, so a level override sees this frame's score and
                    // surferState.
                    LevelSpecificUpdate(gameTime);

                }//----End of update bracket for when gamstate !=0 or 1

                // Wake particles are added only before the finish.
                if (gameState < 100)
                {
                    //update for surfer particlesWake
                    if ((turboState == 0) || (turboState == 3))
                    {
                        // Both branches add |avgStickLX| + 0.1, so a centred stick adds one
                        // particle about every 10 frames and a full turn does so every frame.
                        if (avgStickLX > 0)
                        {
                            particleRelease += avgStickLX + 0.1f;
                        }
                        else
                        {
                            particleRelease -= avgStickLX - 0.1f;
                        }
                        if (particleRelease > 1f)
                        {
                            surferWakeParticles.AddParticle(SurferPosition, Vector3.Zero);
                            particleRelease--;
                        }
                    }
                    else
                    {
                        // While boosting or braking, two particles per frame make a heavier wake.
                        surferWakeParticles.AddParticle(SurferPosition, Vector3.Zero);
                        surferWakeParticles.AddParticle(new Vector3(0, 1, 1) + SurferPosition, Vector3.Zero);
                    }
                    // Gravity along Z scales with speed, so the wake trails further back when the
                    // surfer goes faster.
                    surferWakeParticles.settings.Gravity.Z = surferWakeGravityZ * scrollSpeed;
                }
                
				// Runs in every state, so a wipeout reported during the post-game object updates
				// is also counted.
				if (surferState == 2)
				{ // wiped out
                    // The count and the score penalty apply only on the first frame of each
                    // wipeout.
                    if (state2counter == 0)
                    { // first update as wiped out..
                        timesWipedOut++;
                        score = (int)(score * wipeOutPointsLossMultiplier); 
                    }
                    state2counter++;
                    // After state2time the surfer is back upright and riding, and steering input
                    // counts again.
                    if (state2counter > state2time)
                    {
                        state2counter = 0;
                        surferState = 1;                                                
                        surferRoll = 0.0f;
                    }
                    else
                    {
                        // The board rolls upside down over 20 frames, π/20 per frame, then stays
                        // at π.
                        if (state2counter < 20)
                        {
                            surferRoll = (state2counter * MathHelper.Pi) / 20;
                        }
                        else
                        {
                            surferRoll = MathHelper.Pi;
                        }
                    }
				}
                
				// Animation speed follows the stick. A centred stick advances 1900 ms per frame
				// and an average of 0.5 advances (int)(1900 * 1.5) = 2850 ms.
				TimeSpan animationTimeStep = new TimeSpan(0, 0, 0, 0, (int)(1900 * (1 + avgStickLX)));
                SurferAnimationPlayer.Update(animationTimeStep, false, Matrix.Identity);

                // Avatar failures are caught so they cannot stop the frame. The avatar is placed
                // at the same offset used in LoadContent.
                try
                {
                    ScreenManager.playerAvatar.Update(gameTime);
                    ScreenManager.playerAvatar.Position = SurferPosition + playerAvatarOffset;
                }
                catch
                {
                    DELETEME_showError("updating avatar");
                }
 
			}//-----End of is active bracket


            // The wipeout banner fades even while inactive: fully opaque for 20 frames, then 10%
            // less alpha per frame.
            if (surferState == 2)
            { // wiped out table flip model color / opacity setting
                if(state2counter<20)
                {
                    wipeoutColour.A = 255;
                }
                else
                {
                    wipeoutColour.A = (byte)(wipeoutColour.A*0.9);
                }
            }
            // The boost banner fade ends by clearing the texture choice once alpha falls below 5,
            // which hides the banner in Draw.
            if(boostMaxOutTexToUse>0)
            {
            	boostMaxOutColour.A = (byte)(boostMaxOutColour.A * 0.99);
            	if(boostMaxOutColour.A < 5)
            	{
            		boostMaxOutColour.A = 0;
            		boostMaxOutTexToUse = 0;
            	}
            	
            }
   				
            // waveRot1 is kept within 0..2π.
            waveRot1 += 0.01f;
            if (waveRot1 > MathHelper.TwoPi)
            {
                waveRot1 -= MathHelper.TwoPi;
            }
            waveRot2 -= 0.015f;
            if (waveRot1 < 0)
            {
                waveRot1 += MathHelper.TwoPi;
            }
            

            // When more than 500 behind, both ifs run and the displayed score gains 57 per frame,
            // then 7 per frame once within 500. It snaps down at once when the score falls after a
            // wipeout.
            if (drawScore < (score - 500))
            {
                drawScore += 50;
            }
            if (drawScore < score)
            {
                drawScore += 7;
            }
            if (drawScore > score)
            {
                drawScore = score;
            }
			#endregion
			
		}//---------------------- End of gameplay update -------
		
		virtual public void updateLevelInfoReader()
		{
		}
		
		//----------- Handle input for surfer ----
        public override void HandleInput(InputState input)
        { //						-------------------------  HandleInput ------------------

            // ControllingPlayer must be set, since its value is used as the index into the input
            // arrays.
            if (input == null)
                throw new ArgumentNullException("input");

            // Look up inputs for the active player profile.
            int playerIndex = (int)ControllingPlayer.Value;

            // keyboardState is read but only the pad state and the pause check act on input here;
            // steering and triggers are read directly in Update.
            KeyboardState keyboardState = input.CurrentKeyboardStates[playerIndex];
            GamePadState gamePadState = input.CurrentGamePadStates[playerIndex];

            // The game pauses either if the user presses the pause button, or if
            // they unplug the active gamepad. This requires us to keep track of
            // whether a gamepad was ever plugged in, because we don't want to pause
            // on PC if they are playing with a keyboard and have no gamepad at all!
            bool gamePadDisconnected = !gamePadState.IsConnected &&
                                       input.GamePadWasConnected[playerIndex];
			
			// The pause menu is added on the pause button or when a pad that was once connected is
			// lost.
			if (input.IsPauseGame(ControllingPlayer) || gamePadDisconnected)
            {
                ScreenManager.AddScreen(new PauseMenuScreen(), ControllingPlayer);
            }
			
			
			// View matrices are rebuilt here from the camera fields last set in Update, and Draw
			// uses whatever this call produced.
			UpdateViewMatrix();

        }//-------------Gameplay input handler-------------

#region Camera
        /// <summary>
        /// This method updates the position of the camera, but does NOT
        /// update the projection matrix. If this game supported a rearview
        /// mirror, you could probably do it with an additional invokation
        /// of this code with slightly different parameters.
        /// </summary>
        private void UpdateViewMatrix()
        {            
            // Main camera with Y up, used for the scene and the refraction pass.
            viewMatrix = Matrix.CreateLookAt(cameraPosition, cameraLookAt, Vector3.Up);

#region WaterCamera
            // The direction from target to camera, normalised and turned 90° about Y, becomes a
            // 3-unit sideways shift. Both the water camera's eye and target move by it, which
            // offsets the water view to one side.
            Vector3 diff = cameraPosition - cameraLookAt; // unit vector behind the surfer
            diff.Normalize();
            diff = Vector3.Transform(diff, Matrix.CreateRotationY(MathHelper.PiOver2))*3.0f;

            waterViewMatrix = Matrix.CreateLookAt(
                cameraPosition + diff, cameraLookAt + diff, Vector3.Up);
#endregion
            // Mirrors the eye and target in the plane Y = waterHeight using Y' = 2h - Y. A camera
            // at -210 with the water at -300.5 becomes -391.
            Vector3 reflectioncameraPosition = cameraPosition;
            reflectioncameraPosition.Y =
            -cameraPosition.Y + ((waterHeight) * 2);

            Vector3 reflectionTargetPos = cameraLookAt;
            reflectionTargetPos.Y =
                -cameraLookAt.Y + ((waterHeight) * 2);


            // The mirrored camera uses Down as its up vector, so the reflected image is not upside
            // down once sampled.
            Vector3 cameraRotatedUpvector2 = Vector3.Down;
            reflectionViewMatrix = Matrix.CreateLookAt(
                reflectioncameraPosition, reflectionTargetPos, cameraRotatedUpvector2);
        }

     #endregion       
        
        #region draw
		//---------------- Draw 
		public override void Draw(GameTime gameTime)
        {//																			------------------ DRAW  --------
            // This game has a blue background. Why? Because!
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target,
                                               Color.CornflowerBlue, 0, 0);
            // The refraction and reflection targets must be drawn before the water, since
            // DrawWater reads the textures those passes produce.
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            
            
            // Set all needed default render state to get a scenery thats controlled only
            // by the pixel and vertex shader
            ScreenManager.GraphicsDevice.RenderState.DepthBufferEnable = true;
            // These states are set before the passes run, because SpriteBatch from the previous
            // frame may have changed them.
            ScreenManager.GraphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
            ScreenManager.GraphicsDevice.RenderState.AlphaBlendEnable = false;
            ScreenManager.GraphicsDevice.RenderState.AlphaTestEnable = false;
            ScreenManager.GraphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
            ScreenManager.GraphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;
            

            // Calculate the current wave in our scene. The wave changes with
            // the time. The pixel and vertex shader later add some additional
            // detail to the wave, so that the water looks more interesting.
            float time = (float)gameTime.TotalGameTime.TotalMilliseconds / 100.0f;

            #region PREDRAW
            // Begin with the set up of the reflection and refraction map. First lets
            // draw the refraction image. Tell our new RenderTarget (refractionRenderTarget)
            // not to draw the reflected part of the scene.
            DrawRefractionMap();
            // Do the same like before, but now for the reflection part of the scene.
            DrawReflectionMap();

            // Reset the graphics device (clear buffers etc.). Otherwise we couldnt
            // draw again in a RenderTarget
            ScreenManager.GraphicsDevice.Clear(ClearOptions.DepthBuffer | ClearOptions.Target, Color.Black, 1, 0);

            // The water is drawn first with the water camera, then the scene is drawn over it with
            // depth testing.
            DrawWater(time);

			#endregion 
			// The particle system draws itself as a game component, so it gets this frame's camera
			// here.
			DrawScene(viewMatrix);	
			surferWakeParticles.SetCamera(viewMatrix, projectionMatrix);

            #region sprites

            // Depth testing is turned off so the HUD sprites always draw on top of the 3D scene.
            ScreenManager.GraphicsDevice.RenderState.DepthBufferEnable = false;

                
//--------sprites --------
			spriteBatch.Begin();
	
            // Level sprites draw first, so the shared HUD elements below land on top of them.
            LevelSpecificSpriteDrawing(spriteBatch);

            boyds.DrawHud(spriteBatch);
			
			if(surferState==2)
			{
				spriteBatch.Draw(wipeoutTex, new Vector2(247, 400), wipeoutColour);
			}			
			
			if(boostMaxOutTexToUse>0)
			{
				if(boostMaxOutTexToUse==1)
				{
					spriteBatch.Draw(boostTex1X, boostTexPos, Color.White); 
				}
				else if(boostMaxOutTexToUse==2)
				{
					spriteBatch.Draw(boostTex2X, boostTexPos, Color.White); 
				}
				else if(boostMaxOutTexToUse==3)
				{
					spriteBatch.Draw(boostTex3X, boostTexPos, Color.White); 
				}
				else if(boostMaxOutTexToUse==5)
				{
					spriteBatch.Draw(boostTex5X, boostTexPos, Color.White); 
				}
				
			}
				
			// The buoy row, score and turbo meter are shown only during play.
			if(gameState==3)
			{
				int numberTicks = boyds.numBoydsPassedStreak;
				if(numberTicks>15)
				{
					numberTicks = 15;
				}
				
				// Fifteen slots spaced 30 apart: blanks fill from X 1000 leftward and ticks from X
				// 580 rightward. With n ticks the leftmost blank lands at 580 + 30n, so together
				// they form one unbroken row.
				Vector2 buoyHudPos = new Vector2(1000,600);
				for(int i=numberTicks;i<15;i++)
				{
    				spriteBatch.Draw(buoyBlank, buoyHudPos, Color.White);
					buoyHudPos.X -= 30;
				}
				
				buoyHudPos = new Vector2(580,600);
				for(int i=0; i<numberTicks; i++)
				{
					spriteBatch.Draw(buoyTick, buoyHudPos, Color.White);
					buoyHudPos.X += 30;
				} 
				
				spriteBatch.Draw(scoreBarTex, scoreTexPos, Color.White);
				spriteBatch.DrawString(gameFont, drawScore.ToString(), new Vector2(260.0f, 38.0f),
						Color.Black, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
				
				// Border colour shows the turbo state: white when off, green-yellow when boosting,
				// yellow when braking, red when draining.
				switch (turboState)
				{
				case 0:
					turboBarBorderColour = Color.White;
					break;
				case 1:
					turboBarBorderColour = Color.GreenYellow;
					break;
				case 2:
					turboBarBorderColour = Color.Yellow;
					break;
				case 3:
					turboBarBorderColour = Color.Red;
					break;
				}				
				
				
				// The fill takes the border's RGB but keeps its own alpha of 120, so it stays
				// see-through.
				turboBarFillColour.R = turboBarBorderColour.R;
				turboBarFillColour.G = turboBarBorderColour.G;
				turboBarFillColour.B = turboBarBorderColour.B;
				
				// Fill width in pixels equals turboCount, from 0 to 120.
				Rectangle turboBarToDraw = new Rectangle(turboBar.X, turboBar.Y, turboCount, turboBar.Height);	

                spriteBatch.Draw(blank, turboBarToDraw, turboBarFillColour);
                spriteBatch.Draw(boostBarTex, turboBarTexPos, Color.White);
				spriteBatch.Draw(blank, turboBarBorderTop, turboBarBorderColour);
				spriteBatch.Draw(blank, turboBarBorderBottom, turboBarBorderColour);
				spriteBatch.Draw(blank, turboBarBorderLeft, turboBarBorderColour);
				spriteBatch.Draw(blank, turboBarBorderRight, turboBarBorderColour);			
				
			}
			
			// Results appear in steps after the finish: the board at frame 21, then score, buoys,
			// streak, coins and wipeouts every 40 frames from 61 on.
			if(gameState==100 && gameStateCounter > 20)
			{
				spriteBatch.Draw(finalScoreBoard,new Vector2(50,100), Color.White);
                if (gameStateCounter > 60)
                {
                    Vector2 scorePos = new Vector2(350, 212);
                    spriteBatch.DrawString(gameFont, score.ToString(), scorePos,
                            Color.White, 0, Vector2.Zero, 0.8f, SpriteEffects.None, 0);
                    if (gameStateCounter > 100)
                    {
                        scorePos.Y += 74;
                        // Percentage uses integer maths, for example 7 of 15 gives 700/15 = 46%.
                        spriteBatch.DrawString(gameFont, (boyds.numBoydsPassedTotal.ToString() + "  (" + ((boyds.numBoydsPassedTotal * 100) / Math.Max(boyds.boydsInLevel, 1)) + "%)"), scorePos,
                            Color.White, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
                        if (gameStateCounter > 140)
                        {
                            scorePos.Y += 43;
                            spriteBatch.DrawString(gameFont, boyds.maxStreak.ToString(), scorePos,
                                Color.White, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
                            if (gameStateCounter > 180)
                            {
                                scorePos.Y += 43;
                                spriteBatch.DrawString(gameFont, coins.coinsCollected.ToString(), scorePos,
                                    Color.White, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
                                if (gameStateCounter > 220)
                                {
                                    scorePos.Y += 43;
                                    spriteBatch.DrawString(gameFont, timesWipedOut.ToString(), scorePos,
                                        Color.White, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
                                }
                            }
                        }
                    }
                }
			}
			
			
			
			spriteBatch.End();
            //------------- end of sprite drawing -------
			#endregion 
			           
            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
			
        }// DRAW
        #endregion
        
        #region Sprite loading
        public virtual void LevelSpecificSpriteDrawing(SpriteBatch spriteBatch)
        {
        }
		void initialiseSprites()
        {
            // With turboBar (900,50,120,24) and a 2-pixel border, the top edge is (898,48,124,2),
            // the bottom edge (898,74,124,2), the left edge (898,50,2,24) and the right edge
            // (1020,50,2,24).
            turboBarBorderTop =
                    new Rectangle(
                        turboBar.Left - turboBarBorder,
                        turboBar.Top - turboBarBorder,
                        turboBar.Width + (turboBarBorder * 2),
                        turboBarBorder);

            turboBarBorderBottom =
                    new Rectangle(
                        turboBar.Left - turboBarBorder,
                        turboBar.Bottom,
                        turboBar.Width + (turboBarBorder * 2),
                        turboBarBorder);

            turboBarBorderLeft =
                    new Rectangle(
                        turboBar.Left - turboBarBorder,
                        turboBar.Top,
                        turboBarBorder,
                        turboBar.Height);
                        

            turboBarBorderRight =
                    new Rectangle(
                        turboBar.Right,
                        turboBar.Top,
                        turboBarBorder,
                        turboBar.Height);                        

        }
		#endregion

        public virtual void lightModel(Model model)
		{
            // Every mesh effect must be a BasicEffect, since each one is cast to that type in the
            // loop.
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect currentEffect in mesh.Effects)
                {
					currentEffect.EnableDefaultLighting();
					currentEffect.DiffuseColor = new Vector3(0.98f,0.98f,0.98f);
					currentEffect.SpecularPower = 16.0f;
                }
            }			
		}
		
		public void alphaModel(Model model, float alpha)
		{
            // Alpha on each BasicEffect is set here once. Blending still depends on the render
            // state at draw time.
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect currentEffect in mesh.Effects)
                {
					currentEffect.Alpha = alpha;
                }
            }						
		}

		virtual public void LevelSpecificDrawScene(Matrix viewToUse)
		{
		}
        
        public void DrawScene(Matrix viewToUse)
        {
			
            // Draw skydome
            drawPart(skyDome, cameraPosition, 0.0f, viewToUse);

            // Draw terrain
            drawPart(terrain, Vector3.Zero, 0, viewToUse);
			
			// The beach is drawn at finishLinePos, unrotated.
			drawPart(beach,finishLinePos,0,viewToUse);
			
            // Both object sets share the transforms scratch array with drawPart.
            boyds.Draw(viewToUse, projectionMatrix, transforms);
                    
            coins.Draw(viewToUse, projectionMatrix, transforms);

            // Level models draw after the shared objects and before the surfer.
            LevelSpecificDrawScene(viewToUse);
            
            // The surfer comes last in both passes, so it is drawn with the view being used,
            // including the reflection view.
            drawSurfer(viewToUse);
            
        }
        public void DrawUnderwaterScene(Matrix viewToUse)
        {

            // Draw terrain
            drawPart(terrain, Vector3.Zero, 0, viewToUse);
            // The refraction pass draws only terrain, surfer and wave, not the sky, beach, boyds
            // or coins.
            drawSurfer(viewToUse);
            drawWave(viewToUse);

        }
        public void drawWave(Matrix viewToUse)//---------------------
        {
            ScreenManager.GraphicsDevice.RenderState.AlphaBlendEnable = false;
        }
        public void drawSurfer(Matrix viewToUse)
        {
            //---------------- animate surfer -------
            Matrix[] bones = SurferAnimationPlayer.GetSkinTransforms();
            // The world is built in order: scale, roll about Y for the wipeout flip, a -90° turn
            // about X to stand the board up, a lean of half the stick average, then the move to
            // SurferPosition. The whole chain, times the view, goes into the effect's "View"
            // parameter.
            Matrix view = Matrix.CreateScale(surferScale) * Matrix.CreateRotationY(-surferRoll) * Matrix.CreateRotationX(-MathHelper.PiOver2) * Matrix.CreateRotationY(-avgStickLX / 2) * Matrix.CreateTranslation(SurferPosition) * viewToUse;
            foreach (ModelMesh mesh in Surfer.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    // The skin transforms come from the animation player and are advanced in
                    // Update.
                    effect.Parameters["Bones"].SetValue(bones);
                    effect.Parameters["View"].SetValue(view);
                    effect.Parameters["Projection"].SetValue(projectionMatrix);

                }
                mesh.Draw();
            }



            // During the intro the avatar faces -initialAvatarRot until that passes 3π/2, and then
            // π/2, which is the same angle. In play it faces π/2 minus half the stick lean.
            if (gameState < 3)
            {                             
                if (initialAvatarRot < 4.712389f)
                {                    
                    ScreenManager.playerAvatar.Draw(viewToUse, projectionMatrix, surferRoll, -initialAvatarRot);
                }
                else
                {
                    ScreenManager.playerAvatar.Draw(viewToUse, projectionMatrix, surferRoll, MathHelper.PiOver2);
                }
            }
            else
            {            
                //draw avatar
                
            	ScreenManager.playerAvatar.Draw(viewToUse, projectionMatrix, surferRoll, -(avgStickLX / 2) + MathHelper.PiOver2);
            }

        }
		


        public void drawPart(Model model, Vector3 modelPos, float modelBearing, Matrix viewToUse)
        {
        	try
        	{
        		// This reuses the shared array when it is big enough. A model with more bones
        		// makes the copy throw, and the array is then regrown to that model's bone count
        		// and kept for later calls.
        		model.CopyAbsoluteBoneTransformsTo(transforms);
        	}
			catch
			{            	
                transforms = new Matrix[model.Bones.Count];
                model.CopyAbsoluteBoneTransformsTo(transforms);
            
			}
            // Draw the model. A model can have multiple meshes, so loop.
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effectCopy in mesh.Effects)
                {
                    // Bone transform, then rotation about Y by modelBearing, then translation to
                    // modelPos, so each model turns about its own origin before being placed.
                    effectCopy.World = transforms[mesh.ParentBone.Index] * Matrix.CreateRotationY(modelBearing) * Matrix.CreateTranslation(modelPos);
                    effectCopy.View = viewToUse;
                    effectCopy.Projection = projectionMatrix;
                }
                // Draw the mesh, using the effects set above.
                mesh.Draw();
            }
        }
        #endregion
        //--------------------------------------------------
        /// <summary>
        /// special planes
        /// </summary>
        private Plane CreatePlane(float height, Vector3 planeNormalDirection, Matrix currentViewMatrix, bool clipSide)
        {
            // The normal is normalised so that height acts as the plane distance D in the equation
            // n·p + D.
            planeNormalDirection.Normalize();
            Vector4 planeCoeffs = new Vector4(planeNormalDirection, height);
            if (clipSide)
                planeCoeffs *= -1; // invert plane, to clip above wave properly

            // The plane is given to the device in projected space. Plane coefficients move between
            // spaces by the inverse transpose of the point transform, here view * projection.
            Matrix worldViewProjection = currentViewMatrix * projectionMatrix;

            Matrix inverseWorldViewProjection = Matrix.Invert(worldViewProjection);
            inverseWorldViewProjection = Matrix.Transpose(inverseWorldViewProjection);
            planeCoeffs = Vector4.Transform(planeCoeffs, inverseWorldViewProjection);
            Plane finalPlane = new Plane(planeCoeffs);
            return finalPlane;
        }

        #region reflect/refraction

        /// <summary>
        /// Changes the device render target and clip plane and restores both at the end. Draw
        /// relies on that, since it clears and draws to the back buffer straight after.
        /// </summary>
        private void DrawRefractionMap()
        {
            // Calculate the plane instance according to the water height.
            // A special clipping plane is created that discards all points that lies
            // above the given plane (our wave).
            Plane refractionPlane = CreatePlane(waterHeight + 0.01f, new Vector3(0, -1, 0), viewMatrix, false);

            // apply it to the clip-plane distance of the graphics card
            ScreenManager.GraphicsDevice.ClipPlanes[0].Plane = refractionPlane;

            // enable clipping, so the parts of the scene that lies under the water level
            // were not drawn (=clipped)
            ScreenManager.GraphicsDevice.ClipPlanes[0].IsEnabled = true;

            // set our refraction RenderTarget
            ScreenManager.GraphicsDevice.SetRenderTarget(0, refractionRenderTarget);

            // clear our RenderTarget with black (otherwise the wavemodel would repeat itself)
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.Black, 1, 0);
            // draw the scene like always
            DrawUnderwaterScene(viewMatrix); // normal view

            // now disable clipping - just in case 

            ScreenManager.GraphicsDevice.ClipPlanes[0].IsEnabled = false;
            // and go back to render to the backbuffer
            ScreenManager.GraphicsDevice.SetRenderTarget(0, null);
            // and save the rendering to a Texture2D
            refractionMap = refractionRenderTarget.GetTexture();

        }
        private void DrawReflectionMap()
        {
            // Uses the mirrored camera and an inverted plane 1.01 above the water, so the kept
            // side is flipped compared with the refraction pass.
            Plane reflectionPlane =
                CreatePlane(waterHeight +1.01f, new Vector3(0, -1, 0), reflectionViewMatrix, true);

            ScreenManager.GraphicsDevice.ClipPlanes[0].Plane = reflectionPlane;
            ScreenManager.GraphicsDevice.ClipPlanes[0].IsEnabled = true;

            ScreenManager.GraphicsDevice.SetRenderTarget(0, reflectionRenderTarget);
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.Black, 1, 0);

            // The full scene is drawn from the mirrored camera, so sky, beach, objects and surfer
            // all show up in the reflection.
            DrawScene(reflectionViewMatrix); // draw the normal scene  with the reflection matrix

            ScreenManager.GraphicsDevice.ClipPlanes[0].IsEnabled = false;
            ScreenManager.GraphicsDevice.SetRenderTarget(0, null);
            reflectionMap = reflectionRenderTarget.GetTexture();

        }

        private void DrawWater(float time)
        {
            // "Water" is the technique that blends the reflection and refraction maps, and the
            // bump map drives the surface ripples.
            effect4.CurrentTechnique = effect4.Techniques["Water"];
            Matrix worldMatrix = Matrix.Identity;
            effect4.Parameters["xWorld"].SetValue(worldMatrix);
            // The water uses the sideways-shifted camera, while reflection sampling uses the
            // mirrored one; both come from UpdateViewMatrix.
            effect4.Parameters["xView"].SetValue(waterViewMatrix);
            effect4.Parameters["xReflectionView"].SetValue(reflectionViewMatrix);
            effect4.Parameters["xProjection"].SetValue(projectionMatrix);
            effect4.Parameters["xReflectionMap"].SetValue(reflectionMap);
            effect4.Parameters["xRefractionMap"].SetValue(refractionMap);
            effect4.Parameters["xWaterBumpMap"].SetValue(waterBumpMap);
            effect4.Parameters["xWaveLength"].SetValue(0.01f);
            effect4.Parameters["xWaveHeight"].SetValue(0.05f);
            effect4.Parameters["xCamPos"].SetValue(cameraPosition);
            effect4.Parameters["xTime"].SetValue(time);
            effect4.Parameters["xWindForce"].SetValue(windForce);
            effect4.Parameters["xWindDirection"].SetValue(windDirection);

            effect4.Begin();
            foreach (EffectPass pass in effect4.CurrentTechnique.Passes)
            {
                pass.Begin();

                // Draw the quad which contains our terrain and the water.
                ScreenManager.GraphicsDevice.Vertices[0].SetSource(waterVertexBuffer, 0, VertexPositionTexture.SizeInBytes);
                ScreenManager.GraphicsDevice.VertexDeclaration = waterVertexDeclaration;
                // The vertex count comes from the buffer size: 54 vertices, or 18 triangles in a
                // triangle list.
                int primitiveCount = waterVertexBuffer.SizeInBytes / VertexPositionTexture.SizeInBytes;
                ScreenManager.GraphicsDevice.DrawPrimitives(PrimitiveType.TriangleList, 0, primitiveCount / 3);

                pass.End();
            }
            effect4.End();
        }
        
        #endregion
    
        void DELETEME_showError(string message)
        	{
	    }
    }
}
