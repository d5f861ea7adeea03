/*
 * Drives the game's debug console through the shared GameFixture. The test starts an infection
 * level, opens the console with the backtick key, and runs commands through ExecuteCommand. It
 * checks the text each command prints and the game state it changes, then closes the console
 * again.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace CellNameSpace.Tests
{
    [Collection("Game")]
    public class ConsoleTests
    {
        private readonly GameFixture game;

        public ConsoleTests(GameFixture fixture)
        {
            game = fixture;
        }

        /// <summary>
        /// GameFixture.Output captures what the command writes to standard output, so the
        /// assertions can match on the console's reply text.
        /// </summary>
        private string Run(string line)
        {
            return GameFixture.Output(() => game.Game.debugSystem.DebugCommandUI.ExecuteCommand(line));
        }

        [Fact]
        public void CommandsTypedInTheConsoleRunOnTheLevel()
        {
            // Level 4 of the viral set has 40 positive cells and 4 viral ones.
            GameManager.GET.PlayerProgress.BestViral = 3;
            game.Play(main => main.PlayInfection4());

            game.PressKey('`');
            Assert.True(game.Game.debugSystem.DebugCommandUI.Focused);

            // The expected count comes from the cells the level actually built, not from a fixed
            // number.
            int positive = CellManager.GET.GameCells.Count(cell => cell.MyType == CellType.Pos);
            Assert.Contains("There is " + positive + " of type pos", Run("count pos"));

            // The command name is typed in capitals here and still runs; all four viral cells must
            // be gone afterwards.
            Assert.Contains("Killed 4 of type vir", Run("KILL vir"));
            Assert.DoesNotContain(CellManager.GET.GameCells, cell => cell.MyType == CellType.Vir);

            Run("move 10 20");
            Assert.Equal(new Vector2(10, 20), CellManager.GET.PlayerCell.Bod.Position);

            // "change" takes a class, a member and a value; with only one argument, as in the next
            // check, it answers with the expected format instead.
            Run("change CellManager PlayerCellRotation 2");
            Assert.Equal(2f, CellManager.GET.PlayerCellRotation);
            Assert.Contains("Expected format", Run("change maxzoom"));
            Assert.Contains("Unknown command: jump", Run("jump"));

            // "pause" toggles: the first call pauses the game, the second resumes it.
            Assert.Contains("Game paused", Run("pause"));
            Assert.Equal(GameMenuState.PAUSED, game.Game.GameplayState);
            Assert.Contains("Game resumed", Run("pause"));
            Assert.Equal(GameMenuState.GAMEPLAY, game.Game.GameplayState);

            // A second backtick takes focus away from the console.
            game.PressKey('`');
            Assert.False(game.Game.debugSystem.DebugCommandUI.Focused);
        }
    }
}
