// Stand-in for Microsoft.Xna.Framework.Storage, the console's storage devices: the device is the
// folder "SavedGames" under the user's data folder (Environment.SpecialFolder.LocalApplicationData)
// and each container a folder in it named after the container. The device is connected while its
// folder exists, so removing that folder unplugs it. Only the members the game calls are here.
using System;
using System.IO;
using System.Threading;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        private readonly string fFolder;

        private StorageDevice(string aFolder)
        {
            fFolder = aFolder;
        }

        /// <summary>
        /// There is one device, so the selector chooses it at once and makes its folder.
        /// </summary>
        public static IAsyncResult BeginShowSelector(PlayerIndex aPlayerIndex, AsyncCallback aCallback, object aState)
        {
            string lFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "SavedGames");
            Directory.CreateDirectory(lFolder);
            return new CompletedResult(new StorageDevice(lFolder), aCallback, aState);
        }

        public static StorageDevice EndShowSelector(IAsyncResult aResult)
        {
            return (StorageDevice)((CompletedResult)aResult).Result;
        }

        public bool IsConnected
        {
            get { return Directory.Exists(fFolder); }
        }

        public IAsyncResult BeginOpenContainer(string aDisplayName, AsyncCallback aCallback, object aState)
        {
            if (!IsConnected)
                throw new InvalidOperationException("The storage device is not connected.");

            string lFolder = Path.Combine(fFolder, aDisplayName);
            Directory.CreateDirectory(lFolder);
            return new CompletedResult(new StorageContainer(lFolder), aCallback, aState);
        }

        public StorageContainer EndOpenContainer(IAsyncResult aResult)
        {
            return (StorageContainer)((CompletedResult)aResult).Result;
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        private readonly string fFolder;

        internal StorageContainer(string aFolder)
        {
            fFolder = aFolder;
        }

        public bool FileExists(string aFile)
        {
            return File.Exists(Path.Combine(fFolder, aFile));
        }

        public Stream OpenFile(string aFile, FileMode aMode)
        {
            return File.Open(Path.Combine(fFolder, aFile), aMode);
        }

        public Stream CreateFile(string aFile)
        {
            return File.Create(Path.Combine(fFolder, aFile));
        }

        public void DeleteFile(string aFile)
        {
            File.Delete(Path.Combine(fFolder, aFile));
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The folders are there at once, so every operation has already completed when it begins.
    /// </summary>
    internal sealed class CompletedResult : IAsyncResult
    {
        public CompletedResult(object aResult, AsyncCallback aCallback, object aState)
        {
            Result = aResult;
            AsyncState = aState;
            if (aCallback != null)
                aCallback(this);
        }

        public object Result { get; }
        public object AsyncState { get; }
        public WaitHandle AsyncWaitHandle { get; } = new ManualResetEvent(true);
        public bool CompletedSynchronously => true;
        public bool IsCompleted => true;
    }
}
