// Stand-in for XNA Framework 3.1: ContentReader, a BinaryReader over an asset's data that knows its
// ContentManager. The stand-in's assets are blank, so objects read from it are blank placeholders.
using System.IO;

namespace Microsoft.Xna.Framework.Content
{
    public sealed class ContentReader : BinaryReader
    {
        ContentManager contentManager;
        string assetName;

        internal ContentReader(ContentManager contentManager, Stream input, string assetName)
            : base(input)
        {
            this.contentManager = contentManager;
            this.assetName = assetName;
        }

        public ContentManager ContentManager { get { return contentManager; } }

        public string AssetName { get { return assetName; } }

        /// <summary>
        /// Gives a blank placeholder of type T, made as ContentManager.Load makes one.
        /// </summary>
        public T ReadObject<T>()
        {
            return (T)contentManager.CreateAsset(typeof(T), assetName);
        }
    }
}
