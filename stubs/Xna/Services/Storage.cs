// Stand-in for XNA Framework 3.1: StorageDevice and StorageContainer. There is one device, always
// connected. A container is a real directory <save folder>/<title name>; the save folder is the
// environment variable XNA_SAVE_DIR (read at each open), by default "SaveData" in the working directory.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        internal StorageDevice()
        {
        }

        public bool IsConnected
        {
            get { return true; }
        }

        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(this, titleName);
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        readonly StorageDevice storageDevice;
        readonly string titleName;
        readonly string path;
        bool isDisposed;

        internal StorageContainer(StorageDevice storageDevice, string titleName)
        {
            this.storageDevice = storageDevice;
            this.titleName = titleName;

            string saveDir = Environment.GetEnvironmentVariable("XNA_SAVE_DIR");
            if (string.IsNullOrEmpty(saveDir))
                saveDir = "SaveData";
            path = System.IO.Path.GetFullPath(System.IO.Path.Combine(saveDir, titleName));
            Directory.CreateDirectory(path);
        }

        /// <summary>The container's directory, for System.IO.</summary>
        public string Path
        {
            get { return path; }
        }

        public string TitleName
        {
            get { return titleName; }
        }

        public StorageDevice StorageDevice
        {
            get { return storageDevice; }
        }

        public bool IsDisposed
        {
            get { return isDisposed; }
        }

        /// <summary>Files are written straight to disk, so there is nothing to commit; may be called twice.</summary>
        public void Dispose()
        {
            isDisposed = true;
        }
    }
}
