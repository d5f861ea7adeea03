/*
 * Models one circular cell in the game, backed by a Farseer body and geometry, whose mass is kept
 * at pi times its radius squared. A pooled cell is prepared by Rebuild, which also adds it to the
 * physics space. Each frame Update pulls it toward a gravity cell, runs player input or the virus
 * AI (both of which shoot off a small Pos cell and push the shooter the other way), and refreshes
 * its bounding box. Collisions go through CellCollision to MergeCells, which moves mass from the
 * smaller cell to the bigger one. Render draws the wall, membrane and core layers, fading or
 * skipping them by zoom level. All of this reads and writes shared state on CellManager,
 * GameManager and Main.
 */
using System;
using Microsoft.Xna.Framework;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using NORTALOR.RENDERING_2D;
using NORTALOR.MATH;
using System.Collections.Generic;
using NORTALOR.CONTROLLERS;

namespace CellNameSpace
{
    public class Cell
    {
        /// <summary>
        /// After a merge, a cell whose radius has dropped to 4 or less is removed from the game
        /// instead of keeping its reduced mass.
        /// </summary>
        public const float MinCellRadius = 4.0f;
        /// <summary>
        /// Also used as the divisor for the warp particle scale around must-be-collected cells, so
        /// a cell of radius 20 gets scale 1.
        /// </summary>
        public const float PowerUpRadius = 20.0f;

        /// <summary>
        /// Units of core transition per second, so CoreChangeTime goes from 0 to 1 in 2 seconds
        /// once a cell has vitamins.
        /// </summary>
        public const float CoreChangeRate = 0.5f;
        /// <summary>
        /// Seconds taken for the eject tint to fade, because Render subtracts elapsed time divided
        /// by this value from a tween that starts at 1.
        /// </summary>
        const float EjectionColorTimeMax = 1.5f;
        /// <summary>
        /// Step added to or taken from Main.GET.TimeScaleMod on each frame LB or RB is held. The
        /// result is clamped to -10..10.
        /// </summary>
        public const float TimeWarpSpeed = 0.2f;
        /// <summary>
        /// Used for two things: the per-frame zoom step while the D-pad is held, and the share of
        /// mass (3%) a virus cell ejects on each AI move.
        /// </summary>
        public const float ZoomSpeed = 0.03f;

        public float WallCull = 2;
        public float WallFadeOut = 4;
        /// <summary>
        /// Thresholds on on-screen pixel fill for ZoomRenderOptimisation. A core fades out between
        /// 20 and 10 and is hidden below 10. A membrane fades between 30 and 20 and is hidden below
        /// 20.
        /// </summary>
        public float CoreCull = 10;
        public float CoreFadeOut = 20;
        public float MembraneCull = 20;
        public float MembraneFadeOut = 30;
        /// <summary>
        /// Stays at -1 until Rebuild assigns CellManager.GetRegionID.
        /// </summary>
        public int ID = -1;
        bool EjectedByAI = false;
        bool EjectedByPlayer = false;

        /// <summary>
        /// Tint strength for recently ejected cells. Both setters below reset it to 1, and Render
        /// runs it down to 0 over EjectionColorTimeMax seconds.
        /// </summary>
        float EjectColorTweenTime = 0;
        

        /// <summary>
        /// Setting either flag, true or false, restarts the eject tint at full strength. Render
        /// relies on this and then forces the tween back to 0 after clearing the flags.
        /// </summary>
        public bool GetEjectedByAI
        {
            get
            {
                return EjectedByAI;
            }

            set
            {
                EjectedByAI = value;
                EjectColorTweenTime = 1;
            }
        }
        public bool GetEjectedByPlayer
        {
            get
            {
                return EjectedByPlayer;
            }

            set
            {
                EjectedByPlayer = value;
                EjectColorTweenTime = 1;
            }
        }

        #region MEMBER DATA
        /// <summary>
        /// Decides which sprites are drawn, which update branch runs, and how mass moves in
        /// MergeCells.
        /// </summary>
        public CellType MyType;
        public float Radius;
        public Color CellColor;
        public float Rotation;
        /// <summary>
        /// Radius is the game-side size, and Bod.Mass is kept at pi * Radius^2 by Rebuild,
        /// MergeCells and the ejection code.
        /// </summary>
        public float Fraction;
        public bool Overlap=false;
        public int ProxyId;

        /// <summary>
        /// Bod and Geo both carry this cell in their Tag, so physics callbacks can get back to the
        /// Cell.
        /// </summary>
        public Body Bod;
        public Geom Geo;

        /// <summary>
        /// When such a cell is absorbed, GameManager is told whether a player-side cell took it.
        /// Update also sprays gold glitter around it.
        /// </summary>
        public bool MustBeCollectedByPlayer = false;

        /// <summary>
        /// Random spin multipliers set by the parameterless constructor. Render multiplies the
        /// shared Rotation by RotMulti1 for the wall, RotMulti2 for the membrane and RotMulti3 for
        /// the core, so the layers turn at different rates and directions.
        /// </summary>
        public float RotMulti1 = 1;
        float RotMulti2 = 1;
        float RotMulti3 = 1;

        /// <summary>
        /// Pairs a squared distance with RealPos, the index of the cell in the list it was measured
        /// from, so that list can be looked up again after sorting.
        /// </summary>
        public struct DistSort
        {
            public int RealPos;
            public float Dist;
            public DistSort(int ListPos, float Distance)
            {
                Dist = Distance;
                RealPos = ListPos;
            }
        }
        /// <summary>
        /// Orders by squared distance truncated to int, so two distances that truncate to the same
        /// integer compare as equal.
        /// </summary>
        class SortDistanceAscending : IComparer<DistSort>
        {
            private static IComparer<DistSort> comparer = new SortDistanceAscending();

            public int Compare(DistSort a, DistSort b)
            { return (int)a.Dist - (int)b.Dist; }

            public static IComparer<DistSort> Comparer
            { get { return comparer; } }
        }
        /// <summary>
        /// Reused scratch list for PullTowardsNearestGravity. It is cleared every call rather than
        /// reallocated.
        /// </summary>
        List<DistSort> NearestGravityCells = new List<DistSort>(8);

        //animation for membranes
        float MembraneAnimationTime;
        float MembraneAnimationSpeed;
        int MembraneAnimationFrames;

        //Animation for cores
        float AnimationTime;
        float AnimationSpeed;
        int AnimationFrames;
        bool HasAnimation = false;
        
        /// <summary>
        /// Goes from 0 to 1 after a cell gets vitamins. In Render it cross-fades the cell's own
        /// core sprite into the vitamin sprite.
        /// </summary>
        float CoreChangeTime = 0;

        bool InternalHasVitamins;

        //AI members
        float TimeTillAIMove = 0;
        /// <summary>
        /// Both are set from the time scale modifier in ControlSchemeDan: red at one end of the
        /// -10..10 range, blue at the other.
        /// </summary>
        float TimeColorTweenFloat = 0.5f;
        Color TimeTweenColor = Color.White;
        /// <summary>
        /// Scratch lists for GetAiSeekPoint. NearestCells holds candidate cells by distance.
        /// SmallOnes and BigOnes hold offset vectors to nearby smaller and larger cells.
        /// </summary>
        List<DistSort> NearestCells = new List<DistSort>(512);
        List<Vector2> SmallOnes = new List<Vector2>(10);
        List<Vector2> BigOnes = new List<Vector2>(10);
        /// <summary>
        /// Set by GetAiSeekPoint when more larger cells than smaller ones are close by.
        /// </summary>
        bool AIRunningAway = false;

