/*
 * Keeps a fixed pool of five drifting obstacles that scroll toward the surfer, turn slowly and
 * knock the surfer over on contact. addIceberg fills the slots in turn, Update moves each active
 * slot and tests it against the surfer through the ref surferState, and Draw renders the shared
 * model at each slot's position and heading. The arrays are indexed together by slot, and
 * icebergOn decides which slots Update and Draw handle.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    class Icebergs
    {
        /// <summary>
        /// Collision half-width squared. With halfBoxWidth 26 this is 676, so a hit needs both
        /// local offsets to be smaller than 26 in size.
        /// </summary>
        float halfBoxWidthSquared = (halfBoxWidth * halfBoxWidth);
        Vector3 bbMin = new Vector3(-halfBoxWidth + 1, -300 - 1, -halfBoxWidth + 1);
        Vector3 bbMax = new Vector3(halfBoxWidth - 1, -300 + 1, halfBoxWidth - 1);

        protected Vector3[] icebergPosses = new Vector3[maxIcebergs];
        protected Vector3[] icebergDirections = new Vector3[maxIcebergs];
        protected float[] icebergRots = new float[maxIcebergs];
        bool[] spinPositive = new bool[maxIcebergs];
        protected float spinSpeed = 0.01f;

        protected bool[] icebergOn = new bool[maxIcebergs];

        float initialZvalue = 200f;
        float waterHeight = -300f;

        const float halfBoxWidth = 26f;
        public const int maxIcebergs = 5;
        /// <summary>
        /// Next slot to fill. It wraps after slot 4, so once all five slots are in use the oldest
        /// iceberg is replaced.
        /// </summary>
        int nextOverwrite;

        public Icebergs(float waterLevel, Game game, ContentManager content)
        {
            waterHeight = waterLevel;
            for (int i = 0; i < maxIcebergs; i++)
            {
                icebergOn[i] = false;
            }
        }

        public void reset()
        {
            for (int i = 0; i < maxIcebergs; i++)
            {
                icebergOn[i] = false;
            }
        }

        public void addIceberg(float xValue, Vector3 direction)
        {
            icebergOn[nextOverwrite] = true;
            icebergPosses[nextOverwrite].X = xValue;
            icebergPosses[nextOverwrite].Y = waterHeight;
            icebergPosses[nextOverwrite].Z = initialZvalue;
            icebergDirections[nextOverwrite] = direction;
            icebergDirections[nextOverwrite].Normalize();
            // The heading uses the raw direction, whose X/Z ratio is the same as the normalised
            // one. Direction (1, 0, 1) gives atan(1) + π/2 = 3π/4, while (1, 0, -1) gives -π/4 +
            // π/2 plus π, which is 5π/4. The sign of Z therefore tells the two halves of the
            // circle apart.
            icebergRots[nextOverwrite] = (float)(System.Math.Atan(direction.X / direction.Z)) + (float)(System.Math.PI / 2);
            if (direction.Z < 0f)
            {
                icebergRots[nextOverwrite] += (float)(System.Math.PI);
            }
            if ((int)icebergRots[nextOverwrite] % 2 == 0)
            {
                spinPositive[nextOverwrite] = true;
            }
            else
            {
                spinPositive[nextOverwrite] = false;
            }

            nextOverwrite++;
            if (nextOverwrite == maxIcebergs)
            {
                nextOverwrite = 0;
            }
        }

        public Model icebergModel;
        public SoundEffect surferHitIcebergSFX;

        public virtual void Update(float scrollSpeed, Vector3 surferPos, ref int surferState, GameTime gameTime)
        {
            for (int i = 0; i < maxIcebergs; i++)
            {
                if (icebergOn[i])
                {
                    // The whole field scrolls toward smaller Z by scrollSpeed on each call, and
                    // each iceberg then drifts 0.18 units along its unit direction.
                    icebergPosses[i].Z -= scrollSpeed;
                    icebergPosses[i] += (icebergDirections[i] * 0.18f);

                    if (spinPositive[i])
                    {
                        icebergRots[i] += spinSpeed;
                    }
                    else
                    {
                        icebergRots[i] -= spinSpeed;
                    }

                    // Calculate intersect with Surfer
                    if (surferState == 1)
                    {
                        // Rotating the offset by minus the iceberg's heading puts it in the
                        // iceberg's own frame, so the square hit box turns with the model. For
                        // example, an unrotated iceberg 20 units to the surfer's side gives 400 <
                        // 676 on X and 0 on Z, which is a hit.
                        Vector3 center = Vector3.Transform((icebergPosses[i] - surferPos), Matrix.CreateRotationY(-icebergRots[i]));
                        if ((center.X * center.X < halfBoxWidthSquared)
                        && (center.Z * center.Z < halfBoxWidthSquared))
                        {
                            // Written back through ref. The test only runs while surferState is 1,
                            // so later icebergs in the same loop skip it and the sound plays once
                            // per hit.
                            surferState = 2;
                            surferHitIcebergSFX.Play();
                        }
                    }
                }
            }
        }

        public void Draw(Matrix viewToUse, Matrix projectionMatrix, Matrix[] transforms)
        {
            for (int i = 0; i < maxIcebergs; i++)
            {
                if (icebergOn[i])
                {
                    // transforms comes from the caller, must be at least as long as the model's
                    // bone count, and is refilled for each iceberg.
                    icebergModel.CopyAbsoluteBoneTransformsTo(transforms);

                    // Draw the model. A model can have multiple meshes, so loop.
                    foreach (ModelMesh mesh in icebergModel.Meshes)
                    {
                        // This is where the mesh orientation is set, as well as our camera and projection.
                        foreach (BasicEffect effect in mesh.Effects)
                        {
                            // Applies the bone transform first, then the iceberg's heading, then
                            // its position, so the model turns about its own origin before it is
                            // placed.
                            effect.World = transforms[mesh.ParentBone.Index] * Matrix.CreateRotationY(icebergRots[i]) * Matrix.CreateTranslation(icebergPosses[i]);
                            effect.View = viewToUse;
                            effect.Projection = projectionMatrix;
                        }
                        // Draw the mesh, using the effects set above.
                        mesh.Draw();
                    }
                }
            }
        }
    }
}
