/*
 * Hands out sequential collision ids starting at zero, one per call.
 */
namespace FarseerGames.FarseerPhysics.Collisions
{
    public class CollisionIdGenerator
    {
        private int _currentId;

        public int NextCollisionId()
        {
            return _currentId++;
        }
    }
}
