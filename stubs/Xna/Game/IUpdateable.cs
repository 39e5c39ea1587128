// Stand-in for XNA Framework 3.1: IUpdateable.
namespace Microsoft.Xna.Framework
{
    public interface IUpdateable
    {
        bool Enabled { get; }
        int UpdateOrder { get; }
        void Update(GameTime gameTime);
    }
}
