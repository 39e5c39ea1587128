/*
 * Runs the buoy course: two rings of ten red and ten yellow buoys scroll toward the surfer, and
 * each one crossing the surfer's depth is scored as passed or missed. A pass grows the streak,
 * sets the points multiplier at streaks of 5, 10 and 15, moves a green flare particle emitter to
 * that buoy and queues a rising HUD picture of the current multiplier. A miss resets streak and
 * multiplier and queues a falling miss picture. update also tests the surfer against the next
 * unpassed buoy of each colour, switching the shared surferState from 1 to 2 on contact, and ages
 * the HUD pictures that DrawHud renders.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    public class Boyds
    {
        /// <summary>
        /// Ring size per colour; addRed and addYellow wrap back to slot 0 after ten buoys.
        /// </summary>
        private const int numEachColourBoyds = 10;

        private Vector3[] redPosses = new Vector3[numEachColourBoyds];
        private Vector3[] yellowPosses = new Vector3[numEachColourBoyds];

        private float initialZvalue = 200.0f;
        private float waterHeight = -300.0f;
        private float boydDiameter = 5.0f;
        private float surferDiamater = 1.0f;
        /// <summary>
        /// Squared hit distance, 6 squared = 36, so a hit means the surfer's centre is within 6
        /// units of a buoy's centre.
        /// </summary>
        private float colDistSquared = (float)Math.Pow((double)6 /*surferDiamater + diameter of water boyd*/, 2);
        private bool redsOn = false;
        private bool yellowOn = false;
        /// <summary>
        /// Index of the buoy of each colour that is next to cross the surfer; collision and scoring
        /// look only at this one.
        /// </summary>
        private int nextRedToPass = 0;
        private int nextYellowToPass = 0;
        /// <summary>
        /// Slot the next add call overwrites, so an eleventh buoy of a colour replaces the first.
        /// </summary>
        private int redOverwrite = 0;
        private int yellowOverwrite = 0;

        public Model redBoyd;
        public Model yellowBoyd;

        public SoundEffect surferHitSFX;
        public SoundEffect missSFX;
        public SoundEffect blingSFX;
        public SoundEffect beepSFX;

        /// <summary>
        /// Streak counts consecutive passes across both colours; any miss sets it back to 0, while
        /// maxStreak keeps the best.
        /// </summary>
        public int numBoydsPassedTotal = 0;
        public int numBoydsPassedStreak = 0;
        public int maxStreak = 0;

        /// <summary>
        /// Also used as the HUD picture code: 1, 2, 3 and 5 select the +100, +200, +300 and +500
        /// textures in DrawHud.
        /// </summary>
        public int pointsMultiplier = 1;
        public int pointsPerbuoy = 100;

        public int boydsInLevel = 0;

        // for the green sparkley flares
        private ParticleSystem greenFlareRed;
        /// <summary>
        /// Emitter origins start at (300, 300, -300) until the first pass moves them; they scroll
        /// with the world so the flare stays on the buoy.
        /// </summary>
        private ParticleSystem greenFlareYellow;
        private Vector3 greenFlareRedOrigin = new Vector3(300, 300, -300);
        private Vector3 greenFlareYellowOrigin = new Vector3(300, 300, -300);
        private float flareStartHeightOffset = 5;
        /// <summary>
        /// Frame counter that throttles flare emission to every second update.
        /// </summary>
        private int releaseSmoke = 0;

        /// <summary>
        /// HUD pictures use a ring of five slots, with parallel arrays for the picture code, on
        /// flag, fading flag, alpha, age and screen position.
        /// </summary>
        private const int maxHudItems = 5;
        private int[] hudItems = new int[maxHudItems];
        private bool[] hudItemOn = new bool[maxHudItems];
        private int nextHudItemOverwrite = 0;
        private bool[] hudItemFadeing = new bool[maxHudItems];
        private byte[] hudItemAlpha = new byte[maxHudItems];
        private int[] hudItemCounter = new int[maxHudItems];
        private Vector2[] hudItemPos = new Vector2[maxHudItems];
        public Texture2D plus100;
        public Texture2D plus200;
        public Texture2D plus300;
        public Texture2D plus500;
        public Texture2D miss;
        public Texture2D multLost;

        /// <summary>
        /// Registers both flare systems as game components, so the Game updates and draws them
        /// itself; this class only feeds them particles and the camera.
        /// </summary>
        public Boyds(float waterLevel, Game game, ContentManager content)
        {
            this.waterHeight = waterLevel;
            greenFlareRed = new GreenFlareParticleSystem(game, content);
            greenFlareYellow = new GreenFlareParticleSystem(game, content);
            game.Components.Add(greenFlareRed);
            game.Components.Add(greenFlareYellow);
        }

        /// <summary>
        /// Takes both flare systems out of the game's components again when the level is unloaded.
        /// </summary>
        public void removeFlares(Game game)
        {
            game.Components.Remove(greenFlareRed);
            game.Components.Remove(greenFlareYellow);
        }

        /// <summary>
        /// Zeroes every buoy position and all scoring, and clears the HUD. Ring indices and the
        /// redsOn/yellowOn flags keep their values.
        /// </summary>
        public void reset()
        {
            this.redPosses = new Vector3[numEachColourBoyds];
            this.yellowPosses = new Vector3[numEachColourBoyds];
            for (int hudCounter = 0; hudCounter < maxHudItems; hudCounter++)
            {
                hudItemOn[hudCounter] = false;
            }
            this.numBoydsPassedTotal = 0;
            this.numBoydsPassedStreak = 0;
            this.maxStreak = 0;
            this.boydsInLevel = 0;
            this.pointsMultiplier = 1;
        }

        /// <summary>
        /// Spawns a red buoy at the far end of the course (Z = 200) on the water surface.
        /// </summary>
        public void addRed(float xValue)
        {
            this.redsOn = true;
            this.redPosses[this.redOverwrite].X = xValue;
            this.redPosses[this.redOverwrite].Y = waterHeight;
            this.redPosses[this.redOverwrite].Z = initialZvalue;
            this.redOverwrite++;
            if (this.redOverwrite == numEachColourBoyds)
            {
                this.redOverwrite = 0;
            }
        }

        public void addYellow(float xValue)
        {
            this.yellowOn = true;
            this.yellowPosses[this.yellowOverwrite].X = xValue;
            this.yellowPosses[this.yellowOverwrite].Y = waterHeight;
            this.yellowPosses[this.yellowOverwrite].Z = initialZvalue;
            this.yellowOverwrite++;
            if (this.yellowOverwrite == numEachColourBoyds)
            {
                this.yellowOverwrite = 0;
            }
        }

        /// <summary>
        /// Returns how many buoys were passed correctly this update: 0, 1 or 2, one per colour.
        /// </summary>
        public int update(float scrollSpeed, Vector3 surferPos, ref int surferState)
        {
            // returns an int with the amount of boyds passed this update
            int numBoydsPassed = 0;
            for (int casCounter = 0; casCounter < numEachColourBoyds; casCounter++)
            {
                // Every slot scrolls, including ones never added; a zeroed slot goes from Z 0 to
                // exactly -scrollSpeed on the first scroll, which fails the strict crossing test
                // below, so it is never scored.
                this.redPosses[casCounter].Z -= scrollSpeed;
                this.yellowPosses[casCounter].Z -= scrollSpeed;
            }

            this.greenFlareRedOrigin.Z -= scrollSpeed;
            this.greenFlareYellowOrigin.Z -= scrollSpeed;
            // Counter runs 1, 2, 3, and at 3 it emits and drops back to 1, so one flare particle
            // per colour is added every second update.
            this.releaseSmoke++;
            if (this.releaseSmoke > 2)
            {
                this.releaseSmoke = 1;
                this.greenFlareRed.AddParticle(greenFlareRedOrigin, Vector3.Zero);
                this.greenFlareYellow.AddParticle(greenFlareYellowOrigin, Vector3.Zero);
            }

            // deal with the new avoid cources
            if ((redPosses[nextRedToPass].Z < 0) && (redPosses[nextRedToPass].Z > -(scrollSpeed)))
            {
                // Reached only on the update in which the buoy crosses Z = 0: with scrollSpeed 2,
                // Z going from 1 to -1 passes (-1 < 0 and -1 > -2), and the next update's -3
                // fails, so each buoy is scored once. A red buoy counts as passed when it is at a
                // larger X than the surfer.
                if (redPosses[nextRedToPass].X > surferPos.X)
                {
                    // right diretion
                    this.numBoydsPassedTotal++;
                    this.numBoydsPassedStreak++;
                    numBoydsPassed++;
                    // The streak rises by 1 per pass, so incrementing maxStreak keeps it equal to
                    // the streak whenever a new best is reached.
                    if (this.numBoydsPassedStreak > this.maxStreak)
                        this.maxStreak++;

                    // create green flare
                    this.greenFlareRedOrigin.X = redPosses[nextRedToPass].X;
                    this.greenFlareRedOrigin.Y = waterHeight + this.flareStartHeightOffset;
                    this.greenFlareRedOrigin.Z = redPosses[nextRedToPass].Z;

                    // Every fifth consecutive pass plays the extra bling; streaks of 5, 10 and 15
                    // raise the multiplier to 2, 3 and 5, and longer streaks such as 20 keep 5.
                    if (this.numBoydsPassedStreak % 5 == 0)
                    {
                        beepSFX.Play(1.0f, 0.4f, 0.0f);
                        blingSFX.Play();
                        switch (this.numBoydsPassedStreak)
                        {
                            case 5:
                                this.pointsMultiplier = 2;
                                break;
                            case 10:
                                pointsMultiplier = 3;
                                break;
                            case 15:
                                pointsMultiplier = 5;
                                break;

                        }
                    }
                    else
                    {
                        beepSFX.Play(1.0f, 0.4f, 0.0f);
                    }

                    // add the hud item
                    addHudItem(this.pointsMultiplier, 200);
                    
                }
                else
                {
                    missSFX.Play();
                    this.numBoydsPassedStreak = 0;
                    // A miss shows the miss picture at (506, 250), drops the multiplier to 1 and
                    // resets the streak.
                    addHudItem(-1 /* Missed */, 506, 250);
                    this.pointsMultiplier = 1;
                }
                // Counts every buoy reached, passed or missed.
                this.boydsInLevel++;
                
            }
            if ((yellowPosses[nextYellowToPass].Z < 0) && (yellowPosses[nextYellowToPass].Z > -(scrollSpeed)))
            {
                // Yellow is the mirror of red: it counts as passed when the buoy is at a smaller X
                // than the surfer.
                if (yellowPosses[nextYellowToPass].X < surferPos.X)
                {
                    // right diretion
                    this.numBoydsPassedTotal++;
                    this.numBoydsPassedStreak++;
                    numBoydsPassed++;
                    if (this.numBoydsPassedStreak > this.maxStreak)
                        this.maxStreak++;

                    // create green flare
                    this.greenFlareYellowOrigin.X = yellowPosses[nextYellowToPass].X;
                    this.greenFlareYellowOrigin.Y = waterHeight + this.flareStartHeightOffset;
                    this.greenFlareYellowOrigin.Z = yellowPosses[nextYellowToPass].Z;


                    if (this.numBoydsPassedStreak % 5 == 0)
                    {
                        beepSFX.Play(1.0f, 0.4f, 0.0f);
                        blingSFX.Play();
                        switch (this.numBoydsPassedStreak)
                        {
                            case 5:
                                this.pointsMultiplier = 2;
                                break;
                            case 10:
                                pointsMultiplier = 3;
                                break;
                            case 15:
                                pointsMultiplier = 5;
                                break;

                        }
                    }
                    else
                    {
                        beepSFX.Play(1.0f, 0.4f, 0.0f);
                    }
                    // Yellow pass pictures appear at X 812, red ones at X 200, both at the default
                    // Y of 400.
                    addHudItem(this.pointsMultiplier, 812);
                }
                else
                {
                    missSFX.Play();
                    this.numBoydsPassedStreak = 0;
                    addHudItem( -1 /* Missed */, 506, 250);
                    this.pointsMultiplier = 1;
                }
                this.boydsInLevel++;
            }


            // do checking if within 2d range of a boyd
            if (surferState == 1)
            {
                // Only the next unpassed buoy of each colour is checked, and red is tested first;
                // either one sets surferState to 2.
                if ((surferPos - redPosses[nextRedToPass]).LengthSquared() < colDistSquared)
                {
                    surferHitBoyd(ref surferState);
                }
                else if ((surferPos - yellowPosses[nextYellowToPass]).LengthSquared() < colDistSquared)
                {
                    surferHitBoyd(ref surferState);
                }
            }

            if (redsOn)
            {
                // Advances to the next buoy once the current one is more than one diameter behind
                // the surfer (Z below -5), after its crossing has already been scored.
                if (redPosses[nextRedToPass].Z < -boydDiameter)
                {
                    nextRedToPass++;
                    if (nextRedToPass == numEachColourBoyds)
                    {
                        nextRedToPass = 0;
                    }
                }
            }
            if (yellowOn)
            {
                if (yellowPosses[nextYellowToPass].Z < -boydDiameter)
                {
                    nextYellowToPass++;
                    if (nextYellowToPass == numEachColourBoyds)
                    {
                        nextYellowToPass = 0;
                    }
                }
            }

            // update the hud items, points float up and fade out
            for (int hudCounter = 0; hudCounter < maxHudItems; hudCounter++)
            {
                if (hudItemOn[hudCounter])
                {
                    // Miss pictures drift down 2 pixels per update; multiplier pictures rise 1
                    // pixel.
                    if (hudItems[hudCounter] == -1) // 'Missed' drifts down
                        this.hudItemPos[hudCounter].Y += 2;
                    else
                        this.hudItemPos[hudCounter].Y -= 1;
                    this.hudItemCounter[hudCounter]++;
                    // A picture stays at full alpha for 60 updates and then starts fading.
                    if ( this.hudItemCounter[hudCounter] == 60 )
                        this.hudItemFadeing[hudCounter] = true;
                    if (hudItemFadeing[hudCounter])
                    {
                        // Alpha is a byte falling by 5 from 255; since 255 = 51 × 5 it reaches
                        // exactly 0 after 51 fading updates, so a picture lasts about 111 updates
                        // in all.
                        this.hudItemAlpha[hudCounter] -= 5;
                        if (this.hudItemAlpha[hudCounter] < 1)
                        {
                            this.hudItemAlpha[hudCounter] = 0;
                            this.hudItemOn[hudCounter] = false;
                        }
                    }
                }
            }

            return numBoydsPassed;
        }

        /// <summary>
        /// Shared by both colours' hit checks.
        /// </summary>
        private void surferHitBoyd(ref int surferState)
        {
            surferState = 2;
            surferHitSFX.Play();
        }

        /// <summary>
        /// Uses custom rendering rather than instances/effects for this object
        /// </summary>
        public void Draw(Matrix viewToUse, Matrix projectionMatrix, Matrix[] transforms)
        {
            //Draw the Boyds particle systems
            this.greenFlareRed.SetCamera(viewToUse, projectionMatrix);
            // The flare systems need this update's view and projection before they are drawn.
            this.greenFlareYellow.SetCamera(viewToUse, projectionMatrix);
            
            // All ten slots of each colour are drawn every frame, whether or not a buoy was added
            // to them.
            for (int casCounter = 0; casCounter < numEachColourBoyds; casCounter++)
            {
                redBoyd.CopyAbsoluteBoneTransformsTo(transforms);

                foreach (ModelMesh mesh in redBoyd.Meshes)
                {
                    foreach (BasicEffect be in mesh.Effects)
                    {
                        be.World = transforms[mesh.ParentBone.Index] *
                            Matrix.CreateTranslation(this.redPosses[casCounter]);
                        be.View = viewToUse;
                        be.Projection = projectionMatrix;
                    }
                    mesh.Draw();
                }

                yellowBoyd.CopyAbsoluteBoneTransformsTo(transforms);

                foreach (ModelMesh mesh in yellowBoyd.Meshes)
                {
                    foreach (BasicEffect be in mesh.Effects)
                    {
                        be.World = transforms[mesh.ParentBone.Index] *
                            Matrix.CreateTranslation(this.yellowPosses[casCounter]);
                        be.View = viewToUse;
                        be.Projection = projectionMatrix;
                    }
                    mesh.Draw();
                }
            }
        }

        /// <summary>
        /// Default HUD height of 400 pixels.
        /// </summary>
        private void addHudItem(int hudItemNumber, int xValue) { addHudItem(hudItemNumber, xValue, 400); }
        /// <summary>
        /// Overwrites the oldest of the five slots and restarts it at full alpha, age 0 and not
        /// fading.
        /// </summary>
        private void addHudItem(int hudItemNumber, int xValue, int yValue)
        {
            // add the hud item
            this.hudItems[this.nextHudItemOverwrite] = hudItemNumber;
            this.hudItemOn[this.nextHudItemOverwrite] = true;
            this.hudItemFadeing[this.nextHudItemOverwrite] = false;
            this.hudItemAlpha[this.nextHudItemOverwrite] = 255;
            this.hudItemCounter[this.nextHudItemOverwrite] = 0;
            this.hudItemPos[this.nextHudItemOverwrite] = new Vector2(xValue, yValue);
            this.nextHudItemOverwrite++;
            if (this.nextHudItemOverwrite == maxHudItems)
            {
                this.nextHudItemOverwrite = 0;
            }
        }

        /// <summary>
        /// Alpha comes from each slot's fade state; codes other than 1, 2, 3, 5 and -1 draw
        /// nothing.
        /// </summary>
        public void DrawHud(SpriteBatch spriteBatch)
        {
            Color color = new Color(255, 255, 255, 255);

            for (int hudCounter = 0; hudCounter < maxHudItems; hudCounter++)
            {
                if (hudItemOn[hudCounter])
                {
                    color.A = this.hudItemAlpha[hudCounter];
                    if(this.hudItems[hudCounter] == 1)
                        spriteBatch.Draw(plus100, this.hudItemPos[hudCounter], color);
                    else if( this.hudItems[hudCounter] == 2)
                        spriteBatch.Draw(plus200, this.hudItemPos[hudCounter], color);
                    else if (this.hudItems[hudCounter] == 3)
                        spriteBatch.Draw(plus300, this.hudItemPos[hudCounter], color);
                    else if (this.hudItems[hudCounter] == 5)
                        spriteBatch.Draw(plus500, this.hudItemPos[hudCounter], color);
                    else if (this.hudItems[hudCounter] == -1)
                        spriteBatch.Draw(miss, this.hudItemPos[hudCounter], color);
                }
            }

        }
    }

}
