// Stand-in for XNA 3.1's storage device (Microsoft.Xna.Framework.Storage), which MonoGame does
// not have. There is one device, always connected; a container is a real folder named after it
// under the user's local application data folder ($XDG_DATA_HOME, else ~/.local/share).
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        public bool IsConnected
        {
            get { return true; }
        }

        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(titleName);
        }
    }

    public class StorageContainer : IDisposable
    {
        public string Path { get; private set; }

        internal StorageContainer(string name)
        {
            string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                Environment.SpecialFolderOption.Create);
            Path = System.IO.Path.Combine(root, name);
            Directory.CreateDirectory(Path);
        }

        public void Dispose()
        {
        }
    }
}
