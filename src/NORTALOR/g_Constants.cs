using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Storage;
using NORTALOR.RENDERING_3D;
using NORTALOR.CONTROLLERS;
using NORTALOR;


namespace NORTALOR
{
    public class g_Constants
        {
        public const string userPreferencesFile = "UserPreferences.xml";

        /// <summary>
        /// Starts at int.MaxValue, so the countdown in Update stays idle until something sets this
        /// below 46; nothing in this class does.
        /// </summary>
        private int TimeTillLoad = int.MaxValue;

        #region GLOBAL Variables

        /// <summary>
        /// Upper limits on the stored history of mouse, gamepad and keyboard states.
        /// </summary>
        public const int MaxMouseStates = 30;
        public const int MaxGamepadStates = 30;
        public const int MaxKeyboardStates = 30;
        //Last level available in the trial version
        public const int LevelAvailibleInTrial = 4;
        //Last level available in the full version
        public const int LevelAvailibleInFull = 15;

        //How far the camera will move in each movement
        public float MoveScale = 10.0f;

        //How fast the camera will rotate in each rotation
        public float RotateScale = 3.0f;

        //The camera's field of view
        public float CameraFOV = 45.0f;

        public float CameraRotateSpeed = 1.0f;

        public CameraMode InitialCameraMode;

        public Microsoft.Xna.Framework.PlayerIndex ControllingPlayer;

        public const String FavoritesFilePath = "Favorites.txt";

        public const string FileLocation = "E:\\Desktop\\Fact Game\\bin\\x86\\Debug\\Logs";
        
        public static bool IsWiiMoteSmoothed = false;


        #endregion

        #region FLAGS

        //Show debug information when true
        public bool ShowPeldezaDebug = false;

        #endregion

        #region SINGELTON

        private g_Constants() { }
        /// <summary>
        /// Single shared instance created at type load; the private constructor keeps any other
        /// instance from being made, so instance fields are reached through GET.
        /// </summary>
        public static g_Constants GET = new g_Constants();

        #endregion

        #region METHODS

        /// <summary>
        /// Must run before InitialCameraMode is read, since until then it holds the enum's default
        /// value.
        /// </summary>
        public static void Startup()
        {
            GET.InitialCameraMode = CameraMode.FlyCameraNoClip;
        }

        //The Configurations need to be different for each and everyone of the 5 device types
        public static void Load(String file)
        {
        }

        //Load and Save should only be used for debug specific to making the constants that work 
        //with each device
        public const string StreamName = "Settings25.xml";
        public static void Save(String file)
        {
        }

        //AGAIN save and load are for development and debuging to find the correct constants for thier 
        //device they are not required in the gameplay
        public static void Update()
        {
            // Checked every Update with IsKeyDown rather than a fresh press, so Save repeats on
            // every frame the key stays held.
            if (g_Controller.GET.IsKeyDown(Keys.F12))
            {
                Save(StreamName);
            }
            if (g_Controller.GET.IsKeyDown(Keys.F11))
            {
                Load(StreamName);
            }
            // Countdown to an automatic Load: a value of 45 loads after 46 calls, once it passes
            // below zero.
            if (GET.TimeTillLoad < 46)
            {
                GET.TimeTillLoad--;
                if (GET.TimeTillLoad < 0)
                    Load(StreamName);
            }
        }
        #endregion


        public static float StickButtonSensitivity = .3f;
        public static float TriggerButtonSensitivity = .1f;
        public static Vector3 MaxTilt = new Vector3(.5f,.5f,.5f);
        public static Vector3 CenterPosition = new Vector3(0f,0f,0f);
        public static bool MouseIgnoreScreenBounds = true;
        /// <summary>
        /// Plain pass-through to IsTrial, which starts true, so the game behaves as the trial until
        /// this is set false.
        /// </summary>
        public static bool GetIsTrial
        {
            set { IsTrial = value; }
            get { return IsTrial; }
        }
        private static bool IsTrial = true;
        public static string TitleName = "AmazingFacts";

        //* Used to send which method of control will be used
        public static string ChosenControlType = "Tilt";
        public static float MovementSensativity = 1.0f;

        /* Wii- Move mote Constants  */
        public static bool UseFixedThumbstickPositions = true;


    }
}
