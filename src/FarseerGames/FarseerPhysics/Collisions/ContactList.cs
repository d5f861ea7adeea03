namespace FarseerGames.FarseerPhysics.Collisions
{
    /// <summary>
    /// The contacts between two geoms; this fork's broad phase reports none.
    /// </summary>
    public class ContactList
    {
    }
}
