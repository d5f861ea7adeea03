/*
 * Checks the particle manager's pool cycle. AddParticle takes a particle from the shared pool onto
 * the active list for its kind. Update ages it by the elapsed time, and once it expires it goes
 * back to the pool. Age builds a GameTime with zero total time and the given elapsed seconds.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Xunit;

namespace CellNameSpace.Tests
{
    [Collection("Game")]
    public class ParticleTests
    {
        private readonly GameFixture game;

        public ParticleTests(GameFixture fixture)
        {
            game = fixture;
            game.ToMainMenu();
        }

        private static void Age(double seconds)
        {
            ParticleManager.GET.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(seconds)));
        }

        [Fact]
        public void AParticleLivesOnItsKindsListThenGoesBackToThePool()
        {
            ParticleManager particles = ParticleManager.GET;
            // Two long steps first clear out particles left by earlier tests, so the pool count is
            // a steady baseline.
            Age(10);
            Age(10);
            int free = particles.ParticlePool.Count;

            particles.AddParticle(ParticleType.PlayerSpark, new Vector2(5, 5), Vector2.UnitX, 2);
            Particle spark = particles.PlayerActives[particles.PlayerActives.Count - 1];
            Assert.Equal(free - 1, particles.ParticlePool.Count);
            Assert.DoesNotContain(spark, particles.GlitterActives);

            // A spark added at (5,5) with direction UnitX is expected at (6,5) after a 0.01-second
            // step.
            Age(0.01);
            Assert.Equal(new Vector2(6, 5), spark.Position);
            // Two ten-second steps expire the spark. It must leave the player list and return to
            // the pool, bringing the count back to the baseline.
            Age(10);
            Age(10);
            Assert.DoesNotContain(spark, particles.PlayerActives);
            Assert.Contains(spark, particles.ParticlePool);
            Assert.Equal(free, particles.ParticlePool.Count);
        }

        [Fact]
        public void AnEmptyPoolAddsNothing()
        {
            ParticleManager particles = ParticleManager.GET;
            // Copies the free particles before emptying the pool, so the finally block can put
            // back exactly those particles for later tests.
            var free = new List<Particle>(particles.ParticlePool);
            particles.ParticlePool.Clear();
            int warps = particles.WarpActives.Count;
            try
            {
                particles.AddWarpParticle(ParticleType.Warp1, Vector2.Zero, Vector2.Zero, 1);
                Assert.Equal(warps, particles.WarpActives.Count);
            }
            finally
            {
                particles.ParticlePool.AddRange(free);
            }
        }
    }
}
