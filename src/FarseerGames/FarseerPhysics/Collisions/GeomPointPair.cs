/*
 * Pairs one geom with a list of points.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FarseerGames.FarseerPhysics.Collisions
{
    public struct GeomPointPair
    {
        public Geom Geom;
        public List<Vector2> Points;
    }
}
