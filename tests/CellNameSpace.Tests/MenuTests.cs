/*
 * Drives the shared game's main menu with simulated pad and key presses, then checks what each
 * input changes: the cursor index, the menu state, save files, sprites and debug toggles. Every
 * test in the "Game" collection shares one GameFixture. The constructor puts the game back on the
 * main menu so each test starts from the same screen. Private game fields are read and written by
 * name through the fixture's Field and SetField helpers. The audio test undoes its toggle and its
 * save in a finally block so later tests see the original setting.
 */
using System.Collections.Generic;
using System.IO;
using BloomPostprocess;
using FactGame2;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using NORTALOR;
using NORTALOR.OUTPUT;
using Xunit;

namespace CellNameSpace.Tests
{
    /// <summary>
    /// xUnit runs the classes of one collection one at a time against a single shared fixture, so
    /// tests here never drive the game in parallel.
    /// </summary>
    [Collection("Game")]
    public class MenuTests
    {
        private readonly GameFixture game;

        public MenuTests(GameFixture fixture)
        {
            game = fixture;
            // xUnit builds a new instance for every test, so this reset runs before each one.
            game.ToMainMenu();
        }

        /// <summary>
        /// Gives the tests direct control of the main menu's cursor, so a test can start on a
        /// chosen item without pressing its way there.
        /// </summary>
        private int MenuIndex
        {
            get { return GameFixture.Field<int>(game.Game, "MainMenuINDEX"); }
            set { GameFixture.SetField(game.Game, "MainMenuINDEX", value); }
        }

        /// <summary>
        /// Reads the state only after Press returns, so the assertion sees the screen that the
        /// button led to.
        /// </summary>
        private GameMenuState StateAfter(Buttons press)
        {
            game.Press(press);
            return game.Game.GameplayState;
        }

        [Fact]
        public void TheCursorWrapsOnTheGridAThenOpensALevelSelectAndBackHeldQuits()
        {
            // The expected indexes fit a grid of two rows of three: down from 0 gives 3 and wraps
            // back to 0, left from 0 wraps to 2, right from 2 wraps to 0, up from 0 wraps to 3,
            // and two rights take 3 to 5.
            MenuIndex = 0;
            game.Press(Buttons.LeftThumbstickDown);
            Assert.Equal(3, MenuIndex);
            game.Press(Buttons.LeftThumbstickDown);
            Assert.Equal(0, MenuIndex);
            game.Press(Buttons.LeftThumbstickLeft);
            Assert.Equal(2, MenuIndex);
            game.Press(Buttons.LeftThumbstickRight);
            Assert.Equal(0, MenuIndex);
            game.Press(Buttons.LeftThumbstickUp);
            Assert.Equal(3, MenuIndex);
            game.Press(Buttons.LeftThumbstickRight);
            game.Press(Buttons.LeftThumbstickRight);
            Assert.Equal(5, MenuIndex);

            MenuIndex = 1;
            Assert.Equal(GameMenuState.LevelSelectGrowth, StateAfter(Buttons.A));
            Assert.Equal(GameMenuState.MAIN, StateAfter(Buttons.B));

            // A single tap of Back must not quit. Only holding it across several steps does, and
            // StepUntil reports whether the exit came.
            game.Press(Buttons.Back);
            Assert.False(game.HasExited);
            game.Pad.Held = Buttons.Back;
            Assert.True(game.StepUntil(() => game.HasExited));
        }

        [Fact]
        public void HelpOpensFromTheMenuAndAtTheFirstLevelAndClosesBackToEach()
        {
            Assert.Equal(GameMenuState.HELP, StateAfter(Buttons.X));
            Assert.Equal(GameMenuState.MAIN, StateAfter(Buttons.B));

            // Clearing the viewed flag makes the first infection level open help by itself within
            // three steps. The flag is then written to its own save file as the text "True".
            GameManager.GET.PlayerProgress.HasViewedHelp = false;
            game.Game.PlayInfection1();
            game.Step(3);
            Assert.Equal(GameMenuState.HELP, game.Game.GameplayState);
            Assert.Equal("True", File.ReadAllText(game.SaveFile(Progress.Patch1p5SaveFileName)).Trim());
            Assert.Equal(GameMenuState.GAMEPLAY, StateAfter(Buttons.A));
        }

