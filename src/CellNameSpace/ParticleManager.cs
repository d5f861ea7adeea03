/*
 * Pools particles and sorts the live ones into three lists by kind, so each list is drawn in one
 * tint. LoadContent must run first to fill the pool; before that, AddParticle finds the pool empty
 * and drops every request. Update advances every live particle. Render then draws gold glitter,
 * then player sparks, then all other kinds.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using NORTALOR.CONTENT;
using NORTALOR.RENDERING_2D;

namespace CellNameSpace
{
    /// <summary>
    /// Keeps a fixed pool of particles. Adding takes one from the pool onto its kind's list, and
    /// Particle.Update hands it back once its life is over.
    /// </summary>
    public class ParticleManager
    {
        /// <summary>
        /// The pool holds at most this many particles, so no more than this can be live at once.
        /// </summary>
        public const int MaxParticles = 2000;

        public static readonly ParticleManager GET = new ParticleManager();

        /// <summary>
        /// Each list is given capacity for the whole pool, so it never has to grow while particles
        /// are added.
        /// </summary>
        public List<Particle> GlitterActives = new List<Particle>(MaxParticles);
        public List<Particle> PlayerActives = new List<Particle>(MaxParticles);
        public List<Particle> WarpActives = new List<Particle>(MaxParticles);
        public List<Particle> ParticlePool = new List<Particle>(MaxParticles);

        private Texture2D Sprite;

        public void LoadContent()
        {
            // Starting at the current Count tops the pool up rather than adding another full set,
            // so a pool holding 1990 particles gains 10.
            for (int i = ParticlePool.Count; i < MaxParticles; i++)
            {
                ParticlePool.Add(new Particle());
            }

            Sprite = g_ContentLoader.GET.WhiteDot;
        }

        /// <summary>
        /// Does nothing when the pool is empty.
        /// </summary>
        public void AddParticle(ParticleType in_Type, Vector2 in_Position, Vector2 in_Velocity, float in_Scale)
        {
            if (ParticlePool.Count == 0) return;

            // Taking the last particle means RemoveAt shifts no other items.
            Particle particle = ParticlePool[ParticlePool.Count - 1];
            ParticlePool.RemoveAt(ParticlePool.Count - 1);
            particle.Reset(in_Type, in_Position, in_Velocity, in_Scale);

            switch (in_Type)
            {
                case ParticleType.GoldGlitter:
                    GlitterActives.Add(particle);
                    break;
                case ParticleType.PlayerSpark:
                    PlayerActives.Add(particle);
                    break;
                // Any kind other than GoldGlitter and PlayerSpark lands here and is drawn purple.
                default:
                    WarpActives.Add(particle);
                    break;
            }
        }

        /// <summary>
        /// This does exactly what AddParticle does: the type, not the method called, chooses the
        /// list.
        /// </summary>
        public void AddWarpParticle(ParticleType in_Type, Vector2 in_Position, Vector2 in_Velocity, float in_Scale)
        {
            AddParticle(in_Type, in_Position, in_Velocity, in_Scale);
        }

        public void Update(GameTime in_GameTime)
        {
            // Walked backwards, because an expired particle removes itself from its list.
            for (int i = GlitterActives.Count - 1; i >= 0; i--)
            {
                GlitterActives[i].Update(in_GameTime);
            }
            for (int i = PlayerActives.Count - 1; i >= 0; i--)
            {
                PlayerActives[i].Update(in_GameTime);
            }
            for (int i = WarpActives.Count - 1; i >= 0; i--)
            {
                WarpActives[i].Update(in_GameTime);
            }
        }

        /// <summary>
        /// Draws inside the sprite batch that Main.Draw has open.
        /// </summary>
        public void Render(GameTime in_GameTime)
        {
            Render(GlitterActives, Color.Gold);
            Render(PlayerActives, Color.LightSkyBlue);
            Render(WarpActives, Color.MediumPurple);
        }

        private void Render(List<Particle> in_Particles, Color in_Tint)
        {
            // Walking forwards is fine here, because drawing removes nothing.
            for (int i = 0; i < in_Particles.Count; i++)
            {
                Particle particle = in_Particles[i];
                // Multiplying the colour by Alpha scales all four channels, so a particle at alpha
                // 0.5 is drawn at half the tint.
                g_Camera2D.RenderSprite(Sprite, particle.Position, particle.Scale, particle.Rotation, in_Tint * particle.Alpha);
            }
        }
    }
}
