/*
 * Holds a point mass for PhysicsSimulator, which lists it through Add and integrates it on each
 * Update under the simulator's gravity. Position and Mass are plain views of the public fields
 * position and mass.
 */
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics.Joints;
using FarseerGames.FarseerPhysics.Dynamics.Springs;
using Microsoft.Xna.Framework;

namespace FarseerGames.FarseerPhysics.Dynamics
{
    public delegate bool FixedSpringDelegate(Spring sender, Body body);
    public delegate bool FixedJointDelegate(Joint sender, Body body);
    public delegate bool SpringDelegate(Spring sender, Body body1, Body body2);
    public delegate bool JointDelegate(Joint sender, Body body1, Body body2);

    /// <summary>
    /// A point mass moved by the simulator: forces applied during a step change its velocity at
    /// the next Update and are then cleared.
    /// </summary>
    public class Body
    {
        public Vector2 position;
        public Vector2 LinearVelocity;
        public float mass = 1;

        private Vector2 force;

        /// <summary>
        /// PhysicsSimulator.Add and Remove set and clear this flag, so a body is listed at most
        /// once.
        /// </summary>
        internal bool IsInSimulation;

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        public float Mass
        {
            get { return mass; }
            set { mass = value; }
        }

        public float AngularVelocity { get; set; }

        public object Tag { get; set; }

        /// <summary>
        /// Repeated calls within a step add up, so two calls of (1,0) act as one force of (2,0).
        /// </summary>
        public void ApplyForce(Vector2 amount)
        {
            force += amount;
        }

        /// <summary>
        /// Clears motion and the pending force but leaves position and mass as they are.
        /// </summary>
        public void ResetDynamics()
        {
            LinearVelocity = Vector2.Zero;
            AngularVelocity = 0;
            force = Vector2.Zero;
        }

        /// <summary>
        /// Velocity is updated first, and the new velocity then moves the position. Example:
        /// velocity zero, gravity (0,10), force (2,0), mass 2 and dt 0.5 give velocity (0.5,5) and
        /// a move of (0.25,2.5).
        /// </summary>
        internal void Integrate(Vector2 gravity, float dt)
        {
            LinearVelocity += (gravity + force / mass) * dt;
            position += LinearVelocity * dt;
            force = Vector2.Zero;
        }
    }
}
