// Stand-in for XNA Framework 3.1: Effect and its parameters, techniques and passes. A placeholder
// effect has a parameter and a technique for any name: they are made on first use and kept, so the
// same name gives the same object. Each technique has one pass.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public class Effect : GraphicsResource
    {
        readonly EffectParameterCollection parameters = new EffectParameterCollection();
        readonly EffectTechniqueCollection techniques = new EffectTechniqueCollection();
        EffectTechnique currentTechnique;

        internal Effect(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {
            // XNA starts with the effect's first technique; here it is one named Default, made by
            // this lookup.
            currentTechnique = techniques["Default"];
        }

        public EffectParameterCollection Parameters { get { return parameters; } }

        public EffectTechniqueCollection Techniques { get { return techniques; } }

        public EffectTechnique CurrentTechnique
        {
            get { return currentTechnique; }
            set { currentTechnique = value; }
        }

        /// <summary>
        /// Begin, End and CommitChanges do nothing here; in XNA, CommitChanges sends parameter
        /// changes made inside a pass to the device.
        /// </summary>
        public void Begin()
        {
        }

        /// <summary>
        /// The mode is ignored; in XNA, SaveState makes End restore the saved device state.
        /// </summary>
        public void Begin(SaveStateMode saveStateMode)
        {
        }

        public void End()
        {
        }

        public void CommitChanges()
        {
        }
    }

    /// <summary>
    /// Shares parameters between effects; BasicEffect accepts null for none.
    /// </summary>
    public sealed class EffectPool : IDisposable
    {
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Nothing is drawn, so the values set are not needed afterwards.
    /// </summary>
    public sealed class EffectParameter
    {
        readonly string name;

        internal EffectParameter(string name)
        {
            this.name = name;
        }

        public string Name { get { return name; } }

        /// <summary>
        /// Every SetValue ignores its argument, unlike XNA, which stores it in the effect.
        /// </summary>
        public void SetValue(float value) { }
        public void SetValue(float[] value) { }
        public void SetValue(Vector2[] value) { }
        public void SetValue(Vector3 value) { }
        public void SetValue(Matrix value) { }
        public void SetValue(Matrix[] value) { }
        public void SetValue(Texture value) { }
    }

    public sealed class EffectParameterCollection
    {
        readonly Dictionary<string, EffectParameter> parameters = new Dictionary<string, EffectParameter>();

        internal EffectParameterCollection()
        {
        }

        public EffectParameter this[string name]
        {
            get
            {
                lock (parameters)
                {
                    EffectParameter parameter;
                    if (!parameters.TryGetValue(name, out parameter))
                    {
                        parameter = new EffectParameter(name);
                        parameters.Add(name, parameter);
                    }
                    return parameter;
                }
            }
        }
    }

    public sealed class EffectTechnique
    {
        readonly string name;
        readonly EffectPassCollection passes = new EffectPassCollection();

        internal EffectTechnique(string name)
        {
            this.name = name;
        }

        public string Name { get { return name; } }

        public EffectPassCollection Passes { get { return passes; } }
    }

    public sealed class EffectTechniqueCollection
    {
        readonly Dictionary<string, EffectTechnique> techniques = new Dictionary<string, EffectTechnique>();

        internal EffectTechniqueCollection()
        {
        }

        public EffectTechnique this[string name]
        {
            get
            {
                lock (techniques)
                {
                    EffectTechnique technique;
                    if (!techniques.TryGetValue(name, out technique))
                    {
                        technique = new EffectTechnique(name);
                        techniques.Add(name, technique);
                    }
                    return technique;
                }
            }
        }
    }

    public sealed class EffectPass
    {
        internal EffectPass()
        {
        }

        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    public sealed class EffectPassCollection : IEnumerable<EffectPass>
    {
        readonly List<EffectPass> passes = new List<EffectPass>();

        internal EffectPassCollection()
        {
            passes.Add(new EffectPass());
        }

        public IEnumerator<EffectPass> GetEnumerator()
        {
            return passes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return passes.GetEnumerator();
        }
    }
}
