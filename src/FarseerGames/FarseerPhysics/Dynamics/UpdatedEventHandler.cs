/*
 * Declares a handler that receives position and rotation by reference.
 */
using FarseerGames.FarseerPhysics.Collisions;
using Microsoft.Xna.Framework;

namespace FarseerGames.FarseerPhysics.Dynamics
{
    public delegate void UpdatedEventHandler(ref Vector2 position, ref float rotation);
}
