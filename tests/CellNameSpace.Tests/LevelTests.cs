using System.IO;
using System.Linq;
using FactGame2;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace CellNameSpace.Tests
{
    [Collection("Game")]
    public class LevelTests
    {
        private readonly GameFixture game;

        public LevelTests(GameFixture fixture)
        {
            game = fixture;
        }

        private static string Layout()
        {
            return string.Join(";", CellManager.GET.GameCells.Select(cell => cell.MyType + " " + cell.Radius + " " + cell.Bod.Position));
        }

        [Fact]
        public void AnUnlockedLevelStartsAndALockedOneFailsAndStays()
        {
            game.ToMainMenu();
            GameManager.GET.PlayerProgress.BesViral = 0;
            GameManager.GET.PlayerProgress.HasVeiwedHelp = true;
            game.Game.PlayBestViralLevel();
            game.Step(3);

            Assert.True(game.SelectLevelHearingFail(Buttons.LeftThumbstickRight));
            Assert.Equal(GameMenuState.LevelSelectViral, game.Game.GameplayState);

            game.Press(Buttons.LeftThumbstickLeft);
            game.Press(Buttons.A);
            Assert.Equal(GameMenuState.GAMEPLAY, game.Game.GameplayState);
            Assert.Equal(LevelSet.VIRAL, GameManager.GET.CurrentLevelSet);
            Assert.Equal(0, GameManager.GET.CurrentLevel);
        }

        [Fact]
        public void ALevelBuildsTheSameFromItsSeed()
        {
            game.Play(main => main.PlayGravity1());
            GameManager.GET.StartLevel();
            string first = Layout();
            Assert.True(CellManager.GET.GameCells.Count > 50);

            GameManager.GET.StartLevel();

            Assert.Equal(first, Layout());
        }

        [Fact]
        public void FiringShrinksThePlayerAndSpawnsABlob()
        {
            game.Play(main => main.PlayInfection1());
            Cell player = CellManager.GET.PlayerCell;
            float mass = player.Bod.Mass;
            int cells = CellManager.GET.GameCells.Count;

            game.Press(Buttons.RightTrigger);

            Assert.True(player.Bod.Mass < mass * 0.97f);
            Assert.True(CellManager.GET.GameCells.Count > cells);
            Assert.Contains(CellManager.GET.GameCells, cell => cell.MyType == CellType.Pos && cell.GetEjectedByPlayer);
        }

        [Fact]
        public void AbsorbingEveryCellWinsThenASavesAndStartsTheNextLevel()
        {
            GameManager.GET.PlayerProgress.BesViral = 0;
            game.Play(main => main.PlayInfection1());
            Cell player = CellManager.GET.PlayerCell;
            var targets = CellManager.GET.GameCells.Where(cell => cell.MustBeCollectedByPlayer).ToList();
            Assert.Equal(3, targets.Count);

            float mass = player.Bod.Mass;
            float targetMass = targets[0].Bod.Mass;
            player.Bod.Position = targets[0].Bod.Position;
            Assert.True(game.StepUntil(() => GameManager.GET.GetCollectedByPlayer == 1));
            Assert.DoesNotContain(targets[0], CellManager.GET.GameCells);
            Assert.InRange(player.Bod.Mass, mass + targetMass * 0.99f, mass + targetMass * 1.01f);

            foreach (Cell target in targets.Skip(1))
            {
                player.Bod.Position = target.Bod.Position;
                game.Step(3);
            }
            Assert.Equal(GameState.WON, GameManager.GET.State);

            game.Press(Buttons.A);
            Assert.Equal(1, GameManager.GET.CurrentLevel);
            Assert.Equal(GameState.PLAYING, GameManager.GET.State);
            Assert.Equal("1", File.ReadAllLines(game.SaveFile(Progress.XboxSaveFileName()))[0]);
        }

        [Fact]
        public void HoldingBackRestartsTheLevel()
        {
            game.Play(main => main.PlayInfection1());
            CellManager.GET.PlayerCell.Bod.Position = new Vector2(300, 300);

            game.Pad.Held = Buttons.Back;
            Assert.True(game.StepUntil(() => GameManager.GET.HintTime < GameManager.FadeGone));
            game.Pad.Held = 0;

            Assert.Equal(Vector2.Zero, CellManager.GET.PlayerCell.Bod.Position);
            Assert.Equal(GameMenuState.GAMEPLAY, game.Game.GameplayState);
        }

        [Fact]
        public void StartPausesAndResumesAndBackHeldInThePauseLeavesForTheMenu()
        {
            game.Play(main => main.PlayInfection1());

            game.Press(Buttons.Start);
            Assert.Equal(GameMenuState.PAUSED, game.Game.GameplayState);
            game.Press(Buttons.Start);
            Assert.Equal(GameMenuState.GAMEPLAY, game.Game.GameplayState);

            Assert.True(game.StepUntil(() => game.Game.GameplayTransition == 0));
            game.Press(Buttons.Start);
            Assert.Equal(GameMenuState.PAUSED, game.Game.GameplayState);
            game.Pad.Held = Buttons.Back;
            Assert.True(game.StepUntil(() => game.Game.GameplayState == GameMenuState.MAIN));
            game.Pad.Held = 0;
        }
    }
}
