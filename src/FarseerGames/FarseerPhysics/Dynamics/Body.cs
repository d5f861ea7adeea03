using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics.Joints;
using FarseerGames.FarseerPhysics.Dynamics.Springs;
using Microsoft.Xna.Framework;
using Vector2 = Microsoft.Xna.Framework.Vector2;

namespace FarseerGames.FarseerPhysics.Dynamics
{
    /// <summary>
    /// Fixed delegates take one body, the others two; each returns a bool to its raiser.
    /// </summary>
    public delegate bool FixedSpringDelegate(Spring sender, Body body);
    public delegate bool FixedJointDelegate(Joint sender, Body body);
    public delegate bool SpringDelegate(Spring sender, Body body1, Body body2);
    public delegate bool JointDelegate(Joint sender, Body body1, Body body2);
}
