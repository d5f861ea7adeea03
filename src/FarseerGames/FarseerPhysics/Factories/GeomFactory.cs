using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;

namespace FarseerGames.FarseerPhysics.Factories
{
    public class GeomFactory
    {
        public static readonly GeomFactory Instance = new GeomFactory();

        private GeomFactory() { }

        /// <summary>
        /// The geom is not added to a simulator; the caller adds it. This fork's broad phase needs
        /// no grid, so gridCellSize is not used.
        /// </summary>
        public Geom CreateRectangleGeom(Body body, float width, float height, float gridCellSize)
        {
            return new Geom(body, width, height);
        }
    }
}