        [Fact]
        public void OtherGamesAndAboutOpenAndCloseBack()
        {
            MenuIndex = 5;
            Assert.Equal(GameMenuState.OTHERGAMES, StateAfter(Buttons.A));
            // Starts the other-games cursor at 0 so one press down lands on the entry that opens
            // the Zombies page.
            game.Game.AddSelectINDEX = 0;
            game.Press(Buttons.LeftThumbstickDown);
            Assert.Equal(GameMenuState.Zombies, StateAfter(Buttons.A));
            Assert.Equal(GameMenuState.OTHERGAMES, StateAfter(Buttons.B));

            // After returning from Zombies, one press right must land on index 4, the entry that
            // opens About.
            game.Press(Buttons.LeftThumbstickRight);
            Assert.Equal(4, game.Game.AddSelectINDEX);
            Assert.Equal(GameMenuState.ABOUT, StateAfter(Buttons.A));
            Assert.Equal(GameMenuState.OTHERGAMES, StateAfter(Buttons.B));
            Assert.Equal(GameMenuState.MAIN, StateAfter(Buttons.Back));
        }

        [Fact]
        public void BuyInTheTrialAsksToSignIn()
        {
            // Item 4 is the buy entry. In the trial it only asks for a sign-in, which shows up in
            // the captured output, and the menu stays on MAIN.
            MenuIndex = 4;
            string output = GameFixture.Output(() => game.Press(Buttons.A));

            Assert.Contains("Guide: sign-in", output);
            Assert.Equal(GameMenuState.MAIN, game.Game.GameplayState);
        }

        [Fact]
        public void TheAudioToggleFlipsItsSpriteAndTheChoiceIsSaved()
        {
            // Item 3 of the private button list is the audio toggle. Its sprite reference is kept
            // so the swap and the restore can be checked by identity.
            var buttons = GameFixture.Field<List<MenuItem>>(game.Game, "MenuButtons");
            Texture2D sprite = buttons[3].Sprite;
            bool muted = game.Game.MuteMusic;
            MenuIndex = 3;
            try
            {
                game.Press(Buttons.A);
                Assert.Equal(!muted, game.Game.MuteMusic);
                Assert.NotSame(sprite, buttons[3].Sprite);

                g_SaveManager.GET.Save(new SaveTask(GameManager.GET.PlayerProgress.Save), Progress.XboxSaveFileName(), true);
                // The Xbox save file stores the mute choice as bool text on its fourth line (index
                // 3).
                Assert.Equal((!muted).ToString(), File.ReadAllLines(game.SaveFile(Progress.XboxSaveFileName()))[3]);
            }
            finally
            {
                // Pressing again flips the setting back and resaves, so the file and the sprite
                // return to what they were before the test.
                game.Press(Buttons.A);
                g_SaveManager.GET.Save(new SaveTask(GameManager.GET.PlayerProgress.Save), Progress.XboxSaveFileName(), true);
            }
            Assert.Same(sprite, buttons[3].Sprite);
        }

        [Fact]
        public void TheBZAndCKeysCycleBloomAndShowTheCounters()
        {
            BloomSettings settings = NortaLorManager.GameBloom.Settings;
            // IndexOf gives -1 when the current settings are not a preset. The expected next
            // preset is then (−1 + 1) % length = 0, and the last preset likewise wraps to 0.
            int preset = System.Array.IndexOf(BloomSettings.PresetSettings, settings);
            bool fps = game.Game.debugSystem.FpsCounter.Visible;
            bool log = game.Game.debugSystem.TimeRuler.ShowLog;

            game.PressKey('b');
            game.PressKey('z');
            game.PressKey('c');

            // The assertions check the combined effect of the three keys: one step forward in the
            // bloom presets, a flipped FPS counter, a visible time ruler and a flipped log.
            Assert.Same(BloomSettings.PresetSettings[(preset + 1) % BloomSettings.PresetSettings.Length], NortaLorManager.GameBloom.Settings);
            Assert.Equal(!fps, game.Game.debugSystem.FpsCounter.Visible);
            Assert.True(game.Game.debugSystem.TimeRuler.Visible);
            Assert.Equal(!log, game.Game.debugSystem.TimeRuler.ShowLog);
        }

        [Fact]
        public void GameOverStatisticsReportTheBestLevels()
        {
            Progress progress = GameManager.GET.PlayerProgress;
            // Statistics come back as strings keyed by readable names. Time Played must contain no
            // minus sign.
            progress.BestPos = 4;
            progress.BestViral = 2;
            progress.BestGrav = 1;

            IDictionary<string, string> statistics = game.Game.GameOverStatistics();

            Assert.Equal("4", statistics["Best Growth Level"]);
            Assert.Equal("2", statistics["Best Virus Level"]);
            Assert.Equal("1", statistics["Best Gravity Level"]);
            Assert.DoesNotContain("-", statistics["Time Played"]);
        }
    }
}
