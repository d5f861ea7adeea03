/*
 * Declares a handler type taking two geoms and returning nothing.
 */
namespace FarseerGames.FarseerPhysics.Collisions
{
    public delegate void SeparationEventHandler(Geom geometry1, Geom geometry2);
}
