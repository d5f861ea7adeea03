/*
 * Pooled short-lived sprite particles: Reset gives a particle a type, position, velocity and
 * random lifetime, scale and spin, and Update then ages, moves and fades it. Once its age reaches
 * its lifetime, Update removes it from the ParticleManager active list for its type and adds it to
 * the shared pool, so Reset must run before reuse.
 */
using System;
using System.Collections.Generic;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Factories;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerGames.FarseerPhysics.Dynamics;
using NORTALOR.MATH;

namespace CellNameSpace
{
    public class Particle
    {
        public ParticleType SpriteType;

        public Vector2 Position;
        public Vector2 Velocity;
        public float Drag;
        public float MaxLifeSpan;
        /// <summary>
        /// Half of MaxLifeSpan, set in Reset; alpha fades in before this age and out after it.
        /// </summary>
        private float HalfLifespan;
        public float Scale;

        public float LifeSpan = -99f;
        public float Alpha;
        public float Rotation;
        public float RotationalVelocity;

        public Particle()
        { }

        public void Update(GameTime in_GameTime)
        {
            // Expiry is checked before aging, so the call that carries LifeSpan past MaxLifeSpan
            // still moves the particle, and the next call recycles it.
            if (LifeSpan >= MaxLifeSpan)
            {
                switch (SpriteType)
                {
                    case ParticleType.GoldGlitter:
                        ParticleManager.GET.GlitterActives.Remove(this);
                        break;
                    case ParticleType.PlayerSpark:
                        ParticleManager.GET.PlayerActives.Remove(this);
                        break;
                    case ParticleType.Warp1:
                        ParticleManager.GET.WarpActives.Remove(this);
                        break;
                    default:
                        // A type with no active list here throws instead of being pooled.
                        throw new IndexOutOfRangeException();
                }
                ParticleManager.GET.ParticlePool.Add(this);
                return;
            }

            // Age follows scaled game time, but position and rotation step by a fixed amount per
            // call.
            LifeSpan += in_GameTime.GetElapsedSeconds() * Main.GET.TimeScale;
            Position += Velocity;
            Rotation += RotationalVelocity;
            // Example: MaxLifeSpan 2 gives HalfLifespan 1; at LifeSpan 1.5 the second branch
            // measures 0.5 into the second half and subtracts from 1 to fade out.
            if (LifeSpan < HalfLifespan)
                Alpha = PeldezaMath.SlowLerp(HalfLifespan, LifeSpan);
            else
                Alpha = 1 - PeldezaMath.SlowLerp(HalfLifespan, LifeSpan - HalfLifespan);
        }

        public void Reset(ParticleType in_Type, Vector2 in_Position, Vector2 in_Velocity, float in_Scale)
        {
            LifeSpan = 0f;
            SpriteType = in_Type;
            Position = in_Position;
            Alpha = 0f;

            switch (in_Type)
            {
                case ParticleType.GoldGlitter:
                    this.MaxLifeSpan = PeldezaMath.RandomFloat(0.625f, 2.5f);
                    this.Rotation = PeldezaMath.RandomFloat(0f, 100f);
                    break;
                case ParticleType.PlayerSpark:
                    this.MaxLifeSpan = PeldezaMath.RandomFloat(0.125f, 0.5f);
                    this.Rotation = PeldezaMath.RandomFloat(0f, 100f);
                    break;
                case ParticleType.Warp1:
                    this.MaxLifeSpan = PeldezaMath.RandomFloat(1f, 2f);
                    // The velocity is stored only after the switch, so this halved value is the
                    // one kept.
                    in_Velocity /= 2f;
                    this.Rotation = 0;
                    break;
                default:
                    this.MaxLifeSpan = PeldezaMath.RandomFloat(0.75f, 0.75f);
                    break;
            }

            this.Velocity = in_Velocity;
            this.HalfLifespan = MaxLifeSpan / 2;
            
            // Example: in_Scale 4 gives a scale between 2 and 4.
            Scale = PeldezaMath.RandomFloat(in_Scale / 2f, in_Scale);

            RotationalVelocity = PeldezaMath.RandomFloat(-0.5f, 0.5f);
        }
    }
}
