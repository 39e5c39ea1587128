/*
 * Builds the game object and its component list. It sets up a 1280x720 back buffer, ten particle
 * systems, the screen manager, and the HUD, award, score, network, music and bloom components,
 * then queues the splash screen. Components draw by DrawOrder, so the particle systems (100 to
 * 500) draw under the HUD (1000), the 2D particles (1010) and the awards (1020). Each frame, Draw
 * clears to black before the base call lets every registered component draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Content;

namespace GameStateManagement
{
    public class GameStateManagementGame : Game
    {
        GraphicsDeviceManager graphics;
        ScreenManager screenManager;

        /// <summary>
        /// Static so that code without a game reference can reach the prompt component; the
        /// constructor also hands it to the screen manager.
        /// </summary>
        public static ButtonPromptsComponent buttonComponent;

        /// <summary>
        /// Particle Systems
        /// </summary>
        public ParticleSystem explosionParticles;
        public ParticleSystem explosionSmokeParticles;
        public ParticleSystem projectileTrailParticles;
        public ParticleSystem smokePlumeParticles;
        public ParticleSystem fireParticles;
        public ParticleSystem tankTreadParticles;
        public ParticleSystem orbParticles;
        public ParticleSystem yellowParticles;
        public ParticleSystem redParticles;
        public ParticleSystem grayParticles;
        public GameStateManagementGame()
        {
            Content.RootDirectory = "Content";            
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            graphics.PreferredBackBufferFormat = SurfaceFormat.Color;

            graphics.MinimumPixelShaderProfile = ShaderProfile.PS_2_0;

            #region particles
            explosionParticles = new ExplosionParticleSystem(this, Content);
            explosionSmokeParticles = new ExplosionSmokeParticleSystem(this, Content);
            projectileTrailParticles = new ProjectileTrailParticleSystem(this, Content);
            smokePlumeParticles = new SmokePlumeParticleSystem(this, Content);
            fireParticles = new FireParticleSystem(this, Content);
            tankTreadParticles = new TankTreadParticleSystem(this, Content);
            orbParticles = new OrbParticleSystem(this, Content);
            yellowParticles = new PowerupYellowParticleSystem(this, Content);
            redParticles = new PowerupRedParticleSystem(this, Content);
            grayParticles = new PowerupGrayParticleSystem(this, Content);
            // Draw order among the particle systems puts the smoke plume first (100), then tank
            // treads, orb, explosion smoke and the powerup colours (199 to 202), with trail,
            // explosion and fire last.
            smokePlumeParticles.DrawOrder = 100;
            explosionSmokeParticles.DrawOrder = 200;
            projectileTrailParticles.DrawOrder = 300;
            explosionParticles.DrawOrder = 400;
            fireParticles.DrawOrder = 500;
            tankTreadParticles.DrawOrder = 150;
            orbParticles.DrawOrder = 199;
            yellowParticles.DrawOrder = 200;
            redParticles.DrawOrder = 201;
            grayParticles.DrawOrder = 202;
            // Register the particle system components.
            Components.Add(explosionParticles);
            Components.Add(explosionSmokeParticles);
            Components.Add(projectileTrailParticles);
            Components.Add(smokePlumeParticles);
            Components.Add(fireParticles);
            Components.Add(tankTreadParticles);
            Components.Add(orbParticles);
            #endregion

            // With a fixed step, per-update increments such as the music fade's 0.025 take the
            // same real time on every frame.
            IsFixedTimeStep = true;

            // Create the screen manager component.
            screenManager = new ScreenManager(this);
            D2ParticleComponent d2p = new D2ParticleComponent(this, screenManager);
            d2p.DrawOrder = 1010;
            Components.Add(d2p);

            GraphicHUD gHUD = new GraphicHUD(this,screenManager);
            gHUD.DrawOrder = 1000;
            Components.Add(gHUD);

            AwardComponent awardComponent = new AwardComponent(this, screenManager);
            awardComponent.DrawOrder = 1020;
            Components.Add(awardComponent);

           

            // Create the GamerServices component.
            Components.Add(new GamerServicesComponent(this));

            // Create the Highscores component
            NetworkSessionProperties sessionProperties = new NetworkSessionProperties();
            // Tags the high-score session with type value 1 so it is told apart from game
            // sessions, which use 0.
            sessionProperties[(int)SessionProperty.SessionType] = (int)SessionType.HighscoresComponent;

            Components.Add(new HighscoreComponent(this, sessionProperties, "Awesome Tank"));

             



            FrameRateCounter fPS = new FrameRateCounter(this, screenManager);
            fPS.DrawOrder = 1000;
            Components.Add(screenManager);
            // Must come after the screen manager is created, because it takes that manager's
            // sprite batch; the manager then gets a reference back.
            buttonComponent = new ButtonPromptsComponent(this, screenManager,Content, screenManager.SpriteBatch);
            
            Components.Add(buttonComponent);
            screenManager.buttonComponent = buttonComponent;


            Components.Add(new MessageDisplayComponent(this));
            Components.Add(new BackgroundMusicComponent(this));

            // Hook events
            NetworkSession.InviteAccepted +=
                delegate(object sender, InviteAcceptedEventArgs e)
                {
                    // Forwards accepted invites, together with the screen manager, to the network
                    // session handling.
                    NetworkSessionComponent.InviteAccepted(screenManager, e);
                };
            Components.Add(yellowParticles);
            Components.Add(redParticles);
            Components.Add(grayParticles);
            // At 210, bloom draws after the orb, smoke, tread and powerup systems but before the
            // trail (300), explosion (400) and fire (500) systems.
            BloomComponent bloomEffect = new BloomComponent(this);
            bloomEffect.DrawOrder = 210;
            Components.Add(bloomEffect);
            Components.Add(new TellAFriendComponent(this));
            // Activate the first screens.
            screenManager.AddScreen(new SplashScreen());
        }
       
        public void SetParticleDrawMode(bool mode)
        {

        }
        /// <summary>
        /// Clears first, since every component draws onto the back buffer during the base call.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.Clear(Color.Black);

            // The real drawing happens inside the screen manager component.
            base.Draw(gameTime);
        }
        /// <summary>
        /// The main game constants.
        /// </summary>
        public enum SessionType
        {
            /// <summary>
            /// Value stored under SessionProperty.SessionType to mark a session as a game (0) or a
            /// high-score exchange (1).
            /// </summary>
            Game = 0,

            HighscoresComponent = 1
        }
        public enum SessionProperty
        {
            /// <summary>
            /// Slot in NetworkSessionProperties where the session kind is stored.
            /// </summary>
            SessionType = 0
        }
    }
}
