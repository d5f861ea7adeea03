/*
 * Plays levels through the shared GameFixture and checks gameplay rules: level-select locking,
 * seeded layouts, reuse of pooled cells, wall highlights, firing, virus ejection under time warp,
 * winning with saving, and restarting or pausing from the pad. Input goes through the fixture's
 * virtual pad (Press or Pad.Held) and frames are stepped, with state read between frames from
 * GameManager.GET and CellManager.GET. Private fields are reached by reflection. The fixture is
 * shared, so each test sets the progress it relies on, such as BestViral.
 */
using System;
using System.Collections.Generic;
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

        /// <summary>
        /// Joins each cell's type, radius and position with ";", so two builds compare equal only
        /// when every cell matches, in the same order.
        /// </summary>
        private static string Layout()
        {
            return string.Join(";", CellManager.GET.GameCells.Select(cell => cell.MyType + " " + cell.Radius + " " + cell.Bod.Position));
        }

        [Fact]
        public void AnUnlockedLevelStartsAndALockedOneFailsAndStays()
        {
            game.ToMainMenu();
            // BestViral 0 leaves only level 0 open; moving right to the next level's cell must
            // play the fail sound and leave the game on level select.
            GameManager.GET.PlayerProgress.BestViral = 0;
            GameManager.GET.PlayerProgress.HasViewedHelp = true;
            game.Game.PlayBestViralLevel();
            game.Step(3);

            Assert.True(game.SelectLevelHearingFail(Buttons.LeftThumbstickRight));
            Assert.Equal(GameMenuState.LevelSelectViral, game.Game.GameplayState);

            // Moving back left to level 0 and pressing A starts it: gameplay state, viral set,
            // level 0.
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
            // The first layout is taken from an explicit StartLevel, so both builds go through the
            // same call; more than 50 cells keeps the comparison meaningful.
            GameManager.GET.StartLevel();
            string first = Layout();
            Assert.True(CellManager.GET.GameCells.Count > 50);

            GameManager.GET.StartLevel();

            Assert.Equal(first, Layout());
        }

        [Fact]
        public void APooledCellRebuiltAsAGravityWellDropsItsAnimation()
        {
            game.Play(main => main.PlayGravity1());
            // The removed cell is moved to the front of CellPool, so AddCell is expected to reuse
            // that very instance, which Assert.Same confirms.
            Cell cell = CellManager.GET.GameCells.First(other => other.MyType == CellType.Pos);
            CellManager.GET.RemoveCell(cell, false);
            var pool = GameFixture.Field<List<Cell>>(CellManager.GET, "CellPool");
            pool.Remove(cell);
            pool.Insert(0, cell);

            Assert.Same(cell, CellManager.GET.AddCell(CellType.Grav, 40, new Vector2(300, 300), Vector2.Zero));
            // Render draws the gravity core only for a cell with no animation.
            Assert.False(GameFixture.Field<bool>(cell, "HasAnimation"));
        }

        [Fact]
        public void AHighlightOnACircularWallSitsWhereItPoints()
        {
            game.ToMainMenu();
            var highlight = new Highlight();
            highlight.Reset(BoundryType.Circular, true);

            // Rotation 0 faces +Y, as the bottom wall's highlight does on a rectangular level.
            Vector2 facing = new Vector2(-(float)Math.Sin(highlight.Rot), (float)Math.Cos(highlight.Rot));
            // The facing vector is (-sin Rot, cos Rot). At Rot = π/2 that is (-1, 0), so the
            // highlight would then have to sit within 1 unit of (-2048, 0).
            Assert.True(Vector2.Distance(facing * 2048, highlight.Pos) < 1);
        }

        [Fact]
        public void FiringShrinksThePlayerAndSpawnsABlob()
        {
            game.Play(main => main.PlayInfection1());
            Cell player = CellManager.GET.PlayerCell;
            float mass = player.Bod.Mass;
            int cells = CellManager.GET.GameCells.Count;

            // Press holds the right trigger for 3 frames and then releases it.
            game.Press(Buttons.RightTrigger);

            // The player must lose more than 3% of its mass, and a new positive cell marked as
            // ejected by the player must appear.
            Assert.True(player.Bod.Mass < mass * 0.97f);
            Assert.True(CellManager.GET.GameCells.Count > cells);
            Assert.Contains(CellManager.GET.GameCells, cell => cell.MyType == CellType.Pos && cell.GetEjectedByPlayer);
        }

        [Fact]
        public void AVirusEjectsWithTheSameEffectUnderTimeWarp()
        {
            GameManager.GET.PlayerProgress.BestViral = 3;
            game.Play(main => main.PlayInfection4());
            Cell virus = CellManager.GET.GameCells.First(cell => cell.MyType == CellType.Vir);
            // Picks a cell with a different radius and more than 12% of the virus's mass, then
            // places the virus 10 units beyond touching it, on the +X side.
            Cell other = CellManager.GET.GameCells.First(cell => cell != virus && cell.Radius != virus.Radius && cell.Bod.Mass > virus.Bod.Mass * 0.12f);
            virus.Bod.Position = other.Bod.Position + new Vector2(other.Radius + virus.Radius + 10, 0);
            // Saved so that each Eject call starts from the same virus size.
            float mass = virus.Bod.Mass, radius = virus.Radius;

            // The forces on the virus and on its blob, times the time scale: a physics step turns
            // that into the change of speed.
            Vector2[] Eject(float timeScale)
            {
                virus.Bod.Mass = mass;
                virus.Radius = radius;
                virus.Bod.ResetDynamics();
                // TimeTillAIMove is set to -1 before the update; the blob is then read as the last
                // cell in GameCells.
                GameFixture.SetField(virus, "TimeTillAIMove", -1f);
                game.Game.TimeScale = timeScale;
                virus.Update(new GameTime());
                Cell blob = CellManager.GET.GameCells.Last();
                // The forces are read from the bodies' private field and multiplied by the time
                // scale. If a force F is read at scale 1, then at scale 2 the field must hold F/2
                // for the two lengths to match to 2 decimals.
                return new[] { virus.Bod, blob.Bod }.Select(body => GameFixture.Field<Vector2>(body, "force") * timeScale).ToArray();
            }
            try
            {
                Vector2[] normal = Eject(1);
                Vector2[] warped = Eject(2);
                Assert.NotEqual(Vector2.Zero, normal[0]);
                Assert.Equal(normal[0].Length(), warped[0].Length(), 2);
                Assert.Equal(normal[1].Length(), warped[1].Length(), 2);
            }
            finally
            {
                // Resets the time scale so that later tests in the shared game run at normal
                // speed.
                game.Game.TimeScale = 1;
            }
        }

        [Fact]
        public void AbsorbingEveryCellWinsThenASavesAndStartsTheNextLevel()
        {
            GameManager.GET.PlayerProgress.BestViral = 0;
            game.Play(main => main.PlayInfection1());
            Cell player = CellManager.GET.PlayerCell;
            var targets = CellManager.GET.GameCells.Where(cell => cell.MustBeCollectedByPlayer).ToList();
            // Infection level 1 has exactly three cells the player must collect.
            Assert.Equal(3, targets.Count);

            float mass = player.Bod.Mass;
            float targetMass = targets[0].Bod.Mass;
            player.Bod.Position = targets[0].Bod.Position;
            Assert.True(game.StepUntil(() => GameManager.GET.GetCollectedByPlayer == 1));
            Assert.DoesNotContain(targets[0], CellManager.GET.GameCells);
            // The player's mass must grow by the target's mass, within 1%.
            Assert.InRange(player.Bod.Mass, mass + targetMass * 0.99f, mass + targetMass * 1.01f);

            foreach (Cell target in targets.Skip(1))
            {
                player.Bod.Position = target.Bod.Position;
                game.Step(3);
            }
            Assert.Equal(GameState.WON, GameManager.GET.State);

            // A after the win moves on to level 1, playing again, and the save file's first line
            // then reads "1".
            game.Press(Buttons.A);
            Assert.Equal(1, GameManager.GET.CurrentLevel);
            Assert.Equal(GameState.PLAYING, GameManager.GET.State);
            Assert.Equal("1", File.ReadAllLines(game.SaveFile(Progress.XboxSaveFileName()))[0]);
        }

        [Fact]
        public void HoldingBackRestartsTheLevel()
        {
            game.Play(main => main.PlayInfection1());
            // Moves the player off the origin, so a restart shows up as the position returning to
            // zero.
            CellManager.GET.PlayerCell.Bod.Position = new Vector2(300, 300);

            game.Pad.Held = Buttons.Back;
            // Play left HintTime at FadeGone + 1, so a value below FadeGone shows that the hint
            // timer started again.
            Assert.True(game.StepUntil(() => GameManager.GET.HintTime < GameManager.FadeGone));
            game.Pad.Held = 0;

            Assert.Equal(Vector2.Zero, CellManager.GET.PlayerCell.Bod.Position);
            Assert.Equal(GameMenuState.GAMEPLAY, game.Game.GameplayState);
        }

        [Fact]
        public void StartPausesAndResumesAndBackHeldInThePauseLeavesForTheMenu()
        {
            game.Play(main => main.PlayInfection1());

            // The first Start pauses the game and the second resumes it.
            game.Press(Buttons.Start);
            Assert.Equal(GameMenuState.PAUSED, game.Game.GameplayState);
            game.Press(Buttons.Start);
            Assert.Equal(GameMenuState.GAMEPLAY, game.Game.GameplayState);

            // Waits for the resume transition to finish before pausing again; Back is then held in
            // the pause until the main menu appears.
            Assert.True(game.StepUntil(() => game.Game.GameplayTransition == 0));
            game.Press(Buttons.Start);
            Assert.Equal(GameMenuState.PAUSED, game.Game.GameplayState);
            game.Pad.Held = Buttons.Back;
            Assert.True(game.StepUntil(() => game.Game.GameplayState == GameMenuState.MAIN));
            game.Pad.Held = 0;
        }
    }
}
