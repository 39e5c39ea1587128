// Stand-in for XNA Framework 3.1: ContentManager. No content files exist: every asset is a blank
// placeholder made when it is first loaded, cached per name ('/', '//' and '\' are the same
// separator; case does not matter). A type the game reads with its own ContentTypeReader<T> is read
// by that reader from a blank, all-zero stream. A Model may have a "<name>.tag" file under the root
// directory: its first line names a ContentTypeReader, which reads the rest into Model.Tag.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager : IDisposable
    {
        const int BlankStreamLength = 64 * 1024;

        IServiceProvider serviceProvider;
        string rootDirectory;
        Dictionary<string, object> loadedAssets = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider)
            : this(serviceProvider, string.Empty)
        {
        }

        /// <summary>
        /// This stub accepts a null serviceProvider and fails only on the first Load, with a
        /// NullReferenceException; XNA's ContentManager throws ArgumentNullException here.
        /// </summary>
        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            this.serviceProvider = serviceProvider;
            this.rootDirectory = rootDirectory;
        }

        public IServiceProvider ServiceProvider { get { return serviceProvider; } }

        public string RootDirectory
        {
            get { return rootDirectory; }
            // This stub's setter takes any value at any time; XNA's throws
            // InvalidOperationException once assets have been loaded.
            set { rootDirectory = value; }
        }

        public virtual T Load<T>(string assetName)
        {
            string name = NormalizeName(assetName);
            string key = name.ToLowerInvariant();

            object asset;
            if (loadedAssets.TryGetValue(key, out asset))
            {
                if (!(asset is T))
                    throw new ContentLoadException("Error loading \"" + assetName + "\". File contains " +
                                                   asset.GetType() + " but trying to load as " + typeof(T) + ".");
                return (T)asset;
            }

            asset = CreateAsset(typeof(T), assetName);
            if (asset is Model)
                ReadModelTag((Model)asset, name);
            loadedAssets.Add(key, asset);
            return (T)asset;
        }

        public virtual void Unload()
        {
            foreach (object asset in loadedAssets.Values)
            {
                IDisposable disposable = asset as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
            loadedAssets.Clear();
        }

        /// <summary>
        /// Load still works after Dispose in this stub; XNA's ContentManager throws
        /// ObjectDisposedException then.
        /// </summary>
        public void Dispose()
        {
            Unload();
        }

        /// <summary>
        /// Makes the blank placeholder for an asset of the given type.
        /// </summary>
        internal object CreateAsset(Type type, string assetName)
        {
            GraphicsDevice device = GetGraphicsDevice();

            if (type == typeof(Texture2D) || type == typeof(Texture))
                return new Texture2D(device, 64, 64);
            if (type == typeof(SpriteFont))
                return new SpriteFont();
            if (type == typeof(Model))
                return Model.CreatePlaceholder(device);
            if (type == typeof(Effect))
                return new Effect(device);
            if (type == typeof(SoundEffect))
                return new SoundEffect();
            if (type == typeof(Curve))
                return new Curve();

            Type readerType = FindReaderType(type);
            if (readerType == null)
                throw new ContentLoadException("Error loading \"" + assetName + "\". Cannot find ContentTypeReader for " + type + ".");

            ContentTypeReader reader = (ContentTypeReader)Activator.CreateInstance(readerType, true);
            using (ContentReader input = new ContentReader(this, new MemoryStream(new byte[BlankStreamLength]), assetName))
            {
                return reader.Read(input, null);
            }
        }

        GraphicsDevice GetGraphicsDevice()
        {
            IGraphicsDeviceService service = serviceProvider.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService;
            return service == null ? null : service.GraphicsDevice;
        }

        void ReadModelTag(Model model, string name)
        {
            string path = Path.Combine(AppContext.BaseDirectory, rootDirectory, name + ".tag");
            if (!File.Exists(path))
                return;

            byte[] bytes = File.ReadAllBytes(path);
            int endOfLine = Array.IndexOf(bytes, (byte)'\n');
            if (endOfLine < 0)
                endOfLine = bytes.Length;
            string readerTypeName = Encoding.UTF8.GetString(bytes, 0, endOfLine).Trim();
            int bodyStart = Math.Min(endOfLine + 1, bytes.Length);

            ContentTypeReader reader = (ContentTypeReader)Activator.CreateInstance(Type.GetType(readerTypeName, true), true);
            using (ContentReader input = new ContentReader(this, new MemoryStream(bytes, bodyStart, bytes.Length - bodyStart), name))
            {
                model.Tag = reader.Read(input, null);
            }
        }

        /// <summary>
        /// Finds a ContentTypeReader&lt;T&gt; subclass for the type in the loaded assemblies.
        /// </summary>
        static Type FindReaderType(Type type)
        {
            // This stub uses the first non-abstract reader it finds, in assembly load order; XNA
            // instead takes the reader named in the asset's .xnb file.
            Type readerBase = typeof(ContentTypeReader<>).MakeGenericType(type);
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic)
                    continue;

                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }

                foreach (Type candidate in types)
                {
                    if (candidate != null && !candidate.IsAbstract && readerBase.IsAssignableFrom(candidate))
                        return candidate;
                }
            }
            return null;
        }

        /// <summary>
        /// Asset name with '/' separators: "a//b" and "a\b" both become "a/b".
        /// </summary>
        static string NormalizeName(string assetName)
        {
            string name = assetName.Replace('\\', '/');
            while (name.Contains("//"))
                name = name.Replace("//", "/");
            return name;
        }
    }
}
