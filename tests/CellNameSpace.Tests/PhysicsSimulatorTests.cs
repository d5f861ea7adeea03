/*
 * Runs the Farseer simulator directly, with no game fixture. Each test gets a fresh zero-gravity
 * simulator because xUnit creates a new instance for every test. AddCellShape adds a body and geom
 * at a position, and the broad phase sees a box sized by the given radius. The tests check how
 * forces integrate over a step and how OnBroadCol is called for overlapping boxes, including when
 * a geom is removed inside that callback.
 */
using System.Collections.Generic;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using Microsoft.Xna.Framework;
using Xunit;

namespace CellNameSpace.Tests
{
    /// <summary>
    /// The simulator as CellManager sets it up: no gravity, bodies and geoms from the factories.
    /// </summary>
    public class PhysicsSimulatorTests
    {
        private readonly PhysicsSimulator space = new PhysicsSimulator(Vector2.Zero);

        /// <summary>
        /// Each shape has mass 10. The AABB update makes the broad-phase box depend on the radius
        /// rather than the 1-by-1 geom, which is why shapes 15 apart still overlap with radius 10.
        /// </summary>
        private Geom AddCellShape(Vector2 position, float radius)
        {
            Body body = BodyFactory.Instance.CreateRectangleBody(1, 1, 10);
            Geom geom = GeomFactory.Instance.CreateRectangleGeom(body, 1, 1, 10);
            body.Position = position;
            geom.AABB.Update(radius, position);
            space.Add(body);
            space.Add(geom);
            return geom;
        }

        [Fact]
        public void AForceMovesTheBodyForOneStepOnly()
        {
            Body body = AddCellShape(Vector2.Zero, 1).Body;
            body.ApplyForce(new Vector2(20, -10));

            // Velocity is force / mass × dt: (20 / 10) × 23 = 46 and (−10 / 10) × 23 = −23.
            // Position is velocity × dt: 46 × 23 = 1058 and −23 × 23 = −529.
            space.Update(23);
            Assert.Equal(new Vector2(46, -23), body.LinearVelocity);
            Assert.Equal(new Vector2(1058, -529), body.Position);

            // The force is gone on the second step. Velocity holds at (46, −23) and the position
            // grows by the same step again, to (2116, −1058).
            space.Update(23);
            Assert.Equal(new Vector2(46, -23), body.LinearVelocity);
            Assert.Equal(new Vector2(2116, -1058), body.Position);
        }

        [Fact]
        public void OverlappingBoxesAreHandedOnOncePerStep()
        {
            Geom a = AddCellShape(new Vector2(0, 0), 10);
            Geom b = AddCellShape(new Vector2(15, 5), 10);
            // The shape at x = 500 overlaps neither of the others. Two steps should therefore
            // report only the a–b pair, once each.
            AddCellShape(new Vector2(500, 0), 10);
            var pairs = new List<Geom[]>();
            space.OnBroadCol = arbiter => pairs.Add(new[] { arbiter.GeometryA, arbiter.GeometryB });

            space.Update(1);
            space.Update(1);

            Assert.Equal(2, pairs.Count);
            Assert.All(pairs, pair => Assert.Equal(new HashSet<Geom> { a, b }, new HashSet<Geom>(pair)));
        }

        [Fact]
        public void AGeomRemovedWhileHandedOnIsNotHandedOnAgain()
        {
            // The three shapes all overlap, which would give three pairs. Removing the middle one
            // at its first report leaves one pair with it and one pair without it.
            AddCellShape(new Vector2(0, 0), 10);
            Geom removed = AddCellShape(new Vector2(1, 0), 10);
            AddCellShape(new Vector2(2, 0), 10);
            var pairs = new List<Geom[]>();
            space.OnBroadCol = arbiter =>
            {
                pairs.Add(new[] { arbiter.GeometryA, arbiter.GeometryB });
                if (arbiter.GeometryA == removed || arbiter.GeometryB == removed)
                {
                    space.Remove(removed.Body);
                    space.Remove(removed);
                }
            };

            space.Update(1);

            Assert.Equal(2, pairs.Count);
            Assert.Single(pairs, pair => pair[0] == removed || pair[1] == removed);
        }
    }
}
