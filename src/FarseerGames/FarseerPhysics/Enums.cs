/*
 * Declares the link kinds and the two narrow-phase collider choices.
 */
using Microsoft.Xna.Framework;

namespace FarseerGames.FarseerPhysics
{
    public enum LinkType
    {
        RevoluteJoint,
        PinJoint,
        SliderJoint,
        LinearSpring
    };

    public enum NarrowPhaseCollider
    {
        DistanceGrid,
        SAT
    }
}
