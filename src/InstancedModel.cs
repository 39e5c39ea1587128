/*
 * Loads a model's parts from content at load time, picks an instancing technique, and draws many
 * copies of every part from an array of world matrices. The constructor, called by the content
 * reader, fills the part list and then calls SetInstancingTechnique, which passes the chosen
 * technique to each part. Every part is therefore initialized before any Draw call. Both
 * DrawInstances overloads forward the current technique and the transforms to every part in turn.
 * The longer overload also passes shadow, texture and texture-coordinate data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace GameStateManagement
{
    /// <summary>
    /// Custom model type supports instancing. This is basically
    /// equivalent to the regular XNA model type, but splits the rendering
    /// into two phases (SetInstancingParameters and DrawMeshInstanced),
    /// and has handling for different instancing techniques.
    /// </summary>
    public class InstancedModel
    {
        /// <summary>
        /// Device shared by all parts; each part receives it in its constructor.
        /// </summary>
        GraphicsDevice graphicsDevice;

        /// <summary>
        /// Parts in stream order; both draw overloads walk them in this order.
        /// </summary>
        List<InstancedModelPart> modelParts = new List<InstancedModelPart>();

        /// <summary>
        /// Technique currently applied to every part and handed to each part's Draw.
        /// </summary>
        InstancingTechnique instancingTechnique;


        /// <summary>
        /// Called by InstancedModelReader to construct an InstancedModel
        /// instance at load time. Extracts whatever we need from the custom
        /// model format, converting it to a more efficient runtime form.
        /// </summary>
        internal InstancedModel(ContentReader input)
        {
            graphicsDevice = GetGraphicsDevice(input);

            // The part count comes before the part records in the stream, so the parts are read
            // one after another straight after it.
            int partCount = input.ReadInt32();

            for (int i = 0; i < partCount; i++)
            {
                modelParts.Add(new InstancedModelPart(input, graphicsDevice));
            }

            // Try each of the three different instancing technqiues in turn,
            // until we find one that works on this graphics device.
            InstancingTechnique technique = InstancingTechnique.VFetchInstancing;

            // IsTechniqueSupported always returns true, so this loop stops on its first check and
            // VFetchInstancing is the technique used.
            while (!IsTechniqueSupported(technique))
            {
                technique++;
            }

            // Runs only after all parts are read, because it initializes each part with the
            // technique.
            SetInstancingTechnique(technique);
        }


        /// <summary>
        /// Helper for extracting the graphics device from a ContentReader.
        /// </summary>
        static GraphicsDevice GetGraphicsDevice(ContentReader input)
        {
            IServiceProvider services = input.ContentManager.ServiceProvider;

            IGraphicsDeviceService service =
                        (IGraphicsDeviceService)services.GetService(typeof(IGraphicsDeviceService));

            return service.GraphicsDevice;
        }


        /// <summary>
        /// Gets the current instancing technique.
        /// </summary>
        public InstancingTechnique InstancingTechnique
        {
            get { return instancingTechnique; }
        }


        /// <summary>
        /// Changes the instancing technique.
        /// </summary>
        public void SetInstancingTechnique(InstancingTechnique technique)
        {
            // Each part is re-initialized with the new technique, so the stored value and the
            // parts stay in agreement.
            instancingTechnique = technique;

            foreach (InstancedModelPart modelPart in modelParts)
            {
                modelPart.Initialize(technique);
            }
        }


        /// <summary>
        /// Checks whether the specified instancing technique is supported by the current hardware.
        /// </summary>
        public bool IsTechniqueSupported(InstancingTechnique technique)
        {
            return true;
        }

        /// <summary>
        /// Draws multiple instances of this model.
        /// </summary>
        public void DrawInstances(Matrix[] instanceTransforms, Matrix view, Matrix projection)
        {
            // An empty transform array draws nothing, so parts are never asked to draw zero
            // instances.
            if (instanceTransforms.Length == 0)
                return;

            // Loop over the parts that make up the model.
            foreach (InstancedModelPart part in modelParts)
            {
                part.Draw(instancingTechnique, instanceTransforms, view, projection);
            }
        }

        public void DrawInstances(Matrix[] instanceTransforms, Matrix view, Matrix projection,
                                  Matrix lightViewProj, Texture2D shadowMap, Texture2D texture, bool CreateShadowMap, Vector2 TexCoords)
        {
            // This overload also returns early on a null array, before the length check.
            if (instanceTransforms == null)
                return;
            {
                if (instanceTransforms.Length == 0)
                    return;

                // Loop over the parts that make up the model.
                foreach (InstancedModelPart part in modelParts)
                {
                    // The light matrix, shadow map, texture, CreateShadowMap flag and TexCoords
                    // are passed through unchanged to each part.
                    part.Draw(instancingTechnique, instanceTransforms, view, projection,
                                 lightViewProj, shadowMap, texture, CreateShadowMap, TexCoords);
                }
            }
        }
    }
}
