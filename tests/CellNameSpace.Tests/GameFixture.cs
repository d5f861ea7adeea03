using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SdlVirtualPad;
using Xunit;

namespace CellNameSpace.Tests
{
    /// <summary>
    /// Runs the game as Program joins it (Main plus the pad stand-in) on its own thread, under the
    /// display the test command gives, with saves in a temporary folder. The game waits at the end
    /// of each frame's update until a test steps it, so tests read and change its state between
    /// frames. Every game runs on the same thread, as MonoGame keeps to the thread of the first.
    /// </summary>
    public class GameFixture : IDisposable
    {
        private class Gate : GameComponent
        {
            public readonly SemaphoreSlim Go = new SemaphoreSlim(0);
            public readonly SemaphoreSlim Done = new SemaphoreSlim(0);
            public volatile bool Stop;
            public volatile Action Work;

            public Gate(Game game) : base(game)
            {
                UpdateOrder = int.MaxValue;
            }

            public override void Update(GameTime gameTime)
            {
                if (Stop) return;
                Action work = Work;
                Work = null;
                if (work != null) work();
                Done.Release();
                Go.Wait();
                if (Stop) Game.Exit();
            }
        }

        public readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "cell-tests-" + Guid.NewGuid().ToString("N"));

        public Main Game { get; private set; }
        public VirtualGamePad Pad { get; private set; }

        private readonly Thread thread;
        private readonly SemaphoreSlim startRequested = new SemaphoreSlim(0);
        private readonly ManualResetEventSlim ready = new ManualResetEventSlim();
        private volatile Gate gate;
        private volatile bool running;
        private volatile bool closing;
        private Exception failure;

