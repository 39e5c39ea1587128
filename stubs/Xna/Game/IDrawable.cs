// Stand-in for XNA Framework 3.1: IDrawable.
namespace Microsoft.Xna.Framework
{
    public interface IDrawable
    {
        bool Visible { get; }
        int DrawOrder { get; }
        void Draw(GameTime gameTime);
    }
}
