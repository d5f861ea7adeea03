using System;
using Microsoft.Xna.Framework;

namespace NORTALOR.MATH
{
    /// <summary>
    /// A 2D vector in double precision, for the orbit sums that floats round too early.
    /// </summary>
    public struct Vector2Double
    {
        public double X;
        public double Y;

        public static readonly Vector2Double Zero = new Vector2Double(0, 0);

        public Vector2Double(double in_X, double in_Y)
        {
            X = in_X;
            Y = in_Y;
        }

        public Vector2Double(Vector2 in_Vector)
        {
            X = in_Vector.X;
            Y = in_Vector.Y;
        }

        public double LengthSquared()
        {
            return X * X + Y * Y;
        }

        public double Length()
        {
            return Math.Sqrt(LengthSquared());
        }

        /// <summary>
        /// Makes this unit length; like Vector2's, a zero vector becomes NaN.
        /// </summary>
        public void Normalize()
        {
            double length = Length();
            X /= length;
            Y /= length;
        }

        public Vector2 ToVector2()
        {
            return new Vector2((float)X, (float)Y);
        }

        public static Vector2Double operator *(Vector2Double in_Vector, double in_Scale)
        {
            return new Vector2Double(in_Vector.X * in_Scale, in_Vector.Y * in_Scale);
        }
    }
}
