/*
 * Declares a joint type that has no members.
 */
namespace FarseerGames.FarseerPhysics.Dynamics.Joints
{
    public class Joint
    {
    }
}
