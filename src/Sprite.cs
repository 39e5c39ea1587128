/*
 * Holds named preset values for a bloom post-process and draws one textured quad in 3D space.
 * BloomSettings is a plain record, and its static PresetSettings array supplies three ready-made
 * sets that callers pick by array index. Sprite builds a BasicEffect from the camera matrices and
 * a texture. It keeps the quad's four corners in the vertex array of a QuadHelper. Position and
 * Move rewrite those vertices, SetCamera updates the view, and Draw renders the current vertices
 * as two triangles.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    public class BloomSettings
    {
        /// <summary>
        /// The row order is the index order: 0 is Defaulier, 1 is Invin and 2 is Death, so code
        /// that selects a preset by number depends on it. The Death row cuts BloomSaturation to
        /// 0.1, while the other rows use 1 or 1.5.
        /// </summary>
        public static BloomSettings[] PresetSettings = new BloomSettings[]
        {
        	//                                 Name          Thresh  Blur Bloom  Base  BloomSat BaseSat
        	new BloomSettings("Defaulier",   0.65f,    3f,  1.1f,  1.1f,  1f,    1.1f),
        	new BloomSettings("Invin", 0.45f,  5f,  1.5f,  1.25f,  1.5f,    1.25f),
        	new BloomSettings("Death",    0.5f,  4f,  1.4f,  1f,  0.1f,    1f)
            
        };

        public string Name;

        public float BloomThreshold;
        public float BlurAmount;
        public float BloomIntensity;
        public float BaseIntensity;

        public float BloomSaturation;
        public float BaseSaturation;

        /// <summary>
        /// Copies each argument into the field of the same name without checking it, so every
        /// preset row must follow this parameter order.
        /// </summary>
        public BloomSettings(string name, float bloomThreshold, float blurAmount,
                             float bloomIntensity, float baseIntensity,
                             float bloomSaturation, float baseSaturation)
        {
            Name = name;
            BloomThreshold = bloomThreshold;
            BlurAmount = blurAmount;
            BloomIntensity = bloomIntensity;
            BaseIntensity = baseIntensity;
            BloomSaturation = bloomSaturation;
            BaseSaturation = baseSaturation;
        }
    }
    public class Sprite
    {
        #region Fields
        public QuadHelper quadHelper;
        public BasicEffect quadEffect;
        public VertexDeclaration quadVertexDec;

        public ScreenManager screenManager;

        /// <summary>
        /// Handed to the effect on every Draw; the constructor replaces this default of 0 with its
        /// alpha argument.
        /// </summary>
        public float Alpha = 0.0f;
        float TextureScale;
        #endregion

        #region Initialization

        /// <summary>
        /// Constructor
        /// </summary>
        public Sprite(ScreenManager screenManager,Matrix cameraViewMatrix,Matrix cameraProjectionMatrix,
            Vector3 origin, Texture2D tex, Vector3 normal, float alpha, Vector3 up,
            float width, float height, float TextureScale)
        {
            // Matches the VertexPositionNormalTexture vertices held by quadHelper; Draw sets it on
            // the device before every draw call.
            quadVertexDec = new VertexDeclaration(screenManager.GraphicsDevice, VertexPositionNormalTexture.VertexElements);
      
            quadHelper = new QuadHelper(origin, normal,up,width,height,TextureScale);

            quadEffect = new BasicEffect(screenManager.GraphicsDevice, null);
                         
            // World stays identity because Position and Move bake placement into the vertex
            // positions instead of using a transform.
            quadEffect.World = Matrix.Identity;
            quadEffect.View = cameraViewMatrix;
            quadEffect.Projection = cameraProjectionMatrix;
            quadEffect.TextureEnabled = true;
            quadEffect.Texture = tex;

            this.screenManager = screenManager;

            this.Alpha = alpha;
            this.TextureScale = TextureScale;

        }
        #endregion
        #region update and drawing
        /// <summary>
        /// Only the view changes; the projection set in the constructor stays fixed.
        /// </summary>
        public void SetCamera(Matrix view)
        {
            quadEffect.View = view;
        }
        //Draws the image using basic effect
        public void Draw()
        {
            screenManager.GraphicsDevice.VertexDeclaration = quadVertexDec;

            quadEffect.Begin();
            quadEffect.Alpha = Alpha;
            foreach (EffectPass pass in quadEffect.CurrentTechnique.Passes)
            {
                pass.Begin();
                // Draws 4 vertices as 2 triangles straight from the client-side arrays on each
                // call, so changes made by Position or Move show on the next Draw without
                // rebuilding any buffer.
                screenManager.GraphicsDevice.DrawUserIndexedPrimitives<VertexPositionNormalTexture>(PrimitiveType.TriangleList,
                    quadHelper.Vertices, 0, 4, quadHelper.Indexes, 0, 2);
                pass.End();
            }
            quadEffect.End();
        }
        /// <summary>
        /// Places the quad absolutely: the corners are first reset from QuadHelper's corner values
        /// and then offset, so repeated calls with the same position give the same result.
        /// </summary>
        public void Position(Vector3 position)
        {
            quadHelper.Vertices[0].Position = quadHelper.LowerLeft;
            quadHelper.Vertices[1].Position = quadHelper.UpperLeft;
            quadHelper.Vertices[2].Position = quadHelper.LowerRight;
            quadHelper.Vertices[3].Position = quadHelper.UpperRight;

            quadHelper.Vertices[0].Position += position;
            quadHelper.Vertices[1].Position += position;
            quadHelper.Vertices[2].Position += position;
            quadHelper.Vertices[3].Position += position;
        }
        /// <summary>
        /// Moves relative to the current corners, so offsets add up: two calls with (1,0,0) shift
        /// the quad 2 units in x, and a later Position call discards both.
        /// </summary>
        public void Move(Vector3 position)
        {
            quadHelper.Vertices[0].Position += position;
            quadHelper.Vertices[1].Position += position;
            quadHelper.Vertices[2].Position += position;
            quadHelper.Vertices[3].Position += position;
        }
        #endregion
    }
}
