/*
 * Checks the save manager and the trial lock. A save followed by a load restores the best levels.
 * Loading a file that was never saved succeeds without calling the reader and creates no file. In
 * the trial, choosing a shut level from the viral level select is refused and the select screen
 * stays open.
 */
using System.IO;
using FactGame2;
using Microsoft.Xna.Framework.Input;
using NORTALOR;
using NORTALOR.OUTPUT;
using Xunit;

namespace CellNameSpace.Tests
{
    [Collection("Game")]
    public class SaveAndTrialTests
    {
        private readonly GameFixture game;

        public SaveAndTrialTests(GameFixture fixture)
        {
            game = fixture;
            game.ToMainMenu();
        }

        [Fact]
        public void ProgressSavedIsReadBack()
        {
            Progress progress = GameManager.GET.PlayerProgress;
            progress.BestViral = 3;
            progress.BestGrav = 1;
            progress.BestPos = 2;
            g_SaveManager.GET.Save(new SaveTask(progress.Save), Progress.XboxSaveFileName(), true);
            // Zeroing the fields before loading means equal values can only come from the file.
            progress.BestViral = progress.BestGrav = progress.BestPos = 0;

            Assert.True(g_SaveManager.GET.Load(progress.Load, Progress.XboxSaveFileName(), false));

            Assert.Equal(new[] { 3, 1, 2 }, new[] { progress.BestViral, progress.BestGrav, progress.BestPos });
        }

        [Fact]
        public void AFileNotSavedYetLoadsAsNothing()
        {
            bool read = false;

            // A missing file counts as a successful load. The reader callback never runs, and no
            // file is created.
            Assert.True(g_SaveManager.GET.Load(reader => read = true, "NotSavedYet.txt", false));
            Assert.False(read);
            Assert.False(File.Exists(game.SaveFile("NotSavedYet.txt")));
        }

        [Fact]
        public void TheTrialKeepsLevelFiveShut()
        {
            Assert.True(g_Constants.GetIsTrial);
            // A best viral level of 14 opens the viral select past the levels the trial allows.
            // Moving left then targets the shut level, and SelectLevelHearingFail must return
            // true.
            GameManager.GET.PlayerProgress.BestViral = 14;
            game.Game.PlayBestViralLevel();
            game.Step(3);

            Assert.True(game.SelectLevelHearingFail(Buttons.LeftThumbstickLeft));

            Assert.Equal(GameMenuState.LevelSelectViral, game.Game.GameplayState);
        }
    }
}
