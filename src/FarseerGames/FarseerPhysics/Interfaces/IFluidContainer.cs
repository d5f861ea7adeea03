/*
 * Declares a fluid region that can be tested against a box or a point.
 */
using FarseerGames.FarseerPhysics.Collisions;
using Microsoft.Xna.Framework;

namespace FarseerGames.FarseerPhysics.Interfaces
{
    public interface IFluidContainer
    {
        bool Intersect(ref AABB aabb);
        bool Contains(ref Vector2 vector);
    }
}
