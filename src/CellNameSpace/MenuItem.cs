/*
 * Animates a circular menu button: it drifts randomly around a home point, spins a membrane frame
 * behind its sprite, shifts its colour between two tints and fires a callback when left-clicked.
 * Update moves the item and tests for clicks, and one of the Render overloads then draws it.
 * Update and Render share the IsDrifting flag: Update switches it by distance from home, and
 * Render reads it to steer the colour blend. Render also advances the membrane frame, the rotation
 * and the colour blend, so these only move while the item is being drawn.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using NORTALOR.CONTROLLERS;
using NORTALOR.RENDERING_2D;
using NORTALOR.MATH;

namespace CellNameSpace
{
    public class MenuItem
    {
        /// <summary>
        /// Distance bounds from InitialPos in world units. Moving beyond 3 ends the random-drift
        /// phase, and coming back within 1 starts a new one.
        /// </summary>
        private const float MaxDriftDist = 3;
        private const float MinDriftDist = 1;

        /// <summary>
        /// ScaleModder multiplies Scale for the main Sprite only, and CoreScale does the same for
        /// the membrane frame; a CoreScale of 0 skips the membrane draw entirely.
        /// </summary>
        public float ScaleModder = 2;
        public float CoreScale = 1;

        public Vector2 Pos;
        public Vector2 Direction;
        public float Scale;
        /// <summary>
        /// The constructor overwrites this with half the sprite width; Update multiplies it by
        /// Scale to get the click radius.
        /// </summary>
        public float Radius = 256;
        public OnClick DoOnClick;
        public Texture2D Sprite;

        /// <summary>
        /// Home point that the drift distances are measured from. Pos starts at a random offset
        /// from it and wanders around it.
        /// </summary>
        Vector2 InitialPos;
        bool IsDrifting = true;

        Vector3 Color1;
        Vector3 Color2;
        public Color RenderColor;
        float Rot;

        /// <summary>
        /// Velocity goal before Update's factor of 5; Direction eases toward WantedDrift * 5 rather
        /// than jumping to it.
        /// </summary>
        Vector2 WantedDrift;

        float MembraneAnimationTime;
        float MembraneAnimationSpeed;
        int MembraneAnimationFrames;

        /// <summary>
        /// Colour blend kept in [0, 1], where 0 gives Color2 and 1 gives Color1.
        /// </summary>
        float TweenColorFloat;

        public MenuItem(Vector2 Position, Texture2D in_Sprite, OnClick in_OnClick, float in_Scale, Color in_Color1, Color in_Color2)
         {
             Sprite = in_Sprite;
             Scale = in_Scale;
             DoOnClick = in_OnClick;
             Pos = Position;
             InitialPos = Position;
             Radius = in_Sprite.Width / 2f;

             Color1 = in_Color1.ToVector3();
             Color2 = in_Color2.ToVector3();
             IsDrifting = true;
             Direction = PeldezaMath.RandomVector(-0.1f, 0.1f);
             WantedDrift = PeldezaMath.RandomVector(-0.1f, 0.1f);
             // InitialPos keeps the unjittered spot, while Pos starts at a RandomVector(-3, 3)
             // offset from it.
             Pos = Position + PeldezaMath.RandomVector(-MaxDriftDist, MaxDriftDist);

             // The first frame's colour is a random blend of the two tints. Render draws with
             // RenderColor before it recomputes it.
             Vector3 rand = Vector3.Lerp(Color1, Color2, PeldezaMath.RandomFloat(0, 1));
             RenderColor = new Color(rand);

             // Random start angle in radians. Its sign also fixes the direction Render spins the
             // membrane.
             Rot = PeldezaMath.RandomFloat(-6, 6);

             // Random phase of up to 300 animation units, which is five loops of the 60 frames, so
             // items built together animate out of step.
             MembraneAnimationTime = PeldezaMath.RandomFloat(0, 300);
             MembraneAnimationSpeed = 10;
             MembraneAnimationFrames = 60;
         }

        /// <summary>
        /// Runs the drift state machine, eases Direction toward the current goal, moves Pos, then
        /// tests for a click at the new position.
        /// </summary>
        public void Update(GameTime in_GameTime)
        {
            if (IsDrifting)
            {
                // On leaving the 3-unit radius, a new goal is aimed using the angle between Pos
                // and InitialPos minus a quarter turn, and drifting stops until Pos is back within
                // MinDriftDist.
                if (Vector2.Distance(InitialPos, Pos) > MaxDriftDist)
                {
                    float angle = PeldezaMath.AngleRadianReleventTo(Pos, InitialPos) - MathHelper.PiOver2;
                    WantedDrift = PeldezaMath.RadianGetOffset(angle, 0.1f);
                    IsDrifting = false;
                }
            }
            else if (Vector2.Distance(InitialPos, Pos) < MinDriftDist)
            {
                WantedDrift = PeldezaMath.RandomVector(-0.1f, 0.1f);
                IsDrifting = true;
            }
            else if (Vector2.Distance(InitialPos, Pos) > MaxDriftDist)
            {
                // Still beyond 3 units while returning: recompute the drift toward home from the
                // current spot and keep returning.
                WantedDrift = PeldezaMath.RadianGetOffset(PeldezaMath.AngleRadianReleventTo(Pos, InitialPos) - MathHelper.PiOver2, 0.1f);
            }

            if (Direction != WantedDrift * 5)
            {
                // The lerp factor is 0.2 * elapsed seconds, so at 60 updates per second each
                // update closes about 0.33% of the gap between Direction and WantedDrift * 5.
                Direction = Vector2.Lerp(Direction, WantedDrift * 5, 0.2f * in_GameTime.GetElapsedSeconds());
            }
            // Direction is added once per update without a time factor, so the speed depends on
            // the update rate.
            Pos += Direction;

            // on click!!
            if (DoOnClick != null)
            {
                // A hit needs the left button down and the mouse within Radius * Scale of Pos. For
                // example, a 128-pixel sprite at Scale 0.5 gives 32 units, even though the sprite
                // is drawn at Scale * ScaleModder.
                if (g_Controller.GET.IsButtonDown(MouseButton.LEFTMOUSE)
            && Vector2.Distance(Pos, g_Controller.GET.MousePosition()) < Radius * Scale)
                {
                    DoOnClick.Invoke();
                    GameManager.GET.DisableInputForOneFrame = 5;// click!
                }
            }
        }
        /// <summary>
        /// Draws the membrane frame and then the sprite in RenderColor. It then advances rotation
        /// and the colour blend, and rebuilds RenderColor with the given alpha, so the new colour
        /// shows on the next call.
        /// </summary>
        public void Render(float in_Alpha, GameTime in_GameTime)
        {
            // At TimeScale 1 this adds 10 * 2 = 20 frames per second, and the modulo wraps the
            // 60-frame membrane loop every 3 seconds.
            MembraneAnimationTime += MembraneAnimationSpeed * Main.GET.TimeScale * in_GameTime.GetElapsedSeconds() * 2;

            if (CoreScale != 0)
                g_Camera2D.RenderSprite(Main.GET.Membrane[(int)(MembraneAnimationTime % MembraneAnimationFrames)], Pos, Scale * CoreScale, Rot, RenderColor);

            g_Camera2D.RenderSprite(Sprite, Pos, Scale * ScaleModder, 0, RenderColor);

            // Spins at 0.3 rad/s away from zero in the sign chosen at construction. Only the
            // membrane uses Rot, and the sprite is always drawn unrotated.
            if (Rot < 0)
                Rot -= in_GameTime.GetElapsedSeconds() * 0.3f;
            else
                Rot += in_GameTime.GetElapsedSeconds() * 0.3f;

            #region Tween Calculations
            // The blend falls by 0.5 per second while drifting and above zero, and otherwise
            // rises, clamped to [0, 1]. A full swing therefore takes 2 seconds.
            if (IsDrifting && TweenColorFloat > 0)
            {
                TweenColorFloat -= 0.5f * in_GameTime.GetElapsedSeconds();
                if (TweenColorFloat < 0)
                {
                    TweenColorFloat = 0;
                }
            }
            else
            {
                TweenColorFloat += 0.5f * in_GameTime.GetElapsedSeconds();
                if (TweenColorFloat > 1)
                {
                    TweenColorFloat = 1;
                }
            }
            Vector3 tween = Vector3.Lerp(Color2, Color1, TweenColorFloat);
            // in_Alpha goes through the float Color constructor, so it is on the 0 to 1 scale.
            RenderColor = new Color(tween.X, tween.Y, tween.Z, in_Alpha);
            #endregion
        }
        /// <summary>
        /// Draws both layers in the caller's colour instead of RenderColor. Rotation, animation
        /// time and TweenColorFloat still advance, and a later call to another overload continues
        /// from them.
        /// </summary>
        public void Render(Color in_Color, GameTime in_GameTime)
        {
            MembraneAnimationTime += MembraneAnimationSpeed * Main.GET.TimeScale * in_GameTime.GetElapsedSeconds() * 2;

            if (CoreScale != 0)
                g_Camera2D.RenderSprite(Main.GET.Membrane[(int)(MembraneAnimationTime % MembraneAnimationFrames)], Pos, Scale * CoreScale, Rot, in_Color);

            g_Camera2D.RenderSprite(Sprite, Pos, Scale * ScaleModder, 0, in_Color);

            if (Rot < 0)
                Rot -= in_GameTime.GetElapsedSeconds() * 0.3f;
            else
                Rot += in_GameTime.GetElapsedSeconds() * 0.3f;

            #region Tween Calculations
            if (IsDrifting && TweenColorFloat > 0)
            {
                TweenColorFloat -= 0.5f * in_GameTime.GetElapsedSeconds();
                if (TweenColorFloat < 0)
                {
                    TweenColorFloat = 0;
                }
            }
            else
            {
                TweenColorFloat += 0.5f * in_GameTime.GetElapsedSeconds();
                if (TweenColorFloat > 1)
                {
                    TweenColorFloat = 1;
                }
            }
            Vector3 tween = Vector3.Lerp(Color2, Color1, TweenColorFloat);
            #endregion
        }
        /// <summary>
        /// Same as the alpha overload, but it can swap the sprite for CellManager's
        /// NumberAlternateSprite.
        /// </summary>
        public void Render(float in_Alpha, GameTime in_GameTime, bool in_UseAlternateSprite)
        {
            MembraneAnimationTime += MembraneAnimationSpeed * Main.GET.TimeScale * in_GameTime.GetElapsedSeconds() * 2;

            if (CoreScale != 0)
                g_Camera2D.RenderSprite(Main.GET.Membrane[(int)(MembraneAnimationTime % MembraneAnimationFrames)], Pos, Scale * CoreScale, Rot, RenderColor);

            // The alternate sprite keeps RenderColor's RGB, and integer division cuts the alpha
            // byte to a third, so 255 becomes 85.
            if (in_UseAlternateSprite)
                g_Camera2D.RenderSprite(CellManager.GET.NumberAlternateSprite, Pos, Scale * ScaleModder, 0, new Color(RenderColor.R, RenderColor.G, RenderColor.B, RenderColor.A / 3));
            else
                g_Camera2D.RenderSprite(Sprite, Pos, Scale * ScaleModder, 0, RenderColor);

            if (Rot < 0)
                Rot -= in_GameTime.GetElapsedSeconds() * 0.3f;
            else
                Rot += in_GameTime.GetElapsedSeconds() * 0.3f;

            #region Tween Calculations
            if (IsDrifting && TweenColorFloat > 0)
            {
                TweenColorFloat -= 0.5f * in_GameTime.GetElapsedSeconds();
                if (TweenColorFloat < 0)
                {
                    TweenColorFloat = 0;
                }
            }
            else
            {
                TweenColorFloat += 0.5f * in_GameTime.GetElapsedSeconds();
                if (TweenColorFloat > 1)
                {
                    TweenColorFloat = 1;
                }
            }
            Vector3 tween = Vector3.Lerp(Color2, Color1, TweenColorFloat);
            RenderColor = new Color(tween.X, tween.Y, tween.Z, in_Alpha);
            #endregion
        }
    }
}