        /// <summary>
        /// Radius divided by 226, used as the base sprite scale. It is recomputed on every Render
        /// call that is not culled or at zero alpha.
        /// </summary>
        public float RenderRadius;
        public Color WallColor;
        Color CoreColor;
        #endregion

        #region GET/SET
        /// <summary>
        /// Neg and Grav cells silently ignore writes, so they can never carry vitamins. The field
        /// is still reset directly in Rebuild.
        /// </summary>
        public bool HasVitamins
        {
            get
            {
                return InternalHasVitamins;
            }
            set
            {
                if (MyType != CellType.Neg && MyType != CellType.Grav)
                {
                    InternalHasVitamins = value;
                }
            }
        }

        #endregion
        /// <summary>
        /// Positions the body and sets its speed directly, but unlike Rebuild it does not set the
        /// mass from the radius or add the body to the physics space.
        /// </summary>
        public Cell(CellType in_Type, float in_Radius, Vector2 in_Pos, Vector2 in_Velocity, bool in_MustBeCollected = false)
        {

            //create a body
            Bod = FarseerGames.FarseerPhysics.Factories.BodyFactory.Instance.CreateRectangleBody(1, 1, 10);
            
            // The Tag back-reference is what CellCollision uses to get each Cell from the
            // arbiter's geometries.
            Bod.Tag = this;

            //create my collision rectangle
            Geo = FarseerGames.FarseerPhysics.Factories.GeomFactory.Instance.CreateRectangleGeom(Bod, 1, 1, 10);
            Geo.Tag = this;



            MyType = in_Type;
            Radius = in_Radius;

            Bod.position = in_Pos;
            Bod.LinearVelocity = in_Velocity;


            MustBeCollectedByPlayer = in_MustBeCollected;
        }
        /// <summary>
        /// Pooled-cell constructor: it only creates the physics objects and random spin values.
        /// Rebuild must run before the cell is used.
        /// </summary>
        public Cell()
        {
            //create a body
            Bod = FarseerGames.FarseerPhysics.Factories.BodyFactory.Instance.CreateRectangleBody(1, 1, 10);
           
            Bod.Tag = this;

            //create my collision rectangle
            Geo = FarseerGames.FarseerPhysics.Factories.GeomFactory.Instance.CreateRectangleGeom(Bod, 1, 1, 10);
            Geo.Tag = this;
            
            // Random starting angle, plus per-layer spin factors in -1.5..1.5, -2..2 and
            // -1.5..1.5. A negative factor spins that layer backwards.
            Rotation = PeldezaMath.RandomFloat(MathHelper.TwoPi);
            RotMulti1 = PeldezaMath.RandomFloat(-1.5f, 1.5f);
            RotMulti2 = PeldezaMath.RandomFloat(-2, 2);
            RotMulti3 = PeldezaMath.RandomFloat(-1.5f, 1.5f);
        }

        /// <summary>
        /// Collision handler: the broad phase pairs geometries, and this checks for real circle
        /// contact using the summed radii before merging.
        /// </summary>
        public static void CellCollision(Arbiter in_Arbiter)
        {
            float RadiusA = in_Arbiter.GeometryA.Tag.Radius;
            float RadiusB = in_Arbiter.GeometryB.Tag.Radius;
            Vector2 PositionA = in_Arbiter.GeometryA.AABB.Position;
            Vector2 PositionB = in_Arbiter.GeometryB.AABB.Position;
            // Compares squared values so no square root is needed. For radii 10 and 20, a merge is
            // only tried when the squared centre distance is at most 900.
            float TotalR = RadiusA + RadiusB;
            TotalR *= TotalR;
            float DistSquared = Vector2.DistanceSquared(PositionA, PositionB);

            if (DistSquared > TotalR) return;

            //we have collision two of our cells have come into contact
            MergeCells(in_Arbiter.GeometryA.Tag, in_Arbiter.GeometryB.Tag);
        }
        /// <summary>
        /// Moves the overlap out of the smaller cell and into the larger one as mass. For example,
        /// radii 10 and 20 with centres 25 apart overlap by 5, so the small cell drops to radius 5
        /// (mass 78.5). The big cell's mass of about 1256.6 gains the 235.6 lost, about 1492.2,
        /// giving radius about 21.8.
        /// </summary>
        public static void MergeCells(Cell in_CellA, Cell in_CellB)
        {
            Cell SmallCell;
            Cell BigCell;

            // When the radii are equal, in_CellA is treated as the smaller cell.
            if (in_CellA.Radius > in_CellB.Radius)
            {
                SmallCell = in_CellB;
                BigCell = in_CellA;
            }
            else
            {
                SmallCell = in_CellA;
                BigCell = in_CellB;
            }


            // Uses body positions, while CellCollision used AABB positions. Only a real overlap of
            // CutR > 0 goes on.
            float Dist = Vector2.Distance(SmallCell.Bod.Position, BigCell.Bod.Position);
            float TotalR = SmallCell.Radius + BigCell.Radius;

            float CutR = TotalR - Dist;
            if (CutR <= 0) return;


            // Masses are taken before anything changes, because the mass moved is oldMass1 minus
            // the small cell's new area.
            float oldMass1 = SmallCell.Bod.Mass;
            float oldMass2 = BigCell.Bod.Mass;

            SmallCell.Radius -= CutR;
            if (SmallCell.Radius < 0) SmallCell.Radius = 0;

            float NewMass1 = SmallCell.Radius * SmallCell.Radius;
            NewMass1 = (float)(System.Math.PI * NewMass1);

            // The push on the big cell is the relative velocity times the mass lost by the small
            // cell, times 0.062, divided by the time scale. SmallCell.Bod.Mass is still the old
            // mass here, since it is only overwritten further down.
            Vector2 Force = SmallCell.Bod.LinearVelocity - BigCell.Bod.LinearVelocity;
            Force *= SmallCell.Bod.Mass - NewMass1;
            Force *= 62000 * 0.000001f;
            Force /= Main.GET.TimeScale;

            // A cell at or below MinCellRadius is removed instead of shrunk. For a
            // must-be-collected cell, the game manager is first told whether the player, or a cell
            // the player ejected, took it.
            if (SmallCell.Radius <= MinCellRadius)
            {
                if (SmallCell.MustBeCollectedByPlayer)
                {
                    if (BigCell.MyType == CellType.Player || BigCell.GetEjectedByPlayer)
                    {
                        GameManager.GET.PlayerCollectedCell();
                    }
                    else
                    {
                        GameManager.GET.CollectionCellDestroyed();
                    }
                }
                CellManager.GET.RemoveCell(SmallCell, true);
            }
            else
            {
                SmallCell.Bod.Mass = NewMass1;
            }

            // Absorbing part of a Vit cell gives the big cell vitamins, unless the big cell is Neg
            // or Grav, where the setter ignores the write.
            if (SmallCell.MyType == CellType.Vit)
            {
                BigCell.HasVitamins = true;
                SmallCell.HasVitamins = true;
            }
            // Result of the branches below. A vitamin-carrying cell eating a Neg cell gains mass.
            // When exactly one of the pair is Neg in any other case, the big cell loses that mass
            // instead. When both or neither are Neg, it gains mass. For example, a 1256.6 mass Pos
            // cell that loses 235.6 to a Neg cell drops to 1021, radius about 18.0.
            float MassToAdd=0;
            if ((BigCell.HasVitamins && SmallCell.MyType == CellType.Neg))
            {
                MassToAdd = oldMass1 - NewMass1;
            }
            else if(SmallCell.MyType == CellType.Neg && BigCell.MyType != CellType.Neg ||
                    SmallCell.MyType != CellType.Neg && BigCell.MyType == CellType.Neg)
            {
                if (SmallCell.MyType == CellType.Neg && BigCell.HasVitamins)
                {
                    MassToAdd = oldMass1 - NewMass1;
                }
                else
                {
                    MassToAdd = -(oldMass1 - NewMass1);
                }
            }
            else
            {
                MassToAdd = oldMass1 - NewMass1;
            }
            oldMass2 += MassToAdd;
            // The radius is rebuilt from the new area so that mass = pi * r^2 still holds.
            float NewRadius = (float)System.Math.Sqrt(oldMass2 / System.Math.PI);
            
            if (SmallCell.MyType == CellType.Player || BigCell.MyType == CellType.Player)
            {
                Main.GET.DidSomethingMergeThisFrame = true;
            }
            BigCell.Bod.Mass = oldMass2;
            BigCell.Radius = NewRadius;
            // Gravity cells take the mass but are never pushed by a merge.
            if (BigCell.MyType != CellType.Grav)
            {
                BigCell.Bod.ApplyForce(Force);
            }
            
            // Any growth of the player checks for a win. Any other merge checks for a loss, for
            // example when an enemy has grown past the player.
            if (BigCell.MyType == CellType.Player)
            {
                GameManager.GET.CheckWinState();
            }
            else
            {
                GameManager.GET.CheckLoseState();
            }
            CellManager.GET.CheckBounds(ref BigCell, true);
        }
        #region UPDATE

