using System.IO;

namespace NORTALOR.OUTPUT
{
    /// <summary>
    /// This class will manage all things with saving and loading files
    /// </summary>
    public class g_SaveManager
    {
        public static readonly g_SaveManager GET = new g_SaveManager();

        bool IsSaving;
        static bool Hasstarted = false;
        public EasyStorage.SaveDevice saveDevice;

        #region Public Functions
        /// <summary>
        /// This is essential to starting the shared save device,
        /// it will also prompt for the storage device
        /// </summary>
        public void Startup()
        {
            // Hasstarted is static while IsSaving and saveDevice are per instance, so a second
            // instance would skip setup and call PromptForDevice on a null saveDevice. Only GET is
            // meant to be used.
            if (Hasstarted)
            {
                // Later calls only show the selector again; the handlers and component are
                // registered once, so the events are never subscribed twice.
                saveDevice.PromptForDevice();
            }
            else
            {
                Hasstarted = true;
                // Languages are set before the SharedSaveDevice is created so its prompts use
                // English.
                EasyStorage.EasyStorageSettings.SetSupportedLanguages(EasyStorage.Language.English);

                var shared_StorageDevice = new EasyStorage.SharedSaveDevice();

                //Add the new storage device to the game, the storage device will do the rest itself
                CellNameSpace.Main.GET.Components.Add(shared_StorageDevice);

                //Store thenew storage device in the global storage device instance
                this.saveDevice = shared_StorageDevice;

                // The storage device selector was cancelled by the player
                saveDevice.DeviceSelectorCanceled += (s, e) =>
                {
                    // The user has chosen not to pick a storage device
                    e.Response = EasyStorage.SaveDeviceEventResponse.Force;
                };

                // The storage device was unplugged or otherwise disconnected
                saveDevice.DeviceDisconnected += (s, e) =>
                {
                    // Force the selector to appear
                    e.Response = EasyStorage.SaveDeviceEventResponse.Force;
                };

                // The prompt is raised before the completion handlers are attached, so all setup
                // runs in this one call and no save or load can run before the device is ready.
                shared_StorageDevice.PromptForDevice();

                // Register an event handler to be notified when the load action completes
                this.saveDevice.LoadCompleted +=
                    new EasyStorage.LoadCompletedEventHandler(loadCompleted);

                // Register an event handler to be notified when the save action completes
                this.saveDevice.SaveCompleted +=
                    new EasyStorage.SaveCompletedEventHandler(saveDevice_SaveCompleted);

            }
        }

        /// <summary>
        /// Saves things to the device
        /// </summary>
        /// <param name="in_SaveTask">The task we want to save</param>
        /// <param name="in_FileNameAndExtension">What we want the name of the file to be</param>
        public void Save(SaveTask in_SaveTask, string in_FileNameAndExtension, bool in_UseAsync)
        {
            // When no device is ready the save is dropped with no error and no return value, so
            // callers cannot tell it did not happen.
            if (saveDevice.IsReady)
            {
                if (in_UseAsync)
                {
                    this.saveDevice.SaveAsync(g_Constants.TitleName, in_FileNameAndExtension, stream =>
                    {
                        // Disposing the writer flushes the buffered text into the stream, and must
                        // happen inside the callback while the device still has the file open.
                        using (var writer = new StreamWriter(stream))
                        {
                            in_SaveTask(writer);
                        }
                    });
                }
                else
                {
                    this.saveDevice.Save(g_Constants.TitleName, in_FileNameAndExtension, stream =>
                    {
                        using (var writer = new StreamWriter(stream))
                        {
                            in_SaveTask(writer);
                        }
                    });
                }
                
            }
        }

        /// <summary>
        /// This function will load anything that is currently set
        /// </summary>
        /// <param name="in_LoadTask">The load task you would like to do, this functions passes in a stream reader</param>
        /// <param name="in_FileNameAndExtension">The file name and extension to use when loading</param>
        /// <param name="in_UseAsync">Use this load function asynchronously</param>
        public bool Load(LoadTask in_LoadTask, string in_FileNameAndExtension, bool in_UseAsync)
        {
            // Unlike Save, loading also needs the underlying storage device to be connected, so an
            // unplugged device returns false rather than failing inside the load.
            if (saveDevice.IsReady && saveDevice.storageDevice.IsConnected)//We are ready to load
            {
                if (in_UseAsync)
                {
                    //Call the load action of the save storage device
                    this.saveDevice.LoadAsync(g_Constants.TitleName, in_FileNameAndExtension, Stream =>
                    {
                        using (var Reader = new StreamReader(Stream))
                        {
                            //Callback the load action as normal
                            in_LoadTask(Reader);
                        }
                    });
                }
                else
                {
                    //Call the load action of the save storage device
                    if (!this.saveDevice.Load(g_Constants.TitleName, in_FileNameAndExtension, Stream =>
                    {
                        using (var Reader = new StreamReader(Stream))
                        {
                            //Callback the load action as normal
                            in_LoadTask(Reader);
                        }
                    }))
                    {
                        // Only the synchronous path can report a failed load; the async path
                        // returns true once the request is queued, whatever its outcome.
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
            return true;
        }
        #endregion

        #region Storage Callbacks

        // An action to perform when a save operation completes
        void saveDevice_SaveCompleted(object sender, EasyStorage.FileActionCompletedEventArgs args)
        {

        }

        // An action to perform when a load operation completes
        void loadCompleted(object sender, EasyStorage.FileActionCompletedEventArgs args)
        {

        }
        #endregion
    }
}
