// Stand-in for EasyStorage, the save library the game used on the Xbox: a small working
// replacement that keeps each save as the file <container>/<file> under the user's local
// application-data folder (XDG_DATA_HOME, or ~/.local/share). The async calls finish at once.
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace EasyStorage
{
    public enum Language
    {
        English
    }

    public static class EasyStorageSettings
    {
        /// <summary>
        /// This replacement shows no prompts, so it has no text to translate.
        /// </summary>
        public static void SetSupportedLanguages(params Language[] languages)
        {
        }
    }

    public enum SaveDeviceEventResponse
    {
        Nothing,
        Force
    }

    public class SaveDeviceEventArgs : EventArgs
    {
        public SaveDeviceEventResponse Response { get; set; }
    }

    public class FileActionCompletedEventArgs : EventArgs
    {
        public Exception Error { get; private set; }

        public FileActionCompletedEventArgs(Exception error)
        {
            Error = error;
        }
    }

    public delegate void FileAction(Stream stream);

    public delegate void LoadCompletedEventHandler(object sender, FileActionCompletedEventArgs args);

    public delegate void SaveCompletedEventHandler(object sender, FileActionCompletedEventArgs args);

    /// <summary>
    /// A game component, so that it can sit in Game.Components; it needs no updates.
    /// </summary>
    public abstract class SaveDevice : IGameComponent
    {
        public StorageDevice storageDevice { get; private set; }

        // Never raised: the one device is chosen at once and cannot be unplugged.
#pragma warning disable CS0067
        public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;
#pragma warning restore CS0067
        public event LoadCompletedEventHandler LoadCompleted;
        public event SaveCompletedEventHandler SaveCompleted;

        public void Initialize()
        {
        }

        public bool IsReady
        {
            get { return storageDevice != null && storageDevice.IsConnected; }
        }

        /// <summary>
        /// There is only one device to choose, this computer's disk, so it is chosen at once.
        /// </summary>
        public void PromptForDevice()
        {
            storageDevice = new StorageDevice();
        }

        private static string GetPath(string containerName, string fileName)
        {
            string folder = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
                containerName);
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, fileName);
        }

        public void Save(string containerName, string fileName, FileAction saveAction)
        {
            Exception error = null;
            try
            {
                using (FileStream stream = File.Create(GetPath(containerName, fileName)))
                {
                    saveAction(stream);
                }
            }
            catch (Exception e)
            {
                error = e;
            }
            if (SaveCompleted != null)
            {
                SaveCompleted(this, new FileActionCompletedEventArgs(error));
            }
        }

        public void SaveAsync(string containerName, string fileName, FileAction saveAction)
        {
            Save(containerName, fileName, saveAction);
        }

        /// <summary>
        /// False when the device is not ready or reading fails. A file not saved yet reads as
        /// nothing, which is no failure.
        /// </summary>
        public bool Load(string containerName, string fileName, FileAction loadAction)
        {
            if (!IsReady) return false;

            Exception error = null;
            try
            {
                string path = GetPath(containerName, fileName);
                if (File.Exists(path))
                {
                    using (FileStream stream = File.OpenRead(path))
                    {
                        loadAction(stream);
                    }
                }
            }
            catch (Exception e)
            {
                error = e;
            }
            if (LoadCompleted != null)
            {
                LoadCompleted(this, new FileActionCompletedEventArgs(error));
            }
            return error == null;
        }

        public void LoadAsync(string containerName, string fileName, FileAction loadAction)
        {
            Load(containerName, fileName, loadAction);
        }
    }

    /// <summary>
    /// One device shared by every player.
    /// </summary>
    public class SharedSaveDevice : SaveDevice
    {
    }
}
