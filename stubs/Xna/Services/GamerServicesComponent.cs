// Stand-in for XNA Framework 3.1: GamerServicesComponent, AvatarDescription and the gamer-services exceptions.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>An ordinary component: the stand-in's gamer services need no pumping.</summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public class AvatarDescription
    {
        AvatarDescription() { }

        /// <summary>A blank description: there are no avatars on this console.</summary>
        public static AvatarDescription CreateRandom()
        {
            return new AvatarDescription();
        }
    }

    public class GamerPrivilegeException : Exception
    {
        public GamerPrivilegeException() { }
        public GamerPrivilegeException(string message) : base(message) { }
        public GamerPrivilegeException(string message, Exception innerException) : base(message, innerException) { }
    }
}
