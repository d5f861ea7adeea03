/*
 * Owns every cell in play and the physics simulator they live in, building levels by random
 * placement and recycling cells through a pool instead of allocating them during play. LoadContent
 * must run first, because it fills the pool that the AddCell overloads draw from. Cells then move
 * between the pool, GameCells and, for gravity cells, GravityCells through AddCell and RemoveCell.
 * Each frame Update advances cells, applies the level bounds, culls tiny cells and steps the
 * simulator, while Render draws them. BuildLevel, SpawnPlayerCell and ClearCells set up and tear
 * down a level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;
using NORTALOR;
using NORTALOR.RENDERING_2D;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using NORTALOR.MATH;
namespace CellNameSpace
{
    public class CellManager
    {
        /// <summary>
        /// Shared instance created when the type initialises, so its constructor runs before
        /// LoadContent; other code reaches the manager through this field.
        /// </summary>
        public static CellManager GET = new CellManager();
        #region Statics
        /// <summary>
        /// Static counter behind GetRegionID, shared by every caller.
        /// </summary>
        static private int CurrentRegionID = 0;
        static public int GetRegionID
        {
            // Increments before returning, so the first ID handed out is 1 and each read yields a
            // new value.
            get
            {
                CurrentRegionID++;
                return CurrentRegionID;
            }
        }
        #endregion

        #region Constants
        public const float MassForceConstant = 0.062f;
        public const float FireSpeed = 0.08f;
        /// <summary>
        /// Radius of the circular play area around the origin; crossing it removes the cell in
        /// CheckBounds.
        /// </summary>
        public const float LevelBoundsRadius = 2048.0f;
        /// <summary>
        /// Half-width of the rectangular play area, so valid X runs from -1600 to 1600.
        /// </summary>
        public const float LevelBoundsX = 1600.0f;
        /// <summary>
        /// Half-height of the rectangular play area, so valid Y runs from -960 to 960.
        /// </summary>
        public const float LevelBoundsY = 960.0f;
        /// <summary>
        /// Upper bound on BuildLevel's outer loop, so a level that cannot fit its cells still ends.
        /// </summary>
        public const float MaximumBuildAttempts = 16000.0f;


        #endregion

        #region Vars
        public List<Cell> GameCells;
        /// <summary>
        /// Subset of GameCells holding only Grav cells; AddCell and RemoveCell keep the two lists
        /// in step.
        /// </summary>
        public List<Cell> GravityCells;
        /// <summary>
        /// Idle cells waiting for reuse; cells are taken from the front and returned at the end.
        /// </summary>
        List<Cell> CellPool;
        public Cell PlayerCell;
        public Rectangle CellWallSquareRect;

        public float PlayerCellRotation;
        public Texture2D[] CellCores = new Texture2D[6];
        public Texture2D[] CellMembranes = new Texture2D[6];
        public Texture2D CellWall;
        public Texture2D NumberAlternateSprite;

        /// <summary>
        /// Physics world with zero gravity; cell collisions are routed to Cell.CellCollision.
        /// </summary>
        public PhysicsSimulator Space;


        /// <summary>
        /// Holds the current cell in Update because CheckBounds takes the cell by ref, and a List
        /// indexer cannot be passed by ref.
        /// </summary>
        Cell UpdatePassCellHack;

        /// <summary>
        /// Cube of the camera scale, refreshed on each Render.
        /// </summary>
        public float CameraZoomCubed;
        #endregion

        public CellManager()
        {
            // Builds a working simulator and empty lists, but the pool stays empty until
            // LoadContent fills it, so AddCell returns null before then.
            Space = new PhysicsSimulator(new Vector2(0.0f, 0.0f));
            Space.OnBroadCol = Cell.CellCollision;
            GameCells = new List<Cell>();
            CellPool = new List<Cell>();
            GravityCells = new List<Cell>();
        }



        /// <summary>
        /// Places the level's manual cells, then scatters random Vir, Pos, Neg and Vit cells until
        /// in_AttemptCount placements are counted or MaximumBuildAttempts passes run out.
        /// </summary>
        public void BuildLevel(LevelData in_Data, int in_AttemptCount, float in_Margin)
        {
            int MaxFailAttempts = 50;
            int FailAttemptCounter = 0;
            int CellsAdded = 0;
            int VirCellsAdded = 0;
            int PosCellsAdded = 0;
            int NegCellsAdded = 0;
            int VitCellsAdded = 0;

            // Manual cells are copied into pooled cells first, so random placements must avoid
            // them.
            foreach (Cell Manual in in_Data.Manuals)
            {
                AddCell(Manual);
            }

            for (int Attempt = 0; Attempt < MaximumBuildAttempts; Attempt++)
            {
                // CellsAdded also counts forced give-ups from AttemptSpawnDuringLevelBuild, so
                // this limit is always reached once failures pile up.
                if (CellsAdded >= in_AttemptCount)
                {
                    break;
                }
                float CellRadius = 1.0f;

                Vector2 CellPosition = Vector2.Zero;
                // One position is chosen per pass and every type below tries that same spot. Once
                // one succeeds, the later types at zero distance are normally rejected by the
                // overlap test.
                switch (in_Data.BoundsType)
                {
                    case BoundryType.Rectangular:
                        {
                            CellPosition.X = PeldezaMath.RandomFloat(-LevelBoundsX, LevelBoundsX);
                            CellPosition.Y = PeldezaMath.RandomFloat(-LevelBoundsY, LevelBoundsY);
                            break;
                        }
                    case BoundryType.Circular:
                        {
                            CellPosition = PeldezaMath.RadianGetOffset(
                                PeldezaMath.RandomFloat((float)Math.PI * 2.0f),
                                PeldezaMath.RandomFloat(LevelBoundsRadius));
                            break;
                        }
                }

                if (VirCellsAdded < in_Data.VirCells)
                {
                    // Size shrinks from twice the maximum toward the minimum as the build
                    // progresses. With MaxVirCellsSize 40, MinVirCellsSize 10, 100 attempts and 50
                    // cells added, Lerp(80, 10, 0.5) gives 45, and the random factor spreads that
                    // over 36 to 58.5.
                    CellRadius = MathHelper.Lerp(in_Data.MaxVirCellsSize * 2.0f, in_Data.MinVirCellsSize, (float)CellsAdded / (float)in_AttemptCount);
                    CellRadius *= PeldezaMath.RandomFloat(0.8f, 1.3f);

                    if (AttemptSpawnDuringLevelBuild(in_Margin, MaxFailAttempts, ref FailAttemptCounter,
                        ref CellsAdded, CellRadius, ref CellPosition, CellType.Vir))
                    {
                        VirCellsAdded++;
                    }
                    // A radius under 5 ends the whole build at once, not just this type, so later
                    // types get no more cells.
                    if (CellRadius < 5.0f)
                    {
                        return;
                    }
                }
                if (PosCellsAdded < in_Data.PosCells)
                {
                    CellRadius = MathHelper.Lerp(in_Data.MaxPosCellsSize * 2.0f, in_Data.MinPosCellsSize, (float)CellsAdded / (float)in_AttemptCount);
                    CellRadius *= PeldezaMath.RandomFloat(0.8f, 1.3f);

                    if (AttemptSpawnDuringLevelBuild(in_Margin, MaxFailAttempts, ref FailAttemptCounter,
                        ref CellsAdded, CellRadius, ref CellPosition, CellType.Pos))
                    {
                        PosCellsAdded++;
                    }
                    if (CellRadius < 5.0f)
                    {
                        return;
                    }
                }
                if (NegCellsAdded < in_Data.NegCells)
                {
                    CellRadius = MathHelper.Lerp(in_Data.MaxNegCellsSize * 2.0f, in_Data.MinNegCellsSize, (float)CellsAdded / (float)in_AttemptCount);
                    CellRadius *= PeldezaMath.RandomFloat(0.8f, 1.3f);

                    if (AttemptSpawnDuringLevelBuild(in_Margin, MaxFailAttempts, ref FailAttemptCounter,
                        ref CellsAdded, CellRadius, ref CellPosition, CellType.Neg))
                    {
                        NegCellsAdded++;
                    }
                    if (CellRadius < 5.0f)
                    {
                        return;
                    }
                }
                if (VitCellsAdded < GameManager.GET.GetCurrentLevel.VitCells)
                {
                    // Reuses whatever CellRadius the last branch above produced, or 1 if none ran
                    // this pass.
                    if (AttemptSpawnDuringLevelBuild(in_Margin, MaxFailAttempts, ref FailAttemptCounter,
                        ref CellsAdded, CellRadius, ref CellPosition, CellType.Vit))
                    {
                        VitCellsAdded++;
                    }
                }
            }
        }

        /// <summary>
        /// Counts a placement as done either when TryAddCell succeeds or when more than
        /// MaxFailAttempts failures have built up since the last success. The second case lets the
        /// build move on without adding a cell. TryAddCell is still called first, so the cell may
        /// be placed even on a forced count.
        /// </summary>
        private bool AttemptSpawnDuringLevelBuild(float in_Margin, int MaxFailAttempts, ref int FailAttemptCounter,
            ref int CellsAdded, float CellRadius, ref Vector2 CellPosition, CellType TypeToSpawn)
        {
            if ((TryAddCell(TypeToSpawn, CellPosition, CellRadius, in_Margin)) || (FailAttemptCounter > MaxFailAttempts))
            {
                CellsAdded++;
                FailAttemptCounter = 0;
                return true;
            }
            else
            {
                FailAttemptCounter++;
                return false;
            }
        }

        /// <summary>
        /// Rejects the spot if it comes within in_Margin of any live cell or crosses the
        /// rectangular bounds, and otherwise adds a motionless cell there. The rectangle test
        /// applies whatever the level's BoundsType.
        /// </summary>
        public bool TryAddCell(CellType in_Type, Vector2 in_Position, float in_Radius, float in_Margin)
        {
            for (int CellIndex = 0; CellIndex < GameCells.Count; CellIndex++)
            {
                if (CircularCollision(GameCells[CellIndex].Bod.Position, in_Position, GameCells[CellIndex].Radius, in_Radius, in_Margin))
                {
                    return false;
                }
            }
            if (CheckRectBounds(in_Position, in_Radius))
            { return false; }

            AddCell(in_Type, in_Radius, in_Position, Vector2.Zero);
            return true;
        }

        /// <summary>
        /// Touching counts as colliding: with radii 10 and 20 and margin 5 the limit is 35, and a
        /// distance of exactly 35 returns true.
        /// </summary>
        public bool CircularCollision(Vector2 in_Position1, Vector2 in_Position2, float in_Radius1, float in_Radius2, float in_Margin)
        {
            float CheckDistance = in_Radius1 + in_Radius2 + in_Margin;
            float DistanceApart = Vector2.Distance(in_Position1, in_Position2);

            if (DistanceApart > CheckDistance)
            {
                return false;
            }
            return true;
        }

        public void LoadContent()
        {
            // Replaces the simulator and all lists, so any cells from before are dropped, then
            // fills the pool with 1000 fresh cells.
            Space = new PhysicsSimulator(new Vector2(0.0f, 0.0f));
            Space.OnBroadCol = Cell.CellCollision;
            GameCells = new List<Cell>();
            CellPool = new List<Cell>();
            GravityCells = new List<Cell>();

            for (int i = 0; i < 1000; i++)
            {
                CellPool.Add(new Cell());
            }
        }

        /// <summary>
        /// Tags the new cell as ejected by the player or by AI, but only if the pool provided one.
        /// </summary>
        public Cell AddCell(CellType in_Type, float in_Radius, Vector2 in_Position, Vector2 in_Velocity, bool in_EjectedByPlayer)
        {
            Cell NewCell = AddCell(in_Type, in_Radius, in_Position, in_Velocity);
            if (NewCell != null)
            {
                if (in_EjectedByPlayer)
                {
                    NewCell.GetEjectedByPlayer = true;
                }
                else
                {
                    NewCell.GetEjectedByAI = true;
                }
            }
            return NewCell;
        }
        /// <summary>
        /// Returns null when the pool is empty, so callers must handle a missing cell. Otherwise
        /// the pooled cell is rebuilt with the new type, radius, position and velocity.
        /// </summary>
        public Cell AddCell(CellType in_Type, float in_Radius, Vector2 in_Position, Vector2 in_Velocity)
        {
            if (CellPool.Count < 1)
            {
                return null;
            }
            Cell NewCell = CellPool[0];
            if (NewCell == null)
            {
                return null;
            }
            CellPool.RemoveAt(0);
            NewCell.Rebuild(in_Type, in_Radius, in_Position, in_Velocity);
            GameCells.Add(NewCell);
            if (NewCell.MyType == CellType.Grav)
            {
                GravityCells.Add(NewCell);
            }
            return NewCell;
        }

        /// <summary>
        /// Copies type, radius, position, velocity and the MustBeCollectedByPlayer flag from a
        /// template cell, as BuildLevel does for manual cells.
        /// </summary>
        public Cell AddCell(Cell in_CopyFromCell)
        {
            if (CellPool.Count < 1)
            {
                return null;
            }
            Cell NewCell = CellPool[0];
            CellPool.RemoveAt(0);
            NewCell.Rebuild(in_CopyFromCell.MyType, in_CopyFromCell.Radius, in_CopyFromCell.Bod.Position, in_CopyFromCell.Bod.LinearVelocity);
            NewCell.MustBeCollectedByPlayer = in_CopyFromCell.MustBeCollectedByPlayer;
            GameCells.Add(NewCell);
            if (NewCell.MyType == CellType.Grav)
            {
                GravityCells.Add(NewCell);
            }
            return NewCell;
        }

        /// <summary>
        /// Reads PlayerCell's body for the distance even when no sound is played, so PlayerCell
        /// must be set before any removal.
        /// </summary>
        public void RemoveCell(Cell in_Cell, bool in_PlaySound)
        {
            float CellDistanceOut = Vector2.Distance(PlayerCell.Bod.position, in_Cell.Bod.position);

            float CameraScaleCubed = NORTALOR.RENDERING_2D.g_Camera2D.Scale * NORTALOR.RENDERING_2D.g_Camera2D.Scale * NORTALOR.RENDERING_2D.g_Camera2D.Scale;

            // Places the distance between a near limit of 1/scale³ and a far limit of 450/scale³,
            // caps it and flips it so closer pops give larger values. At scale 1, a cell about 225
            // away gives about 0.5.
            float PanValue = PeldezaMath.invLerp(CellDistanceOut, 1.0f / CameraScaleCubed, 450.0f / CameraScaleCubed);
            PeldezaMath.CapValue(ref PanValue);
            PanValue = 1.0f - PanValue;

            if (in_PlaySound)
            {
                // Passed to SoundEffect.Play as volume (a third of PanValue) and as pitch (from
                // the game speed), with centred pan.
                Main.GET.SoundBubblePop.Play(PanValue / 3.0f, PeldezaMath.invLerp(Main.GET.TimeScale, Main.GET.MinSpeed, Main.GET.MaxSpeed), 0.0f);
            }
            // Zeroes motion and takes the body and geometry out of the simulator before pooling,
            // so a reused cell carries no leftover movement.
            in_Cell.Bod.LinearVelocity = Vector2.Zero;
            in_Cell.Bod.AngularVelocity = 0.0f;
            Space.Remove(in_Cell.Bod);
            Space.Remove(in_Cell.Geo);
            if (in_Cell.MyType == CellType.Grav)
            {
                GravityCells.Remove(in_Cell);
            }
            GameCells.Remove(in_Cell);
            CellPool.Add(in_Cell);
        }



        /// <summary>
        /// Order matters: cells update first, then bounds are applied, then tiny cells are culled,
        /// and only then is the simulator stepped.
        /// </summary>
        public void Update(GameTime in_GameTime)
        {
            for (int i = 0; i < GameCells.Count; i++)
            {
                GameCells[i].Update(in_GameTime);
            }

            for (int i = 0; i < GameCells.Count; i++)
            {
                UpdatePassCellHack = GameCells[i];
                if (CheckBounds(ref UpdatePassCellHack, true))
                {
                    // CheckBounds returns true only when it removed the cell. The list has then
                    // shifted down, so the index is stepped back to visit the cell that moved into
                    // this slot.
                    i--;
                }
            }
            for (int i = 0; i < GameCells.Count; i++)
            {
                // Cells under radius 1.3 are popped with sound, except the player and cells
                // flagged MustBeCollectedByPlayer.
                if (!GameCells[i].MustBeCollectedByPlayer &&
                    (GameCells[i].MyType != CellType.Player) && (GameCells[i].Radius < 1.3f))
                {
                    RemoveCell(GameCells[i], true);
                    i--;
                }
            }
            // Simulator step scales with the game's TimeScale, so slowing time slows the physics.
            Space.Update(23.0f * Main.GET.TimeScale);
        }

        public void Render(GameTime in_GameTime)
        {
            // Cells get alpha 0 while a hint is fully shown. Otherwise they get 1 minus the level
            // start text alpha, so text at 0.25 gives cells 0.75.
            float AlphaFactor = 1.0f;
            if (GameManager.GET.IsShowingHintFullAlpha)
            {
                AlphaFactor = 0.0f;
            }
            else
            {
                AlphaFactor = (GameManager.GET.LevelStartTextAlpha - 1.0f) * -1;
            }
            CameraZoomCubed = NORTALOR.RENDERING_2D.g_Camera2D.Scale * NORTALOR.RENDERING_2D.g_Camera2D.Scale * NORTALOR.RENDERING_2D.g_Camera2D.Scale;

            for (int i = 0; i < GameCells.Count; i++)
            {
                // Number drawing is turned off while the game is paused.
                bool DrawNumber = (Main.GET.GameplayState != GameMenuState.PAUSED);

                GameCells[i].Render(in_GameTime, AlphaFactor, DrawNumber);
            }

        }


        /// <summary>
        /// Draws the box outline from its four corners in order, with the last line closing back to
        /// the first corner.
        /// </summary>
        public void DrawAABB(AABB aabb, Color color)
        {
            Vector2[] verts = new Vector2[4];
            verts[0] = new Vector2(aabb.Min.X, aabb.Min.Y);
            verts[1] = new Vector2(aabb.Max.X, aabb.Min.Y);
            verts[2] = new Vector2(aabb.Max.X, aabb.Max.Y);
            verts[3] = new Vector2(aabb.Min.X, aabb.Max.Y);

            g_Camera2D.RenderLine(verts[0], verts[1], color);
            g_Camera2D.RenderLine(verts[1], verts[2], color);
            g_Camera2D.RenderLine(verts[2], verts[3], color);
            g_Camera2D.RenderLine(verts[3], verts[0], color);
        }


        public void ClearCells()
        {
            // The decrement and increment cancel, so the index stays 0 and the first cell is
            // removed each pass until the list is empty. No sounds play.
            for (int Cell = 0; Cell < GameCells.Count; Cell--, Cell++)
            {
                RemoveCell(GameCells[Cell], false);
            }
            // The small step runs once before and once after pooled cells have their velocity
            // zeroed.
            Space.Update(0.01f);
            for (int Cell = 0; Cell < CellPool.Count; Cell++)
            {
                CellPool[Cell].Bod.LinearVelocity = Vector2.Zero;
            }
            Space.Update(0.01f);
        }

        /// <summary>
        /// Sets PlayerCell from the pool; if the pool is empty it stays null.
        /// </summary>
        internal void SpawnPlayerCell()
        {
            //Add our cell using the StartingSize, and StartingPosition.
            PlayerCell = AddCell(CellType.Player, GameManager.GET.GetCurrentLevel.PlayerStartingSize, GameManager.GET.GetCurrentLevel.PlayerSpawnPosition, new Vector2(0.0f, 0.0f));
            //Don't begin at Rest ;)
            if ((GameManager.GET.GetCurrentLevel.Gravitys.Count > 0))
            {
                // Scale factor applied to the starting speed below.
                double OrbitalAngle = System.Math.Tan(45.0);
                Vector2Double SpawnPosition = new Vector2Double(GameManager.GET.GetCurrentLevel.PlayerSpawnPosition.X,
                    GameManager.GET.GetCurrentLevel.PlayerSpawnPosition.Y);
                double edgeAngle = PeldezaMath.RadianGetAngle(GameManager.GET.GetCurrentLevel.PlayerSpawnPosition);


                // Negating the spawn point gives a vector pointing at the origin, and its squared
                // length is compared with the squared boundary radius.
                SpawnPosition *= -1;
                double Distance = SpawnPosition.LengthSquared();
                // Both values are squared lengths.
                const double PERIMITER = (double)LevelBoundsRadius * LevelBoundsRadius;


                double Force = PeldezaMath.SlowLerp(PERIMITER, Distance);
                // Force is 1 minus the SlowLerp result, then scales the vector toward the origin.
                Force = (Force - 1.0) * -1.0;
                Vector2Double TempVel = SpawnPosition * Force;

                TempVel *= 0.00067f;
                TempVel *= OrbitalAngle;

                // Only the magnitude is kept; the velocity is rebuilt along the spawn point's own
                // angle.
                TempVel = PeldezaMath.RadianGetOffset(edgeAngle, TempVel.Length());

                // Writes to the last cell in GameCells, which is the player cell just added when
                // the pool supplied one.
                GET.GameCells[GET.GameCells.Count - 1].Bod.LinearVelocity = TempVel.ToVector2() / 16.0f;
            }
        }
        /// <summary>
        /// True when the circle crosses any edge: X 1590 with radius 20 reaches 1610, which exceeds
        /// 1600.
        /// </summary>
        public bool CheckRectBounds(Vector2 in_Position, float in_Radius)
        {
            return ((in_Position.X + in_Radius > LevelBoundsX) ||
            (in_Position.X - in_Radius < -LevelBoundsX) ||
                (in_Position.Y + in_Radius > LevelBoundsY) ||
                (in_Position.Y - in_Radius < -LevelBoundsY));
        }

        /// <summary>
        /// In rectangular levels it pushes the cell back inside and always returns false. In
        /// circular levels it removes a cell past the rim and returns true. in_HitBounds only gates
        /// the rectangular push-back.
        /// </summary>
        public bool CheckBounds(ref Cell in_Cell, bool in_HitBounds)
        {
            switch (GameManager.GET.GetCurrentLevel.BoundsType)
            {
                case BoundryType.Rectangular:
                    {
                        float diff = 0.0f;

                        if (in_Cell.Bod.Position.X + in_Cell.Radius > LevelBoundsX)
                        {
                            if (in_HitBounds)
                            {
                                // Overlap past the edge, e.g. X 1595 with radius 10 gives 5, so
                                // the cell moves to 1590 and an X velocity of 4 becomes -3.6.
                                diff = (in_Cell.Bod.Position.X + in_Cell.Radius) - (LevelBoundsX);
                                in_Cell.Bod.position -= new Vector2(diff, 0.0f);
                                in_Cell.Bod.LinearVelocity.X *= -0.9f;
                            }
                        }
                        else if (in_Cell.Bod.Position.X - in_Cell.Radius < -LevelBoundsX)
                        {
                            if (in_HitBounds)
                            {
                                diff = (in_Cell.Bod.Position.X - in_Cell.Radius) + (LevelBoundsX);
                                in_Cell.Bod.position -= new Vector2(diff, 0.0f);

                                in_Cell.Bod.LinearVelocity.X *= -0.9f;
                            }

                        }
                        if (in_Cell.Bod.Position.Y + in_Cell.Radius > LevelBoundsY)
                        {
                            if (in_HitBounds)
                            {
                                diff = (in_Cell.Bod.Position.Y + in_Cell.Radius) - (LevelBoundsY);
                                in_Cell.Bod.position -= new Vector2(0.0f, diff);
                                in_Cell.Bod.LinearVelocity.Y *= -0.9f;

                            }
                        }
                        else if (in_Cell.Bod.Position.Y - in_Cell.Radius < -LevelBoundsY)
                        {
                            if (in_HitBounds)
                            {
                                diff = (in_Cell.Bod.Position.Y - in_Cell.Radius) + (LevelBoundsY);
                                in_Cell.Bod.position -= new Vector2(0.0f, diff);
                                in_Cell.Bod.LinearVelocity.Y *= -0.9f;

                            }
                        }
                        break;
                    }
                case BoundryType.Circular:
                    {
                        float Length = in_Cell.Bod.Position.Length();
                        if (Length + in_Cell.Radius > LevelBoundsRadius)
                        {
                            // Leaving the circle kills the player unless the level is already won,
                            // and counts the death.
                            if (GameManager.GET.State != GameState.WON && in_Cell.MyType == CellType.Player)
                            {
                                GameManager.GET.State = GameState.DEAD;
                                Main.TimesDied++;
                            }

                            // Emits 25 bursts of two sparks and one warp particle, 75 particles in
                            // all, around the cell's area before removing it.
                            for (int Index = 0; Index < 25; Index++)
                            {
                                Vector2 VelOffset = in_Cell.Bod.position + PeldezaMath.RandomVector(in_Cell.Radius, -in_Cell.Radius);
                                ParticleManager.GET.AddParticle(ParticleType.PlayerSpark,
                                    VelOffset, in_Cell.Bod.LinearVelocity, in_Cell.Radius / 40.0f);
                                ParticleManager.GET.AddParticle(ParticleType.PlayerSpark,
                                    VelOffset, in_Cell.Bod.LinearVelocity, in_Cell.Radius / 40.0f);

                                ParticleManager.GET.AddWarpParticle(ParticleType.Warp1, VelOffset,
                                    in_Cell.Bod.LinearVelocity, in_Cell.Radius / 40.0f);
                            }
                            RemoveCell(in_Cell, true);
                            return true;
                        }
                        break;
                    }
            }
            return false;
        }
    }
}
