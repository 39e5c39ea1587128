// Stand-in for XNA Framework 3.1: ContentTypeReader, the base of the game's own readers.
using System;

namespace Microsoft.Xna.Framework.Content
{
    public abstract class ContentTypeReader
    {
        Type targetType;

        protected ContentTypeReader(Type targetType)
        {
            this.targetType = targetType;
        }

        public Type TargetType { get { return targetType; } }

        protected internal abstract object Read(ContentReader input, object existingInstance);
    }

    public abstract class ContentTypeReader<T> : ContentTypeReader
    {
        protected ContentTypeReader()
            : base(typeof(T))
        {
        }

        protected internal override object Read(ContentReader input, object existingInstance)
        {
            if (existingInstance == null)
                return Read(input, default(T));
            return Read(input, (T)existingInstance);
        }

        protected abstract T Read(ContentReader input, T existingInstance);
    }
}
