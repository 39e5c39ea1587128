/*
 * Reuses the iceberg pool for pirate rafts: slot handling, movement, turning and collision come
 * from Icebergs, with a slower spin, and each slot also carries an animated avatar on deck.
 * setupAvatars has to run before Update, which advances the avatar of every active slot after the
 * base movement. Drawing is split in two: DrawStandard renders the hull from icebergModel plus the
 * passenger, and DrawAlphaBlended renders only the sails with the same placement. A content reader
 * here rebuilds a height-map grid from its stored values.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    class PirateRafts : Icebergs
    {
        /// <summary>
        /// One passenger per pool slot, so a slot reused by addIceberg keeps the avatar it already
        /// has.
        /// </summary>
        Avatar[] passengers = new Avatar[maxIcebergs];

        /// <summary>
        /// Deck position relative to the raft's centre, before the raft's heading is applied.
        /// </summary>
        Vector3 AvatarOffset = new Vector3(-10f, 5f, 15f);

        Random random = new Random();

        public Model sails;

        public PirateRafts(float waterLevel, Game game, ContentManager content)
            : base(waterLevel, game, content)
        {
            spinSpeed = 0.003f;
        }

        public void setupAvatars()
        {
            // Any exception while creating or animating the avatars is caught and ignored; the
            // slots it leaves empty carry no passenger.
            try
            {
                for (int i = 0; i < maxIcebergs; i++)
                {
                    passengers[i] = new Avatar(AvatarDescription.CreateRandom());
                    AvatarGenderNeutralAnimationPreset preset = AvatarGenderNeutralAnimationPreset.Celebrate;
                    // Steps 0 to 18 presets past Celebrate, because Next's upper bound is
                    // exclusive.
                    preset += random.Next(0, 19);
                    // Start an animation.
                    passengers[i].StartAnimation(preset, true);
                }
            }
            catch 
            {}
        }

        public override void Update(float scrollSpeed, Vector3 surferPos, ref int surferState, GameTime gameTime)
        {
            // The base call first moves, turns and collision-tests the rafts, and only then are
            // the active passengers animated.
            base.Update(scrollSpeed, surferPos, ref surferState, gameTime);
            for (int i = 0; i < maxIcebergs; i++)
            {
                if (icebergOn[i] && passengers[i] != null)
                {
                    passengers[i].Update(gameTime);
                }
            }
        }

        public void DrawStandard(Matrix viewToUse, Matrix projectionMatrix, Matrix[] transforms)
        {
            for (int i = 0; i < maxIcebergs; i++)
            {
                if (icebergOn[i])
                {
                    icebergModel.CopyAbsoluteBoneTransformsTo(transforms);

                    // Draw the model. A model can have multiple meshes, so loop.
                    foreach (ModelMesh mesh in icebergModel.Meshes)
                    {
                        // This is where the mesh orientation is set, as well as our camera and projection.
                        foreach (BasicEffect effect in mesh.Effects)
                        {
                            effect.World = transforms[mesh.ParentBone.Index] * Matrix.CreateRotationY(icebergRots[i]) * Matrix.CreateTranslation(icebergPosses[i]);
                            effect.View = viewToUse;
                            effect.Projection = projectionMatrix;
                        }
                        // Draw the mesh, using the effects set above.
                        mesh.Draw();
                    }

                    // The offset turns with the raft, so the passenger keeps the same spot on
                    // deck. At heading 0 the passenger stands at (-10, 5, 15) from the centre, and
                    // at heading π at (10, 5, -15).
                    if (passengers[i] != null)
                    {
                        passengers[i].Position = icebergPosses[i] + Vector3.Transform(AvatarOffset, Matrix.CreateRotationY(icebergRots[i]));
                        passengers[i].Draw(viewToUse, projectionMatrix, 0f, 0f);
                    }
                }
            }
        }

        public void DrawAlphaBlended(Matrix viewToUse, Matrix projectionMatrix, Matrix[] transforms)
        {
            for (int i = 0; i < maxIcebergs; i++)
            {
                if (icebergOn[i])
                {
                    // The sails use their own model but the same heading and position as the hull,
                    // so they stay on their raft.
                    sails.CopyAbsoluteBoneTransformsTo(transforms);

                    // Draw the model. A model can have multiple meshes, so loop.
                    foreach (ModelMesh mesh in sails.Meshes)
                    {
                        // This is where the mesh orientation is set, as well as our camera and projection.
                        foreach (BasicEffect effect in mesh.Effects)
                        {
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

    /// <summary>
    /// Content pipeline reader. It ignores existingInstance and always builds a new HeightMapInfo.
    /// </summary>
    public class HeightMapInfoReader : ContentTypeReader<HeightMapInfo>
    {
        protected override HeightMapInfo Read(ContentReader input, HeightMapInfo existingInstance)
        {
            // Reads fields in the order they were written: unit size, width, height, then the
            // grid.
            float unitSize = input.ReadSingle();

            int width = input.ReadInt32();
            int height = input.ReadInt32();
            float[,] heights = new float[width, height];

            for (int x = 0; x < width; x++)
            {
                // The inner loop runs over z, so values are read column by column. For width 2 and
                // height 3 the order is [0,0], [0,1], [0,2], [1,0], [1,1], [1,2].
                for (int z = 0; z < height; z++)
                {
                    heights[x, z] = input.ReadSingle();
                }
            }

            return new HeightMapInfo(heights, unitSize);
        }
    }
}
