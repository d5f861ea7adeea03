// Stand-in for GameDebugTools, an XNA sample library no registry serves: a command console, an
// FPS counter and a frame-time ruler, drawn as overlays over the game. Only what the game calls.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace PerformanceUtility.GameDebugTools
{
    public interface IDebugCommandHost
    {
        void Echo(string text);
    }

    public delegate void DebugCommandExecute(IDebugCommandHost host, string command, IList<string> arguments);

    public class DebugSystem
    {
        public DebugCommandUI DebugCommandUI { get; private set; }
        public FpsCounter FpsCounter { get; private set; }
        public TimeRuler TimeRuler { get; private set; }

        /// <summary>
        /// Adds the three overlays to the game's components.
        /// </summary>
        public static DebugSystem Initialize(Game game, string debugFont)
        {
            DebugSystem system = new DebugSystem();
            system.DebugCommandUI = new DebugCommandUI(game, debugFont);
            system.FpsCounter = new FpsCounter(game, debugFont);
            system.TimeRuler = new TimeRuler(game, debugFont);
            game.Components.Add(system.DebugCommandUI);
            game.Components.Add(system.FpsCounter);
            game.Components.Add(system.TimeRuler);
            return system;
        }
    }

    /// <summary>
    /// Draws text over the game with its own sprite batch and a small white texture.
    /// </summary>
    public abstract class DebugOverlay : DrawableGameComponent
    {
        protected const float TextScale = 0.4f;

        private readonly string fontName;
        protected SpriteBatch SpriteBatch;
        protected SpriteFont Font;
        protected Texture2D White;

        protected DebugOverlay(Game game, string debugFont) : base(game)
        {
            fontName = debugFont;
            DrawOrder = int.MaxValue;
        }

        protected override void LoadContent()
        {
            Font = new ContentManager(Game.Services, "Content").Load<SpriteFont>(fontName);
            SpriteBatch = new SpriteBatch(GraphicsDevice);
            White = new Texture2D(GraphicsDevice, 1, 1);
            White.SetData(new[] { Color.White });
        }

        protected void DrawText(string text, Vector2 position, Color color)
        {
            SpriteBatch.DrawString(Font, text, position, color, 0, Vector2.Zero, TextScale, SpriteEffects.None, 0);
        }
    }

    public class DebugCommandUI : DebugOverlay, IDebugCommandHost
    {
        private const int MaxLines = 16;

        private class CommandInfo
        {
            public string Help;
            public DebugCommandExecute Execute;
        }

        /// <summary>
        /// This stub registers no commands of its own, unlike the sample's DebugCommandUI, which
        /// registers help, cls and echo itself. Only commands the game adds can run.
        /// </summary>
        private readonly Dictionary<string, CommandInfo> commands =
            new Dictionary<string, CommandInfo>(StringComparer.OrdinalIgnoreCase);
        private readonly List<string> lines = new List<string>();
        private string input = "";

        public bool Focused { get; private set; }

        public DebugCommandUI(Game game, string debugFont) : base(game, debugFont)
        {
        }

        public override void Initialize()
        {
            Game.Window.TextInput += OnTextInput;
            base.Initialize();
        }

        public void RegisterCommand(string command, string description, DebugCommandExecute callback)
        {
            commands[command] = new CommandInfo { Help = description, Execute = callback };
        }

        public void Show()
        {
            Focused = true;
        }

        public void Hide()
        {
            Focused = false;
        }

        public void Echo(string text)
        {
            Console.WriteLine(text);
            lines.Add(text);
            if (lines.Count > MaxLines)
            {
                lines.RemoveAt(0);
            }
        }

        /// <summary>
        /// Runs a line as typed: the first word names the command, in any case, and the rest are
        /// its arguments.
        /// </summary>
        public void ExecuteCommand(string line)
        {
            Echo("> " + line);
            List<string> arguments = new List<string>(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            if (arguments.Count == 0) return;

            string command = arguments[0];
            arguments.RemoveAt(0);
            CommandInfo info;
            if (!commands.TryGetValue(command, out info))
            {
                Echo("Unknown command: " + command);
                return;
            }
            try
            {
                info.Execute(this, command, arguments);
            }
            catch (Exception e)
            {
                Echo(command + " failed: " + e.Message + " (" + info.Help + ")");
            }
        }

        private void OnTextInput(object sender, TextInputEventArgs e)
        {
            if (!Focused || e.Key == Keys.OemTilde) return;

            if (e.Key == Keys.Enter)
            {
                string line = input;
                input = "";
                ExecuteCommand(line);
            }
            else if (e.Key == Keys.Back)
            {
                if (input.Length > 0) input = input.Substring(0, input.Length - 1);
            }
            else if (!char.IsControl(e.Character))
            {
                input += e.Character;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            if (!Focused) return;

            float lineHeight = Font.LineSpacing * TextScale;
            Rectangle area = new Rectangle(20, 20, GraphicsDevice.Viewport.Width - 40, (int)(lineHeight * (MaxLines + 1) + 10));
            SpriteBatch.Begin();
            SpriteBatch.Draw(White, area, new Color(0, 0, 0, 200));
            Vector2 position = new Vector2(area.X + 5, area.Y + 5);
            foreach (string line in lines)
            {
                DrawText(line, position, Color.White);
                position.Y += lineHeight;
            }
            DrawText("> " + input + "_", position, Color.Yellow);
            SpriteBatch.End();
        }
    }

    public class FpsCounter : DebugOverlay
    {
        private float fps;
        private int frames;
        private TimeSpan sampleTime;

        public FpsCounter(Game game, string debugFont) : base(game, debugFont)
        {
            Visible = false;
        }

        public override void Update(GameTime gameTime)
        {
            sampleTime += gameTime.ElapsedGameTime;
            if (sampleTime >= TimeSpan.FromSeconds(1))
            {
                fps = frames / (float)sampleTime.TotalSeconds;
                frames = 0;
                sampleTime = TimeSpan.Zero;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            frames++;
            SpriteBatch.Begin();
            DrawText("FPS: " + fps.ToString("0.0"), new Vector2(GraphicsDevice.Viewport.Width - 220, 20), Color.LightGreen);
            SpriteBatch.End();
        }
    }

    /// <summary>
    /// A bar as long as the last frame took, against a 1/60 s mark; ShowLog adds the time in
    /// milliseconds.
    /// </summary>
    public class TimeRuler : DebugOverlay
    {
        private readonly Stopwatch frameWatch = Stopwatch.StartNew();
        private double frameMilliseconds;

        public bool ShowLog { get; set; }

        public TimeRuler(Game game, string debugFont) : base(game, debugFont)
        {
            Visible = false;
        }

        public override void Update(GameTime gameTime)
        {
            frameMilliseconds = frameWatch.Elapsed.TotalMilliseconds;
            frameWatch.Restart();
        }

        public override void Draw(GameTime gameTime)
        {
            const float PixelsPerMillisecond = 20;
            int bottom = GraphicsDevice.Viewport.Height - 40;
            SpriteBatch.Begin();
            SpriteBatch.Draw(White, new Rectangle(20, bottom, (int)(frameMilliseconds * PixelsPerMillisecond), 12), Color.OrangeRed);
            SpriteBatch.Draw(White, new Rectangle(20 + (int)(1000 / 60.0 * PixelsPerMillisecond), bottom - 4, 2, 20), Color.White);
            if (ShowLog)
            {
                DrawText("Frame: " + frameMilliseconds.ToString("0.0") + " ms", new Vector2(20, bottom - 40), Color.White);
            }
            SpriteBatch.End();
        }
    }
}
