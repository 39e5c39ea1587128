// Stand-in for XNA Framework 3.1: GameServiceContainer (one provider per service type).
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework
{
    public class GameServiceContainer : IServiceProvider
    {
        Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void AddService(Type type, object provider)
        {
            // Unlike XNA, this accepts a null provider, or one not of that type.
            services.Add(type, provider);
        }

        public object GetService(Type type)
        {
            object provider;
            services.TryGetValue(type, out provider);
            return provider;
        }

        public void RemoveService(Type type)
        {
            services.Remove(type);
        }
    }
}
