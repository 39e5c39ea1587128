// Stand-in for XNA Framework 3.1: BoundingFrustum. The game only builds one from a view * projection
// matrix and resets that matrix; it never tests anything against it.
namespace Microsoft.Xna.Framework
{
    public class BoundingFrustum
    {
        public BoundingFrustum(Matrix value)
        {
            Matrix = value;
        }

        public Matrix Matrix { get; set; }
    }
}
