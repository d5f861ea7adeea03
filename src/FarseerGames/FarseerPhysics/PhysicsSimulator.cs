/*
 * Runs the physics step. Update integrates bodies before it touches geoms, then copies the geoms
 * into a reusable buffer, sorts it by the left edge of each box and sweeps it. Each overlapping
 * pair is therefore reported with the geom whose left edge is lower as GeometryA. Add and Remove
 * check each object's IsInSimulation flag, so repeated calls do nothing and a geom removed during
 * the sweep is skipped for the rest of it.
 */
using System;
using System.Collections.Generic;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Dynamics.Joints;
using FarseerGames.FarseerPhysics.Dynamics.Springs;
using FarseerGames.FarseerPhysics.Interfaces;
using Microsoft.Xna.Framework;

namespace FarseerGames.FarseerPhysics
{
    public enum FrictionType
    {
        Average,
        Minimum
    }

    public enum GravityType
    {
        DistanceSquared,
        Linear
    }

    /// <summary>
    /// Moves the added bodies, then hands each pair of added geoms whose boxes overlap to
    /// OnBroadCol, once per step.
    /// </summary>
    public class PhysicsSimulator
    {
        public Vector2 Gravity;

        public Action<Arbiter> OnBroadCol;

        private readonly List<Body> bodyList = new List<Body>();
        private readonly List<Geom> geomList = new List<Geom>();

        private Geom[] sweepGeoms = new Geom[0];
        /// <summary>
        /// One Arbiter is reused for every pair, and its geometries are overwritten before each
        /// callback, so a handler must not keep it past the call.
        /// </summary>
        private readonly Arbiter arbiter = new Arbiter();

        private static readonly IComparer<Geom> ByMinX =
            Comparer<Geom>.Create((a, b) => a.AABB.Min.X.CompareTo(b.AABB.Min.X));

        public PhysicsSimulator(Vector2 gravity)
        {
            Gravity = gravity;
        }

        public void Add(Body body)
        {
            if (body.IsInSimulation) return;
            body.IsInSimulation = true;
            bodyList.Add(body);
        }

        public void Add(Geom geom)
        {
            if (geom.IsInSimulation) return;
            geom.IsInSimulation = true;
            geomList.Add(geom);
        }

        public void Remove(Body body)
        {
            if (!body.IsInSimulation) return;
            body.IsInSimulation = false;
            bodyList.Remove(body);
        }

        /// <summary>
        /// Safe inside OnBroadCol: the geom is handed on no more in the step being walked.
        /// </summary>
        public void Remove(Geom geom)
        {
            if (!geom.IsInSimulation) return;
            geom.IsInSimulation = false;
            geomList.Remove(geom);
        }

        public void Update(float dt)
        {
            for (int i = 0; i < bodyList.Count; i++)
            {
                bodyList[i].Integrate(Gravity, dt);
            }

            int count = geomList.Count;
            // The buffer grows to twice the needed size, so a slowly rising geom count does not
            // reallocate it every step.
            if (sweepGeoms.Length < count)
            {
                sweepGeoms = new Geom[count * 2];
            }
            // Each geom's Update runs before the sort and sweep read its box.
            for (int i = 0; i < count; i++)
            {
                geomList[i].Update();
                sweepGeoms[i] = geomList[i];
            }

            // Sweep along X: once a box starts right of this one's end, no later box can overlap it.
            Array.Sort(sweepGeoms, 0, count, ByMinX);
            for (int i = 0; i < count; i++)
            {
                Geom geomA = sweepGeoms[i];
                // The inner loop ends as soon as geomA leaves the simulation, for example when a
                // handler removes it.
                for (int j = i + 1; j < count && geomA.IsInSimulation; j++)
                {
                    Geom geomB = sweepGeoms[j];
                    // Example: boxes span X 0–4, 2–6 and 5–8. The first is tested against the
                    // second and stops at the third because 5 > 4, while the second is still
                    // tested against the third.
                    if (geomB.AABB.Min.X > geomA.AABB.Max.X) break;
                    if (!geomB.IsInSimulation || !AABB.Intersect(geomA.AABB, geomB.AABB)) continue;

                    arbiter.GeometryA = geomA;
                    arbiter.GeometryB = geomB;
                    if (OnBroadCol != null)
                    {
                        OnBroadCol(arbiter);
                    }
                }
            }
            // Clearing the used slots drops the buffer's references to geoms between steps.
            Array.Clear(sweepGeoms, 0, count);
        }
    }
}