        /// <summary>
        /// Recycles a pooled cell: it clears eject, vitamin and collection state, sets size and
        /// mass, and puts the body and geometry back into the physics space. The launch velocity is
        /// applied as a force scaled by 1/TimeScale instead of being set directly.
        /// </summary>
        public void Rebuild(CellType in_CellType, float in_Radius, Vector2 in_Position, Vector2 in_Velocity)
        {
            ID = CellManager.GetRegionID;
            EjectedByPlayer = false;
            EjectedByAI = false;
            CoreChangeTime = 0;
            InternalHasVitamins = false;
            MustBeCollectedByPlayer = false;

            MyType = in_CellType;
            Radius = in_Radius;
            Bod.Position = in_Position;
            // Radius 10 gives mass about 314.2, the same area rule MergeCells uses.
            Bod.Mass = MathHelper.Pi * (Radius * Radius);
            Geo.Update();
            //this is just for future use, we can use it to deactivate a cell and reactivate it later, rather than recreate
            CellManager.GET.Space.Add(Geo);
            CellManager.GET.Space.Add(Bod);
            Bod.ApplyForce(in_Velocity/ Main.GET.TimeScale);

            MembraneAnimationTime = PeldezaMath.RandomFloat(0,300);
            MembraneAnimationSpeed = 10;
            MembraneAnimationFrames = 60;

            // Every type except Grav gets a 60-frame core animation starting at a random frame.
            // Grav cells draw a static core sprite instead.
            if (in_CellType == CellType.Vit)
            {
                in_Radius = Cell.PowerUpRadius;
               
                CellColor = Color.GreenYellow;
                // Runs after MyType is set, so the HasVitamins setter accepts it for Vit cells.
                HasVitamins = true;
                AnimationTime = PeldezaMath.RandomFloat(0, 300);
                AnimationSpeed = 10;
                AnimationFrames = 60;
                HasAnimation = true;
            }
            else if (in_CellType == CellType.Neg)
            {
                CellColor = Color.Purple;
                AnimationTime = PeldezaMath.RandomFloat(0, 300);
                AnimationSpeed = 10;
                AnimationFrames = 60;
                HasAnimation = true;
            }
            else if (in_CellType == CellType.Pos)
            {
                CellColor = Color.Green;
                AnimationTime = PeldezaMath.RandomFloat(0, 300);
                AnimationSpeed = 10;
                AnimationFrames = 60;
                HasAnimation = true;
            }
            else if (in_CellType == CellType.Player)
            {
                CellColor = Color.Blue;
                AnimationTime = PeldezaMath.RandomFloat(0, 300);
                AnimationSpeed = 10;
                AnimationFrames = 60;
                HasAnimation = true;
            }
            else if (in_CellType == CellType.Vir)
            {
                CellColor = Color.Aqua;
                AnimationTime = PeldezaMath.RandomFloat(0, 300);
                AnimationSpeed = 10;
                AnimationFrames = 60;
                HasAnimation = true;
            }
            else if (in_CellType == CellType.Grav)
            {
                CellColor = Color.DarkOliveGreen;
                HasAnimation = false;
            }
        }
        /// <summary>
        /// Runs once per frame: vitamin core transition, gravity pull, glitter for collectables,
        /// then player control or virus AI. It ends by syncing the bounding box to the current
        /// radius and position.
        /// </summary>
        public void Update(GameTime in_GameTime)
        {
            if (HasVitamins)
            {
                if (CoreChangeTime < 1.0f)
                {
                    // At 0.5 per second, the core takes 2 seconds to finish its change, and is
                    // clamped so it stops exactly at 1.
                    CoreChangeTime += in_GameTime.GetElapsedSeconds() * CoreChangeRate;
                    if(CoreChangeTime > 1.0f)
                    {
                        CoreChangeTime = 1.0f;
                    }
                }
            }
            // Normal cells follow the nearest gravity cell. Gravity cells themselves only follow
            // the first one in the list.
            if (MyType != CellType.Grav)
            {
                PullTowardsNearestGravity();
            }
            else
            {
                PullTowardsFirstGravity();
            }
            if (MustBeCollectedByPlayer)
            {
                // About one frame in three: Next(3) returns 0, 1 or 2, and only 1 spawns the
                // glitter.
                if(PeldezaMath.Rand.Next(3)==1)
                {
                     ParticleManager.GET.AddParticle(ParticleType.GoldGlitter, Bod.position + PeldezaMath.RandomVector(-Radius, Radius), Bod.LinearVelocity, Radius / 40);
                     ParticleManager.GET.AddParticle(ParticleType.GoldGlitter, Bod.position + PeldezaMath.RandomVector(-Radius, Radius), Bod.LinearVelocity, Radius / 40);
                    ParticleManager.GET.AddWarpParticle(ParticleType.Warp1, Bod.position + PeldezaMath.RandomVector(-Radius, Radius), Bod.LinearVelocity, Radius / Cell.PowerUpRadius);
                }
            }
            switch (MyType)
            {
                case CellType.Player:
                    {
                        PlayerUpdate();
                        break;
                    }
                // Virus AI: when the timer runs out and there is a non-zero direction, it ejects
                // 3% of its mass as a Pos cell and pushes itself the opposite way.
                case CellType.Vir:
                    {
                        TimeTillAIMove -= in_GameTime.GetElapsedSeconds() * Main.GET.TimeScale;

                        if (TimeTillAIMove < 0)
                        {
                            // Vector2.Zero means no candidate is near, or the pulls cancel out
                            // exactly. In that case the timer stays below zero and the AI tries
                            // again next frame.
                            Vector2 SeekPoint = GetAiSeekPoint();

                            if (SeekPoint != Vector2.Zero)
                            {
                                if (AIRunningAway)
                                {
                                    TimeTillAIMove = PeldezaMath.RandomFloat(0.3f, 0.3f);
                                }
                                else
                                {
                                    TimeTillAIMove = PeldezaMath.RandomFloat(0.3f, 0.3f);
                                }
                               
                                float Angle = PeldezaMath.RadianGetAngle(SeekPoint) - MathHelper.PiOver2;

                                // With mass 1000, NewMass is 30, so the ejected cell has radius
                                // about 3.09. The push magnitude is 30 * 0.062 * 0.08 ≈ 0.149
                                // before AddAIForce multiplies it by 10 / TimeScale.
                                float NewMass = Bod.Mass * Cell.ZoomSpeed;
                                float NewRadius = (float)System.Math.Sqrt(NewMass / System.Math.PI);
                                // Ejections that would make a cell of radius 1.5 or less create no
                                // cell, but the push, particles and mass loss still happen.
                                if (NewRadius > 1.5f)
                                {
                                    // The new cell is placed along Angle, 10 units beyond touching
                                    // distance, and inherits this cell's velocity on top of its
                                    // launch speed.
                                    CellManager.GET.AddCell(CellType.Pos, NewRadius, Bod.position + PeldezaMath.RadianGetOffset(Angle, Radius + NewRadius + 10), PeldezaMath.RadianGetOffset(Angle, NewMass * 0.062f * .08f) + Bod.LinearVelocity, false);
                                }
                                Vector2 Force = -PeldezaMath.RadianGetOffset(Angle, NewMass * 0.062f * 0.08f);

                                AddAIForce(Force);

                                Vector2 NormalizedForce = Force;
                                NormalizedForce.Normalize();

                                //start particles
                                for (int i = 0; i < 20; i++)
                                {
                                    Vector2 Vel = NormalizedForce * 3f;
                                    Vel += PeldezaMath.RandomVector(-1.0f, 1.0f);
                                    ParticleManager.GET.AddParticle(ParticleType.PlayerSpark, Bod.position + PeldezaMath.RandomVector(-NewRadius, NewRadius), Vel, Radius / 40);
                                    ParticleManager.GET.AddParticle(ParticleType.PlayerSpark, Bod.position + PeldezaMath.RandomVector(-NewRadius, NewRadius), Vel, Radius / 40);
                                    ParticleManager.GET.AddWarpParticle(ParticleType.Warp1, Bod.position + PeldezaMath.RandomVector(-NewRadius, NewRadius), Vel, Radius / 40);
                                }

                                // Only a third of the ejected mass is paid, so with mass 1000 the
                                // virus keeps 990 (radius about 17.75), while the player pays the
                                // full amount.
                                Bod.Mass -= NewMass / 3;//lose this amount mass
                                Radius = (float)System.Math.Sqrt(Bod.Mass / System.Math.PI);
                            }
                        }
                        break;
                    }
            }

            // The collision bounding box must follow the radius changes made above, or
            // CellCollision would test with stale bounds.
            Geo.AABB.Update(Radius, Bod.position);
        }
        /// <summary>
        /// With two or more gravity cells, picks the closest one and applies a pull scaled by body
        /// mass. A gravity cell at exactly this cell's position, such as itself, is skipped.
        /// </summary>
        private void PullTowardsNearestGravity()
        {
            // With no gravity cells, no pull is applied.
            if (CellManager.GET.GravityCells.Count == 0) return;
            if (CellManager.GET.GravityCells.Count == 1)
            {
                PullTowardsFirstGravity();
                return;
            }
            
            NearestGravityCells.Clear();
            for (int i = 0; i < CellManager.GET.GravityCells.Count; i++)
            {
                if (Bod.position != CellManager.GET.GravityCells[i].Bod.position)
                    NearestGravityCells.Add(new DistSort(i, Vector2.DistanceSquared(CellManager.GET.GravityCells[i].Bod.position, Bod.position)));
            }
            NearestGravityCells.Sort(SortDistanceAscending.Comparer);
            // After sorting, index 0 is the nearest. RealPos maps it back into GravityCells.
            Vector2 Dir = CellManager.GET.GravityCells[NearestGravityCells[0].RealPos].Bod.position - Bod.position;

            double dLen = Dir.LengthSquared();
            // No pull within 10 units, where dLen is compared squared against 100.
            if (dLen > 10 * 10)
            {

                //half value = 4,194,304

                double CustomPerc = (1.0f / (8.0f * 1000000));
                // 4194304 is 2048 squared, in the same squared-distance units as dLen.
                double Clamp = 4194304;
                double Perc = PeldezaMath.SlowLerp(Clamp, dLen);
                // Flips the SlowLerp result as 1 - x before it scales the direction vector.
                Perc = (Perc - 1) * -1;
                Vector2 Pull = Dir;
                Pull *= (float)Perc;

                // The final pull is Dir * (1 - lerp) * 1.25e-7 * mass / 16, so a heavier cell gets
                // a proportionally larger force.
                Pull *= (float)CustomPerc;

                Pull *= Bod.Mass;
                Bod.ApplyForce(Pull / 16);

            }
        }
        /// <summary>
        /// Pulls toward GravityCells[0]. It indexes the list directly, so callers run it only when
        /// the list is known to hold entries. For that gravity cell itself, Dir is zero and the
        /// distance check skips it.
        /// </summary>
        private void PullTowardsFirstGravity()
        {
            Vector2 Dir = CellManager.GET.GravityCells[0].Bod.position - Bod.position;

            double dLen = Dir.LengthSquared();
            if (dLen > 10 * 10)
            {

                //half value = 4,194,304

                double CustomPerc = (1.0f / (8.0f * 1000000));
                double Clamp = 4194304;
                double Perc = PeldezaMath.SlowLerp(Clamp, dLen);
                Perc = (Perc - 1) * -1;
                Vector2 Pull = Dir;
                Pull *= (float)Perc;

                Pull *= (float)CustomPerc;

                Pull *= Bod.Mass;
                Bod.ApplyForce(Pull/16);

            }
        }
        #endregion
        /// <summary>
        /// Player input step. One frame of input can be swallowed by GameManager's counter, and
        /// that early return also skips the camera update.
        /// </summary>
        private void PlayerUpdate()
        {
            if (GameManager.GET.DisableInputForOneFrame > 0)
            {
                GameManager.GET.DisableInputForOneFrame--;
                return;
            }
            else
            {
                // ControlSchemeDan also handles zoom, time warp and aim, so these settings change
                // on every frame even while ejecting is blocked during the hint.
                if (ControlSchemeDan())
                {
                    if (GameManager.GET.HintTime < 9.5f) return;

                    float Angle = CellManager.GET.PlayerCellRotation - MathHelper.PiOver2;
                    // The player ejects 4% of its mass. With mass 1000 that is 40, radius about
                    // 3.57, and launch speed 40 * 0.062 * 0.08 ≈ 0.198 on top of the player's
                    // velocity.
                    float NewMass = Bod.Mass * 0.04f;
                    float NewRadius = (float)System.Math.Sqrt(NewMass / System.Math.PI);

                    const float EjectionForceMod = 0.08f;
                    Vector2 Force = PeldezaMath.RadianGetOffset(Angle, NewMass * 0.062f * EjectionForceMod);
                    Force += Bod.LinearVelocity;
                    // Radius + NewRadius + 1 places the ejected cell just outside the player, so
                    // it does not start overlapping and merge straight back.
                    Vector2 Offset = PeldezaMath.RadianGetOffset(Angle, Radius + NewRadius + 1);
                    if (NewRadius > 1.5f)
                    {
                        CellManager.GET.AddCell(CellType.Pos, NewRadius, Bod.position + Offset, Force, true);
                    }
                    Vector2 NormalizedForce = Force;
                    NormalizedForce.Normalize();

                    //start particles
                    for (int i = 0; i < 35; i++)
                    {
                        Vector2 Vel = NormalizedForce * 3;
                        Vel += PeldezaMath.RandomVector(-1, 1);
                        ParticleManager.GET.AddParticle(ParticleType.PlayerSpark, Bod.position + Offset + PeldezaMath.RandomVector(-NewRadius, NewRadius), Vel, Radius / 40);
                        ParticleManager.GET.AddParticle(ParticleType.PlayerSpark, Bod.position + Offset + PeldezaMath.RandomVector(-NewRadius, NewRadius), Vel, Radius / 40);
                        ParticleManager.GET.AddWarpParticle(ParticleType.Warp1, Bod.position + PeldezaMath.RandomVector(-NewRadius, NewRadius), Vel, Radius / 40);
                    }

                    // The sound pitch follows where TimeScale sits between Main's min and max
                    // speed.
                    Main.GET.SoundInverseBubblePop.Play(0.4f, PeldezaMath.invLerp(Main.GET.TimeScale, Main.GET.MinSpeed, Main.GET.MaxSpeed), 0);

                    // The recoil is the same size as the launch impulse but in the opposite
                    // direction (Angle + Pi). AddForce then multiplies it by 7 / TimeScale.
                    Vector2 Kickback = PeldezaMath.RadianGetOffset(Angle +   MathHelper.Pi, NewMass * 0.062f *EjectionForceMod);

                    AddForce(Kickback);
                    // Unlike the virus, the player pays the full ejected mass. The radius is
                    // rebuilt from the remaining area and a loss check follows.
                    Bod.Mass -= NewMass;//lose this amount mass
                    Radius = (float)System.Math.Sqrt(Bod.Mass / System.Math.PI);
                    GameManager.GET.CheckLoseState();
                   
                }
            }
            ConstrainCameraZoom();
        }

