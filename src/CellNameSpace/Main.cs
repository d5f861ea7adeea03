/*
 * Runs the game loop for a cell game on XNA. The constructor and Initialize start the global
 * systems. Draw then advances a 50-step content load by one step per frame while it shows a
 * loading screen, asks for a controlling gamepad and waits for the save files to load. Only after
 * HasLoaded is set do Update and Draw run the menus and gameplay. Screen flow is a state machine
 * held in GameplayState, whose setter records the previous state so Draw can render the new screen
 * fading in and the previous one fading out. Update sends input to one handler per state. Music
 * crossfades between two looping sound instances, and TimeScale links game speed, music pitch and
 * bloom saturation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

using NORTALOR;
using NORTALOR.CONTENT;
using NORTALOR.CONTROLLERS;
using NORTALOR.MATH;
using NORTALOR.OUTPUT;
using NORTALOR.RENDERING_2D;
using PerformanceUtility.GameDebugTools;

namespace CellNameSpace
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Main : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Usage counters reported by both GameOverStatistics methods. Within this class only
        /// TimesAboutScreen is incremented, by ToggleAbout. The rest are public statics, so other
        /// code may change them.
        /// </summary>
        public static int TimesWebsite = 0;
        public static int TimesAboutScreen = 0;
        public static int TimesDied = 0;
        public static int TimesPassedLevel = 0;
        public static int TimesZoomed = 0;
        public static int TimesBentTime = 0;
        private static bool hasRun = false;

        /// <summary>
        /// Static so that other code can reach the device manager without a Main reference. It is
        /// created in the constructor and passed to g_Camera2D.Startup in Initialize.
        /// </summary>
        public static GraphicsDeviceManager graphics;
        /// <summary>
        /// Fixed at 1280x720 to match the preferred back buffer size set in the constructor. It is
        /// not derived from g_Camera2D.ScreenSize, so full-screen backplates and the pause dimmer
        /// always fill exactly this rectangle.
        /// </summary>
        public Rectangle FullScreenRect = new Rectangle(0, 0, 1280, 720);

        /// <summary>
        /// Backing field for GameplayState. Assign through the property, not this field, so that
        /// PreviousGameplayState is recorded and LevelSelectINDEX is reset. Draw reads the field
        /// directly only to choose camera or HUD space.
        /// </summary>
        private GameMenuState CurrentGameplayState = GameMenuState.MAIN;
        public static Rectangle SliderPosTime = new Rectangle(0, 176, 100, 128);
        public static Rectangle SliderPosZoom = new Rectangle(700, 176, 100, 128);
        /// <summary>
        /// Fade alphas from 0 to 1, one per screen, each advanced only inside that screen's Render
        /// method. MainMenuFade starts at 1, so the main menu is fully visible on the first frame
        /// after loading instead of fading in.
        /// </summary>
        private float MainMenuFade = 1.0f;
        private float GrowthFade = 1.0f;
        private float ViralFade = 1.0f;
        private float GravitySelectionFade = 1.0f;
        /// <summary>
        /// Max_States matches none of the cases in Draw's nested switches, so until the first state
        /// change no previous screen is drawn behind the main menu.
        /// </summary>
        public GameMenuState PreviousGameplayState = GameMenuState.Max_States;
        /// <summary>
        /// 1 means gameplay is fully faded out and 0 means fully in. Draw moves it toward 0 while
        /// in GAMEPLAY and toward 1 otherwise. UpdateGameplay does nothing while it is exactly 1,
        /// RenderGameplay skips drawing at 1, and pausing is accepted only at 0.
        /// </summary>
        public float GameplayTransition = 1.0f;
        /// <summary>
        /// Divisor that turns a button's Scale into the SelectHighlight sprite scale. A main-menu
        /// cell at .75 gets .75 / 2.8 ≈ .268. Level buttons also at .75 are divided by 2 again,
        /// giving about .134.
        /// </summary>
        private const float selectScaleThingy = 2.8f;

        //debug
        private Vector2 debugPos = new Vector2(100f, 100f);
        private Stopwatch stopwatch = new Stopwatch();

        //Global Content
        public Texture2D[] Membrane = new Texture2D[60];
        /// <summary>
        /// Each animation has 60 frames, filled two at a time by LoadSomeAnimatedSprites over 30
        /// load steps. Membrane uses cursor iFirst and Player uses iSecond. Positive, Negative,
        /// Virus and Vitamin share iThird, so those four always have the same number of frames
        /// loaded.
        /// </summary>
        public Texture2D[] Player = new Texture2D[60];
        public Texture2D[] Positive = new Texture2D[60];
        public Texture2D[] Negative = new Texture2D[60];
        public Texture2D[] Virus = new Texture2D[60];
        public Texture2D[] Vitamin = new Texture2D[60];

        //--static textures--//

        public const float ScreenFadeSpeed = 4.0f;

        //BackplateTextures
        private Texture2D MainMenuBackplate;
        /// <summary>
        /// SliderImagePhone is loaded at load step 13. RenderGameplay draws it as the time slider
        /// handle.
        /// </summary>
        private Texture2D SliderImage, SliderImagePhone;
        /// <summary>
        /// FirstAudio and OtherAudio are the two sprites swapped on the audio toggle button
        /// (MenuButtons[3]). LoadingScreen stays null until load step 1, which is why
        /// RenderLoadingScreen checks it before drawing.
        /// </summary>
        private Texture2D OtherAudio, FirstAudio, AboutScreen, LoadingScreen;

        //Sounds
        public SoundEffect MenuMove, MenuSelect, MenuFail;
        /// <summary>
        /// FadeToNewSong does nothing while this is false. Nothing in this class sets it to false.
        /// </summary>
        private bool IfSound = true;
        /// <summary>
        /// Created at load step 30 and filled at steps 30 to 33 with four tracks. FadeToNewSong
        /// indexes it directly, so the valid song numbers are 0 to 3.
        /// </summary>
        public List<SoundEffect> Songs;
        public SoundEffect SoundBubblePop, SoundInverseBubblePop, SoundLevelPass, SoundLevelStart, SoundLose, SoundPauseGame,
            SoundStatic;
        /// <summary>
        /// Created on the first loaded Update as a looping instance at volume 0. It plays from then
        /// on, and its volume rises and falls with DidSomethingMergeThisFrame.
        /// </summary>
        public SoundEffectInstance SoundStaticInstance;

        //Songs
        private int PlayingOnSong = 0;
        /// <summary>
        /// PlayingOnSong is 0 before any song has started. Otherwise it is 1 or 2, naming which of
        /// CurrentSong1 and CurrentSong2 holds the newest track. The two instances alternate so
        /// that one can fade in while the other fades out.
        /// </summary>
        private SoundEffectInstance CurrentSong1, CurrentSong2;

        /// <summary>
        /// TimeScale is written by CalculateTime from TimeScaleMod and clamped to
        /// MinSpeed..MaxSpeed each Update. It sets the pitch of both songs and the static loop.
        /// ZoomScaleMod is copied to g_Camera2D.Scale and clamped between MinZoom and a MaxZoom
        /// that RenderGameplay recomputes from the player's radius.
        /// </summary>
        public float TimeScale = 1.0f;
        public float ZoomScaleMod = 1.0f;
        public float MaxZoom = 2.4f;
        public float MinZoom = .62996054f;
        public float MaxSpeed = 3.0f;
        public float MinSpeed = 0.33333f;

        //Menu items
        public Texture2D SelectHighlight;
        public bool HasBegunGame = false;

        /// <summary>
        /// Created in Initialize with the font asset passed in. HandleInput toggles its FPS
        /// counter, time ruler and command console.
        /// </summary>
        public DebugSystem debugSystem;

        #region Texture loading
        /// <summary>
        /// Number of load steps run by ActualLoadContent. ContentLoadPoint ends at MaxContentLoad +
        /// 1, which is what RenderLoadingScreen tests to know loading is over. The loading notch
        /// position is the ratio ContentLoadPoint / MaxContentLoad.
        /// </summary>
        private const int MaxContentLoad = 50;
        /// <summary>
        /// SongFadeTime starts at this value and is also used directly as the outgoing song's
        /// volume, and subtracted from 1 for the incoming one. Keeping it at 1 keeps both volumes
        /// inside 0..1.
        /// </summary>
        private const float MaxSongFadeTime = 1.0f;

        /// <summary>
        /// MenuButtons index order matters: 0 Infection, 1 Growth, 2 Negative, 3 audio toggle, 4
        /// the button that opens OTHERGAMES. The three level lists hold 15 buttons each, where
        /// index i is level i + 1. AddButtons holds six buttons in two columns of three.
        /// </summary>
        private List<MenuItem> MenuButtons, ViralButtons, GrowthButtons, GravButtons, AddButtons;
        /// <summary>
        /// BuyButton is shown in trial mode and AboutButton otherwise. Both fill main-menu slot 4
        /// and are kept outside MenuButtons so that the index list above stays fixed.
        /// </summary>
        public MenuItem BuyButton;
        private MenuItem AboutButton;

        public bool HasSaveSystemStarted = false;
        /// <summary>
        /// Gates Update and Draw between the loading path and the normal game. It becomes true only
        /// in RenderLoadingScreen after both save files load. LoadContent and OnExiting clear it.
        /// </summary>
        public bool HasLoaded = false;

        /// <summary>
        /// Set in the constructor. The statistics methods subtract it from DateTime.Now to report
        /// "Time Played".
        /// </summary>
        public static DateTime Started;
        public static bool DIDBUY = false;

        /// <summary>
        /// Next frame index for each group of animated sprites. They are fields passed by ref so
        /// the position carries over from one load step to the next. They start at 0, so file "(1)"
        /// loads first.
        /// </summary>
        private int iFirst = 0;
        private int iSecond = 0;
        private int iThird = 0;

        private Texture2D LB;
        private Texture2D LN;
        /// <summary>
        /// Current load step. It is incremented before each step's switch, so the first call runs
        /// step 1 and it stops at 51.
        /// </summary>
        private int ContentLoadPoint = 0;
        #endregion

        #region Start
        /// <summary>
        /// Sets up the game singleton, the 1280x720 full-screen back buffer and the global player
        /// and controller objects before XNA calls Initialize.
        /// </summary>
        public Main()
        {
            // Assigned first so that anything built below, or any later system, can reach this
            // instance through Main.GET.
            GET = this;

            Started = DateTime.Now;

            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferHeight = 720;
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredDepthStencilFormat = DepthFormat.Depth16;
            this.IsMouseVisible = true;

            // With a variable time step, Update and Draw run once per frame and GameTime carries
            // the real elapsed time. The 333333-tick target (100 ns ticks, about 33.3 ms or 30
            // frames per second) only paces the loop when IsFixedTimeStep is true.
            this.IsFixedTimeStep = false;
            this.TargetElapsedTime = TimeSpan.FromTicks(333333);

            graphics.IsFullScreen = true;
            graphics.PreferredBackBufferFormat = SurfaceFormat.Color;

            //Make global object for player
            new g_Player();
            // g_Controller.GET is used a few lines below, so these constructions must stay ahead
            // of the Startup call.
            new g_Controller();

            //Initialize the log
            Log.Initialize();
            // Log.Initialize must run before the first Log.Write.
            Log.Write("Game has been started");

            //Start up all systems here (Use function outside of class for multiple systems)
            Log.Write("Starting up systems...");
            Log.Write("");
            g_Controller.GET.Startup();

            // Restarts the three animation cursors so the first load step begins at frame "(1)" of
            // every sprite group.
            iFirst = 0; iSecond = 0; iThird = 0;
        }
        #endregion

        #region Initialization
        /// <summary>
        /// Make all global systems here (Font manager*, input manager)
        /// </summary>
        protected override void Initialize()
        {
            // SuperExit runs when XNA raises Exiting.
            Exiting += SuperExit;

            //Start up all systems
            g_Camera2D.GET.Startup(graphics);
            // Must come before base.Initialize, because XNA's Game.Initialize calls LoadContent,
            // which loads through g_ContentLoader.GeneralContent.
            g_ContentLoader.GET.Startup(Services);
            // NortaLorManager.GameBloom is used at the start of every Draw and by CalculateTime,
            // so this startup has to happen before the first frame is drawn.
            NortaLorManager.Startup(this);
            // Uses the "Fonts/Normal4" asset for the debug overlays toggled in HandleInput.
            debugSystem = DebugSystem.Initialize(this, "Fonts/Normal4");
            Commands.Startup();

            //Set up menu screen here
            base.Initialize();
        }

        /// <summary>
        /// Content that should be initialized when started
        /// </summary>
        protected override void LoadContent()
        {
            // Sends Update and Draw down the loading path until RenderLoadingScreen sets it again.
            HasLoaded = false;

            // Only the loading bar and its notch are loaded here. Everything else is spread across
            // ActualLoadContent steps, one per drawn frame, so the loading screen is redrawn
            // between steps.
            base.LoadContent();

            //Game content loaded
            LB = g_ContentLoader.GeneralContent.Load<Texture2D>("LoadingBar");
            LN = g_ContentLoader.GeneralContent.Load<Texture2D>("LoadingNotch");

        }

        /// <summary>
        /// Actually load all data
        /// </summary>
        private void ActualLoadContent()
        {
            // Sleeps one millisecond at the start of every step, including the calls made after
            // loading has finished.
            System.Threading.Thread.Sleep(1);

            // After step 50 the counter reads 51 and every later call returns here.
            // RenderLoadingScreen keeps calling this each frame until HasLoaded is set.
            if (ContentLoadPoint > MaxContentLoad) return;
            ContentLoadPoint++;

            // Step order is a dependency chain. Step 1 loads the loading backplate and CellManager
            // content. Steps 2 to 31 each load two frames of every animation (30 × 2 = 60). Steps
            // 21 to 26 build the main-menu buttons in index order. Step 49 builds the level and
            // OTHERGAMES buttons, which need the lists from step 21 and AboutButton from step 25.
            // Step 50 forces a garbage collection.
            switch (ContentLoadPoint)
            {
                case 1:
                    LoadingScreen = g_ContentLoader.GeneralContent.Load<Texture2D>("LoadingScreenBackplate");
                    CellManager.GET.LoadContent();
                    break;
                case 49:
                    // Must stay after steps 21 and 25. XboxLevelSelectGeneration adds to lists
                    // created at step 21 and attaches a sound to every MenuButtons entry and to
                    // AboutButton.
                    XboxLevelSelectGeneration();
                    AddSelectGeneration();

                    break;
                case 50:
                    // Runs a full collection before the game starts, after the load steps are
                    // done.
                    GC.Collect();

                    break;
                // Steps 2 to 48 are handled by the nested switch. Step 51 also lands here and
                // matches nothing, so it only increments the counter.
                default:
                    #region Load each thing.
                    switch (ContentLoadPoint)
                    {
                        case 2:
                            // Step 2 loads GameManager content. GameManager's NextButton is built
                            // later at step 20.
                            GameManager.GET.LoadContent();
                            // First sprite batch, frames "(1)" and "(2)". The batch at step 31
                            // reaches "(59)" and "(60)", after which the cursors sit at 60 and
                            // further calls would load nothing.
                            LoadSomeAnimatedSprites(ref iFirst, ref iSecond, ref iThird);
                            break;
                        case 3:
                            LoadSomeAnimatedSprites(ref iFirst, ref iSecond, ref iThird);

                            //Gameplay content
                            PlayfieldRender.GET.LoadContent();
                            ParticleManager.GET.LoadContent();

                            break;
                        case 4:
                            LoadSomeAnimatedSprites(ref iFirst, ref iSecond, ref iThird);

                            break;
                        case 5:

                            LoadSomeAnimatedSprites(ref iFirst, ref iSecond, ref iThird);

                            break;
                        case 6:

                            LoadSomeAnimatedSprites(ref iFirst, ref iSecond, ref iThird);
                            CellManager.GET.CellWall = g_ContentLoader.GeneralContent.Load<Texture2D>("Cells/CellWall");
                            CellManager.GET.NumberAlternateSprite = g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/Fail");
                            // Uses the CellWall texture's size, so it must run after CellWall is
                            // loaded two lines above.
                            CellManager.GET.CellWallSquareRect = new Rectangle(0, 0, CellManager.GET.CellWall.Width, CellManager.GET.CellWall.Height);

                            break;
                        case 7:

                            LoadSomeAnimatedSprites(ref iFirst, ref iSecond, ref iThird);


                            break;
                        case 8:
                            LoadSomeAnimatedSprites(ref iFirst, ref iSecond, ref iThird);

                            break;
                        case 9:
                            LoadSomeAnimatedSprites(ref iFirst, ref iSecond, ref iThird);

                            break;
                        case 10:
                            LoadSomeAnimatedSprites(ref iFirst, ref iSecond, ref iThird);
                            CellManager.GET.CellCores[3] = g_ContentLoader.GeneralContent.Load<Texture2D>("Cells/Powerups/Antibiotic");
                            break;
                        case 11:
                            LoadSomeAnimatedSprites(ref iFirst, ref iSecond, ref iThird);

                            break;

                        case 12:
                            LoadSomeAnimatedSprites(ref iFirst, ref iSecond, ref iThird);

                            break;
                        case 13:
                            LoadSomeAnimatedSprites(ref iFirst, ref iSecond, ref iThird);
                            SliderImagePhone = g_ContentLoader.GeneralContent.Load<Texture2D>("Slider");

                            break;
                        case 14:
                            LoadSomeAnimatedSprites(ref iFirst, ref iSecond, ref iThird);


                            break;
                        case 15:
                            LoadSomeAnimatedSprites(ref iFirst, ref iSecond, ref iThird);

                            break;
                        case 16:
                            LoadSomeAnimatedSprites(ref iFirst, ref iSecond, ref iThird);

                            break;
                        case 17:
                            LoadSomeAnimatedSprites(ref iFirst, ref iSecond, ref iThird);

                            break;
                        case 18:
                            LoadSomeAnimatedSprites(ref iFirst, ref iSecond, ref iThird);
                            // The OTHERGAMES backplate uses the same asset as the loading screen.
                            // This step loads every backplate drawn by the full-screen Render
                            // methods below, plus the help screen.
                            OtherGamesBackplate = g_ContentLoader.GeneralContent.Load<Texture2D>("LoadingScreenBackplate");
                            AboutScreen = g_ContentLoader.GeneralContent.Load<Texture2D>(@"Backplates\AboutHD2");
                            HelpBackplate = g_ContentLoader.GeneralContent.Load<Texture2D>(@"Backplates\Help Screen");
                            ZombiesBackplate = g_ContentLoader.GeneralContent.Load<Texture2D>(@"Backplates\Zombies Ad");
                            DeltaBackplate = g_ContentLoader.GeneralContent.Load<Texture2D>(@"Backplates\Delta Add");
                            PhysicsBackplate = g_ContentLoader.GeneralContent.Load<Texture2D>(@"Backplates\Physics Lab Ad");
                            BlastBackplate = g_ContentLoader.GeneralContent.Load<Texture2D>(@"Backplates\Blast Ad");
                            SmokeFactsBackplate = g_ContentLoader.GeneralContent.Load<Texture2D>(@"Backplates\Smoke Facts Ad");
                            ZombiesClickable = g_ContentLoader.GeneralContent.Load<Texture2D>(@"Backplate Adds\ZombiesTitle");
                            DeltaClickable = g_ContentLoader.GeneralContent.Load<Texture2D>(@"Backplate Adds\DeltaTitle");
                            PhysicsClickable = g_ContentLoader.GeneralContent.Load<Texture2D>(@"Backplate Adds\PhysicsLabTitle");
                            BlastClickable = g_ContentLoader.GeneralContent.Load<Texture2D>(@"Backplate Adds\BlastTitle");
                            SmokeFactsClickable = g_ContentLoader.GeneralContent.Load<Texture2D>(@"Backplate Adds\SmokeFactsTitle");
                            TwoP0Clickable = g_ContentLoader.GeneralContent.Load<Texture2D>(@"Backplate Adds\2p0Title");
                            HighlightClickable = g_ContentLoader.GeneralContent.Load<Texture2D>(@"Backplate Adds\Highlight");

                            break;
                        case 19:
                            LoadSomeAnimatedSprites(ref iFirst, ref iSecond, ref iThird);

                            break;
                        case 20:
                            LoadSomeAnimatedSprites(ref iFirst, ref iSecond, ref iThird);
                            // Positions are given as fractions of g_Camera2D.ScreenSize. (.5, .3)
                            // on a 1280x720 screen is (640, 216). Clicking it calls GameManager's
                            // NextLevel.
                            GameManager.GET.NextButton = new MenuItem(new Vector2(.5f, .3f) * g_Camera2D.ScreenSize, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu\\Next"), GameManager.GET.NextLevel, .6f, Color.GreenYellow, Color.Khaki);

                            break;
                        case 21:
                            LoadSomeAnimatedSprites(ref iFirst, ref iSecond, ref iThird);

                            MenuButtons = new List<MenuItem>();
                            GrowthButtons = new List<MenuItem>();
                            GravButtons = new List<MenuItem>();
                            // The four button lists are created here. MenuButtons is filled across
                            // steps 21 to 26, and the other three at step 49. Code that reads them
                            // before step 49 would find them empty.
                            ViralButtons = new List<MenuItem>();

                            //Infection
                            MenuButtons.Add(new MenuItem(new Vector2(.1875f, .45f) * g_Camera2D.ScreenSize, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Infection"), PlayBestViralLevel, .75f, Color.Khaki, Color.DarkGreen));
                            // The three game-type cells get CoreScale 2. The small buttons below
                            // get 0.
                            MenuButtons[MenuButtons.Count - 1].CoreScale = 2;

                            break;
                        case 22:
                            LoadSomeAnimatedSprites(ref iFirst, ref iSecond, ref iThird);

                            //Growth
                            MenuButtons.Add(new MenuItem(new Vector2(.50f, .45f) * g_Camera2D.ScreenSize, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Growth"), PlayBestGrowthLevel, .75f, Color.DarkBlue, Color.CornflowerBlue));
                            MenuButtons[MenuButtons.Count - 1].CoreScale = 2;
                            break;
                        case 23:
                            LoadSomeAnimatedSprites(ref iFirst, ref iSecond, ref iThird);


                            //Negative
                            MenuButtons.Add(new MenuItem(new Vector2(.8125f, .45f) * g_Camera2D.ScreenSize, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Negative"), PlayBestGravityLevel, .75f, Color.Red, Color.Orange));
                            MenuButtons[MenuButtons.Count - 1].CoreScale = 2;

                            break;
                        case 24:
                            LoadSomeAnimatedSprites(ref iFirst, ref iSecond, ref iThird);
                            // Loaded before the audio button is built, since that button starts
                            // with this sprite and ToggleMusicMute compares against it to decide
                            // which sprite to show.
                            FirstAudio = g_ContentLoader.GeneralContent.Load<Texture2D>(@"Main Menu/AudioOn");

                            //Toggle computer audio on/off
                            MenuButtons.Add(new MenuItem(new Vector2(.25f, .8f) * g_Camera2D.ScreenSize, FirstAudio, ToggleMusicMute, .3f, Color.White, Color.Gray));
                            // This is MenuButtons[3]. ToggleMusicMute and FlipAudioSprite address
                            // index 3 directly, so the insertion order of steps 21 to 26 must not
                            // change.
                            MenuButtons[MenuButtons.Count - 1].CoreScale = 0;

                            break;
                        case 25:
                            LoadSomeAnimatedSprites(ref iFirst, ref iSecond, ref iThird);

                            //Toggle buy
                            BuyButton = new MenuItem(new Vector2(.5f, .75f) * g_Camera2D.ScreenSize, g_ContentLoader.GeneralContent.Load<Texture2D>(@"Main Menu/Buy"), OpenMarketplace, .4f, Color.Red, Color.LightBlue);
                            // BuyButton is not added to MenuButtons, so it does not receive the
                            // PlayEnterMenuNoise handler that step 49 adds to every MenuButtons
                            // entry.
                            BuyButton.CoreScale = 0;

                            //About screen
                            AboutButton = new MenuItem(new Vector2(.5f, .8f) * g_Camera2D.ScreenSize, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/About"), ToggleAbout, .3f, Color.Gold, Color.Plum);
                            // AboutButton gets PlayEnterMenuNoise separately at step 49, and
                            // ToggleAbout runs when it is clicked.
                            AboutButton.CoreScale = 0;

                            break;
                        case 26:
                            LoadSomeAnimatedSprites(ref iFirst, ref iSecond, ref iThird);

                            //Other games screen
                            MenuButtons.Add(new MenuItem(new Vector2(.75f, .8f) * g_Camera2D.ScreenSize, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/calvador"), ToggleOtherGames, .3f, Color.Silver, Color.LightSalmon));
                            // This is MenuButtons[4]. Main-menu slot 5 activates it, and
                            // RenderMainMenu finds it as the last entry.
                            MenuButtons[MenuButtons.Count - 1].CoreScale = 0;

                            break;
                        case 27:
                            LoadSomeAnimatedSprites(ref iFirst, ref iSecond, ref iThird);

                            break;
                        case 28:
                            LoadSomeAnimatedSprites(ref iFirst, ref iSecond, ref iThird);
                            SelectHighlight = g_ContentLoader.GeneralContent.Load<Texture2D>("Cells/SelectHighlight");

                            break;
                        case 29:
                            LoadSomeAnimatedSprites(ref iFirst, ref iSecond, ref iThird);

                            break;
                        case 30:
                            LoadSomeAnimatedSprites(ref iFirst, ref iSecond, ref iThird);
                            Songs = new List<SoundEffect>();
                            // The songs are added in the order 1, 2, 3, 4, so FadeToNewSong(0)
                            // plays "Music/1".
                            Songs.Add(g_ContentLoader.GeneralContent.Load<SoundEffect>(@"Music/1"));

                            break;
                        case 31:
                            LoadSomeAnimatedSprites(ref iFirst, ref iSecond, ref iThird);
                            Songs.Add(g_ContentLoader.GeneralContent.Load<SoundEffect>(@"Music/2"));

                            break;
                        case 32:
                            // From step 32 on, no sprites are loaded, so each remaining step loads
                            // only the sounds and textures shown.
                            Songs.Add(g_ContentLoader.GeneralContent.Load<SoundEffect>(@"Music/3"));

                            break;
                        case 33:
                            Songs.Add(g_ContentLoader.GeneralContent.Load<SoundEffect>(@"Music/4"));

                            break;
                        case 34:
                            SoundBubblePop = g_ContentLoader.GeneralContent.Load<SoundEffect>(@"Sounds/BubblePop");
                            SoundInverseBubblePop = g_ContentLoader.GeneralContent.Load<SoundEffect>(@"Sounds/InverseBubblePop");

                            break;
                        case 35:
                            SoundLevelPass = g_ContentLoader.GeneralContent.Load<SoundEffect>(@"Sounds/LevelPass");

                            break;
                        case 36:
                            SoundLevelStart = g_ContentLoader.GeneralContent.Load<SoundEffect>(@"Sounds/LevelStart");
                            MenuMove = g_ContentLoader.GeneralContent.Load<SoundEffect>(@"Sounds/MENU_MOVE");
                            MenuSelect = g_ContentLoader.GeneralContent.Load<SoundEffect>(@"Sounds/MENU_IN");
                            MenuFail = g_ContentLoader.GeneralContent.Load<SoundEffect>(@"Sounds/MENU_FAIL");

                            break;
                        case 37:
                            SoundLose = g_ContentLoader.GeneralContent.Load<SoundEffect>(@"Sounds/Lose");
                            OtherAudio = g_ContentLoader.GeneralContent.Load<Texture2D>(@"Main Menu/AudioOff");

                            break;
                        case 38:
                            SoundPauseGame = g_ContentLoader.GeneralContent.Load<SoundEffect>(@"Sounds/PauseGame");
                            break;
                        case 39:
                            SoundStatic = g_ContentLoader.GeneralContent.Load<SoundEffect>(@"Sounds/Static");

                            break;
                        case 40:
                            // Assigns a playfield highlight texture straight into
                            // PlayfieldRender's instance.
                            PlayfieldRender.GET.CellWallSquareHighlight = g_ContentLoader.GeneralContent.Load<Texture2D>("Gameplay/SquareBoundsHighlights");

                            break;
                        case 41:
                            // The return value is not kept. XboxLevelSelectGeneration at step 49
                            // loads these same Numbers assets again for its buttons.
                            g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/1");

                            break;
                        case 42:
                            g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/2");

                            break;
                        case 43:
                            g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/3");

                            break;
                        case 44:
                            g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/4");

                            break;
                        case 45:
                            g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/5");

                            break;
                        case 46:
                            g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/6");
                            break;
                        case 47:
                            g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/7");
                            break;
                        case 48:
                            g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/8");
                            g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/9");
                            g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/10");
                            g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/11");
                            g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/12");
                            g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/13");
                            g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/14");
                            g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/15");
                            g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/16");
                            // Step 48 loads the remaining number textures 8 to 16 in a single
                            // step.
                            break;
                    }
                    #endregion

                    break;
            }
        }

        /// <summary>
        /// Generates all gameplay buttons for PC or phone.
        /// </summary>
        private void PhoneAndPCLevelSelectGeneration()
        {
            float angle = 0;
            float radius = 100;
            Vector2 pos = Vector2.Zero;
            float scale = .5f;

            angle = 0;
            angle += MathHelper.Pi;
            pos = PeldezaMath.RadianGetOffset(angle, radius);
            Color cTop = new Color(200, 200, 200);
            Color cBottom = new Color(180, 180, 180);

            ViralButtons.Add(new MenuItem(pos + MenuButtons[0].Pos, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/1"), PlayInfection1, scale, cTop, cBottom));
            GrowthButtons.Add(new MenuItem(pos + MenuButtons[1].Pos, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/1"), PlayGrowth1, scale, cTop, cBottom));
            GravButtons.Add(new MenuItem(pos + MenuButtons[2].Pos, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/1"), PlayGravity1, scale, cTop, cBottom));


            angle = MathHelper.TwoPi / 9 * 1;
            angle += MathHelper.Pi;
            pos = PeldezaMath.RadianGetOffset(angle, radius);
            ViralButtons.Add(new MenuItem(pos + MenuButtons[0].Pos, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/2"), PlayInfection2, scale, cTop, cBottom));
            GrowthButtons.Add(new MenuItem(pos + MenuButtons[1].Pos, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/2"), PlayGrowth2, scale, cTop, cBottom));
            GravButtons.Add(new MenuItem(pos + MenuButtons[2].Pos, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/2"), PlayGravity2, scale, cTop, cBottom));

            angle = MathHelper.TwoPi / 9 * 2;
            angle += MathHelper.Pi;
            pos = PeldezaMath.RadianGetOffset(angle, radius);
            ViralButtons.Add(new MenuItem(pos + MenuButtons[0].Pos, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/3"), PlayInfection3, scale, cTop, cBottom));
            GrowthButtons.Add(new MenuItem(pos + MenuButtons[1].Pos, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/3"), PlayGrowth3, scale, cTop, cBottom));
            GravButtons.Add(new MenuItem(pos + MenuButtons[2].Pos, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/3"), PlayGravity3, scale, cTop, cBottom));


            angle = MathHelper.TwoPi / 9 * 3;
            angle += MathHelper.Pi;
            pos = PeldezaMath.RadianGetOffset(angle, radius);
            ViralButtons.Add(new MenuItem(pos + MenuButtons[0].Pos, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/4"), PlayInfection4, scale, cTop, cBottom));
            GrowthButtons.Add(new MenuItem(pos + MenuButtons[1].Pos, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/4"), PlayGrowth4, scale, cTop, cBottom));
            GravButtons.Add(new MenuItem(pos + MenuButtons[2].Pos, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/4"), PlayGravity4, scale, cTop, cBottom));


            angle = MathHelper.TwoPi / 9 * 4;
            angle += MathHelper.Pi;
            pos = PeldezaMath.RadianGetOffset(angle, radius);
            ViralButtons.Add(new MenuItem(pos + MenuButtons[0].Pos, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/5"), PlayInfection5, scale, cTop, cBottom));
            GrowthButtons.Add(new MenuItem(pos + MenuButtons[1].Pos, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/5"), PlayGrowth5, scale, cTop, cBottom));
            GravButtons.Add(new MenuItem(pos + MenuButtons[2].Pos, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/5"), PlayGravity5, scale, cTop, cBottom));


            angle = MathHelper.TwoPi / 9 * 5;
            angle += MathHelper.Pi;
            pos = PeldezaMath.RadianGetOffset(angle, radius);
            ViralButtons.Add(new MenuItem(pos + MenuButtons[0].Pos, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/6"), PlayInfection6, scale, cTop, cBottom));
            GrowthButtons.Add(new MenuItem(pos + MenuButtons[1].Pos, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/6"), PlayGrowth6, scale, cTop, cBottom));
            GravButtons.Add(new MenuItem(pos + MenuButtons[2].Pos, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/6"), PlayGravity6, scale, cTop, cBottom));


            angle = MathHelper.TwoPi / 9 * 6;
            angle += MathHelper.Pi;
            pos = PeldezaMath.RadianGetOffset(angle, radius);
            ViralButtons.Add(new MenuItem(pos + MenuButtons[0].Pos, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/7"), PlayInfection7, scale, cTop, cBottom));
            GrowthButtons.Add(new MenuItem(pos + MenuButtons[1].Pos, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/7"), PlayGrowth7, scale, cTop, cBottom));
            GravButtons.Add(new MenuItem(pos + MenuButtons[2].Pos, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/7"), PlayGravity7, scale, cTop, cBottom));


            angle = MathHelper.TwoPi / 9 * 7;
            angle += MathHelper.Pi;
            pos = PeldezaMath.RadianGetOffset(angle, radius);
            ViralButtons.Add(new MenuItem(pos + MenuButtons[0].Pos, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/8"), PlayInfection8, scale, cTop, cBottom));
            GrowthButtons.Add(new MenuItem(pos + MenuButtons[1].Pos, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/8"), PlayGrowth8, scale, cTop, cBottom));
            GravButtons.Add(new MenuItem(pos + MenuButtons[2].Pos, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/8"), PlayGravity8, scale, cTop, cBottom));


            angle = MathHelper.TwoPi / 9 * 8;
            angle += MathHelper.Pi;
            pos = PeldezaMath.RadianGetOffset(angle, radius);
            ViralButtons.Add(new MenuItem(pos + MenuButtons[0].Pos, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/9"), PlayInfection9, scale, cTop, cBottom));
            GrowthButtons.Add(new MenuItem(pos + MenuButtons[1].Pos, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/9"), PlayGrowth9, scale, cTop, cBottom));
            GravButtons.Add(new MenuItem(pos + MenuButtons[2].Pos, g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/9"), PlayGravity9, scale, cTop, cBottom));
        }

        /// <summary>
        /// Gernerates a new set of buttons to rest on top of the add page.
        /// </summary>
        private void AddSelectGeneration()
        {
            // Builds the six buttons on the OTHERGAMES screen in two columns placed 250 pixels
            // either side of ScreenWidthDiv2, with rows 175 pixels above, at, and below
            // ScreenHeightDiv2. With 640 and 360 the left column is at x 390 and the right at x
            // 890, at y 185, 360 and 535. Indices 0 to 2 are the left column top to bottom and 3
            // to 5 the right, which UpdateOtherGames relies on.
            Vector2 pos = Vector2.Zero;
            float scale = .75f;

            // Grey tints passed to each MenuItem. RenderOtherGames draws these buttons with its
            // own colours.
            Color cTop = new Color(.5f, .5f, .5f);
            Color cBottom = new Color(.6f, .6f, .6f);

            AddButtons = new List<MenuItem>();

            // Each handler only changes GameplayState. Because that goes through the property,
            // OTHERGAMES becomes the previous state and Draw keeps rendering the grid while it
            // fades out.
            AddButtons.Add(new MenuItem(new Vector2(g_Camera2D.ScreenWidthDiv2 - 250, g_Camera2D.ScreenHeightDiv2 - 175),
                g_ContentLoader.GeneralContent.Load<Texture2D>(@"Backplate Adds\DeltaTitle"), delegate()
                {
                    GameplayState = GameMenuState.Delta;
                }, scale, cTop, cBottom));

            AddButtons.Add(new MenuItem(new Vector2(g_Camera2D.ScreenWidthDiv2 - 250, g_Camera2D.ScreenHeightDiv2),
                g_ContentLoader.GeneralContent.Load<Texture2D>(@"Backplate Adds\ZombiesTitle"), delegate()
                {
                    GameplayState = GameMenuState.Zombies;
                }, scale, cTop, cBottom));

            AddButtons.Add(new MenuItem(new Vector2(g_Camera2D.ScreenWidthDiv2 - 250, g_Camera2D.ScreenHeightDiv2 + 175),
                g_ContentLoader.GeneralContent.Load<Texture2D>(@"Backplate Adds\PhysicsLabTitle"), delegate()
                {
                    GameplayState = GameMenuState.Physics;
                }, scale, cTop, cBottom));

            AddButtons.Add(new MenuItem(new Vector2(g_Camera2D.ScreenWidthDiv2 + 250, g_Camera2D.ScreenHeightDiv2 - 175),
                g_ContentLoader.GeneralContent.Load<Texture2D>(@"Backplate Adds\BlastTitle"), delegate()
                {
                    GameplayState = GameMenuState.Blast;
                }, scale, cTop, cBottom));

            AddButtons.Add(new MenuItem(new Vector2(g_Camera2D.ScreenWidthDiv2 + 250, g_Camera2D.ScreenHeightDiv2),
                g_ContentLoader.GeneralContent.Load<Texture2D>(@"Backplate Adds\2p0Title"), delegate()
                {
                    // Index 4 opens ABOUT. ShortCut stays false on this path, so closing the about
                    // screen returns to OTHERGAMES instead of MAIN.
                    GameplayState = GameMenuState.ABOUT;
                }, scale, cTop, cBottom));

            AddButtons.Add(new MenuItem(new Vector2(g_Camera2D.ScreenWidthDiv2 + 250, g_Camera2D.ScreenHeightDiv2 + 175),
                g_ContentLoader.GeneralContent.Load<Texture2D>(@"Backplate Adds\SmokeFactsTitle"), delegate()
                {
                    GameplayState = GameMenuState.SmokeFacts;
                }, scale, cTop, cBottom));

            // The count of 6 must match the number of Add calls above, or indexing fails.
            for (int i = 0; i < 6; i++)
            {
                AddButtons[i].CoreScale = 0;
                AddButtons[i].Scale = .75f;
            }
        }

        /// <summary>
        /// Generates the level selection menu for an Xbox.
        /// </summary>
        private void XboxLevelSelectGeneration()
        {
            // Builds 15 buttons for each game type, placed by GetGridPos in the same 5-by-3 grid.
            // Index i shows number i + 1 and calls that type's PlayXxx(i + 1) method. The three
            // sets share positions because only one level-selection screen is drawn at full alpha
            // at a time.
            Vector2 pos = Vector2.Zero;
            float scale = .75f;

            // Light grey tints shared by every level button.
            Color cTop = new Color(200, 200, 200);
            Color cBottom = new Color(180, 180, 180);

            ViralButtons.Add(new MenuItem(GetGridPos(0), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/1"), PlayInfection1, scale, cTop, cBottom));
            GrowthButtons.Add(new MenuItem(GetGridPos(0), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/1"), PlayGrowth1, scale, cTop, cBottom));
            GravButtons.Add(new MenuItem(GetGridPos(0), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/1"), PlayGravity1, scale, cTop, cBottom));

            ViralButtons.Add(new MenuItem(GetGridPos(1), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/2"), PlayInfection2, scale, cTop, cBottom));
            GrowthButtons.Add(new MenuItem(GetGridPos(1), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/2"), PlayGrowth2, scale, cTop, cBottom));
            GravButtons.Add(new MenuItem(GetGridPos(1), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/2"), PlayGravity2, scale, cTop, cBottom));

            ViralButtons.Add(new MenuItem(GetGridPos(2), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/3"), PlayInfection3, scale, cTop, cBottom));
            GrowthButtons.Add(new MenuItem(GetGridPos(2), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/3"), PlayGrowth3, scale, cTop, cBottom));
            GravButtons.Add(new MenuItem(GetGridPos(2), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/3"), PlayGravity3, scale, cTop, cBottom));

            ViralButtons.Add(new MenuItem(GetGridPos(3), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/4"), PlayInfection4, scale, cTop, cBottom));
            GrowthButtons.Add(new MenuItem(GetGridPos(3), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/4"), PlayGrowth4, scale, cTop, cBottom));
            GravButtons.Add(new MenuItem(GetGridPos(3), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/4"), PlayGravity4, scale, cTop, cBottom));

            ViralButtons.Add(new MenuItem(GetGridPos(4), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/5"), PlayInfection5, scale, cTop, cBottom));
            GrowthButtons.Add(new MenuItem(GetGridPos(4), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/5"), PlayGrowth5, scale, cTop, cBottom));
            GravButtons.Add(new MenuItem(GetGridPos(4), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/5"), PlayGravity5, scale, cTop, cBottom));

            ViralButtons.Add(new MenuItem(GetGridPos(5), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/6"), PlayInfection6, scale, cTop, cBottom));
            GrowthButtons.Add(new MenuItem(GetGridPos(5), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/6"), PlayGrowth6, scale, cTop, cBottom));
            GravButtons.Add(new MenuItem(GetGridPos(5), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/6"), PlayGravity6, scale, cTop, cBottom));

            ViralButtons.Add(new MenuItem(GetGridPos(6), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/7"), PlayInfection7, scale, cTop, cBottom));
            GrowthButtons.Add(new MenuItem(GetGridPos(6), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/7"), PlayGrowth7, scale, cTop, cBottom));
            GravButtons.Add(new MenuItem(GetGridPos(6), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/7"), PlayGravity7, scale, cTop, cBottom));

            ViralButtons.Add(new MenuItem(GetGridPos(7), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/8"), PlayInfection8, scale, cTop, cBottom));
            GrowthButtons.Add(new MenuItem(GetGridPos(7), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/8"), PlayGrowth8, scale, cTop, cBottom));
            GravButtons.Add(new MenuItem(GetGridPos(7), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/8"), PlayGravity8, scale, cTop, cBottom));

            ViralButtons.Add(new MenuItem(GetGridPos(8), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/9"), PlayInfection9, scale, cTop, cBottom));
            GrowthButtons.Add(new MenuItem(GetGridPos(8), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/9"), PlayGrowth9, scale, cTop, cBottom));
            GravButtons.Add(new MenuItem(GetGridPos(8), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/9"), PlayGravity9, scale, cTop, cBottom));

            ViralButtons.Add(new MenuItem(GetGridPos(9), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/10"), PlayInfection10, scale, cTop, cBottom));
            GrowthButtons.Add(new MenuItem(GetGridPos(9), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/10"), PlayGrowth10, scale, cTop, cBottom));
            GravButtons.Add(new MenuItem(GetGridPos(9), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/10"), PlayGravity10, scale, cTop, cBottom));

            ViralButtons.Add(new MenuItem(GetGridPos(10), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/11"), PlayInfection11, scale, cTop, cBottom));
            GrowthButtons.Add(new MenuItem(GetGridPos(10), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/11"), PlayGrowth11, scale, cTop, cBottom));
            GravButtons.Add(new MenuItem(GetGridPos(10), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/11"), PlayGravity11, scale, cTop, cBottom));

            ViralButtons.Add(new MenuItem(GetGridPos(11), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/12"), PlayInfection12, scale, cTop, cBottom));
            GrowthButtons.Add(new MenuItem(GetGridPos(11), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/12"), PlayGrowth12, scale, cTop, cBottom));
            GravButtons.Add(new MenuItem(GetGridPos(11), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/12"), PlayGravity12, scale, cTop, cBottom));

            ViralButtons.Add(new MenuItem(GetGridPos(12), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/13"), PlayInfection13, scale, cTop, cBottom));
            GrowthButtons.Add(new MenuItem(GetGridPos(12), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/13"), PlayGrowth13, scale, cTop, cBottom));
            GravButtons.Add(new MenuItem(GetGridPos(12), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/13"), PlayGravity13, scale, cTop, cBottom));

            ViralButtons.Add(new MenuItem(GetGridPos(13), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/14"), PlayInfection14, scale, cTop, cBottom));
            GrowthButtons.Add(new MenuItem(GetGridPos(13), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/14"), PlayGrowth14, scale, cTop, cBottom));
            GravButtons.Add(new MenuItem(GetGridPos(13), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/14"), PlayGravity14, scale, cTop, cBottom));

            ViralButtons.Add(new MenuItem(GetGridPos(14), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/15"), PlayInfection15, scale, cTop, cBottom));
            GrowthButtons.Add(new MenuItem(GetGridPos(14), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/15"), PlayGrowth15, scale, cTop, cBottom));
            GravButtons.Add(new MenuItem(GetGridPos(14), g_ContentLoader.GeneralContent.Load<Texture2D>("Main Menu/Numbers/15"), PlayGravity15, scale, cTop, cBottom));

            // DoOnClick is a delegate, so += keeps each button's original action and adds the
            // select sound after it. This method runs once, at load step 49, so the sound is
            // attached once.
            for (int i = 0; i < MenuButtons.Count; i++)
            {
                MenuButtons[i].DoOnClick += PlayEnterMenuNoise;
            }
            // BuyButton is left out, so choosing it plays no select sound from here.
            AboutButton.DoOnClick += PlayEnterMenuNoise;
        }

        /// <summary>
        /// Returns a position that coresponds to a level number if in a 5*5 grid
        /// </summary>
        /// <param name="in_Index">Level Number in a 5*5 grid</param>
        /// <returns></returns>
        private Vector2 GetGridPos(int in_Index)
        {
            Vector2 gridPos = new Vector2(0, 0) * g_Camera2D.ScreenSize;

            // Cell size is one sixth of the width by one fifth of the height.
            Vector2 unitPosition = g_Camera2D.ScreenSize;
            unitPosition.X /= 6;
            unitPosition.Y /= 5;

            // Integer division gives the row. Index 7 → row 1, so Y becomes height/5 × 2.
            unitPosition.Y *= ((in_Index / 5) + 1);

            // Subtracts 5 until the value is below 5, giving the column (the index modulo 5 for
            // non-negative input). Index 7 → column 2.
            while (in_Index >= 5)
            {
                in_Index -= 5;
            }

            unitPosition.X *= in_Index;

            // Adds one cell of margin on both axes. For index 7 on a 1280x720 screen this gives X
            // = 2 × 213.3 + 213.3 = 640 and Y = 288 + 144 = 432. Index 0 sits at (213.3, 288).
            unitPosition.X += g_Camera2D.ScreenWidth / 6;
            unitPosition.Y += g_Camera2D.ScreenHeight / 5;

            return unitPosition + gridPos;
        }

        /// <summary>
        /// Loads up to two frames per animation group per call and advances the ref cursors. Calls
        /// made after a cursor reaches 60 load nothing for that group.
        /// </summary>
        private void LoadSomeAnimatedSprites(ref int iFirst, ref int iSecond, ref int iThird)
        {
            int iSprites = 0;
            // Each loop stops either after two frames or when its cursor reaches 60, whichever
            // comes first. Asset names are 1-based: cursor 0 loads "(1)".
            for (; iFirst < 60 && iSprites < 2; iSprites++)
            {
                Membrane[iFirst] = g_ContentLoader.GeneralContent.Load<Texture2D>("Cells/Membrane/(" + (iFirst + 1) + ")");
                iFirst++;
            }

            iSprites = 0;
            for (; iSecond < 60 && iSprites < 2; iSprites++)
            {
                Player[iSecond] = g_ContentLoader.GeneralContent.Load<Texture2D>("Cells/Player/(" + (iSecond + 1) + ")");
                iSecond++;
            }

            iSprites = 0;
            for (; iThird < 60 && iSprites < 2; iSprites++)
            {
                // One iThird step loads the same frame number for all four groups, so these arrays
                // stay filled to the same point.
                Positive[iThird] = g_ContentLoader.GeneralContent.Load<Texture2D>("Cells/Pos/(" + (iThird + 1) + ")");
                Negative[iThird] = g_ContentLoader.GeneralContent.Load<Texture2D>("Cells/Neg/(" + (iThird + 1) + ")");
                Virus[iThird] = g_ContentLoader.GeneralContent.Load<Texture2D>("Cells/Virus/(" + (iThird + 1) + ")");
                Vitamin[iThird] = g_ContentLoader.GeneralContent.Load<Texture2D>("Cells/Powerups/(" + (iThird + 1) + ")");
                iThird++;
            }
        }

        /// <summary>
        /// Refreshes the trial flag from Guide.IsTrialMode. It only reads the Guide while
        /// GetIsTrial is still true, so once the game is full it stays full for the session. It
        /// runs on activation and just before the save files load.
        /// </summary>
        private static void EvaluateIfTrialMode()
        {
            if (g_Constants.GetIsTrial) g_Constants.GetIsTrial = Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode;
        }
        #endregion

        #region Music
        /// <summary>
        /// Starts SongNumber looping on the instance that is not the newest and begins a crossfade
        /// of MaxSongFadeTime seconds. UpdateMusicFades then moves the volumes across and stops the
        /// old instance when the fade ends.
        /// </summary>
        public void FadeToNewSong(int SongNumber)
        {
            // When muted or sound is off, no instance is created and PlayingOnSong is unchanged,
            // so the next call starts from the same slot.
            if (MuteMusic) return;
            if (!IfSound) return;

            // Restarts the fade timer. UpdateMusicFades counts it down each frame.
            IsSongsFading = true;
            SongFadeTime = MaxSongFadeTime;

            // The slot that was newest (1 here) becomes the outgoing one, and the track starts on
            // slot 2. The next call swaps back.
            if (PlayingOnSong == 1)
            {
                CurrentSong2 = Songs[SongNumber].CreateInstance();
                PlayingOnSong = 2;
                CurrentSong2.IsLooped = true;
                // Pitch follows the current TimeScale from the start, and UpdateMusicFades keeps
                // it updated every frame.
                CurrentSong2.Pitch = PeldezaMath.invLerp(this.TimeScale, MinSpeed, MaxSpeed);
                CurrentSong2.Play();
            }
            else if (PlayingOnSong == 2)
            {
                CurrentSong1 = Songs[SongNumber].CreateInstance();
                PlayingOnSong = 1;
                CurrentSong1.IsLooped = true;
                CurrentSong1.Pitch = PeldezaMath.invLerp(this.TimeScale, MinSpeed, MaxSpeed);
                CurrentSong1.Play();
            }
            else
            {
                // First song of the session: PlayingOnSong was 0, so slot 1 is used. The fade
                // still runs, but there is no other instance to fade out.
                CurrentSong1 = Songs[SongNumber].CreateInstance();
                PlayingOnSong = 1;
                CurrentSong1.IsLooped = true;
                CurrentSong1.Pitch = PeldezaMath.invLerp(this.TimeScale, MinSpeed, MaxSpeed);
                CurrentSong1.Play();
            }
        }

        /// <summary>
        /// Seconds left in the current crossfade. UpdateMusicFades also uses it as the outgoing
        /// volume and 1 minus it as the incoming volume.
        /// </summary>
        private float SongFadeTime = 0;
        private bool IsSongsFading = false;

        /// <summary>
        /// When set, UpdateMusicFades writes volume 0 to both song instances each frame and
        /// FadeToNewSong refuses to start a song.
        /// </summary>
        public bool MuteMusic;
        #endregion

        #region Updates
        /// <summary>
        /// Handles the PAUSED state. Holding BACK returns to the main menu and resets zoom and
        /// time, while START, B or the Back key resumes play.
        /// </summary>
        public void UpdatePause(GameTime in_GameTime, float in_Alpha)
        {
            // Accumulates how long BACK has been held. Releasing it resets the count, so only an
            // unbroken hold counts.
            if (g_Controller.GET.IsButtonHeld(Button.BACK))
            {
                GoBackToMainTimer += in_GameTime.GetElapsedSeconds();
            }
            else
            {
                GoBackToMainTimer = 0;
            }

            // A 0.4 second hold is needed; at 60 frames per second that is about 25 frames. The
            // timer is cleared so the main menu's own one-second hold starts from zero.
            if (GoBackToMainTimer > .4f)
            {
                GoBackToMainTimer = 0;
                GameplayState = GameMenuState.MAIN;

                PlayFailNoise();
                // Puts zoom and the time modifier back to their neutral values and copies the zoom
                // to the camera right away, since RenderGameplay only copies it while gameplay is
                // drawn.
                ZoomScaleMod = 1;
                TimeScaleMod = 1;
                g_Camera2D.Scale = this.ZoomScaleMod;
            }

            // START and the Back key count on the press, but B counts while held, so holding B
            // resumes at once.
            if (g_Controller.GET.IsButtonDown(Button.START) || g_Controller.GET.IsButtonHeld(Button.B) || g_Controller.GET.IsKeyDown(Keys.Back))
            {
                GameplayState = GameMenuState.GAMEPLAY;
                MenuMove.Play();
            }
        }

        /// <summary>
        /// Shared by UpdatePause (0.4 s to leave a paused game) and UpdateMainMenu (1 s to exit the
        /// game).
        /// </summary>
        private float GoBackToMainTimer = 0f;

        #region Level selection
        /// <summary>
        /// Moves LevelSelectINDEX around a 5-column, 3-row grid of indices 0 to 14. Up and down
        /// wrap within a column, and left and right wrap within a row.
        /// </summary>
        public void UpdateLevelSelection()
        {
            if (g_Controller.GET.IsMenuInput(g_Controller.MenuInput.Down))
            {
                MenuMove.Play();
                // Moving down adds a row. Values past 14 wrap to the top of the same column: 12 →
                // 17 → 2.
                LevelSelectINDEX += 5;

                if (LevelSelectINDEX > 14)
                    LevelSelectINDEX -= 15;
            }

            if (g_Controller.GET.IsMenuInput(g_Controller.MenuInput.Up))
            {
                MenuMove.Play();
                // Moving up from the top row wraps to the bottom of the same column: 3 → -2 → 13.
                LevelSelectINDEX -= 5;

                if (LevelSelectINDEX < 0)
                    LevelSelectINDEX += 15;
            }

            if (g_Controller.GET.IsMenuInput(g_Controller.MenuInput.Left))
            {
                MenuMove.Play();
                // Left from the first column of a row jumps to the last column of that row: 0 → 4,
                // 5 → 9, 10 → 14. Each test checks the value just after decrementing, so 5 - 1 = 4
                // becomes 9.
                LevelSelectINDEX--;

                if (LevelSelectINDEX == -1)
                    LevelSelectINDEX = 4;
                else if (LevelSelectINDEX == 4)
                    LevelSelectINDEX = 9;
                else if (LevelSelectINDEX == 9)
                    LevelSelectINDEX = 14;
            }

            if (g_Controller.GET.IsMenuInput(g_Controller.MenuInput.Right))
            {
                MenuMove.Play();
                // Right from the last column of a row jumps to the first column of that row: 4 →
                // 0, 9 → 5, 14 → 10.
                LevelSelectINDEX++;

                if (LevelSelectINDEX == 5)
                {
                    LevelSelectINDEX = 0;
                }
                else if (LevelSelectINDEX == 10)
                {
                    LevelSelectINDEX = 5;
                }
                else if (LevelSelectINDEX == 15)
                {
                    LevelSelectINDEX = 10;
                }

            }
        }

        /// <summary>
        /// Gravity level selection: leaving, moving and activating the selected button. The
        /// button's handler does the unlock and trial checks, so locked levels only play the fail
        /// sound.
        /// </summary>
        public void UpdateGravityLevelSelection(GameTime in_GameTime, float in_Alpha)
        {
            if (g_Controller.GET.IsButtonDown(Button.B) || g_Controller.GET.IsKeyDown(Keys.Back) || g_Controller.GET.IsButtonDown(Button.BACK))
            {
                MenuMove.Play();
                GameplayState = GameMenuState.MAIN;

            }

            // Shares LevelSelectINDEX with the other two selection screens. The GameplayState
            // setter reset it to 0 on entry, so each visit starts on level 1.
            UpdateLevelSelection();

            if (g_Controller.GET.IsButtonDown(Button.A))
            {
                GravButtons[LevelSelectINDEX].DoOnClick();
            }

            // Updates all 15 buttons. The count is fixed and matches the 15 built in
            // XboxLevelSelectGeneration.
            for (int i = 0; i < 15; i++)
            {
                GravButtons[i].Update(in_GameTime);
            }
        }
        /// <summary>
        /// Same input handling as the gravity screen, for the growth buttons.
        /// </summary>
        public void UpdateGrowthLevelSelection(GameTime in_GameTime, float in_Alpha)
        {
            if (g_Controller.GET.IsButtonDown(Button.B) || g_Controller.GET.IsKeyDown(Keys.Back) || g_Controller.GET.IsButtonDown(Button.BACK))
            {
                MenuMove.Play();
                GameplayState = GameMenuState.MAIN;

            }

            UpdateLevelSelection();

            if (g_Controller.GET.IsButtonDown(Button.A))
            {
                GrowthButtons[LevelSelectINDEX].DoOnClick();
            }

            for (int i = 0; i < 15; i++)
            {
                GrowthButtons[i].Update(in_GameTime);
            }
        }

        /// <summary>
        /// Same input handling as the gravity screen, for the viral buttons.
        /// </summary>
        public void UpdateVirusLevelSelection(GameTime in_GameTime, float in_Alpha)
        {
            if (g_Controller.GET.IsButtonDown(Button.B) || g_Controller.GET.IsKeyDown(Keys.Back) || g_Controller.GET.IsButtonDown(Button.BACK))
            {
                MenuMove.Play();
                GameplayState = GameMenuState.MAIN;

            }

            UpdateLevelSelection();

            if (g_Controller.GET.IsButtonDown(Button.A))
            {
                ViralButtons[LevelSelectINDEX].DoOnClick();
            }

            for (int i = 0; i < 15; i++)
            {
                ViralButtons[i].Update(in_GameTime);
            }
        }


        /// <summary>
        /// Range 0 to 14, kept there by UpdateLevelSelection and reset to 0 by every GameplayState
        /// change.
        /// </summary>
        private int LevelSelectINDEX = 0;
        #endregion

        /// <summary>
        /// Set to 13 by ToggleHelp and counted down while the help screen is updated.
        /// dontDoUpdateHelp1Frame is set to 5 and drops by one per help update.
        /// </summary>
        private float HelpOpenTime = 0;
        public int dontDoUpdateHelp1Frame = 0;

        /// <summary>
        /// Closes the help screen on B, A, Back, Enter or BACK. It returns to gameplay if help was
        /// opened from gameplay, and otherwise to the main menu.
        /// </summary>
        public void UpdateHelp(GameTime in_GameTime, float in_Alpha)
        {
            if (g_Controller.GET.IsButtonDown(Button.B) || g_Controller.GET.IsKeyDown(Keys.Back) || g_Controller.GET.IsKeyDown(Keys.Enter)
                || g_Controller.GET.IsButtonDown(Button.A) || g_Controller.GET.IsButtonDown(Button.BACK))
            {
                MenuMove.Play();
                // PreviousGameplayState is the state that was current when ToggleHelp ran, because
                // ToggleHelp goes through the GameplayState setter.
                if (PreviousGameplayState == GameMenuState.GAMEPLAY)
                {
                    GameplayState = GameMenuState.GAMEPLAY;
                }
                else
                {
                    GameplayState = GameMenuState.MAIN;
                }
            }

            if (dontDoUpdateHelp1Frame > 0) dontDoUpdateHelp1Frame--;

            if (HelpOpenTime > 0)
            {
                HelpOpenTime -= in_GameTime.GetElapsedSeconds();
            }
        }

        /// <summary>
        /// Runs one gameplay frame: keyboard zoom, the cell simulation, the level-start camera
        /// move, the game manager, and the pause check.
        /// </summary>
        private void UpdateGameplay(GameTime in_GameTime, float in_Alpha)
        {
            // Skips everything until Draw has started moving GameplayTransition away from 1, so
            // the first frame after entering GAMEPLAY does not simulate.
            if (GameplayTransition == 1) return;

            // Changes zoom by .01 per Update call, not scaled by elapsed time. RenderGameplay
            // clamps the result between MinZoom and MaxZoom.
            if (g_Controller.GET.IsKeyHeld(Keys.Up))
            {
                ZoomScaleMod += .01f;
            }

            if (g_Controller.GET.IsKeyHeld(Keys.Down))
            {
                ZoomScaleMod -= .01f;
            }

            // While the level-start hint is fully opaque the cells do not update and the camera is
            // pinned at the origin.
            if (!GameManager.GET.IsShowingHintFullAlpha)
            {
                CellManager.GET.Update(in_GameTime);
            }
            else
            {
                g_Camera2D.Position = Vector2.Zero;
            }

            if (GameManager.GET.IsHintFading)
            {
                // Turns the hint's fading alpha into progress from 0 to 1. With
                // LevelStartTextAlpha .25, scaledFade is .75, zoom becomes Lerp(.62, 1, .75) =
                // .905, and the camera is 75% of the way from the origin to the negated player
                // position.
                float scaledFade = -(GameManager.GET.LevelStartTextAlpha - 1);
                ZoomScaleMod = MathHelper.Lerp(.62f, 1f, scaledFade);
                g_Camera2D.Position = Vector2.Lerp(Vector2.Zero, -CellManager.GET.PlayerCell.Bod.Position, scaledFade);
            }

            // GameManager updates every gameplay frame, including while the hint is shown.
            GameManager.GET.Update(in_GameTime);

            // Pausing is accepted only when the gameplay fade is complete (alpha 0), so START
            // pressed during the fade-in is ignored.
            if (g_Controller.GET.IsButtonDown(Button.START) && in_Alpha == 0)
            {
                GameplayState = GameMenuState.PAUSED;
                MenuMove.Play();
            }

        }

        /// <summary>
        /// Main-menu slots form two rows of three. 0 to 2 are the Infection, Growth and Negative
        /// cells. The bottom row, left to right, is 3 the audio toggle, 4 Buy or About, and 5
        /// MenuButtons[4].
        /// </summary>
        private int MainMenuINDEX;

        /// <summary>
        /// Moves the main-menu selection, opens help on X, exits the game after BACK is held for
        /// one second, activates the selected slot on A, and updates the visible buttons.
        /// </summary>
        private void UpdateMainMenu(GameTime in_GameTime, float in_Alpha)
        {
            if (g_Controller.GET.IsMenuInput(g_Controller.MenuInput.Down))
            {
                MenuMove.Play();
                // Up and down switch rows by adding or subtracting 3, wrapping within 0 to 5: 1 →
                // 4, and 4 → 7 → 1.
                MainMenuINDEX += 3;

                if (MainMenuINDEX > 5)
                    MainMenuINDEX -= 6;
            }

            if (g_Controller.GET.IsMenuInput(g_Controller.MenuInput.Up))
            {
                MenuMove.Play();
                MainMenuINDEX -= 3;

                if (MainMenuINDEX < 0)
                    MainMenuINDEX += 6;
            }

            if (g_Controller.GET.IsMenuInput(g_Controller.MenuInput.Left))
            {
                MenuMove.Play();
                // Left wraps within a row: 3 → 2 → 5 and 0 → -1 → 2.
                MainMenuINDEX--;

                if (MainMenuINDEX == 2)
                    MainMenuINDEX = 5;
                else if (MainMenuINDEX == -1)
                    MainMenuINDEX = 2;
            }

            if (g_Controller.GET.IsMenuInput(g_Controller.MenuInput.Right))
            {
                MenuMove.Play();
                // Right wraps within a row: 2 → 3 → 0 and 5 → 6 → 3.
                MainMenuINDEX++;

                if (MainMenuINDEX == 3)
                    MainMenuINDEX = 0;
                else if (MainMenuINDEX > 5)
                    MainMenuINDEX = 3;
            }

            if (g_Controller.GET.IsButtonDown(Button.X) || g_Controller.GET.IsKeyDown(Keys.X))
            {
                ToggleHelp();
            }

            // Same hold timer as the pause screen, but with a one-second threshold before Exit is
            // called.
            if (g_Controller.GET.IsButtonHeld(Button.BACK))
            {
                GoBackToMainTimer += in_GameTime.GetElapsedSeconds();
            }
            else
                GoBackToMainTimer = 0f;

            if (GoBackToMainTimer > 1f)
                this.Exit();

            Vector2 particlePos = Vector2.Zero;
            Vector2 particleMove = Vector2.Zero;
            if (MainMenuINDEX < 4)
            {
                particlePos = MenuButtons[MainMenuINDEX].Pos + PeldezaMath.RandomVector(MenuButtons[MainMenuINDEX].Radius, -MenuButtons[MainMenuINDEX].Radius);
            }
            else if (MainMenuINDEX == 4)
            {
                if (g_Constants.GetIsTrial)
                {
                    particlePos = BuyButton.Pos + PeldezaMath.RandomVector(BuyButton.Radius, -BuyButton.Radius);
                }
                else
                {
                    particlePos = AboutButton.Pos + PeldezaMath.RandomVector(AboutButton.Radius, -AboutButton.Radius);
                }
            }
            else if (MainMenuINDEX == 5)
            {
                particlePos = MenuButtons[4].Pos + PeldezaMath.RandomVector(MenuButtons[4].Radius, -MenuButtons[4].Radius);
            }

            // Slots 0 to 3 call MenuButtons directly. Slot 4 calls BuyButton in trial mode and
            // AboutButton otherwise, matching what is drawn. Slot 5 calls MenuButtons[4] only if
            // its delegate is set.
            if (g_Controller.GET.IsButtonDown(Button.A))
            {
                if (MainMenuINDEX < 4)
                {
                    MenuButtons[MainMenuINDEX].DoOnClick();
                }
                else if (MainMenuINDEX == 4)
                {
                    if (g_Constants.GetIsTrial)
                    {
                        BuyButton.DoOnClick();
                    }
                    else
                    {
                        AboutButton.DoOnClick();
                    }
                }
                else if (MainMenuINDEX == 5)
                    if (MenuButtons[4].DoOnClick != null)
                        MenuButtons[4].DoOnClick();

            }

            // Only one of BuyButton and AboutButton is updated, matching the one RenderMainMenu
            // draws.
            for (int i = 0; i < MenuButtons.Count; i++)
            {
                MenuButtons[i].Update(in_GameTime);
            }

            if (g_Constants.GetIsTrial)
            {
                BuyButton.Update(in_GameTime);
            }
            else
            {
                AboutButton.Update(in_GameTime);
            }
        }
        #endregion

        #region Renders
        /// <summary>
        /// Draws the cells in world space and the gameplay HUD in screen space. It also applies the
        /// zoom limit, copies zoom to the camera, converts TimeScaleMod into TimeScale, and draws
        /// the fading time slider.
        /// </summary>
        private void RenderGameplay(GameTime in_GameTime, float in_Alpha)
        {
            if (CellManager.GET.PlayerCell != null)
            {
                // The zoom ceiling shrinks from 1.7 toward .75 as the player cell grows, through
                // SlowLerp with 160 and the player's radius. ZoomScaleMod is then clamped so a
                // large cell cannot stay zoomed in.
                MaxZoom = MathHelper.Lerp(1.7f, .75f, PeldezaMath.SlowLerp(160, CellManager.GET.PlayerCell.Radius));
                PeldezaMath.CapValue(ref GET.ZoomScaleMod, GET.MinZoom, GET.MaxZoom);
            }

            // The zoom limit above still applies when fully faded out, but nothing is drawn.
            if (in_Alpha == 1) return;

            // Cells are drawn in camera space with additive blending, sorted by texture. The HUD
            // batch below uses non-premultiplied alpha in screen space.
            g_Camera2D.BeginCameraRender(SpriteSortMode.Texture, BlendState.Additive);
            CellManager.GET.Render(in_GameTime);

            g_Camera2D.EndRender();

            g_Camera2D.BeginHudRender(BlendState.NonPremultiplied);

            //Render gameplay UI

            GameManager.GET.Render(in_GameTime);

            // Camera scale and TimeScale are set after this frame's drawing, so they affect the
            // next frame's render and update.
            g_Camera2D.Scale = this.ZoomScaleMod;
            CalculateTime(this, this.TimeScaleMod);

            // IsTimeBeingMod is a countdown in seconds, set outside this method. While it is
            // positive the slider is drawn with alpha equal to that value and fades out as it
            // drops.
            if (IsTimeBeingMod > 0)
            {
                // Maps TimeScaleMod -10..10 onto red..blue. At 0 the colour is halfway between the
                // two.
                Color timeUIColor = Color.Lerp(Color.Red, Color.Blue, (TimeScaleMod + 10) / 20);
                // The cast to byte assumes IsTimeBeingMod stays within 0..1, so the alpha stays
                // within 0..255.
                timeUIColor.A = (byte)(IsTimeBeingMod * 255);
                float percentSlider = PeldezaMath.Percent(20, TimeScaleMod + 10);
                float scale = .5f;
                // The handle slides across 75% of the screen width, less half a handle width,
                // starting 12.5% in from the left and offset by a quarter handle width, at 85% of
                // the screen height.
                Vector2 targetPos = new Vector2(percentSlider * (g_Camera2D.ScreenWidth * .75f - SliderImagePhone.Width * scale), g_Camera2D.ScreenHeight * .85f);

                targetPos.X += this.SliderImagePhone.Width * (scale * .5f);
                targetPos.X += g_Camera2D.ScreenWidth * .125f;
                g_Camera2D.RenderSprite(SliderImagePhone, targetPos, scale, 0, timeUIColor);

                // Counts the slider's remaining visible time down by this frame's elapsed seconds.
                IsTimeBeingMod -= in_GameTime.GetElapsedSeconds();
            }



            g_Camera2D.EndRender();
        }

        /// <summary>
        /// Fades the main menu in while MAIN is current and out otherwise. It also draws the text,
        /// the highlight and glitter on the selected slot, and the buttons, all scaled by
        /// MainMenuFade.
        /// </summary>
        private void RenderMainMenu(GameTime in_GameTime)
        {
            // The fade moves by ScreenFadeSpeed (4) × elapsed seconds per frame, so a full fade
            // from 0 to 1 takes about a quarter second.
            if (GameplayState == GameMenuState.MAIN)
                PeldezaMath.TweenTowards(ref this.MainMenuFade, 1, ScreenFadeSpeed * in_GameTime.GetElapsedSeconds());
            else
                PeldezaMath.TweenTowards(ref this.MainMenuFade, 0, ScreenFadeSpeed * in_GameTime.GetElapsedSeconds());

            // Once fully faded out, nothing is drawn and no glitter particles are added.
            if (this.MainMenuFade == 0) return;

            Color top = new Color(20, 40, 80, (int)(byte)(MainMenuFade * 255));

            g_Camera2D.BeginHudRender(BlendState.Additive);

            //render a title
            g_Camera2D.RenderTextCentered("Main Menu", GameManager.GET.LevelNameTextPosition, 1f, new Color(1f, 1f, 1f, this.MainMenuFade));

            //Render controls
            g_Camera2D.RenderTextCentered("Press (X) to view Help                        Hold BACK to Quit", new Vector2(g_Camera2D.ScreenWidthDiv2, 480f), .5f, new Color(.2f, .5f, .9f, this.MainMenuFade));
            g_Camera2D.RenderTextCentered("Select one of the Cells below with (A) to play", GameManager.GET.HintTextPosition, .5f, new Color(.7f, .7f, .7f, this.MainMenuFade));

            float intensity = 1.0f;

            //Render the highlight
            Color highlightColor = new Color(1f, 1f, 1f, this.MainMenuFade);
            // The highlight follows the same slot mapping as UpdateMainMenu. Slot 3, the small
            // audio button, gets a tighter glitter spread (±10) than the three cells (±15).
            if (MainMenuINDEX < 4)
            {
                g_Camera2D.RenderSprite(SelectHighlight, MenuButtons[MainMenuINDEX].Pos,
                    MenuButtons[MainMenuINDEX].Scale / selectScaleThingy, 0, highlightColor);

                if (MainMenuINDEX == 3)
                    ParticleManager.GET.AddParticle(ParticleType.GoldGlitter, MenuButtons[MainMenuINDEX].Pos + PeldezaMath.RandomVector(-10, 10),
                        PeldezaMath.RandomVector(-2, 2), intensity);
                else
                    ParticleManager.GET.AddParticle(ParticleType.GoldGlitter, MenuButtons[MainMenuINDEX].Pos + PeldezaMath.RandomVector(-15, 15),
                        PeldezaMath.RandomVector(-2, 2), intensity);
            }
            else if (MainMenuINDEX == 4)
            {
                if (g_Constants.GetIsTrial)
                {
                    // The Buy highlight uses twice the button's scale, unlike the About highlight.
                    g_Camera2D.RenderSprite(SelectHighlight, BuyButton.Pos,
                        BuyButton.Scale * 2 / selectScaleThingy, 0, highlightColor);
                    ParticleManager.GET.AddParticle(ParticleType.GoldGlitter, BuyButton.Pos + PeldezaMath.RandomVector(-12.5f, 12.5f),
                        PeldezaMath.RandomVector(-2, 2), intensity);
                }
                else
                {
                    g_Camera2D.RenderSprite(SelectHighlight, AboutButton.Pos,
                        AboutButton.Scale / selectScaleThingy, 0, highlightColor);
                    ParticleManager.GET.AddParticle(ParticleType.GoldGlitter, AboutButton.Pos + PeldezaMath.RandomVector(-12.5f, 12.5f),
                        PeldezaMath.RandomVector(-2, 2), intensity);
                }
            }
            else if (MainMenuINDEX == 5)
            {
                // MenuButtons holds five entries, so the last one is MenuButtons[4], the same
                // button that slot 5 activates.
                g_Camera2D.RenderSprite(SelectHighlight, MenuButtons[(MenuButtons.Count - 1)].Pos,
                    MenuButtons[(MenuButtons.Count - 1)].Scale / selectScaleThingy, 0, highlightColor);
                ParticleManager.GET.AddParticle(ParticleType.GoldGlitter, MenuButtons[(MenuButtons.Count - 1)].Pos + PeldezaMath.RandomVector(-10, 10),
                    PeldezaMath.RandomVector(-2, 2), intensity);
            }

            //Render buttons
            for (int i = 0; i < MenuButtons.Count; i++)
            {
                MenuButtons[i].Render(this.MainMenuFade, in_GameTime);
            }

            // Draws whichever of Buy and About the trial flag selects, as UpdateMainMenu does.
            if (g_Constants.GetIsTrial)
            {
                BuyButton.Render(this.MainMenuFade, in_GameTime);
            }
            else
            {
                AboutButton.Render(this.MainMenuFade, in_GameTime);
            }

            g_Camera2D.EndRender();
        }

        /// <summary>
        /// Fades the about image in while ABOUT is current and out otherwise, drawing it full
        /// screen with additive blending.
        /// </summary>
        private void RenderAboutScreen(GameTime in_GameTime)
        {
            if (GameplayState == GameMenuState.ABOUT)
                PeldezaMath.TweenTowards(ref this.AboutScreenFade, 1, 4f * in_GameTime.GetElapsedSeconds());
            else
                PeldezaMath.TweenTowards(ref this.AboutScreenFade, 0, 4f * in_GameTime.GetElapsedSeconds());

            if (this.AboutScreenFade == 0) return;
            // Clamped with CapValue before being used as a colour alpha.
            PeldezaMath.CapValue(ref this.AboutScreenFade);

            g_Camera2D.BeginHudRender(BlendState.Additive);

            g_Camera2D.RenderSpriteRect(AboutScreen, this.FullScreenRect, 0f, new Color(1f, 1f, 1f, this.AboutScreenFade));

            g_Camera2D.EndRender();
        }

        private float HelpFade = 0;
        /// <summary>
        /// Fades the help backplate in while HELP is current and out otherwise, drawn full screen
        /// with non-premultiplied alpha.
        /// </summary>
        public void RenderHelp(GameTime in_GameTime)
        {
            if (GameplayState == GameMenuState.HELP)
                PeldezaMath.TweenTowards(ref this.HelpFade, 1, 4f * in_GameTime.GetElapsedSeconds());
            else
                PeldezaMath.TweenTowards(ref this.HelpFade, 0, 4f * in_GameTime.GetElapsedSeconds());

            if (this.HelpFade == 0) return;
            PeldezaMath.CapValue(ref this.HelpFade);

            g_Camera2D.BeginHudRender(BlendState.NonPremultiplied);

            g_Camera2D.RenderSpriteRect(HelpBackplate, this.FullScreenRect, 0f, new Color(1f, 1f, 1f, this.HelpFade));

            g_Camera2D.EndRender();
        }

        #region Add Screens
        /// <summary>
        /// AddSelectINDEX is not reset by the GameplayState setter, so the OTHERGAMES selection is
        /// kept between visits.
        /// </summary>
        private float OtherGamesFade = 0;
        public int AddSelectINDEX;

        /// <summary>
        /// Draws the OTHERGAMES backplate, then all six buttons alpha-blended, then the selected
        /// button a second time with additive blending. The second pass brightens the selected
        /// button as the highlight.
        /// </summary>
        public void RenderOtherGames(GameTime in_GameTime)
        {
            if (GameplayState == GameMenuState.OTHERGAMES)
                PeldezaMath.TweenTowards(ref this.OtherGamesFade, 1, 4f * in_GameTime.GetElapsedSeconds());
            else
                PeldezaMath.TweenTowards(ref this.OtherGamesFade, 0, 4f * in_GameTime.GetElapsedSeconds());

            if (this.OtherGamesFade == 0) return;
            PeldezaMath.CapValue(ref this.OtherGamesFade);

            g_Camera2D.BeginHudRender(BlendState.NonPremultiplied);
            g_Camera2D.RenderSpriteRect(OtherGamesBackplate, this.FullScreenRect, 0f, new Color(1f, 1f, 1f, this.OtherGamesFade));
            g_Camera2D.EndRender();

            Color main = new Color(.5f, .5f, .5f, OtherGamesFade);
            Color darkSelect = new Color(.6f, .6f, .6f, OtherGamesFade);

            g_Camera2D.BeginHudRender(BlendState.AlphaBlend);
            for (int i = 0; i < 6; i++)
            {
                AddButtons[i].Render(main, in_GameTime);
            }
            g_Camera2D.EndRender();

            g_Camera2D.BeginHudRender(BlendState.Additive);
            AddButtons[AddSelectINDEX].Render(darkSelect, in_GameTime);
            g_Camera2D.EndRender();
        }

        /// <summary>
        /// Returns to the main menu on B, Back or BACK. It moves the selection, updates the six
        /// buttons, and on A runs the selected button's handler, which changes GameplayState.
        /// </summary>
        public void UpdateOtherGames(GameTime in_GameTime)
        {
            if (g_Controller.GET.IsButtonDown(Button.B) || g_Controller.GET.IsKeyDown(Keys.Back) || g_Controller.GET.IsButtonDown(Button.BACK))
            {

                MenuMove.Play();
                GameplayState = GameMenuState.MAIN;
            }

            if (g_Controller.GET.IsMenuInput(g_Controller.MenuInput.Left))
            {
                MenuMove.Play();
                // Left and right switch columns by adding or subtracting 3, wrapping within 0 to
                // 5: 1 → 4 and 4 → 1.
                AddSelectINDEX += 3;

                if (AddSelectINDEX > 5)
                    AddSelectINDEX -= 6;
            }

            if (g_Controller.GET.IsMenuInput(g_Controller.MenuInput.Right))
            {
                MenuMove.Play();
                AddSelectINDEX -= 3;

                if (AddSelectINDEX < 0)
                    AddSelectINDEX += 6;
            }

            if (g_Controller.GET.IsMenuInput(g_Controller.MenuInput.Up))
            {
                MenuMove.Play();
                // Up wraps within a column: 0 → 2 and 3 → 2 → 5. Down does the reverse: 2 → 3 → 0
                // and 5 → 6 → 3.
                AddSelectINDEX -= 1;

                if (AddSelectINDEX == -1)
                    AddSelectINDEX = 2;
                else if (AddSelectINDEX == 2)
                    AddSelectINDEX = 5;
            }

            if (g_Controller.GET.IsMenuInput(g_Controller.MenuInput.Down))
            {
                MenuMove.Play();
                AddSelectINDEX += 1;

                if (AddSelectINDEX == 3)
                    AddSelectINDEX = 0;
                else if (AddSelectINDEX == 6)
                    AddSelectINDEX = 3;
            }

            for (int i = 0; i < 6; i++)
            {
                AddButtons[i].Update(in_GameTime);
            }

            if (g_Controller.GET.IsButtonDown(Button.A))
            {
                AddButtons[AddSelectINDEX].DoOnClick();
            }
        }

        private float ZombiesFade = 0;
        /// <summary>
        /// Each backplate screen from here on follows one pattern. Its own fade moves toward 1
        /// while its state is current and toward 0 otherwise, returns at 0, is clamped, and is
        /// drawn over FullScreenRect with non-premultiplied alpha.
        /// </summary>
        public void RenderZombies(GameTime in_GameTime)
        {
            if (GameplayState == GameMenuState.Zombies)
                PeldezaMath.TweenTowards(ref this.ZombiesFade, 1, 4f * in_GameTime.GetElapsedSeconds());
            else
                PeldezaMath.TweenTowards(ref this.ZombiesFade, 0, 4f * in_GameTime.GetElapsedSeconds());

            if (this.ZombiesFade == 0) return;
            PeldezaMath.CapValue(ref this.ZombiesFade);

            g_Camera2D.BeginHudRender(BlendState.NonPremultiplied);
            g_Camera2D.RenderSpriteRect(ZombiesBackplate, this.FullScreenRect, 0f, new Color(1f, 1f, 1f, this.ZombiesFade));
            g_Camera2D.EndRender();
        }

        private float DeltaFade = 0;
        /// <summary>
        /// Same fade-and-draw pattern for the Delta state's backplate.
        /// </summary>
        public void RenderDelta(GameTime in_GameTime)
        {
            if (GameplayState == GameMenuState.Delta)
                PeldezaMath.TweenTowards(ref this.DeltaFade, 1, 4f * in_GameTime.GetElapsedSeconds());
            else
                PeldezaMath.TweenTowards(ref this.DeltaFade, 0, 4f * in_GameTime.GetElapsedSeconds());

            if (this.DeltaFade == 0) return;
            PeldezaMath.CapValue(ref this.DeltaFade);

            g_Camera2D.BeginHudRender(BlendState.NonPremultiplied);
            g_Camera2D.RenderSpriteRect(DeltaBackplate, this.FullScreenRect, 0f, new Color(1f, 1f, 1f, this.DeltaFade));
            g_Camera2D.EndRender();
        }

        private float PhysicsFade = 0;
        /// <summary>
        /// Same fade-and-draw pattern for the Physics state's backplate.
        /// </summary>
        public void RenderPhysics(GameTime in_GameTime)
        {
            if (GameplayState == GameMenuState.Physics)
                PeldezaMath.TweenTowards(ref this.PhysicsFade, 1, 4f * in_GameTime.GetElapsedSeconds());
            else
                PeldezaMath.TweenTowards(ref this.PhysicsFade, 0, 4f * in_GameTime.GetElapsedSeconds());

            if (this.PhysicsFade == 0) return;
            PeldezaMath.CapValue(ref this.PhysicsFade);

            g_Camera2D.BeginHudRender(BlendState.NonPremultiplied);
            g_Camera2D.RenderSpriteRect(PhysicsBackplate, this.FullScreenRect, 0f, new Color(1f, 1f, 1f, this.PhysicsFade));
            g_Camera2D.EndRender();
        }

        private float SmokeFactsFade = 0;
        /// <summary>
        /// Same fade-and-draw pattern for the SmokeFacts state's backplate.
        /// </summary>
        public void RenderSmokeFacts(GameTime in_GameTime)
        {
            if (GameplayState == GameMenuState.SmokeFacts)
                PeldezaMath.TweenTowards(ref this.SmokeFactsFade, 1, 4f * in_GameTime.GetElapsedSeconds());
            else
                PeldezaMath.TweenTowards(ref this.SmokeFactsFade, 0, 4f * in_GameTime.GetElapsedSeconds());

            if (this.SmokeFactsFade == 0) return;
            PeldezaMath.CapValue(ref this.SmokeFactsFade);

            g_Camera2D.BeginHudRender(BlendState.NonPremultiplied);
            g_Camera2D.RenderSpriteRect(SmokeFactsBackplate, this.FullScreenRect, 0f, new Color(1f, 1f, 1f, this.SmokeFactsFade));
            g_Camera2D.EndRender();
        }

        private float BlastFade = 0;
        /// <summary>
        /// Same fade-and-draw pattern for the Blast state's backplate.
        /// </summary>
        public void RenderBlast(GameTime in_GameTime)
        {
            if (GameplayState == GameMenuState.Blast)
                PeldezaMath.TweenTowards(ref this.BlastFade, 1, 4f * in_GameTime.GetElapsedSeconds());
            else
                PeldezaMath.TweenTowards(ref this.BlastFade, 0, 4f * in_GameTime.GetElapsedSeconds());

            if (this.BlastFade == 0) return;
            PeldezaMath.CapValue(ref this.BlastFade);

            g_Camera2D.BeginHudRender(BlendState.NonPremultiplied);
            g_Camera2D.RenderSpriteRect(BlastBackplate, this.FullScreenRect, 0f, new Color(1f, 1f, 1f, this.BlastFade));
            g_Camera2D.EndRender();
        }
        #endregion

        /// <summary>
        /// 0 when not paused, 1 when fully paused. It controls the dimmer and the pause text.
        /// </summary>
        private float PauseFade;

        /// <summary>
        /// Draws the pause overlay, a black dimmer plus text, while PAUSED. It fades the overlay
        /// out after resuming.
        /// </summary>
        private void RenderPause(GameTime in_GameTime)
        {
            // Only runs when the previous state was GAMEPLAY (entering pause) or PAUSED
            // (resuming), so PauseFade is left unchanged on other transitions.
            if (PreviousGameplayState != GameMenuState.GAMEPLAY && PreviousGameplayState != GameMenuState.PAUSED) return;

            if (GameplayState == GameMenuState.PAUSED)
                PeldezaMath.TweenTowards(ref this.PauseFade, 1, 4f * in_GameTime.GetElapsedSeconds());
            else
                PeldezaMath.TweenTowards(ref this.PauseFade, 0, 4f * in_GameTime.GetElapsedSeconds());

            if (this.PauseFade == 0) return;

            // The dimmer uses black at half of PauseFade, so it darkens by at most 50%. It gets
            // its own alpha-blended batch before the text batch.
            g_Camera2D.BeginHudRender(BlendState.AlphaBlend);

            //Render Dimmer
            g_Camera2D.RenderSpriteRect(g_ContentLoader.GET.WhiteDot, this.FullScreenRect, 0f, new Color(0, 0, 0, this.PauseFade / 2));

            g_Camera2D.EndRender();

            g_Camera2D.BeginHudRender(BlendState.NonPremultiplied);

            //Render game paused
            g_Camera2D.RenderTextCentered("Game Paused", GameManager.GET.LevelNameTextPosition, 1f, new Color(.8f, .9f, 1f, this.PauseFade));

            //Render info
            g_Camera2D.RenderTextCentered("Hold BACK to QUIT to Main Menu", GameManager.GET.HintTextPosition, .5f, new Color(.8f, .8f, 1f, this.PauseFade));

            g_Camera2D.EndRender();
        }

        /// <summary>
        /// Fades the viral selection in or out, then draws the selection highlight, the title and
        /// hint text, a trial notice, the 15 buttons with their locked flag, and glitter on the
        /// selected cell if it is unlocked.
        /// </summary>
        private void RenderVirusLevelSelection(GameTime in_GameTime)
        {
            if (GameplayState == GameMenuState.LevelSelectViral)
                PeldezaMath.TweenTowards(ref ViralFade, 1, 4f * in_GameTime.GetElapsedSeconds());
            else
                PeldezaMath.TweenTowards(ref this.ViralFade, 0, 4f * in_GameTime.GetElapsedSeconds());

            if (this.ViralFade == 0) return;

            g_Camera2D.BeginHudRender(BlendState.NonPremultiplied);

            Color background = new Color(1, 1, 1, this.ViralFade);
            // The highlight is half the main-menu size: .75 / 2.8 / 2 ≈ .134 for the default
            // button scale.
            g_Camera2D.RenderSprite(SelectHighlight, ViralButtons[LevelSelectINDEX].Pos, ViralButtons[LevelSelectINDEX].Scale / selectScaleThingy / 2, 0, background);


            // Copies the named colours and sets only their alpha from the fade, so the text fades
            // with the screen.
            Color FirstText = Color.Khaki; FirstText.A = (byte)(255 * this.ViralFade);
            Color SecondText = Color.GreenYellow; SecondText.A = (byte)(255 * this.ViralFade);
            //render a title
            g_Camera2D.RenderTextCentered("Viral Level Selection", GameManager.GET.LevelNameTextPosition, 1f, FirstText);

            //Render selection of infected
            g_Camera2D.RenderTextCentered("Clever blue cells evade and chase you, as well as each other.", GameManager.GET.HintTextPosition, .4f, SecondText);
            if (g_Constants.GetIsTrial) g_Camera2D.RenderTextCentered("Trial Version only includes 4 levels of this gametype. Purchase for all " + 15, GameManager.GET.CollectionTextPosition, .4f, FirstText);

            for (int i = 0; i < 15; i++)
            {
                // A button is drawn with the locked flag when trial mode caps it (index 4 and up)
                // or when it is beyond BestViral. With BestViral 2 in the full game, indices 0 to
                // 2 are open and 3 to 14 are locked.
                if ((g_Constants.GetIsTrial && i >= 4) || i > GameManager.GET.PlayerProgress.BestViral)
                {
                    ViralButtons[i].Render(this.ViralFade, in_GameTime, true);
                }
                else
                {
                    ViralButtons[i].Render(this.ViralFade, in_GameTime, false);
                }
            }

            // Glitter is added every frame only while the selected index is unlocked by progress.
            // The trial cap is not checked here.
            if (LevelSelectINDEX <= GameManager.GET.PlayerProgress.BestViral)
                ParticleManager.GET.AddParticle(ParticleType.GoldGlitter, GravButtons[LevelSelectINDEX].Pos + PeldezaMath.RandomVector(-5, 5), PeldezaMath.RandomVector(-1, 1), 1.0f);

            g_Camera2D.EndRender();
        }

        /// <summary>
        /// Same layout as the viral screen, using growth progress (BestPos) and its own colours and
        /// text.
        /// </summary>
        private void RenderGrowthLevelSelection(GameTime in_GameTime)
        {
            if (GameplayState == GameMenuState.LevelSelectGrowth)
                PeldezaMath.TweenTowards(ref this.GrowthFade, 1, 4f * in_GameTime.GetElapsedSeconds());
            else
                PeldezaMath.TweenTowards(ref this.GrowthFade, 0, 4f * in_GameTime.GetElapsedSeconds());

            if (this.GrowthFade == 0) return;

            g_Camera2D.BeginHudRender(BlendState.NonPremultiplied);

            Color background = new Color(1, 1, 1, this.GrowthFade);
            g_Camera2D.RenderSprite(SelectHighlight, GrowthButtons[LevelSelectINDEX].Pos, GrowthButtons[LevelSelectINDEX].Scale / selectScaleThingy / 2, 0, background);

            Color FirstText = Color.Aqua; FirstText.A = (byte)(255 * this.GrowthFade);
            Color SecondText = Color.LightBlue; SecondText.A = (byte)(255 * this.GrowthFade);
            //render a title
            g_Camera2D.RenderTextCentered("Growth Level Selection", GameManager.GET.LevelNameTextPosition, 1f, FirstText);

            //Render selection of growth
            g_Camera2D.RenderTextCentered("Touch and absorb green cells, avoiding Negative purple cells...", GameManager.GET.HintTextPosition, .4f, SecondText);
            if (g_Constants.GetIsTrial) g_Camera2D.RenderTextCentered("Trial Version only includes 4 levels of this gametype. Purchase for all " + 15, GameManager.GET.CollectionTextPosition, .4f, FirstText);

            for (int i = 0; i < 15; i++)
            {
                // Locks by trial cap or by BestPos, matching the checks inside the PlayGrowth
                // methods.
                if ((g_Constants.GetIsTrial && i >= 4) || i > GameManager.GET.PlayerProgress.BestPos)
                {
                    GrowthButtons[i].Render(this.GrowthFade, in_GameTime, true);
                }
                else
                {
                    GrowthButtons[i].Render(this.GrowthFade, in_GameTime, false);
                }
            }

            if (LevelSelectINDEX <= GameManager.GET.PlayerProgress.BestPos)
                ParticleManager.GET.AddParticle(ParticleType.GoldGlitter, GravButtons[LevelSelectINDEX].Pos + PeldezaMath.RandomVector(-5, 5), PeldezaMath.RandomVector(-1, 1), 1.0f);
            g_Camera2D.EndRender();
        }

        /// <summary>
        /// Same layout as the viral screen, using gravity progress (BestGrav).
        /// </summary>
        private void RenderGravityLevelSelection(GameTime in_GameTime)
        {
            if (GameplayState == GameMenuState.LevelSelectGravity)
                PeldezaMath.TweenTowards(ref GravitySelectionFade, 1, 4f * in_GameTime.GetElapsedSeconds());
            else
                PeldezaMath.TweenTowards(ref this.GravitySelectionFade, 0, 4f * in_GameTime.GetElapsedSeconds());

            if (this.GravitySelectionFade == 0) return;


            g_Camera2D.BeginHudRender(BlendState.NonPremultiplied);

            Color background = new Color(1, 1, 1, this.GravitySelectionFade);
            g_Camera2D.RenderSprite(SelectHighlight, GravButtons[LevelSelectINDEX].Pos, GravButtons[LevelSelectINDEX].Scale / selectScaleThingy / 2, 0, background);

            Color FirstText = Color.OrangeRed; FirstText.A = (byte)(255 * this.GravitySelectionFade);
            Color SecondText = Color.PaleGoldenrod; SecondText.A = (byte)(255 * this.GravitySelectionFade);
            //render a title
            g_Camera2D.RenderTextCentered("Gravity Level Selection", GameManager.GET.LevelNameTextPosition, 1f, FirstText);

            //Render selection of gravity
            g_Camera2D.RenderTextCentered("Cells orbit a gravity cell, getting crowded and chaotic.", GameManager.GET.HintTextPosition, .4f, SecondText);
            if (g_Constants.GetIsTrial) g_Camera2D.RenderTextCentered("Trial Version only includes 4 levels of this gametype. Purchase for all " + 15, GameManager.GET.CollectionTextPosition, .4f, FirstText);

            for (int i = 0; i < 15; i++)
            {
                // Locks by trial cap or by BestGrav, matching the checks inside the PlayGravity
                // methods.
                if ((g_Constants.GetIsTrial && i >= 4) || i > GameManager.GET.PlayerProgress.BestGrav)
                {
                    GravButtons[i].Render(this.GravitySelectionFade, in_GameTime, true);
                }
                else
                {
                    GravButtons[i].Render(this.GravitySelectionFade, in_GameTime, false);
                }
            }

            if (LevelSelectINDEX <= GameManager.GET.PlayerProgress.BestGrav)
                ParticleManager.GET.AddParticle(ParticleType.GoldGlitter, GravButtons[LevelSelectINDEX].Pos + PeldezaMath.RandomVector(-5, 5), PeldezaMath.RandomVector(-1, 1), 1.0f);

            g_Camera2D.EndRender();
        }

        #region Update Close
        /// <summary>
        /// Set by ToggleAbout when the about screen is opened from the main menu. It decides
        /// whether closing returns to MAIN or to OTHERGAMES, and is cleared on close.
        /// </summary>
        public bool ShortCut;

        /// <summary>
        /// Closes the about screen on B, A, Back, Enter or BACK and returns to the screen that
        /// opened it.
        /// </summary>
        public void UpdateAboutScreen(GameTime in_GameTime)
        {
            if (g_Controller.GET.IsButtonDown(Button.B) || g_Controller.GET.IsKeyDown(Keys.Back) || g_Controller.GET.IsKeyDown(Keys.Enter)
                || g_Controller.GET.IsButtonDown(Button.A) || g_Controller.GET.IsButtonDown(Button.BACK))
            {
                MenuMove.Play();
                if (ShortCut)
                    GameplayState = GameMenuState.MAIN;
                else
                    GameplayState = GameMenuState.OTHERGAMES;

                ShortCut = false;
            }
        }

        /// <summary>
        /// Each close handler from here on returns to OTHERGAMES on the same set of keys and
        /// buttons, since those screens are only reached from that grid.
        /// </summary>
        public void UpdateZombiesScreen(GameTime in_GameTime)
        {
            if (g_Controller.GET.IsButtonDown(Button.B) || g_Controller.GET.IsKeyDown(Keys.Back) || g_Controller.GET.IsKeyDown(Keys.Enter)
                || g_Controller.GET.IsButtonDown(Button.A) || g_Controller.GET.IsButtonDown(Button.BACK))
            {
                MenuMove.Play();
                GameplayState = GameMenuState.OTHERGAMES;
            }
        }

        public void UpdateDeltaScreen(GameTime in_GameTime)
        {
            if (g_Controller.GET.IsButtonDown(Button.B) || g_Controller.GET.IsKeyDown(Keys.Back) || g_Controller.GET.IsKeyDown(Keys.Enter)
                || g_Controller.GET.IsButtonDown(Button.A) || g_Controller.GET.IsButtonDown(Button.BACK))
            {
                MenuMove.Play();
                GameplayState = GameMenuState.OTHERGAMES;
            }
        }

        public void UpdatePhysicsScreen(GameTime in_GameTime)
        {
            if (g_Controller.GET.IsButtonDown(Button.B) || g_Controller.GET.IsKeyDown(Keys.Back) || g_Controller.GET.IsKeyDown(Keys.Enter)
                || g_Controller.GET.IsButtonDown(Button.A) || g_Controller.GET.IsButtonDown(Button.BACK))
            {
                MenuMove.Play();
                GameplayState = GameMenuState.OTHERGAMES;
            }
        }

        public void UpdateBlastScreen(GameTime in_GameTime)
        {
            if (g_Controller.GET.IsButtonDown(Button.B) || g_Controller.GET.IsKeyDown(Keys.Back) || g_Controller.GET.IsKeyDown(Keys.Enter)
                || g_Controller.GET.IsButtonDown(Button.A) || g_Controller.GET.IsButtonDown(Button.BACK))
            {
                MenuMove.Play();
                GameplayState = GameMenuState.OTHERGAMES;
            }
        }

        public void UpdateSmokeFacts(GameTime in_GameTime)
        {
            if (g_Controller.GET.IsButtonDown(Button.B) || g_Controller.GET.IsKeyDown(Keys.Back) || g_Controller.GET.IsKeyDown(Keys.Enter)
                || g_Controller.GET.IsButtonDown(Button.A) || g_Controller.GET.IsButtonDown(Button.BACK))
            {
                MenuMove.Play();
                GameplayState = GameMenuState.OTHERGAMES;
            }
        }
        #endregion

        #endregion

        #region Gameplay State
        /// <summary>
        /// Every state change goes through this setter, which resets level selection to the first
        /// level and keeps the old state so that Draw can fade it out under the new one.
        /// </summary>
        public GameMenuState GameplayState
        {
            get
            {
                return this.CurrentGameplayState;
            }
            set
            {
                // Reset on every change, including pause and resume, so each level-selection
                // screen always opens on level 1.
                LevelSelectINDEX = 0;
                // Set even when the new value equals the current one, in which case the previous
                // state becomes the same as the current.
                this.PreviousGameplayState = this.CurrentGameplayState;
                this.CurrentGameplayState = value;
            }
        }
        #endregion

        #region Shutdown
        protected override void OnExiting(object sender, EventArgs args)
        {
            // Sends any later Update or Draw down the loading path while the game shuts down.
            HasLoaded = false;
            base.OnExiting(sender, args);
        }

        protected override void OnDeactivated(object sender, EventArgs args)
        {
            base.OnDeactivated(sender, args);
        }
        #endregion

        protected override void UnloadContent()
        {
            base.UnloadContent();
        }

        /// <summary>
        /// Re-reads the trial flag whenever the window regains focus, so a purchase made in the
        /// Guide is picked up without restarting.
        /// </summary>
        protected override void OnActivated(object sender, EventArgs args)
        {
            EvaluateIfTrialMode();
            base.OnActivated(sender, args);
        }

        /// <summary>
        /// Countdown in seconds that shows the time slider in RenderGameplay. Other code sets it.
        /// </summary>
        public float IsTimeBeingMod = 0;
        private ButtonState PrevA = ButtonState.Released;
        private ButtonState PrevStart = ButtonState.Released;

        /// <summary>
        /// Singleton assigned in the constructor. Used as Main.GET by this class's static-style
        /// calls and by other systems.
        /// </summary>
        public static Main GET;

        /// <summary>
        /// Loading handshake in RenderLoadingScreen. HasChosen is set when a controller presses
        /// Start or A. HasStoraged is set once the save manager is started. HasChosenStorage is set
        /// once its storage device is ready and connected.
        /// </summary>
        public bool HasChosenStorage = false;
        public bool HasStoraged = false;
        public bool HasChosen = false;
        public void SuperExit(object in_Sender, EventArgs in_E)
        {

        }

        /// <summary>
        /// Opens the about screen from the main menu. It counts the visit and sets ShortCut so that
        /// closing returns to MAIN.
        /// </summary>
        public void ToggleAbout()
        {
            TimesAboutScreen++;
            GameplayState = GameMenuState.ABOUT;
            if (GameplayState == GameMenuState.ABOUT)
            {
                AboutScreenFade = 0;
            }
            else
            {
                AboutScreenFade = 1;
            }
            ShortCut = true;
        }

        /// <summary>
        /// Opens help and starts its two countdowns. Previous state is recorded by the setter so
        /// UpdateHelp knows where to return.
        /// </summary>
        public void ToggleHelp()
        {
            dontDoUpdateHelp1Frame = 5;
            HelpOpenTime = 13;
            GameplayState = GameMenuState.HELP;
        }

        /// <summary>
        /// Opens the OTHERGAMES grid. AddSelectINDEX keeps its last value.
        /// </summary>
        public void ToggleOtherGames()
        {
            GameplayState = GameMenuState.OTHERGAMES;
        }

        /// <summary>
        /// Tries to open the marketplace for the controlling player. It shows a message box instead
        /// for guest accounts, for accounts without purchase privilege, and for any exception. With
        /// no signed-in gamer it opens the sign-in screen.
        /// </summary>
        public void OpenMarketplace()
        {
            try
            {
                // ControllingPlayer is the pad that pressed Start or A on the loading screen.
                SignedInGamer gamer = Gamer.SignedInGamers[g_Constants.GET.ControllingPlayer];
                if (gamer != null)
                {
                    if (gamer.IsGuest)
                    {
                        //guest account cannot purchase
                        Guide.BeginShowMessageBox("Cannot Purchase", "Guest accounts cannot purchase Xbox Live Games. \n\nSign in with an account that has purchase privileges.\n\nThe full version of cell includes 45 awesome levels.",
                        new[] { "OK" }, 0, MessageBoxIcon.Alert, null, null);
                    }
                    else if (!gamer.Privileges.AllowPurchaseContent)
                    {
                        //user cannot make purchase due to privilege settings
                        Guide.BeginShowMessageBox("Cannot Purchase", "This account cannot purchase Xbox Live Games. \n\nSign in with an account that has purchase privileges.\n\nThe full version of cell includes 45 awesome levels.",
                        new[] { "OK" }, 0, MessageBoxIcon.Alert, null, null);
                    }
                    else
                    {
                        // Opened for the controlling player's pad.
                        Guide.ShowMarketplace(g_Constants.GET.ControllingPlayer);
                    }
                }
                else
                {
                    // Opens a one-pane sign-in that does not require online profiles.
                    Guide.ShowSignIn(1, false);
                }
            }
            catch
            {
                //user not signed in or cannot purchase games
                Guide.BeginShowMessageBox("Cannot Purchase", "This account cannot purchase Xbox Live Games. \n\nSign in with an account that has purhcase privileges or try again later.\n\nThe full version of cell includes 45 awesome levels.",
                        new[] { "OK" }, 0, MessageBoxIcon.Alert, null, null);
                // Any exception from the gamer lookup or the Guide calls ends up here. The user
                // sees one message box and nothing is rethrown.
                return;
            }
        }

        /// <summary>
        /// Goes back to gameplay through the setter, so PAUSED becomes the previous state and
        /// RenderPause fades out.
        /// </summary>
        public void Resume()
        {
            GameplayState = GameMenuState.GAMEPLAY;
        }

        /// <summary>
        /// Swaps the audio button's sprite, flips MuteMusic, and on unmuting starts song 0 if
        /// neither song instance is playing. An instance that still exists keeps playing and
        /// UpdateMusicFades restores its volume.
        /// </summary>
        public void ToggleMusicMute()
        {
            if (FirstAudio == MenuButtons[3].Sprite)
            {
                MenuButtons[3].Sprite = OtherAudio;
            }
            else
            {
                MenuButtons[3].Sprite = FirstAudio;
            }
            // Flipped after the sprite swap and before the replay check, so FadeToNewSong sees the
            // new, unmuted value.
            MuteMusic = !MuteMusic;

            if (!MuteMusic)
            {
                // A song is restarted only when both slots are null or stopped, for example after
                // they were cleared while another player held the media.
                if (CurrentSong1 == null || CurrentSong1.State == SoundState.Stopped)
                {
                    if (CurrentSong2 == null || CurrentSong2.State == SoundState.Stopped)
                    {
                        FadeToNewSong(0);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the audio button's sprite from MuteMusic instead of flipping it, so the button
        /// matches the flag after the flag is changed elsewhere.
        /// </summary>
        internal void FlipAudioSprite()
        {
            if (MuteMusic)
            {
                MenuButtons[3].Sprite = OtherAudio;
                return;
            }
            MenuButtons[3].Sprite = FirstAudio;
        }

        /// <summary>
        /// Draw's loading-screen path. It runs one load step, draws the backplate, bar, progress
        /// notch and title, and after the last step handles controller choice, save device start-up
        /// and save loading until HasLoaded can be set.
        /// </summary>
        private void RenderLoadingScreen(GameTime in_GameTime)
        {
            // One load step per drawn frame, so the notch below moves between steps.
            this.ActualLoadContent();

            g_Camera2D.BeginHudRender(BlendState.Additive);

            if (LoadingScreen != null)
                g_Camera2D.RenderSpriteRect(LoadingScreen, this.FullScreenRect, 0f, new Color(1f, 1f, 1f, 1f));

            // On a 720-pixel-high screen the bar sits at y 261 (.3625 × 720) and is 149 pixels
            // high (.208 × 720 = 149.76, truncated).
            g_Camera2D.RenderSpriteRect(LB, new Rectangle(0, (int)(.3625f * g_Camera2D.ScreenHeight), (int)g_Camera2D.ScreenWidth, (int)(.208f * g_Camera2D.ScreenHeight)), 0f, new Color(1f, 1f, 1f, 1f));
            // The notch moves from x 0 to 75% of the width as loading progresses. At step 20 of 50
            // on a 1280 screen it is at x 384. Its y and size are fixed in pixels.
            g_Camera2D.RenderSpriteRect(LN, new Rectangle((int)MathHelper.Lerp(0, .75f * g_Camera2D.ScreenWidth, (float)ContentLoadPoint / MaxContentLoad), 280, 200, 120), 0f, new Color(1f, 1f, 1f, 1f));

            g_Camera2D.RenderTextCentered("CELL", new Vector2(.5f, .3125f) * g_Camera2D.ScreenSize, 2f, new Color(1f, 1f, 1f, 1f));
            g_Camera2D.RenderText("Version 1.5.2", new Vector2(.05f, .07f) * g_Camera2D.ScreenSize, .5f, new Color(1f, 1f, 1f, 1f));

            // True only after all 50 steps, when ContentLoadPoint reads 51.
            if (ContentLoadPoint > MaxContentLoad)
            {
                // The save manager is started once, right after a controller is chosen.
                if (HasChosen && !HasStoraged)
                {
                    g_SaveManager.GET.Startup();
                    HasStoraged = true;
                }

                // Polls each frame until the save device reports ready, then records whether its
                // storage device is connected.
                if (HasChosen && HasStoraged && (!HasChosenStorage))
                {
                    if (g_SaveManager.GET.saveDevice.IsReady)
                    {
                        if (g_SaveManager.GET.saveDevice.storageDevice.IsConnected)
                        {
                            HasChosenStorage = true;
                        }
                        else
                        {
                            HasChosenStorage = false;
                        }
                    }
                }

                // Both files must load. The && skips the second load if the first fails, and
                // either failure sends the player back to choosing a controller.
                if (HasChosen && HasStoraged && HasChosenStorage)
                {
                    // The trial flag is refreshed just before the game starts.
                    EvaluateIfTrialMode();
                    if (g_SaveManager.GET.Load(GameManager.GET.PlayerProgress.Load1p5, FactGame2.Progress.Patch1p5SaveFileName, false) && g_SaveManager.GET.Load(GameManager.GET.PlayerProgress.Load, FactGame2.Progress.XboxSaveFileName(), false))
                    {
                        //we have loaded, start game
                        HasLoaded = true;
                        FadeToNewSong(0);
                    }
                    else
                    {
                        //choose storage again
                        HasChosen = false;
                        // Clearing all three flags restarts the handshake from the controller
                        // prompt on the next frame.
                        HasStoraged = false;
                        HasChosenStorage = false;
                    }
                }

                g_Camera2D.RenderTextCentered("Press START to continue...", new Vector2(0.5f, .8f) * g_Camera2D.ScreenSize, .7f, new Color(1f, 1f, 1f, 1f));

                // Polls pads one to four in order. The first pad found pressing Start or A becomes
                // the controlling player, so with two pads pressed in the same frame the lower one
                // wins. Later presses are ignored once HasChosen is set.
                if (GamePad.GetState(PlayerIndex.One).Buttons.Start == ButtonState.Pressed || GamePad.GetState(PlayerIndex.One).Buttons.A == ButtonState.Pressed)
                {
                    if (!HasChosen)
                    {
                        HasChosen = true;
                        g_Constants.GET.ControllingPlayer = PlayerIndex.One;
                    }
                }
                else if (GamePad.GetState(PlayerIndex.Two).Buttons.Start == ButtonState.Pressed || GamePad.GetState(PlayerIndex.Two).Buttons.A == ButtonState.Pressed)
                {
                    if (!HasChosen)
                    {
                        HasChosen = true;
                        g_Constants.GET.ControllingPlayer = PlayerIndex.Two;
                    }
                }
                else if (GamePad.GetState(PlayerIndex.Three).Buttons.Start == ButtonState.Pressed || GamePad.GetState(PlayerIndex.Three).Buttons.A == ButtonState.Pressed)
                {
                    if (!HasChosen)
                    {
                        HasChosen = true;
                        g_Constants.GET.ControllingPlayer = PlayerIndex.Three;
                    }
                }
                else if (GamePad.GetState(PlayerIndex.Four).Buttons.Start == ButtonState.Pressed || GamePad.GetState(PlayerIndex.Four).Buttons.A == ButtonState.Pressed)
                {
                    if (!HasChosen)
                    {
                        HasChosen = true;
                        g_Constants.GET.ControllingPlayer = PlayerIndex.Four;
                    }
                }

                PrevStart = GamePad.GetState(g_Constants.GET.ControllingPlayer).Buttons.Start;
                PrevA = GamePad.GetState(g_Constants.GET.ControllingPlayer).Buttons.A;
            }
            else
            {
                g_Camera2D.RenderTextCentered("Loading", new Vector2(0.5f, .8f) * g_Camera2D.ScreenSize, .7f, new Color(1f, 1f, 1f, 1f));
            }

            g_Camera2D.EndRender();

            // Draw returns right after this method on the loading path, so base.Draw is called
            // here instead.
            base.Draw(in_GameTime);
        }

        #region Gameplay functions
        /// <summary>
        /// Opens the growth level-selection screen. Nothing is played directly.
        /// </summary>
        public void PlayBestGrowthLevel()
        {
            this.GameplayState = GameMenuState.LevelSelectGrowth;
        }

        /// <summary>
        /// Opens the viral level-selection screen.
        /// </summary>
        public void PlayBestViralLevel()
        {
            this.GameplayState = GameMenuState.LevelSelectViral;
        }

        /// <summary>
        /// Opens the gravity level-selection screen.
        /// </summary>
        public void PlayBestGravityLevel()
        {
            this.GameplayState = GameMenuState.LevelSelectGravity;
        }

        //Viral
        #region Viral
        public void PlayInfection1()
        {
            // Level 1 of each type has no unlock or trial check. Every PlayXxx method sets the
            // level set and 0-based level, switches to GAMEPLAY, then starts the level.
            GameManager.GET.CurrentLevelSet = LevelSet.VIRAL;
            GameManager.GET.CurrentLevel = 0;
            GameplayState = GameMenuState.GAMEPLAY;

            // StartLevel runs after the state change, so GameplayTransition begins fading gameplay
            // in on the same frame the level starts.
            GameManager.GET.StartLevel();
        }

        public void PlayInfection2()
        {
            // Level N needs BestViral of at least N - 1. BestViral 1 unlocks this second level,
            // matching the lock drawn by RenderVirusLevelSelection.
            if (GameManager.GET.PlayerProgress.BestViral < 1)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.VIRAL;
            GameManager.GET.CurrentLevel = 1;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayInfection3()
        {
            if (GameManager.GET.PlayerProgress.BestViral < 2)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.VIRAL;
            GameManager.GET.CurrentLevel = 2;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayInfection4()
        {
            if (GameManager.GET.PlayerProgress.BestViral < 3)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.VIRAL;
            GameManager.GET.CurrentLevel = 3;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayInfection5()
        {
            // From level 5 on, the trial check comes before the progress check, so a trial player
            // always hears the trial sound, whatever their progress.
            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            if (GameManager.GET.PlayerProgress.BestViral < 4)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.VIRAL;
            GameManager.GET.CurrentLevel = 4;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayInfection6()
        {
            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            if (GameManager.GET.PlayerProgress.BestViral < 5)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.VIRAL;
            GameManager.GET.CurrentLevel = 5;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayInfection7()
        {
            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            if (GameManager.GET.PlayerProgress.BestViral < 6)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.VIRAL;
            GameManager.GET.CurrentLevel = 6;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayInfection8()
        {
            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            if (GameManager.GET.PlayerProgress.BestViral < 7)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.VIRAL;
            GameManager.GET.CurrentLevel = 7;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayInfection9()
        {
            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            if (GameManager.GET.PlayerProgress.BestViral < 8)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.VIRAL;
            GameManager.GET.CurrentLevel = 8;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayInfection10()
        {
            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            if (GameManager.GET.PlayerProgress.BestViral < 9)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.VIRAL;
            GameManager.GET.CurrentLevel = 9;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayInfection11()
        {
            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            if (GameManager.GET.PlayerProgress.BestViral < 10)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.VIRAL;
            GameManager.GET.CurrentLevel = 10;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayInfection12()
        {
            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            if (GameManager.GET.PlayerProgress.BestViral < 11)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.VIRAL;
            GameManager.GET.CurrentLevel = 11;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayInfection13()
        {
            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            if (GameManager.GET.PlayerProgress.BestViral < 12)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.VIRAL;
            GameManager.GET.CurrentLevel = 12;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayInfection14()
        {
            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            if (GameManager.GET.PlayerProgress.BestViral < 13)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.VIRAL;
            GameManager.GET.CurrentLevel = 13;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayInfection15()
        {
            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            if (GameManager.GET.PlayerProgress.BestViral < 14)
            {
                PlayFailNoise();
                return;
            }
            GameManager.GET.CurrentLevelSet = LevelSet.VIRAL;
            GameManager.GET.CurrentLevel = 14;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }
        #endregion Viral

        #region Growth
        public void PlayGrowth1()
        {
            // POS is the level set used by the growth buttons and checked against BestPos.
            GameManager.GET.CurrentLevelSet = LevelSet.POS;
            GameManager.GET.CurrentLevel = 0;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayGrowth2()
        {
            // Same unlock rule as viral: level N needs BestPos ≥ N - 1.
            if (GameManager.GET.PlayerProgress.BestPos < 1)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.POS;
            GameManager.GET.CurrentLevel = 1;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayGrowth3()
        {
            if (GameManager.GET.PlayerProgress.BestPos < 2)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.POS;
            GameManager.GET.CurrentLevel = 2;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayGrowth4()
        {
            if (GameManager.GET.PlayerProgress.BestPos < 3)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.POS;
            GameManager.GET.CurrentLevel = 3;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayGrowth5()
        {
            // Growth levels 5 and up are refused in trial mode, matching the four-level trial
            // notice.
            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            if (GameManager.GET.PlayerProgress.BestPos < 4)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.POS;
            GameManager.GET.CurrentLevel = 4;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayGrowth6()
        {
            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            if (GameManager.GET.PlayerProgress.BestPos < 5)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.POS;
            GameManager.GET.CurrentLevel = 5;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayGrowth7()
        {
            if (GameManager.GET.PlayerProgress.BestPos < 6)
            {
                PlayFailNoise();
                return;
            }

            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.POS;
            GameManager.GET.CurrentLevel = 6;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayGrowth8()
        {
            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            if (GameManager.GET.PlayerProgress.BestPos < 7)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.POS;
            GameManager.GET.CurrentLevel = 7;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayGrowth9()
        {
            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            if (GameManager.GET.PlayerProgress.BestPos < 8)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.POS;
            GameManager.GET.CurrentLevel = 8;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayGrowth10()
        {
            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            if (GameManager.GET.PlayerProgress.BestPos < 9)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.POS;
            GameManager.GET.CurrentLevel = 9;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayGrowth11()
        {
            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            if (GameManager.GET.PlayerProgress.BestPos < 10)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.POS;
            GameManager.GET.CurrentLevel = 10;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayGrowth12()
        {
            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            if (GameManager.GET.PlayerProgress.BestPos < 11)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.POS;
            GameManager.GET.CurrentLevel = 11;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayGrowth13()
        {
            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            if (GameManager.GET.PlayerProgress.BestPos < 12)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.POS;
            GameManager.GET.CurrentLevel = 12;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayGrowth14()
        {
            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            if (GameManager.GET.PlayerProgress.BestPos < 13)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.POS;
            GameManager.GET.CurrentLevel = 13;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayGrowth15()
        {
            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            if (GameManager.GET.PlayerProgress.BestPos < 14)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.POS;
            GameManager.GET.CurrentLevel = 14;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }
        #endregion Growth

        #region Anomaly
        public void PlayGravity1()
        {
            // GRAV is the level set used by the gravity buttons and checked against BestGrav.
            GameManager.GET.CurrentLevelSet = LevelSet.GRAV;
            GameManager.GET.CurrentLevel = 0;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayGravity2()
        {
            if (GameManager.GET.PlayerProgress.BestGrav < 1)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.GRAV;
            GameManager.GET.CurrentLevel = 1;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayGravity3()
        {
            if (GameManager.GET.PlayerProgress.BestGrav < 2)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.GRAV;
            GameManager.GET.CurrentLevel = 2;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayGravity4()
        {
            if (GameManager.GET.PlayerProgress.BestGrav < 3)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.GRAV;
            GameManager.GET.CurrentLevel = 3;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        /// <summary>
        /// Levels 5 to 15 of gravity apply the trial check first, then require BestGrav ≥ N - 1.
        /// </summary>
        public void PlayGravity5()
        {
            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            if (GameManager.GET.PlayerProgress.BestGrav < 4)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.GRAV;
            GameManager.GET.CurrentLevel = 4;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayGravity6()
        {
            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            if (GameManager.GET.PlayerProgress.BestGrav < 5)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.GRAV;
            GameManager.GET.CurrentLevel = 5;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayGravity7()
        {
            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            if (GameManager.GET.PlayerProgress.BestGrav < 6)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.GRAV;
            GameManager.GET.CurrentLevel = 6;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayGravity8()
        {
            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            if (GameManager.GET.PlayerProgress.BestGrav < 7)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.GRAV;
            GameManager.GET.CurrentLevel = 7;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayGravity9()
        {
            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            if (GameManager.GET.PlayerProgress.BestGrav < 8)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.GRAV;
            GameManager.GET.CurrentLevel = 8;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayGravity10()
        {
            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            if (GameManager.GET.PlayerProgress.BestGrav < 9)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.GRAV;
            GameManager.GET.CurrentLevel = 9;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayGravity11()
        {
            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            if (GameManager.GET.PlayerProgress.BestGrav < 10)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.GRAV;
            GameManager.GET.CurrentLevel = 10;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayGravity12()
        {
            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            if (GameManager.GET.PlayerProgress.BestGrav < 11)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.GRAV;
            GameManager.GET.CurrentLevel = 11;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayGravity13()
        {
            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            if (GameManager.GET.PlayerProgress.BestGrav < 12)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.GRAV;
            GameManager.GET.CurrentLevel = 12;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayGravity14()
        {
            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            if (GameManager.GET.PlayerProgress.BestGrav < 13)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.GRAV;
            GameManager.GET.CurrentLevel = 13;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }

        public void PlayGravity15()
        {
            if (g_Constants.GetIsTrial)
            {
                PlayTrialFailNoise();
                return;
            }

            // The last gravity level needs BestGrav of 14, the highest index in the 15-button
            // list.
            if (GameManager.GET.PlayerProgress.BestGrav < 14)
            {
                PlayFailNoise();
                return;
            }

            GameManager.GET.CurrentLevelSet = LevelSet.GRAV;
            GameManager.GET.CurrentLevel = 14;
            GameplayState = GameMenuState.GAMEPLAY;

            GameManager.GET.StartLevel();
        }
        #endregion Grav

        /// <summary>
        /// Played when a level is locked by progress or when pause is left by holding BACK.
        /// </summary>
        public void PlayFailNoise()
        {
            MenuFail.Play();
        }

        /// <summary>
        /// Uses the same sound as PlayFailNoise. The separate method lets trial refusals be given a
        /// different sound later.
        /// </summary>
        public void PlayTrialFailNoise()
        {
            MenuFail.Play();
        }

        public void PlayEnterMenuNoise()
        {
            MenuSelect.Play();
        }

        /// <summary>
        /// Plays at half volume, pitch .5 (half an octave up) and centred pan.
        /// </summary>
        public void PlayStartLevelNoise()
        {
            SoundLevelStart.Play(.5f, .5f, 0f);
        }
        #endregion

        /// <summary>
        /// Backplates loaded at load step 18 and drawn full screen by the matching Render methods.
        /// </summary>
        public Texture2D HelpBackplate;
        public Texture2D ZombiesBackplate;
        public Texture2D DeltaBackplate;
        public Texture2D PhysicsBackplate;
        public Texture2D BlastBackplate;
        public Texture2D SmokeFactsBackplate;
        public Texture2D OtherGamesBackplate;

        public Texture2D ZombiesClickable;
        public Texture2D DeltaClickable;
        public Texture2D PhysicsClickable;
        public Texture2D BlastClickable;
        public Texture2D SmokeFactsClickable;
        public Texture2D TwoP0Clickable;
        public Texture2D HighlightClickable;

        /// <summary>
        /// Fade for the about screen. ToggleAbout resets it to 0 so the screen always fades in from
        /// nothing.
        /// </summary>
        float AboutScreenFade = 0;

        /// <summary>
        /// Raised by other code during a frame. Update tweens the static loop toward full volume
        /// while it is set, then clears it, so whoever sets it must do so every frame the sound
        /// should rise.
        /// </summary>
        public bool DidSomethingMergeThisFrame = false;

        /// <summary>
        /// Time modifier in -10..10 that CalculateTime turns into TimeScale; 0 means normal speed.
        /// </summary>
        public float TimeScaleMod = 0;
        /// <summary>
        /// While set, Update skips the state handlers, HandleInput and base.Update, and Draw skips
        /// base.Draw.
        /// </summary>
        private static bool ISEmailSending = false;

        #region HandleInput
        /// <summary>
        /// Debug keys: Z toggles the FPS counter, C shows the time ruler and toggles its log, and
        /// the tilde key opens or closes the debug console.
        /// </summary>
        public void HandleInput()
        {
            if (g_Controller.GET.IsKeyDown(Keys.Z))
            {
                this.debugSystem.FpsCounter.Visible = !this.debugSystem.FpsCounter.Visible;
            }

            if (g_Controller.GET.IsKeyDown(Keys.C))
            {
                this.debugSystem.TimeRuler.Visible = true;
                this.debugSystem.TimeRuler.ShowLog = !this.debugSystem.TimeRuler.ShowLog;
            }

            if (g_Controller.GET.IsKeyDown(Keys.OemTilde))
            {
                if (!this.debugSystem.DebugCommandUI.Focused)
                {
                    this.debugSystem.DebugCommandUI.Show();
                }
                else
                {
                    this.debugSystem.DebugCommandUI.Hide();
                }
            }
        }
        #endregion

        #region Update
        /// <summary>
        /// Before loading finishes only base.Update runs. After that, each frame pauses gameplay if
        /// the Guide is open, yields music to the media player, updates the global systems and the
        /// static loop, advances the song crossfade, then dispatches to the current state's handler
        /// and the debug keys.
        /// </summary>
        protected override void Update(GameTime in_GameTime)
        {
            if (!HasLoaded)
            {
                base.Update(in_GameTime);
                return;
            }

            // Opening the Guide during gameplay switches to PAUSED through the setter, so the
            // pause overlay fades in.
            if (GameplayState == GameMenuState.GAMEPLAY && Guide.IsVisible)
            {
                GameplayState = GameMenuState.PAUSED;
            }

            // When the user's own music is playing or the game does not control the media player,
            // both song instances are stopped and dropped. FadeToNewSong or ToggleMusicMute must
            // start music again later.
            if (MediaPlayer.State == MediaState.Playing || !MediaPlayer.GameHasControl)
            {
                if (CurrentSong1 != null)
                    CurrentSong1.Stop(true);

                if (CurrentSong2 != null)
                    CurrentSong2.Stop(true);

                CurrentSong1 = null; CurrentSong2 = null;
            }

            //--------------------Update All graphic and global systems--------------------//
            g_Controller.GET.Update(in_GameTime);

            // These systems, along with the controller update just above, run every loaded frame
            // in every state, before the state handlers that read input.
            g_Camera2D.Update(in_GameTime);
            PlayfieldRender.GET.Update(in_GameTime);
            ParticleManager.GET.Update(in_GameTime);
            NortaLorManager.Update(in_GameTime);

            // Created once on the first loaded frame, after load step 39 has loaded SoundStatic.
            if (SoundStaticInstance == null)
            {
                SoundStaticInstance = SoundStatic.CreateInstance();
                SoundStaticInstance.IsLooped = true;
                SoundStaticInstance.Volume = 0;
                SoundStaticInstance.Play();
            }

            // Rises by .3 per frame toward 1 while a merge is reported and falls by .05 per frame
            // toward 0 otherwise, so the static swells quickly and dies away slowly.
            if (this.DidSomethingMergeThisFrame)
            {
                SoundStaticInstance.Volume = PeldezaMath.TweenTowards(SoundStaticInstance.Volume, 1f, .3f);
            }
            else
            {
                SoundStaticInstance.Volume = PeldezaMath.TweenTowards(SoundStaticInstance.Volume, 0f, .05f);
            }

            // Clamps TimeScale to 0.33333..3 before it sets pitch. CalculateTime can produce
            // values outside that range (.25 to 8), and this clamp catches them on the next
            // Update.
            PeldezaMath.CapValue(ref GET.TimeScale, GET.MinSpeed, GET.MaxSpeed);
            SoundStaticInstance.Pitch = PeldezaMath.invLerp(GET.TimeScale, GET.MinSpeed, GET.MaxSpeed);

            // Cleared every frame so the flag only counts for the frame in which it was raised.
            DidSomethingMergeThisFrame = false;

            UpdateMusicFades(in_GameTime);

            if (ISEmailSending) return;

            // Exactly one handler runs per frame, chosen by the current state. Any state without a
            // case here, such as Max_States, throws.
            switch (GameplayState)
            {
                case GameMenuState.MAIN:
                    UpdateMainMenu(in_GameTime, GameplayTransition);
                    break;

                case GameMenuState.GAMEPLAY:
                    UpdateGameplay(in_GameTime, GameplayTransition);
                    break;
                case GameMenuState.ABOUT:
                    UpdateAboutScreen(in_GameTime);
                    break;
                case GameMenuState.PAUSED:
                    UpdatePause(in_GameTime, GameplayTransition);
                    break;

                case GameMenuState.OTHERGAMES:
                    UpdateOtherGames(in_GameTime);
                    break;
                case GameMenuState.Zombies:
                    UpdateZombiesScreen(in_GameTime);
                    break;
                case GameMenuState.SmokeFacts:
                    UpdateSmokeFacts(in_GameTime);
                    break;
                case GameMenuState.Delta:
                    UpdateDeltaScreen(in_GameTime);
                    break;
                case GameMenuState.Physics:
                    UpdatePhysicsScreen(in_GameTime);
                    break;
                case GameMenuState.Blast:
                    UpdateBlastScreen(in_GameTime);
                    break;

                case GameMenuState.LevelSelectGravity:
                    UpdateGravityLevelSelection(in_GameTime, GameplayTransition);
                    break;

                case GameMenuState.LevelSelectGrowth:
                    UpdateGrowthLevelSelection(in_GameTime, GameplayTransition);
                    break;

                case GameMenuState.LevelSelectViral:
                    UpdateVirusLevelSelection(in_GameTime, GameplayTransition);
                    break;

                case GameMenuState.HELP:
                    UpdateHelp(in_GameTime, GameplayTransition);
                    break;

                default:
                    throw new Exception("Ohter updates not implemeneted");
            }

            if (ISEmailSending) return;

            // Debug keys are read after the state handler.
            HandleInput();

            base.Update(in_GameTime);
        }

        /// <summary>
        /// Sets each live song's volume and pitch every frame, then during a crossfade counts
        /// SongFadeTime down, gives the incoming song 1 - SongFadeTime and the outgoing one
        /// SongFadeTime, and stops the outgoing song when the fade ends.
        /// </summary>
        private void UpdateMusicFades(GameTime in_GameTime)
        {
            // Does nothing while the media player holds the audio. Update has already dropped both
            // instances in that case.
            if (MediaPlayer.State == MediaState.Playing || !MediaPlayer.GameHasControl)
                return;

            // Volume is 0 when muted and 1 otherwise. The crossfade block below overrides this
            // with the fade volumes.
            if (CurrentSong1 != null)
            {
                if (MuteMusic)
                    CurrentSong1.Volume = 0;
                else
                    CurrentSong1.Volume = 1;

                // Pitch tracks the current TimeScale through PeldezaMath.invLerp over
                // MinSpeed..MaxSpeed.
                CurrentSong1.Pitch = PeldezaMath.invLerp(this.TimeScale, MinSpeed, MaxSpeed);
            }
            if (CurrentSong2 != null)
            {
                if (MuteMusic)
                    CurrentSong2.Volume = 0;
                else
                    CurrentSong2.Volume = 1;

                CurrentSong2.Pitch = PeldezaMath.invLerp(this.TimeScale, MinSpeed, MaxSpeed);
            }

            if (IsSongsFading)
            {
                SongFadeTime -= in_GameTime.GetElapsedSeconds();

                // At the end of the fade the timer is held at 0 and the older slot is stopped, so
                // only the newest song keeps looping.
                if (SongFadeTime <= 0)
                {
                    SongFadeTime = 0;
                    IsSongsFading = false;

                    if (PlayingOnSong == 1)
                    {
                        if (CurrentSong2 != null)
                        {
                            CurrentSong2.Stop(true);
                        }
                    }
                    else if (PlayingOnSong == 2)
                    {
                        if (CurrentSong1 != null)
                        {
                            CurrentSong1.Stop(true);
                        }
                    }
                }

                // With SongFadeTime .25 and slot 1 newest, CurrentSong1 gets .75 and CurrentSong2
                // gets .25. At 0 the new song is at full volume and the old one is silent.
                if (PlayingOnSong == 1)
                {
                    if (CurrentSong1 != null)
                        CurrentSong1.Volume = 1 - SongFadeTime;

                    if (CurrentSong2 != null)
                        CurrentSong2.Volume = SongFadeTime;
                }
                else if (PlayingOnSong == 2)
                {
                    if (CurrentSong2 != null)
                        CurrentSong2.Volume = 1 - SongFadeTime;

                    if (CurrentSong1 != null)
                        CurrentSong1.Volume = SongFadeTime;
                }
            }
        }
        #endregion

        #region Game Over stats
        /// <summary>
        /// Call this at the end of the game
        /// </summary>
        /// <returns>IDictionary<string, string></returns>
        public static IDictionary<string, string> GameOverStatisticsStatic()
        {
            // Builds a fresh dictionary of progress and usage counters each call, using fixed keys
            // that are each added once.
            Dictionary<string, string> result = new Dictionary<string, string>();

            result.Add("Best Growth Level", GameManager.GET.PlayerProgress.BestPos.ToString());
            result.Add("Best Virus Level", GameManager.GET.PlayerProgress.BestViral.ToString());
            result.Add("Best Gravity Level", GameManager.GET.PlayerProgress.BestGrav.ToString());
            // Elapsed wall-clock time since the constructor ran, as TimeSpan text.
            result.Add("Time Played", (DateTime.Now - Started).ToString());
            result.Add("Did Attempt Buy", DIDBUY.ToString());
            result.Add("Is trial", g_Constants.GetIsTrial.ToString());
            result.Add("TimesWebsite", TimesWebsite.ToString());
            result.Add("TimesAboutScreen", TimesAboutScreen.ToString());
            result.Add("TimesDied", TimesDied.ToString());
            result.Add("TimesPassedLevel", TimesPassedLevel.ToString());
            result.Add("TimesZoomed", TimesZoomed.ToString());
            result.Add("TimesBentTime", TimesBentTime.ToString());

            return result;
        }

        /// <summary>
        /// Call this at the end of the game
        /// </summary>
        /// <returns>IDictionary<string, string></returns>
        public IDictionary<string, string> GameOverStatistics()
        {
            // Builds the same keys and values as GameOverStatisticsStatic, as an instance method.
            Dictionary<string, string> result = new Dictionary<string, string>();

            result.Add("Best Growth Level", GameManager.GET.PlayerProgress.BestPos.ToString());
            result.Add("Best Virus Level", GameManager.GET.PlayerProgress.BestViral.ToString());
            result.Add("Best Gravity Level", GameManager.GET.PlayerProgress.BestGrav.ToString());
            result.Add("Time Played", (DateTime.Now - Started).ToString());
            result.Add("Did Attempt Buy", DIDBUY.ToString());
            result.Add("Is trial", g_Constants.GetIsTrial.ToString());
            result.Add("TimesWebsite", TimesWebsite.ToString());
            result.Add("TimesAboutScreen", TimesAboutScreen.ToString());
            result.Add("TimesDied", TimesDied.ToString());
            result.Add("TimesPassedLevel", TimesPassedLevel.ToString());
            result.Add("TimesZoomed", TimesZoomed.ToString());
            result.Add("TimesBentTime", TimesBentTime.ToString());

            return result;
        }
        #endregion

        /// <summary>
        /// Draws the loading screen until HasLoaded is set. After that it draws the background
        /// playfield and particles, advances the gameplay fade, and renders the current screen
        /// together with whichever previous screen is still fading out.
        /// </summary>
        protected override void Draw(GameTime in_GameTime)
        {
            // Bloom capture starts before anything is cleared or drawn, including on the loading
            // path.
            NortaLorManager.GameBloom.BeginDraw();

            if (!HasLoaded)
            {
                // The loading path clears to the same dark blue as normal frames, then returns
                // after RenderLoadingScreen has called base.Draw.
                GraphicsDevice.Clear(new Color(0, 0, .07f));

                this.RenderLoadingScreen(in_GameTime);
                return;
            }

            GraphicsDevice.Clear(new Color(0f, 0f, .07f));

            // On the main menu and the level-selection screens the background is drawn in screen
            // space, so camera movement does not shift it. Every other state draws it through the
            // camera.
            if (this.CurrentGameplayState == GameMenuState.MAIN || CurrentGameplayState == GameMenuState.LevelSelectGravity || CurrentGameplayState == GameMenuState.LevelSelectGrowth
                || CurrentGameplayState == GameMenuState.LevelSelectViral)
                g_Camera2D.BeginHudRender(SpriteSortMode.Texture, BlendState.Additive);
            else
                g_Camera2D.BeginCameraRender(SpriteSortMode.Texture, BlendState.Additive);

            // The playfield and particles share one additive batch, drawn under every screen.
            PlayfieldRender.GET.Render(in_GameTime);

            ParticleManager.GET.Render(in_GameTime);

            g_Camera2D.EndRender();

            // ScreenFadeSpeed is 4 per second, so gameplay takes about a quarter second to fade
            // fully in or out.
            if (GameplayState == GameMenuState.GAMEPLAY)
                PeldezaMath.TweenTowards(ref this.GameplayTransition, 0, ScreenFadeSpeed * in_GameTime.GetElapsedSeconds());
            else
                PeldezaMath.TweenTowards(ref this.GameplayTransition, 1, ScreenFadeSpeed * in_GameTime.GetElapsedSeconds());

            // Each case draws the current screen and, where relevant, the screen it came from. The
            // previous screen's Render call moves that screen's fade toward 0, so it fades out
            // over the new one.
            switch (GameplayState)
            {
                case GameMenuState.MAIN:
                    this.RenderMainMenu(in_GameTime);
                    // On returning to the main menu, whichever screen came before is drawn once
                    // more so it can fade out.
                    switch (PreviousGameplayState)
                    {
                        case GameMenuState.ABOUT:
                            RenderAboutScreen(in_GameTime);
                            break;
                        case GameMenuState.GAMEPLAY:
                            RenderGameplay(in_GameTime, GameplayTransition);
                            break;
                        case GameMenuState.HELP:
                            RenderHelp(in_GameTime);
                            break;
                        case GameMenuState.LevelSelectGravity:
                            RenderGravityLevelSelection(in_GameTime);
                            break;
                        case GameMenuState.LevelSelectGrowth:
                            RenderGrowthLevelSelection(in_GameTime);
                            break;
                        case GameMenuState.LevelSelectViral:
                            RenderVirusLevelSelection(in_GameTime);
                            break;
                        case GameMenuState.PAUSED:
                            RenderPause(in_GameTime);
                            break;

                        case GameMenuState.OTHERGAMES:
                            RenderOtherGames(in_GameTime);
                            break;
                        case GameMenuState.Zombies:
                            RenderZombies(in_GameTime);
                            break;
                        case GameMenuState.Delta:
                            RenderDelta(in_GameTime);
                            break;
                        case GameMenuState.Physics:
                            RenderPhysics(in_GameTime);
                            break;
                        case GameMenuState.SmokeFacts:
                            RenderSmokeFacts(in_GameTime);
                            break;
                        case GameMenuState.Blast:
                            RenderBlast(in_GameTime);
                            break;
                    }

                    break;
                case GameMenuState.GAMEPLAY:
                    // Gameplay is drawn with the current transition. The pause overlay is drawn so
                    // a resumed pause fades out, and the main menu is drawn while it fades after
                    // starting a level.
                    this.RenderGameplay(in_GameTime, GameplayTransition);
                    this.RenderPause(in_GameTime);
                    if (this.PreviousGameplayState == GameMenuState.MAIN)
                    {
                        this.RenderMainMenu(in_GameTime);
                    }
                    break;
                // The OTHERGAMES grid is drawn under the about screen so it fades out when ABOUT
                // was entered from there, and stays hidden when ABOUT was opened from the main
                // menu.
                case GameMenuState.ABOUT:
                    RenderAboutScreen(in_GameTime);
                    RenderOtherGames(in_GameTime);
                    break;
                case GameMenuState.PAUSED:
                    // Gameplay is drawn with alpha 0 so the frozen scene stays fully visible under
                    // the pause overlay.
                    this.RenderGameplay(in_GameTime, 0.0f);
                    this.RenderPause(in_GameTime);
                    break;

                // Each selection screen is drawn with the main menu, which fades out because MAIN
                // is no longer current.
                case GameMenuState.LevelSelectGravity:
                    this.RenderGravityLevelSelection(in_GameTime);
                    this.RenderMainMenu(in_GameTime);
                    break;

                case GameMenuState.LevelSelectGrowth:
                    this.RenderGrowthLevelSelection(in_GameTime);
                    this.RenderMainMenu(in_GameTime);
                    break;

                case GameMenuState.LevelSelectViral:
                    this.RenderVirusLevelSelection(in_GameTime);
                    this.RenderMainMenu(in_GameTime);
                    break;
                case GameMenuState.HELP:
                    this.RenderHelp(in_GameTime);

                    // The main menu only fades out behind help when help was opened from it.
                    if (this.PreviousGameplayState == GameMenuState.MAIN)
                    {
                        this.RenderMainMenu(in_GameTime);
                    }
                    break;
                case GameMenuState.OTHERGAMES:
                    RenderOtherGames(in_GameTime);

                    // Only the main menu and the six screens the grid can open are drawn behind
                    // OTHERGAMES. The other listed states add nothing.
                    switch (PreviousGameplayState)
                    {
                        case GameMenuState.HELP:
                            break;
                        case GameMenuState.OTHERGAMES:
                            break;
                        case GameMenuState.LevelSelectViral:
                            break;
                        case GameMenuState.LevelSelectGrowth:
                            break;
                        case GameMenuState.LevelSelectGravity:
                            break;
                        case GameMenuState.MAIN:
                            RenderMainMenu(in_GameTime);
                            break;
                        case GameMenuState.Zombies:
                            RenderZombies(in_GameTime);
                            break;
                        case GameMenuState.Delta:
                            RenderDelta(in_GameTime);
                            break;
                        case GameMenuState.Physics:
                            RenderPhysics(in_GameTime);
                            break;
                        case GameMenuState.SmokeFacts:
                            RenderSmokeFacts(in_GameTime);
                            break;
                        case GameMenuState.Blast:
                            RenderBlast(in_GameTime);
                            break;
                        case GameMenuState.ABOUT:
                            RenderAboutScreen(in_GameTime);
                            break;
                    }
                    break;
                case GameMenuState.Zombies:
                    RenderZombies(in_GameTime);
                    break;
                case GameMenuState.Delta:
                    RenderDelta(in_GameTime);
                    break;
                case GameMenuState.Physics:
                    RenderPhysics(in_GameTime);
                    break;
                case GameMenuState.SmokeFacts:
                    RenderSmokeFacts(in_GameTime);
                    break;
                case GameMenuState.Blast:
                    RenderBlast(in_GameTime);
                    break;
                // Any state without a case throws. Every GameMenuState value this class sets has a
                // case here.
                default:
                    throw new NotImplementedException("no update for this state");
            }

            if (ISEmailSending) return;

            // Skipped while ISEmailSending is set, and always reached on normal loaded frames.
            base.Draw(in_GameTime);
        }

        /// <summary>
        /// Turns a time modifier in -10..10 into TimeScale: 1 to 8 above zero, .25 to 1 at zero and
        /// below. It also sets bloom saturation along a straight line. At 0 the saturation is
        /// 10/10/3 + .35 ≈ .683.
        /// </summary>
        public static void CalculateTime(Main in_Main, float in_TimeFromNeg10To10)
        {
            if (in_TimeFromNeg10To10 > 0)
            {
                // Above zero: 5 gives Lerp(1, 8, .5) = 4.5. Update later clamps that to MaxSpeed
                // 3.
                in_Main.TimeScale = MathHelper.Lerp(1, 8, in_TimeFromNeg10To10 / 10);
            }
            else
            {
                // At or below zero: -5 gives Lerp(.25, 1, .5) = .625, and 0 gives exactly 1, so
                // both branches meet at normal speed.
                in_Main.TimeScale = MathHelper.Lerp(.25f, 1f, (in_TimeFromNeg10To10 + 10) / 10);
            }

            //Make at -10, colors are .35 sat. At 10, colors are 1.017 sat.
            NortaLorManager.GameBloom.Settings.BaseSaturation = (in_TimeFromNeg10To10 + 10) / 10 / 3 + .35f;
        }
    }
}
