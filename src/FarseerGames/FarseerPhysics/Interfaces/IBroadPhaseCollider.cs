/*
 * Declares the broad-phase contract: geoms are added, Update runs, and overlapping pairs are
 * reported through OnBroadPhaseCollision.
 */
using FarseerGames.FarseerPhysics.Collisions;

namespace FarseerGames.FarseerPhysics.Interfaces
{
    public delegate bool BroadPhaseCollisionHandler(Geom geometry1, Geom geometry2);
    public interface IBroadPhaseCollider
    {
        void ProcessRemovedGeoms();
        void ProcessDisposedGeoms();
        void Add(Geom geom);
        void Update();
        event BroadPhaseCollisionHandler OnBroadPhaseCollision;
    }
}