        /// <summary>
        /// Aims by the left stick without any flip and fires on A.
        /// </summary>
        public bool ControlSchemeMulet()
        {
            if (g_Controller.GET.LeftThumbStick() != Vector2.Zero)
            {
                CellManager.GET.PlayerCellRotation = PeldezaMath.RadianGetAngle(g_Controller.GET.LeftThumbStickReverseY());
            }
            return (g_Controller.GET.IsButtonDown(Button.A));

        }
        /// <summary>
        /// Reads the controls each frame. The D-pad changes zoom, LB and RB change the time scale
        /// modifier and its tint colour, and either stick sets the aim angle. It returns true when
        /// any fire input (RT, left mouse, A or LT) is down.
        /// </summary>
        public bool ControlSchemeDan()
        {
            // DDOWN takes priority over DUP. Each frame held moves the zoom by 0.03 within Main's
            // min and max zoom.
            if (g_Controller.GET.IsButtonHeld(Button.DDOWN))
            {
                Main.GET.ZoomScaleMod -= ZoomSpeed;
                PeldezaMath.CapValue(ref Main.GET.ZoomScaleMod, Main.GET.MinZoom, Main.GET.MaxZoom);
            }

            else if (g_Controller.GET.IsButtonHeld(Button.DUP))
            {
                Main.GET.ZoomScaleMod += ZoomSpeed;
                PeldezaMath.CapValue(ref Main.GET.ZoomScaleMod, Main.GET.MinZoom, Main.GET.MaxZoom);
            }
            if (g_Controller.GET.IsButtonHeld(Button.LB))
            {
                Main.GET.TimeScaleMod -= TimeWarpSpeed;
                PeldezaMath.CapValue(ref Main.GET.TimeScaleMod, -10, 10);
                // Feeds TimeScaleMod + 10, which moves the -10..10 range into 0..20, into Percent
                // with 20.
                TimeColorTweenFloat = PeldezaMath.Percent(20, Main.GET.TimeScaleMod + 10);
                TimeTweenColor = Color.Lerp(Color.Red, Color.Blue, TimeColorTweenFloat);
                Main.GET.IsTimeBeingMod = 1;
            }
            else if (g_Controller.GET.IsButtonHeld(Button.RB))
            {
                Main.GET.TimeScaleMod += TimeWarpSpeed;
                PeldezaMath.CapValue(ref Main.GET.TimeScaleMod, -10, 10);
                TimeColorTweenFloat = PeldezaMath.Percent(20, Main.GET.TimeScaleMod + 10);
                TimeTweenColor = Color.Lerp(Color.Red, Color.Blue, TimeColorTweenFloat);
                Main.GET.IsTimeBeingMod = 1;
            }
            if (g_Controller.GET.LeftThumbStick() != Vector2.Zero)
            {
                CellManager.GET.PlayerCellRotation = PeldezaMath.RadianGetAngle(g_Controller.GET.LeftThumbStickReverseY());
                // Adding Pi points the aim opposite the stick, and the wrap keeps the angle in
                // range. The left stick takes priority over the right.
                CellManager.GET.PlayerCellRotation += MathHelper.Pi;
                PeldezaMath.RadianWrapAngle(ref CellManager.GET.PlayerCellRotation);
            }
            else if (g_Controller.GET.RightThumbStick() != Vector2.Zero)
            {
                CellManager.GET.PlayerCellRotation = PeldezaMath.RadianGetAngle(g_Controller.GET.RightThumbStickReverseY());
                CellManager.GET.PlayerCellRotation += MathHelper.Pi;
                PeldezaMath.RadianWrapAngle(ref CellManager.GET.PlayerCellRotation);
            }
            if (g_Controller.GET.IsButtonDown(Button.RT) || g_Controller.GET.IsButtonDown(MouseButton.LEFTMOUSE) || g_Controller.GET.IsButtonDown(Button.A) || g_Controller.GET.IsButtonDown(Button.LT))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Moves the camera to follow the player. The camera position is the negated world point to
        /// centre on, and in rectangular levels it is clamped so the view does not go past the
        /// level bounds.
        /// </summary>
        private void ConstrainCameraZoom()
        {

            // While a hint is shown, the camera is left where it is.
            if (GameManager.GET.IsShowingHint)
            {
                return;
            }
            if (GameManager.GET.GetCurrentLevel.BoundsType == BoundryType.Circular)
            {
                g_Camera2D.Position = -Bod.Position;
                return;
            }

            // The effective zoom is Scale cubed, matching the cubed zoom used by culling and
            // pixel-fill fading.
            float Zoom = g_Camera2D.Scale;
            Zoom *= g_Camera2D.Scale;
            Zoom *= g_Camera2D.Scale;
            Vector2 Pos = Bod.Position;
            float MaxEmptySpaceInWorldUnits = 0.8f;
            // Half the view extents, taking 80% of an 800×480 screen, are (320, 192) at zoom 1.
            // They shrink as zoom grows.
            Vector2 v = new Vector2(800 * MaxEmptySpaceInWorldUnits / 2, 480 * MaxEmptySpaceInWorldUnits / 2);
            v /= Zoom;

            {
                // With bounds X of 1000 and zoom 1, a player at X 900 gives 900 + 320 > 1000, so
                // the camera's X is set to -680 and the view centre stops at 680.
                if (Pos.X + v.X > CellManager.LevelBoundsX)
                {
                    g_Camera2D.Position.X = -CellManager.LevelBoundsX + v.X;
                }
                else if (Pos.X - v.X < -CellManager.LevelBoundsX)
                {
                    g_Camera2D.Position.X = CellManager.LevelBoundsX - v.X;
                }
                else
                {
                    g_Camera2D.Position.X = -Pos.X;
                }

                if (Pos.Y + v.Y > CellManager.LevelBoundsY)
                {
                    g_Camera2D.Position.Y = -CellManager.LevelBoundsY + v.Y;
                }
                else if (Pos.Y - v.Y < -CellManager.LevelBoundsY)
                {
                    g_Camera2D.Position.Y = CellManager.LevelBoundsY - v.Y;
                }
                else
                {
                    g_Camera2D.Position.Y = -Pos.Y;
                }
            }
        }

        /// <summary>
        /// In charge of the AI's every actions
        /// </summary>
        /// <returns></returns>
        private Vector2 GetAiSeekPoint()
        {
            // Looks at the nearest cells that are not tiny and returns a direction that adds unit
            // vectors toward nearby smaller cells and away from nearby larger ones, then negates
            // the sum. It returns Vector2.Zero when nothing qualifies.
            NearestCells.Clear();

            SmallOnes.Clear();
            BigOnes.Clear();
            int TinyCells = 0;
            //sort the cells into distances
            for (int i = 0; i < CellManager.GET.GameCells.Count; i++)
            {
                if (Bod.position != CellManager.GET.GameCells[i].Bod.position)
                {
                    // Cells with 12% of this cell's mass or less are left out of the candidates.
                    if (CellManager.GET.GameCells[i].Bod.mass > Bod.mass * 0.12f)
                    {
                        NearestCells.Add(new DistSort(i, Vector2.DistanceSquared(CellManager.GET.GameCells[i].Bod.position, Bod.position)));
                    }
                    else
                    {
                        TinyCells++;
                    }
                }
            }
            NearestCells.Sort(SortDistanceAscending.Comparer);

            const int MaxInterest = 10;
            int MaxDistSearchCells = MaxInterest;
            {
                // Only the 10 nearest candidates are looked at, or fewer if fewer exist.
                if (NearestCells.Count < MaxInterest) MaxDistSearchCells = NearestCells.Count;
            }
            {
                for (int i = 0; i < MaxDistSearchCells; i++)
                {
                    if (CellManager.GET.GameCells[NearestCells[i].RealPos].Radius < Radius)
                    {
                       
                        // The gap is centre distance minus both radii. Only cells within 100 units
                        // of touching count. A cell of exactly equal radius is put in neither
                        // list.
                        if (System.Math.Sqrt(NearestCells[i].Dist) - CellManager.GET.GameCells[NearestCells[i].RealPos].Radius - Radius < 100)
                            SmallOnes.Add(CellManager.GET.GameCells[NearestCells[i].RealPos].Bod.position - Bod.position);

                    }
                    else if (CellManager.GET.GameCells[NearestCells[i].RealPos].Radius > Radius)
                    {
                        if (System.Math.Sqrt(NearestCells[i].Dist) - CellManager.GET.GameCells[NearestCells[i].RealPos].Radius - Radius < 100)
                            BigOnes.Add(CellManager.GET.GameCells[NearestCells[i].RealPos].Bod.position - Bod.position);
                    }
                }
            }
            //this can happen if the ai is near no cells, or if it is circled by players,
            if (SmallOnes.Count == 0 && BigOnes.Count == 0)
            {
                return Vector2.Zero;
            }



            Vector2 SeekDir = Vector2.Zero;

            for (int i = 0; i < SmallOnes.Count; i++)
            {
                Vector2 Temp = SmallOnes[i];
                // Each neighbour gets equal weight no matter how far away it is. A zero offset is
                // skipped by the check because it cannot be normalised.
                if (Temp != Vector2.Zero) Temp.Normalize();

                SeekDir += Temp;
            }
            for (int i = 0; i < BigOnes.Count; i++)
            {
                Vector2 Temp = BigOnes[i];
                if (Temp != Vector2.Zero) Temp.Normalize();

                SeekDir -= Temp;
            }
            AIRunningAway = false;
            // The flag only records which group was larger. Both branches in Update currently set
            // the same 0.3 second delay.
            if (BigOnes.Count > SmallOnes.Count)
            {
                AIRunningAway = true;
            }
            return -SeekDir;

        }

        /// <summary>
        /// This block of code is to calculate mouse positions and click the sliders
        /// </summary>
        private void CheckForSlider()
        {
            // Mouse input for the slider strips. The Y value is clamped to 64..416, so each slider
            // gets a value in 0..352. X under 100 drives the time slider and X over 700 drives the
            // zoom slider. (-1, -1) is treated as having no mouse position.
            Vector2 MousePosition = g_Controller.GET.MousePosition();
            if (g_Controller.GET.IsButtonHeldOrDown(MouseButton.LEFTMOUSE))
            {
                if (MousePosition != new Vector2(-1, -1))
                {
                    if (MousePosition.Y < 64) MousePosition.Y = 64;
                    if (MousePosition.Y > 416) MousePosition.Y = 416;
                    if (MousePosition.X < 100)
                    {
                        Main.SliderPosTime.Y = (int)MousePosition.Y - 64;
                    }
                    if (MousePosition.X > 700)
                    {
                        Main.SliderPosZoom.Y = (int)MousePosition.Y - 64;
                    }
                }
            }

        }

        /// <summary>
        /// Player forces are multiplied by 7 and divided by TimeScale, so at TimeScale 0.5 the
        /// applied force doubles.
        /// </summary>
        public void AddForce(Vector2 in_Force)
        {
            Bod.ApplyForce(in_Force * 7 / Main.GET.TimeScale);
        }
        /// <summary>
        /// The same scaling as AddForce, but multiplied by 10 for the virus AI.
        /// </summary>
        public void AddAIForce(Vector2 in_Force)
        {
            Bod.ApplyForce(in_Force * 10 / Main.GET.TimeScale);
        }

        /// <summary>
        /// Draws the wall, membrane and core with colours based on eject state and size compared to
        /// the player. It also moves the rotation and animation clocks forward when in_AnimateCell
        /// is true.
        /// </summary>
        public void Render(GameTime in_GameTime, float in_Alpha, bool in_AnimateCell)
        {
            if (CullMe()) return; //if this cell is out of view, we can skip rendering
            if (in_Alpha == 0) return;//if the alpha is 0, skip rendering

            bool RenderCore = true, RenderMembrane = true;
            Color TempCoreColor = CellColor;
            // The player's CoreColor is kept between frames, because it tweens toward green below.
            // Every other cell's core colour is reset each frame.
            if (this != CellManager.GET.PlayerCell) CoreColor = CellColor;
            WallColor = CellColor;

            //if this has been ejected by the player or ai, lets render with a mildly different color, then tween back to regular
            if (GetEjectedByPlayer || GetEjectedByAI)
            {
                // Starting at 1, the tint is gone after 1.5 seconds of elapsed time.
                EjectColorTweenTime -= in_GameTime.GetElapsedSeconds() / EjectionColorTimeMax;
                if (EjectColorTweenTime <= 0)
                {
                    GetEjectedByAI = false;
                    GetEjectedByPlayer = false;
                    // Clearing the flags through the setters sets the tween back to 1, so it has
                    // to be zeroed again here.
                    EjectColorTweenTime = 0;
                }
                if (GetEjectedByAI)
                {
                    WallColor = Color.Lerp(WallColor, Color.Aqua, EjectColorTweenTime);
                    TempCoreColor = Color.Lerp(TempCoreColor, Color.Aqua, EjectColorTweenTime);
                    CoreColor = Color.Lerp(CoreColor, Color.Aqua, EjectColorTweenTime);
                }
                else if (this != CellManager.GET.PlayerCell)
                {
                    WallColor = Color.Lerp(WallColor, Color.Blue, EjectColorTweenTime);
                    TempCoreColor = Color.Lerp(TempCoreColor, Color.Blue, EjectColorTweenTime);
                    CoreColor = Color.Lerp(CoreColor, Color.Blue, EjectColorTweenTime);

                }
            }
            else if (this == CellManager.GET.PlayerCell)
            {
                WallColor = Color.Blue;
            }
            else if (MyType == CellType.Neg)
            {
                WallColor = Color.Purple;
            }
            else
            {
                // Compares mass to the player's mass. For other cells at a ratio of 0.9, 0.9^9 ≈
                // 0.387, so the wall is lerped about 39% toward red. A ratio above 1.1 is fully
                // red, and exactly 1.1 keeps CellColor.
                float Perc = Bod.mass / CellManager.GET.PlayerCell.Bod.mass;
                if (Perc > 1.1f)
                {
                    WallColor = Color.Red;
                }
                else if (Perc < 1.1f)
                {
                    Perc = Perc * Perc * Perc;
                    Perc = Perc * Perc * Perc;

                    PeldezaMath.CapValue(ref Perc);
                    WallColor = Color.Lerp(WallColor, Color.Red, Perc);
                }
            }

            if (in_AnimateCell)
            {
                // Spin depends on TimeScale, so time warp speeds up or slows down how fast all
                // layers turn.
                Rotation = (Rotation + Main.GET.TimeScale * in_GameTime.GetElapsedSeconds() * 0.1f);
            }

            RenderRadius = Radius / 226f;
            WallColor.A = (byte)(in_Alpha * 255);
            g_Camera2D.RenderSprite(CellManager.GET.CellWall, Bod.Position, RenderRadius, Rotation * RotMulti1, WallColor);


            if (MyType != CellType.Player)
            {
                //this is to handle smoothing and custom zooming
                float PixelFill = Radius * CellManager.GET.CameraZoomCubed;

                // The membrane and core are faded or hidden separately, each with its own
                // thresholds, using the same pixel fill.
                ZoomRenderOptimisation(ref PixelFill, ref RenderMembrane, ref TempCoreColor, MembraneFadeOut, MembraneCull);
                {
                    ZoomRenderOptimisation(ref PixelFill, ref RenderCore, ref CoreColor, CoreFadeOut, CoreCull);
                }

            }
            else
            {

                WallColor = CellColor;
                TempCoreColor = new Color(0, 255, 0, 255);
                // Draws an aim cross 0.65 radii out along the left stick, or along the right stick
                // if the left is idle.
                Vector2 Dir = g_Controller.GET.LeftThumbStickReverseY(Radius * 0.65f);
                if (Dir == Vector2.Zero) Dir = g_Controller.GET.RightThumbStickReverseY(Radius * 0.65f);
                if (Dir != Vector2.Zero) g_Camera2D.RenderCross(Dir + Bod.Position, Color.White);
              
                if(HasVitamins)
                {
                    // Each frame the player's vitamin core moves a step toward pure green,
                    // starting from last frame's colour.
                    float GreenValue = CoreColor.G / 256f;
                    float RedValue = CoreColor.R / 256f;

                    PeldezaMath.TweenTowards(ref GreenValue, 1, 0.01f);
                    PeldezaMath.TweenTowards(ref RedValue, 0, 0.01f);

                    CoreColor = new Color(RedValue, GreenValue, 0, 255);
                }
                else
                {
                    CoreColor = Color.Red;
                }
           }

            if (RenderMembrane)
            {
                TempCoreColor.A = (byte)(in_Alpha * 255);
                if (in_AnimateCell)
                {
                    MembraneAnimationTime += MembraneAnimationSpeed * Main.GET.TimeScale * in_GameTime.GetElapsedSeconds();
                }
                // The membrane sprite is drawn at four times the wall scale, tinted with the
                // membrane colour and alpha.
                g_Camera2D.RenderSprite(Main.GET.Membrane[(int)(MembraneAnimationTime % MembraneAnimationFrames)], Bod.Position, RenderRadius * 4, Rotation * RotMulti2, TempCoreColor);
            }


            CoreColor.A = (byte)(in_Alpha * 255);
            if (RenderCore)
            {
                if (HasAnimation)
                {
                    if (in_AnimateCell)
                    {
                        AnimationTime += AnimationSpeed * Main.GET.TimeScale * in_GameTime.GetElapsedSeconds();
                    }
                    // During the vitamin change, the type sprite is drawn with alpha 1 -
                    // CoreChangeTime and the vitamin sprite with alpha CoreChangeTime. At 0.25,
                    // the type sprite is at 0.75 and the vitamin sprite at 0.25.
                    if (HasVitamins)
                    {
                        if (CoreChangeTime != 1)
                        {
                            
                            Vector4 TransvitVector = CoreColor.ToVector4();
                            Vector4 TransNegVector = TransvitVector;
                            TransvitVector.W = CoreChangeTime;
                            TransNegVector.W = 1 + (CoreChangeTime * -1);
                            Color TransVitColor = new Color(TransvitVector);
                            Color TransNegColor = new Color(TransNegVector);
                            if (MyType == CellType.Player)
                            {
                                g_Camera2D.RenderSprite(Main.GET.Player[(int)(AnimationTime % AnimationFrames)], Bod.Position, RenderRadius * 3.4f, Rotation * RotMulti3, TransNegColor);
                            }
                            else if (MyType == CellType.Pos)
                            {
                                g_Camera2D.RenderSprite(Main.GET.Positive[(int)(AnimationTime % AnimationFrames)], Bod.Position, RenderRadius * 3.4f, Rotation * RotMulti3, TransNegColor);
                            }
                            else if (MyType == CellType.Neg)
                            {
                                g_Camera2D.RenderSprite(Main.GET.Negative[(int)(AnimationTime % AnimationFrames)], Bod.Position, RenderRadius * 3.4f, Rotation * RotMulti3, TransNegColor);
                            }
                            else if (MyType == CellType.Vir)
                            {
                                g_Camera2D.RenderSprite(Main.GET.Virus[(int)(AnimationTime % AnimationFrames)], Bod.Position, RenderRadius * 3.4f, Rotation * RotMulti3, TransNegColor);
                            }
                            g_Camera2D.RenderSprite(Main.GET.Vitamin[(int)(AnimationTime % AnimationFrames)], Bod.Position, RenderRadius * 3.4f, Rotation * RotMulti3, TransVitColor);
                            if (MyType == CellType.Player)
                            {
                                g_Camera2D.RenderSprite(Main.GET.Player[(int)(AnimationTime % AnimationFrames)], Bod.Position, RenderRadius * 3.4f, Rotation * RotMulti3, TransNegColor);
                            }
                            else if (MyType == CellType.Pos)
                            {
                                g_Camera2D.RenderSprite(Main.GET.Positive[(int)(AnimationTime % AnimationFrames)], Bod.Position, RenderRadius * 3.4f, Rotation * RotMulti3, TransNegColor);
                            }
                            else if (MyType == CellType.Neg)
                            {
                                g_Camera2D.RenderSprite(Main.GET.Negative[(int)(AnimationTime % AnimationFrames)], Bod.Position, RenderRadius * 3.4f, Rotation * RotMulti3, TransNegColor);
                            }
                            else if (MyType == CellType.Vir)
                            {
                                g_Camera2D.RenderSprite(Main.GET.Virus[(int)(AnimationTime % AnimationFrames)], Bod.Position, RenderRadius * 3.4f, Rotation * RotMulti3, TransNegColor);
                            }
                            g_Camera2D.RenderSprite(Main.GET.Vitamin[(int)(AnimationTime % AnimationFrames)], Bod.Position, RenderRadius * 3.4f, Rotation * RotMulti3, TransVitColor);
                        }
                        else
                        {
                            // Once the change is complete, only the vitamin sprite is drawn, twice
                            // with the same colour, as the type sprites are below.
                            g_Camera2D.RenderSprite(Main.GET.Vitamin[(int)(AnimationTime % AnimationFrames)], Bod.Position, RenderRadius * 3.4f, Rotation * RotMulti3, CoreColor);
                            g_Camera2D.RenderSprite(Main.GET.Vitamin[(int)(AnimationTime % AnimationFrames)], Bod.Position, RenderRadius * 3.4f, Rotation * RotMulti3, CoreColor);
                        }
                    }
                    else
                    {
                        if (MyType == CellType.Player)
                        {
                            g_Camera2D.RenderSprite(Main.GET.Player[(int)(AnimationTime % AnimationFrames)], Bod.Position, RenderRadius * 3.4f, Rotation * RotMulti3, CoreColor);
                        }
                        else if (MyType == CellType.Pos)
                        {
                            g_Camera2D.RenderSprite(Main.GET.Positive[(int)(AnimationTime % AnimationFrames)], Bod.Position, RenderRadius * 3.4f, Rotation * RotMulti3, CoreColor);
                        }
                        else if (MyType == CellType.Neg)
                        {
                            g_Camera2D.RenderSprite(Main.GET.Negative[(int)(AnimationTime % AnimationFrames)], Bod.Position, RenderRadius * 3.4f, Rotation * RotMulti3, CoreColor);
                        }
                        else if (MyType == CellType.Vir)
                        {
                            g_Camera2D.RenderSprite(Main.GET.Virus[(int)(AnimationTime % AnimationFrames)], Bod.Position, RenderRadius * 3.4f, Rotation * RotMulti3, CoreColor);
                        }
                        if (MyType == CellType.Player)
                        {
                            g_Camera2D.RenderSprite(Main.GET.Player[(int)(AnimationTime % AnimationFrames)], Bod.Position, RenderRadius * 3.4f, Rotation * RotMulti3, CoreColor);
                        }
                        else if (MyType == CellType.Pos)
                        {
                            g_Camera2D.RenderSprite(Main.GET.Positive[(int)(AnimationTime % AnimationFrames)], Bod.Position, RenderRadius * 3.4f, Rotation * RotMulti3, CoreColor);
                        }
                        else if (MyType == CellType.Neg)
                        {
                            g_Camera2D.RenderSprite(Main.GET.Negative[(int)(AnimationTime % AnimationFrames)], Bod.Position, RenderRadius * 3.4f, Rotation * RotMulti3, CoreColor);
                        }
                        else if (MyType == CellType.Vir)
                        {
                            g_Camera2D.RenderSprite(Main.GET.Virus[(int)(AnimationTime % AnimationFrames)], Bod.Position, RenderRadius * 3.4f, Rotation * RotMulti3, CoreColor);
                        }
                    }
                }
                else if (MyType == CellType.Grav)
                {
                    Color GravColor = new Color(1, 1, 1, in_Alpha);
                    // The Grav core texture is chosen by the numeric value of MyType and spins
                    // three times faster, in the opposite direction, than the other cores.
                    g_Camera2D.RenderSprite(CellManager.GET.CellCores[(int)MyType], Bod.Position, RenderRadius * 1.5f, Rotation * RotMulti3 * -3,GravColor);
                    g_Camera2D.RenderSprite(CellManager.GET.CellCores[(int)MyType], Bod.Position, RenderRadius * 1.5f, Rotation * RotMulti3 * -3,GravColor);
                }
            }
           
            if (MyType == CellType.Player)//cells that are privvyed into the game, like player or the final item
            {
                Color PlayerSpecialColor = TimeTweenColor;
                PlayerSpecialColor.A = (byte)(255 * in_Alpha);
            }
        }

        /// <summary>
        /// Off-screen culling is only used once there are 50 or more game cells. The visible radius
        /// is 800 / Scale^3, so at Scale 1 cells more than 800 units from the view centre are
        /// skipped.
        /// </summary>
        bool CullMe()
        {
            if (CellManager.GET.GameCells.Count < 50) return false;
            float MaxVisionDragSquared = 800 / (g_Camera2D.Scale * g_Camera2D.Scale * g_Camera2D.Scale);
            // Both sides are squared, so the distance is compared against 800 / Scale^3 without a
            // square root.
            if (Vector2.DistanceSquared(Bod.position, -g_Camera2D.Position) < MaxVisionDragSquared * MaxVisionDragSquared)
                return false;
            return true;
        }

        /// <summary>
        /// This block of code is primarily for transitioning in and out a cell which doesnt have a certain scale factor in the world
        /// saving fillrate
        /// </summary>
        /// <param name="in_PixelFill"></param>
        /// <param name="in_RenderLayer"></param>
        /// <param name="in_ColorLayer"></param>
        /// <param name="in_FadeLevel"></param>
        /// <param name="in_CullLevel"></param>
        void ZoomRenderOptimisation(ref float in_PixelFill, ref bool in_RenderLayer, ref Color in_ColorLayer, float in_FadeLevel, float in_CullLevel)
        {
            // Between the cull and fade levels, the alpha is set from the inverted SlowLerp of how
            // far the fill is below the fade level. Below the cull level the layer is hidden.
            // Above the fade level nothing changes. This method only ever turns the layer off, so
            // callers start the flag as true.
            if(in_PixelFill < in_FadeLevel && in_PixelFill > in_CullLevel)
            {

                float percEdge = PeldezaMath.SlowLerp(in_FadeLevel - in_CullLevel, in_FadeLevel - in_PixelFill);
                percEdge = (percEdge - 1) * -1;
                in_ColorLayer.A = (byte)(255 * percEdge);
            }
            else if(in_PixelFill < in_CullLevel)
            {
                in_RenderLayer = false;
            }
        }
    }
}
