using Microsoft.Xna.Framework;

namespace FarseerGames.FarseerPhysics.Collisions
{
    /// <summary>
    /// An axis-aligned box, the shape the broad phase tests.
    /// </summary>
    public class AABB
    {
        public Vector2 Min;
        public Vector2 Max;

        public Vector2 Position
        {
            get { return (Min + Max) / 2; }
        }

        /// <summary>
        /// Makes this the square that bounds a circle of the radius at the centre.
        /// </summary>
        public void Update(float radius, Vector2 centre)
        {
            Min = new Vector2(centre.X - radius, centre.Y - radius);
            Max = new Vector2(centre.X + radius, centre.Y + radius);
        }

        /// <summary>
        /// Boxes that only touch count as overlapping.
        /// </summary>
        public static bool Intersect(AABB aabb1, AABB aabb2)
        {
            return aabb1.Min.X <= aabb2.Max.X && aabb2.Min.X <= aabb1.Max.X &&
                   aabb1.Min.Y <= aabb2.Max.Y && aabb2.Min.Y <= aabb1.Max.Y;
        }
    }
}
