// Stand-in for XNA Framework 3.1: BasicEffect with the 3.1 constructor (GraphicsDevice, EffectPool).
// Its properties keep what is written, starting from XNA's defaults. Being an Effect, it also gives a
// parameter and a technique for any name.

namespace Microsoft.Xna.Framework.Graphics
{
    public class BasicEffect : Effect
    {
        public BasicEffect(GraphicsDevice device, EffectPool effectPool)
            : base(device)
        {
        }

        public Matrix World { get; set; } = Matrix.Identity;
        public Matrix View { get; set; } = Matrix.Identity;
        public Matrix Projection { get; set; } = Matrix.Identity;

        public Texture2D Texture { get; set; }
        public bool TextureEnabled { get; set; }

        public Vector3 DiffuseColor { get; set; } = Vector3.One;
        public Vector3 EmissiveColor { get; set; } = Vector3.Zero;
        public Vector3 SpecularColor { get; set; } = Vector3.One;
        public float SpecularPower { get; set; } = 16;
        public float Alpha { get; set; } = 1;

        public bool LightingEnabled { get; set; }
        public bool PreferPerPixelLighting { get; set; }

        /// <summary>
        /// Turns on the standard three-light rig.
        /// </summary>
        public void EnableDefaultLighting()
        {
            LightingEnabled = true;
        }
    }
}
