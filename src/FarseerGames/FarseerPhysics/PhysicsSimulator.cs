using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics.Joints;
using FarseerGames.FarseerPhysics.Dynamics.Springs;
using FarseerGames.FarseerPhysics.Interfaces;
using Microsoft.Xna.Framework;

namespace FarseerGames.FarseerPhysics
{
    /// <summary>
    /// Average is 0, so an unset FrictionType means Average.
    /// </summary>
    public enum FrictionType
    {
        Average,
        Minimum
    }

    /// <summary>
    /// DistanceSquared is 0 and is the default.
    /// </summary>
    public enum GravityType
    {
        DistanceSquared,
        Linear
    }
}
