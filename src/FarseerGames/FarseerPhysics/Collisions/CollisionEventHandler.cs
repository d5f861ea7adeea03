/*
 * Declares a bool-returning handler type taking two geoms and their contacts.
 */
namespace FarseerGames.FarseerPhysics.Collisions
{
    public delegate bool CollisionEventHandler(Geom geometry1, Geom geometry2, ContactList contactList);
}
