using System;
using NORTALOR.OUTPUT;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using System.IO;
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework.Input.Touch;

using EasyStorage;
using BloomPostprocess;
using Microsoft.Xna.Framework.GamerServices;
using NORTALOR.CONTROLLERS;

namespace NORTALOR
{
    /// <summary>
    /// The singleton master engine class, controls the flow of raw engine information,
    /// the safety of the program, and everything in between, namely its role is to organize
    /// all other engine components.
    /// </summary>
    public class NortaLorManager
    {
        public static NortaLorManager GET = new NortaLorManager();

        public static Game GameMain;
        public static BloomComponent GameBloom;
        public static GraphicsDeviceManager GraphicsManager;

        public static Microsoft.Xna.Framework.GamerServices.GamerServicesComponent GamerServices;

        public static void Startup(Game in_Main)
        {
            Log.Write("Initializing HDR");
            GameBloom = new BloomComponent(in_Main);
            in_Main.Components.Add(GameBloom);


            Log.Write("Initializing Networking Services");
            GamerServices = new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(in_Main);
            in_Main.Components.Add(GamerServices);
        }

        public static void LoadContent()
        {

        }

        //DEBUG STUFF
        static int bloomSettingsIndex = 0;

        public static void Update(GameTime in_GameTime)
        {
            Timer.Update(in_GameTime);
			
			if (g_Controller.GET.IsKeyDown(Keys.B)){ 
                // The modulo wraps back to the first preset after the last one.
                bloomSettingsIndex = (bloomSettingsIndex + 1) % BloomSettings.PresetSettings.Length;
                GameBloom.Settings = BloomSettings.PresetSettings[bloomSettingsIndex];
                // Forces bloom on so the newly chosen preset is visible even if bloom had been
                // hidden.
                GameBloom.Visible = true;
            }

        }

        public static void Render(GameTime in_GameTime)
        {

        }

        /// <summary>
        /// Utility function, saves the given texture to a file in the given directory
        /// in_Target: The texture that will be saved to file
        /// FilePath: The directory that the texture will be saved in (NOT THE FILENAME)
        /// in_Format: The format to save the file as, either jpeg or png, but please use jpeg
        /// </summary>
        /// <param name="in_Target"></param>
        /// <param name="FilePath"></param>
        /// <param name="in_Format"></param>
        public static void SaveTextureToFile(Texture2D in_Target, String FilePath, PictureFormat in_Format, Boolean SaveToLibrary)
        {
            // DateTime.Now.ToString() follows the current culture, so slashes and colons are
            // swapped for dashes to get a legal file name, e.g. "3/14/2015 9:05:07 PM" becomes
            // "3-14-2015 9-05-07 PM". Two saves within the same second get the same name.
            String NewFileName = System.DateTime.Now.ToString();
            NewFileName = NewFileName.Replace('/', '-');
            NewFileName = NewFileName.Replace(':', '-');
            if (in_Format == PictureFormat.JPEG)
            {
                String FinalPath = System.IO.Path.Combine(FilePath, "Screenshot " + NewFileName + ".jpg");
                using (FileStream file = new FileStream(FinalPath, FileMode.Create))
                {
                    in_Target.SaveAsJpeg(file, in_Target.Width, in_Target.Height);
                    file.Flush();
                    file.Close();
                }
            }
            else
            {
                // Every format other than JPEG is saved as PNG.
                String FinalPath = System.IO.Path.Combine(FilePath, "Screenshot " + NewFileName + ".png");
                using (FileStream file = new FileStream(FinalPath, FileMode.Create))
                {
                    in_Target.SaveAsPng(file, in_Target.Width, in_Target.Height);
                    file.Flush();
                    file.Close();
                }
            }
        }

        /// <summary>
        /// The stored count, when present, replaces the passed-in value. The argument is only the
        /// starting point when no file exists yet.
        /// </summary>
        private static byte GetPictureCount(byte PictureToSave)
        {
            IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication();

            String picFile = "Pictures.txt";
            if (iso.FileExists(picFile))
            {
                IsolatedStorageFileStream fileRead = iso.OpenFile(picFile, FileMode.Open);
                PictureToSave = (byte)fileRead.ReadByte();
                fileRead.Close();
                iso.DeleteFile(picFile);
            }
            // The counter is a single byte, so 255 wraps to 0 in unchecked arithmetic.
            PictureToSave++;
            // The file is rewritten from scratch so it always holds exactly one byte.
            IsolatedStorageFileStream fileWrite = iso.CreateFile(picFile);
            fileWrite.WriteByte(PictureToSave);
            fileWrite.Close();
            return PictureToSave;
        }
    }
}
