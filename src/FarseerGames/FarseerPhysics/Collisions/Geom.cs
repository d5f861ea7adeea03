using FarseerGames.FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;

namespace FarseerGames.FarseerPhysics.Collisions
{
    /// <summary>
    /// The collision shape of a body: a box kept on the body's position.
    /// </summary>
    public class Geom
    {
        public readonly Body Body;
        public CellNameSpace.Cell Tag;

        private readonly AABB aabb = new AABB();

        internal bool IsInSimulation;

        public Geom(Body body, float width, float height)
        {
            Body = body;
            aabb.Min = body.position - new Vector2(width, height) / 2;
            aabb.Max = body.position + new Vector2(width, height) / 2;
        }

        public AABB AABB
        {
            get { return aabb; }
        }

        /// <summary>
        /// Moves the box onto the body's position, keeping its size.
        /// </summary>
        public void Update()
        {
            Vector2 halfSize = (aabb.Max - aabb.Min) / 2;
            aabb.Min = Body.position - halfSize;
            aabb.Max = Body.position + halfSize;
        }
    }
}
