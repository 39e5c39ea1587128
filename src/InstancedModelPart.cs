/*
 * One part of an InstancedModel: a block of geometry and the effect that draws it. The part reads
 * its own record from the content stream: index count, vertex count, the vertices (position,
 * normal, texture coordinate), the 16-bit indices, and the asset name of its effect. A record with
 * zero counts is a part with nothing to draw. Draw renders the geometry once per instance
 * transform, selecting the effect technique that matches the instancing technique, or the shadow
 * pass, in the shadow-mapping overload.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace GameStateManagement
{
    /// <summary>
    /// Geometry and effect of one part of an instanced model.
    /// </summary>
    class InstancedModelPart
    {
        int indexCount;
        int vertexCount;

        VertexPositionNormalTexture[] vertices;
        short[] indices;

        Effect effect;
        VertexDeclaration vertexDeclaration;
        GraphicsDevice graphicsDevice;

        /// <summary>
        /// Reads this part's record from the content stream.
        /// </summary>
        internal InstancedModelPart(ContentReader input, GraphicsDevice graphicsDevice)
        {
            this.graphicsDevice = graphicsDevice;

            indexCount = input.ReadInt32();
            vertexCount = input.ReadInt32();

            vertices = new VertexPositionNormalTexture[vertexCount];
            for (int i = 0; i < vertexCount; i++)
            {
                vertices[i].Position = new Vector3(input.ReadSingle(), input.ReadSingle(), input.ReadSingle());
                vertices[i].Normal = new Vector3(input.ReadSingle(), input.ReadSingle(), input.ReadSingle());
                vertices[i].TextureCoordinate = new Vector2(input.ReadSingle(), input.ReadSingle());
            }

            indices = new short[indexCount];
            for (int i = 0; i < indexCount; i++)
            {
                indices[i] = input.ReadInt16();
            }

            effect = input.ContentManager.Load<Effect>(input.ReadString());

            vertexDeclaration = new VertexDeclaration(graphicsDevice, VertexPositionNormalTexture.VertexElements);
        }

        /// <summary>
        /// Selects the effect technique for the chosen instancing technique.
        /// </summary>
        internal void Initialize(InstancingTechnique technique)
        {
            effect.CurrentTechnique = effect.Techniques[technique.ToString()];
        }

        /// <summary>
        /// Draws every instance with the current technique.
        /// </summary>
        public void Draw(InstancingTechnique instancingTechnique, Matrix[] instanceTransforms, Matrix view, Matrix projection)
        {
            effect.CurrentTechnique = effect.Techniques[instancingTechnique.ToString()];

            effect.Parameters["View"].SetValue(view);
            effect.Parameters["Projection"].SetValue(projection);

            DrawInstances(instanceTransforms);
        }

        /// <summary>
        /// Draws every instance into the shadow map (createShadowMap) or with it, in the
        /// techniques the shadowed models use. texCoords tiles the texture across each instance.
        /// </summary>
        public void Draw(InstancingTechnique instancingTechnique, Matrix[] instanceTransforms, Matrix view, Matrix projection,
                         Matrix lightViewProj, Texture2D shadowMap, Texture2D texture, bool createShadowMap, Vector2 texCoords)
        {
            if (createShadowMap)
                effect.CurrentTechnique = effect.Techniques["CreateShadowMap"];
            else
                effect.CurrentTechnique = effect.Techniques["DrawWithShadowMap"];

            effect.Parameters["View"].SetValue(view);
            effect.Parameters["Projection"].SetValue(projection);
            effect.Parameters["LightViewProj"].SetValue(lightViewProj);
            effect.Parameters["ShadowMap"].SetValue(shadowMap);
            effect.Parameters["Texture"].SetValue(texture);
            effect.Parameters["NumTilesU"].SetValue(texCoords.X);
            effect.Parameters["NumTilesV"].SetValue(texCoords.Y);

            DrawInstances(instanceTransforms);
        }

        /// <summary>
        /// Draws the geometry once per transform.
        /// </summary>
        void DrawInstances(Matrix[] instanceTransforms)
        {
            if (indexCount == 0)
                return;

            graphicsDevice.VertexDeclaration = vertexDeclaration;

            effect.Begin();
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                foreach (Matrix world in instanceTransforms)
                {
                    effect.Parameters["World"].SetValue(world);
                    effect.CommitChanges();

                    graphicsDevice.DrawUserIndexedPrimitives<VertexPositionNormalTexture>(PrimitiveType.TriangleList,
                        vertices, 0, vertexCount, indices, 0, indexCount / 3);
                }
                pass.End();
            }
            effect.End();
        }
    }
}