        public GameFixture()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", SaveFolder);
            thread = new Thread(RunGames);
            thread.Start();
            Start();
        }

        /// <summary>
        /// Starts a new game; it waits at the end of its first update.
        /// </summary>
        public void Start()
        {
            ready.Reset();
            startRequested.Release();
            ready.Wait();
            WaitFrame();
        }

        private void RunGames()
        {
            while (true)
            {
                startRequested.Wait();
                if (closing) return;
                if (Game != null) ForgetLastGame();
                running = true;
                try
                {
                    using (var game = new Main())
                    {
                        Pad = new VirtualGamePad(game);
                        gate = new Gate(game);
                        game.Components.Add(Pad);
                        game.Components.Add(gate);
                        Game = game;
                        ready.Set();
                        game.Run();
                    }
                }
                catch (Exception e)
                {
                    failure = e;
                }
                running = false;
                ready.Set();
                if (gate != null) gate.Done.Release();
            }
        }

        /// <summary>
        /// MonoGame runs one game per process: after the first it would delete the first game's
        /// closed GL context again, and would not set up sound again. A new start needs both.
        /// </summary>
        private static void ForgetLastGame()
        {
            const BindingFlags Internal = BindingFlags.NonPublic | BindingFlags.Static;
            ((List<IntPtr>)typeof(GraphicsDevice).GetField("_disposeContexts", Internal).GetValue(null)).Clear();
            FieldInfo soundState = typeof(SoundEffect).GetField("_systemState", Internal);
            soundState.SetValue(null, Enum.ToObject(soundState.FieldType, 0));
        }

        /// <summary>
        /// Ends the game and waits until it has gone.
        /// </summary>
        public void Stop()
        {
            if (!running) return;
            gate.Stop = true;
            gate.Go.Release();
            while (running) Thread.Sleep(10);
        }

        public bool HasExited
        {
            get { return !running; }
        }

        private void WaitFrame()
        {
            if (!gate.Done.Wait(TimeSpan.FromSeconds(60)) || failure != null)
            {
                throw new Exception("The game stopped", failure);
            }
        }

        public void Step(int frames = 1)
        {
            for (int i = 0; i < frames && running; i++)
            {
                gate.Go.Release();
                WaitFrame();
            }
        }

        /// <summary>
        /// Runs the action on the game's thread, which holds the graphics device, during the next
        /// frame's update.
        /// </summary>
        public void OnGameThread(Action action)
        {
            Exception error = null;
            gate.Work = () =>
            {
                try { action(); }
                catch (Exception e) { error = e; }
            };
            Step();
            if (error != null) throw new Exception("On the game's thread", error);
        }

        /// <summary>
        /// Steps until the condition holds; false if it never did within the seconds.
        /// </summary>
        public bool StepUntil(Func<bool> condition, double seconds = 10)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition() && watch.Elapsed.TotalSeconds < seconds && running)
            {
                Step();
            }
            return condition();
        }

        [StructLayout(LayoutKind.Explicit, Size = 56)]
        private struct SdlKeyboardEvent
        {
            [FieldOffset(0)] public uint Type;
            [FieldOffset(12)] public byte State;
            [FieldOffset(20)] public int Sym;
        }

        [DllImport("libSDL2-2.0.so.0")]
        private static extern int SDL_PushEvent(ref SdlKeyboardEvent keyEvent);

        /// <summary>
        /// Types a key on the keyboard, as SDL reports it to MonoGame (sym: the key's character).
        /// </summary>
        public void PressKey(char sym)
        {
            SdlKeyboardEvent keyEvent = new SdlKeyboardEvent { Type = 0x300, State = 1, Sym = sym };
            SDL_PushEvent(ref keyEvent);
            Step(3);
            keyEvent.Type = 0x301;
            keyEvent.State = 0;
            SDL_PushEvent(ref keyEvent);
            Step(3);
        }

        /// <summary>
        /// Holds pad buttons long enough for the game to see them down, then lets go.
        /// </summary>
        public void Press(Buttons buttons)
        {
            Pad.Held |= buttons;
            Step(3);
            Pad.Held &= ~buttons;
            Step(3);
        }

        /// <summary>
        /// Presses A on the level select's cell, after moving the cursor there; true if that
        /// played the fail sound.
        /// </summary>
        public bool SelectLevelHearingFail(Buttons cursorMove)
        {
            Press(cursorMove);
            Pad.Held = Buttons.A;
            bool failed = StepUntil(() => WasPlayed(Game.MenuFail), 2);
            Pad.Held = 0;
            Step(3);
            return failed;
        }

        /// <summary>
        /// Past the loading screen (START, as a player does), then the main menu.
        /// </summary>
        public void ToMainMenu()
        {
            if (!running) Start();
            if (!Game.HasLoaded)
            {
                Pad.Held |= Buttons.Start;
                Assert.True(StepUntil(() => Game.HasLoaded));
            }
            Pad.Held = 0;
            Game.GameplayState = GameMenuState.MAIN;
            Step(3);
        }

        /// <summary>
        /// Starts a level from the main menu through one of the game's own play handlers, with
        /// the hint already over, and waits for the screen to fade in.
        /// </summary>
        public void Play(Action<Main> playHandler)
        {
            ToMainMenu();
            GameManager.GET.PlayerProgress.HasViewedHelp = true;
            playHandler(Game);
            GameManager.GET.HintTime = GameManager.FadeGone + 1;
            Assert.True(StepUntil(() => Game.GameplayTransition == 0));
        }

        public string SaveFile(string name)
        {
            return Path.Combine(SaveFolder, NORTALOR.g_Constants.TitleName, name);
        }

        /// <summary>
        /// What the game and its stand-ins write to standard output while the action runs.
        /// </summary>
        public static string Output(Action action)
        {
            TextWriter standardOutput = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(standardOutput);
            }
            return output.ToString();
        }

        /// <summary>
        /// Reads a field the game keeps to itself.
        /// </summary>
        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);
        }

        public static void SetField(object owner, string name, object value)
        {
            owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(owner, value);
        }

        /// <summary>
        /// Whether the sound has been started and not yet cleared away: MonoGame keeps the
        /// instances it plays in a pool until the next frame finds them stopped.
        /// </summary>
        public static bool WasPlayed(SoundEffect sound)
        {
            Type pool = typeof(SoundEffect).Assembly.GetType("Microsoft.Xna.Framework.Audio.SoundEffectInstancePool");
            var playing = (List<SoundEffectInstance>)pool.GetField("_playingInstances", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            return playing.Exists(instance => Field<SoundEffect>(instance, "_effect") == sound);
        }

        public void Dispose()
        {
            Stop();
            closing = true;
            startRequested.Release();
            thread.Join();
            if (Directory.Exists(SaveFolder)) Directory.Delete(SaveFolder, true);
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
