/*
 * Places a marker on the edge of the current level's bounds and pulses its size between two random
 * limits. The constructor draws fixed random traits and forces a Reset from the current level's
 * bounds type. Reset sets position and rotation, Update wraps the rotation and steps the size each
 * frame, and Render picks a sprite by mode. Later Reset calls move the marker only when the bounds
 * type changes or a reset is forced.
 */
namespace FactGame2
{
    using CellNameSpace;
    using NORTALOR.MATH;
    using NORTALOR.RENDERING_2D;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using System;

    public class Highlight
    {
        private float Speed;
        private float UpperSize;
        private float LowerSize;
        /// <summary>
        /// Starts at zero with Growing false, so the first Update drops below LowerSize and turns
        /// growth on.
        /// </summary>
        private float CurrentSize;
        private bool Growing;
        private float GrowthRate;
        private float Offset;
        public float Rot;
        public Vector2 Pos;
        private BoundryType Mode;
        private bool UppDown;
        private bool SitReverseSide;

        public Highlight()
        {
            Rot = PeldezaMath.RandomFloat(0.0f, 6.0f);
            GrowthRate = PeldezaMath.RandomFloat(0.1f, 2.0f);
            Speed = PeldezaMath.RandomFloat(2.0f, 4.0f);
            LowerSize = PeldezaMath.RandomFloat(0.5f, 4.0f);
            // UpperSize is LowerSize plus a further random 2 to 4; for example, 1.5 and 3 give
            // 4.5.
            UpperSize = LowerSize + PeldezaMath.RandomFloat(2.0f, 4.0f);
            // UppDown and SitReverseSide are drawn only here, so every rectangular Reset keeps the
            // same side and changes only the coordinate along it.
            if (PeldezaMath.Rand.Next(0, 2) == 0)
            {
                UppDown = true;
            }

            if (PeldezaMath.Rand.Next(0, 2) == 0)
            {
                SitReverseSide = true;
            }

            switch (Mode)
            {
                case BoundryType.Rectangular:
                    break;

                case BoundryType.Circular:
                    break;

                default:
                    break;
            }

            // Forced, so placement runs even when the level's bounds type equals Mode's default
            // value.
            Reset(GameManager.GET.GetCurrentLevel.BoundsType, true);
        }

        public void Reset(BoundryType in_Mode, bool in_ForceReset)
        {
            if (in_Mode != Mode || in_ForceReset)
            {
                this.Mode = in_Mode;

                switch (Mode)
                {
                    case BoundryType.Rectangular:
                        {
                            // Vertical side: Y is random within the Y bounds and X is fixed, with
                            // Rot π/2 at X = -1660 and -π/2 at X = +1660.
                            if (UppDown)
                            {
                                Pos.Y = PeldezaMath.RandomFloat(-CellManager.LevelBoundsY, +CellManager.LevelBoundsY);
                                if (SitReverseSide)
                                {
                                    Rot = (float)Math.PI / 2.0f;
                                    Pos.X = -1660.0f;
                                }
                                else
                                {
                                    Rot = (float)-Math.PI / 2.0f;
                                    Pos.X = 1660.0f;
                                }
                            }
                            else
                            {
                                // Horizontal side: X is random within the X bounds, with Rot π at
                                // Y = -1020 and 0 at Y = +1020.
                                Pos.X = PeldezaMath.RandomFloat(-CellManager.LevelBoundsX, +CellManager.LevelBoundsX);
                                if (SitReverseSide)
                                {
                                    Rot = (float)Math.PI;
                                    Pos.Y = -1020.0f;
                                }
                                else
                                {
                                    Rot = 0.0f;
                                    Pos.Y = +1020.0f;
                                }
                            }
                            break;
                        }
                    case BoundryType.Circular:
                        {
                            Rot = PeldezaMath.RandomFloat(0.0f, 6.0f);
                            // Position comes from RadianGetOffset for the same angle at the
                            // level's radius, so Rot and Pos stay tied to one angle.
                            Pos = PeldezaMath.RadianGetOffset(Rot, CellManager.LevelBoundsRadius);
                            break;
                        }

                    default:
                        break;
                }
            }
        }

        public void Update(GameTime in_GameTime)
        {
            // Only one full turn is removed per call, so a Rot more than one turn out needs later
            // calls to come back within ±2π.
            if (Rot > (2 * (float)Math.PI))
            {
                Rot -= 2 * (float)Math.PI;
            }
            else if (Rot < (-2 * (float)Math.PI))
            {
                Rot += 2 * (float)Math.PI;
            }

            if (Growing)
            {
                // The limit is tested after the step, so the size can overshoot by up to one
                // frame's step. With GrowthRate 0.5, going from 1 to 4 takes about 6 seconds.
                CurrentSize += in_GameTime.GetElapsedSeconds() * GrowthRate;

                if (CurrentSize > UpperSize)
                {
                    Growing = false;
                }
            }
            else
            {
                CurrentSize -= in_GameTime.GetElapsedSeconds() * GrowthRate;

                if (CurrentSize < LowerSize)
                {
                    Growing = true;
                }
            }
        }

        public void Render()
        {
            // Only rectangular mode uses CurrentSize, as the X scale with a Y scale of 1. Circular
            // mode draws at a fixed scale of 4, and any other mode draws nothing.
            switch (Mode)
            {
                case BoundryType.Circular:
                    {
                        g_Camera2D.RenderSprite(PlayfieldRender.GET.CellWallCircleHighlight, Pos, 4.0f, Rot, Color.Red);
                        break;
                    }

                case BoundryType.Rectangular:
                    {
                        g_Camera2D.RenderSprite(PlayfieldRender.GET.CellWallSquareHighlight, Pos, new Vector2(CurrentSize, 1.0f), Rot, Color.Blue);
                        break;
                    }
            }
        }
    }
}
