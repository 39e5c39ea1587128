// Stand-in for XNA Framework 3.1: IGameComponent.
namespace Microsoft.Xna.Framework
{
    public interface IGameComponent
    {
        void Initialize();
    }
}
