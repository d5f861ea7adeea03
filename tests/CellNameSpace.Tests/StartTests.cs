/*
 * Restarts the shared game to check start-up and persistence. The constructor does not go to the
 * main menu, because the first test stops and starts the game itself. The first test follows
 * loading until all four songs and the static sound exist, then holds Start until the game has
 * loaded. The second test saves progress, clears it in memory, restarts and checks it comes back
 * from the file.
 */
using FactGame2;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using NORTALOR.OUTPUT;
using Xunit;

namespace CellNameSpace.Tests
{
    [Collection("Game")]
    public class StartTests
    {
        private readonly GameFixture game;

        public StartTests(GameFixture fixture)
        {
            game = fixture;
        }

        [Fact]
        public void TheGameLoadsThenStartTakesItToTheMainMenuWithMusic()
        {
            game.Stop();
            game.Start();

            // Loading must pass point 50 before the songs and static sound are checked. Twenty
            // more steps must then leave HasLoaded false, because the game waits for Start.
            Assert.True(game.StepUntil(() => GameFixture.Field<int>(game.Game, "ContentLoadPoint") > 50));
            Assert.Equal(4, game.Game.Songs.Count);
            Assert.NotNull(game.Game.SoundStatic);
            game.Step(20);
            Assert.False(game.Game.HasLoaded);

            // Start is held across steps until loading finishes, then released, so the menu does
            // not also receive it as a press.
            game.Pad.Held = Buttons.Start;
            Assert.True(game.StepUntil(() => game.Game.HasLoaded));
            game.Pad.Held = 0;
            game.Step(3);

            Assert.Equal(GameMenuState.MAIN, game.Game.GameplayState);
            Assert.Equal(SoundState.Playing, GameFixture.Field<SoundEffectInstance>(game.Game, "CurrentSong1").State);
        }

        [Fact]
        public void ProgressIsKeptFromOneStartToTheNext()
        {
            game.ToMainMenu();
            GameManager.GET.PlayerProgress.Viral = 2;
            g_SaveManager.GET.Save(new SaveTask(GameManager.GET.PlayerProgress.Save), Progress.XboxSaveFileName(), true);

            game.Stop();
            // A new process would start with no progress in memory.
            GameManager.GET.PlayerProgress = new Progress();
            game.Start();
            game.ToMainMenu();

            // Viral set to 2 before saving is expected to come back as BestViral 2 after the
            // restart.
            Assert.Equal(2, GameManager.GET.PlayerProgress.BestViral);
            game.Game.PlayInfection3();
            // The third infection level is expected to set CurrentLevel to 2.
            Assert.Equal(2, GameManager.GET.CurrentLevel);
        }
    }
}
