/*
 * Holds one polygon test's result: overlap flag, translation vector, edge index.
 */
using Microsoft.Xna.Framework;

namespace FarseerGames.FarseerPhysics.Collisions
{
    internal struct PolygonCollisionResult
    {
        public bool Intersect;
        public Vector2 MinimumTranslationVector;
        public int bestEdgeIndex;
    }
}
