using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    /// <summary>
    /// One model drawn by the ShadowComponent: what to draw, where, and whether it
    /// casts into and receives the shadow map.
    /// </summary>
    public class ShadowedModel
    {
        public Model model;

        // The model drawn last time; ShadowComponent uses it to notice a change.
        public Model prevModel;

        public Texture2D texture;
        public Matrix world;

        // Shared with the game object this model belongs to, so it can be found again.
        public int ID;

        public bool CreateShadowMap;
        public bool DrawWithShadowMap;

        // Protected models stay when the level is cleared.
        public bool Protected;

        // ShadowComponent only hands the texture to the effect while this is set.
        public bool UpdateTexture = true;

        // Texture tiling across the model.
        public float NumTilesU = 1;
        public float NumTilesV = 1;
    }
}
