/*
 * A static toolbox of game maths on XNA types: seeded random numbers and vectors, angle wrapping,
 * conversion and stepwise turning, ratio scaling and clamping, stepwise tweening, rounding, a few
 * 3D distance and direction helpers, and reflection over enum values. Every random helper draws
 * from the one shared FastRandom in Rand. Rand is assigned by the private constructor, which runs
 * once while the static field instance is initialised, so the generator is seeded with RandomSeed
 * before any helper reads it. Most operations come in pairs: a ref overload that writes the result
 * back and a value overload that returns it, with float, double and vector variants sharing one
 * formula. The vector and quaternion TweenTowards overloads delegate to the float version one
 * component at a time. GetHighestValue and GetLowestValue go through GetValues to
 * GetValuesXbox360.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharpNeatLib.Maths;

namespace NORTALOR.MATH
{
    public class PeldezaMath
    {
        private const bool UseNonRandomSeed = true;
        /// <summary>
        /// Seed handed to FastRandom by the constructor; with a fixed seed the generator produces
        /// the same sequence of draws on every run.
        /// </summary>
        private readonly int RandomSeed = 1337;
        /// <summary>
        /// One full turn in radians (2π). AngleBetween and Wrap use it as the size of the angle
        /// range.
        /// </summary>
        public const double Perigon = 6.283185307179586;
        /// <summary>
        /// π/180. The double DegreeGetOffset multiplies by it to get radians, and the double
        /// DegreeGetAngle divides by it to get degrees.
        /// </summary>
        public const double RadiansPerDegree = 0.017453292519943295;
        /// <summary>
        /// Quarter turn, subtracted in the double DegreeGetOffset so that 0 degrees points along
        /// +X.
        /// </summary>
        public const double PiOver2 = 1.5707963267948966;

        #region TangentialPath enum

        /// <summary>
        /// Instructions for the path between two angles.
        /// </summary>
        public enum TangentialPath
        {
            /// <summary>
            /// Result is the counter-clockwise sweep, in the range 0 up to (not including) 2π.
            /// </summary>
            Positive,
            /// <summary>
            /// Result is the clockwise sweep as a negative angle, in the range -2π up to (not
            /// including) 0. A zero difference gives -2π.
            /// </summary>
            Negative,
            /// <summary>
            /// Result is the smaller sweep, in the range -π up to (not including) π. Exactly half a
            /// turn is reported as -π.
            /// </summary>
            Shortest
        }

        #endregion

        /// <summary>
        /// Shared generator behind every random helper. It stays null until the type initialiser
        /// runs the private constructor.
        /// </summary>
        public static FastRandom Rand;

        /// <summary>
        /// Recentres a raw tilt reading, remaps its axes and scales each axis into -1..1 against
        /// the matching in_MaxTilt component. For example, raw minus centre (2, -3, 0.5) with max
        /// (4, 4, 1) becomes (3, -2, -0.5) after the remap, then (0.75, -0.5, -0.5). A zero max
        /// component makes that axis ±1 (sign from the reading), because SlowLerp returns 1 for a
        /// zero maximum.
        /// </summary>
        public static void NormaliseTiltInput(ref Vector3 in_RawTilt, Vector3 in_MaxTilt)
        {
            // Readings are taken relative to g_Constants.CenterPosition, so a device held at that
            // position yields zero on every axis.
            in_RawTilt = in_RawTilt - g_Constants.CenterPosition;
            // Swaps X and Y and negates all three components. From here on, in_MaxTilt.X limits
            // what was the raw Y axis.
            in_RawTilt = new Vector3(-in_RawTilt.Y, -in_RawTilt.X, -in_RawTilt.Z);
            // SlowLerp is applied to the magnitude and the sign restored afterwards, so its cap at
            // 1 limits both directions. A reading beyond the max becomes exactly 1 or -1.
            if (in_RawTilt.X < 0)
            {
                in_RawTilt.X = -SlowLerp(in_MaxTilt.X, -in_RawTilt.X);
            }
            else
            {
                in_RawTilt.X = SlowLerp(in_MaxTilt.X, in_RawTilt.X);
            }
            if (in_RawTilt.Y < 0)
            {
                in_RawTilt.Y = -SlowLerp(in_MaxTilt.Y, -in_RawTilt.Y);
            }
            else
            {
                in_RawTilt.Y = SlowLerp(in_MaxTilt.Y, in_RawTilt.Y);
            }
            if (in_RawTilt.Z < 0)
            {
                in_RawTilt.Z = -SlowLerp(in_MaxTilt.Z, -in_RawTilt.Z);
            }
            else
            {
                in_RawTilt.Z = SlowLerp(in_MaxTilt.Z, in_RawTilt.Z);
            }
        }
        /// <summary>
        /// t of 0 gives a and t of 1 gives b. Values of t outside 0..1 extrapolate linearly beyond
        /// a and b.
        /// </summary>
        public static float lerp(float t, float a, float b) { return a + t * (b - a); }
        /// <summary>
        /// Inverse of lerp: cur at min gives 0, at max gives 1, and outside the pair it goes below
        /// 0 or above 1. With min equal to max the float division yields infinity or NaN instead of
        /// throwing.
        /// </summary>
        public static float invLerp(float cur, float min, float max) { return (cur - min) / (max - min); }

        /// <summary>
        /// Maps cur from the min..max range onto startValue..endValue. For example, cur 5 in 0..10
        /// onto 100..200 gives t = 0.5 and returns 150. Values outside the range extrapolate, so
        /// cur 12 gives 220.
        /// </summary>
        public static float interpolate(float cur, float min, float max, float startValue, float endValue)
        { return lerp(invLerp(cur, min, max), startValue, endValue); }


        //Returns the start or end values if outside bounds accordingly instead of extrapolating
        public static float cappedInterpolate(float cur, float min, float max, float startValue, float endValue)
        {
            // The bound checks assume min <= max and run before any division. A cur exactly at min
            // or max falls through to interpolate, which returns the same endpoint.
            if (cur < min) { return startValue; }
            if (cur > max) { return endValue; }
            return interpolate(cur, min, max, startValue, endValue);
        }

        /// <summary>
        /// Initializes a new instance of the PeldezaMath class. 
        /// </summary>
        private PeldezaMath()
        {
            // The only place Rand is assigned. Because this constructor is private and runs
            // through the static field below, the generator is created once per process.
            Rand = new FastRandom(RandomSeed);
        }

        /// <summary>
        /// Held so that type initialisation runs the constructor and seeds Rand. Nothing else in
        /// this class reads it.
        /// </summary>
        private static readonly PeldezaMath instance = new PeldezaMath();

        #region Random

        /// <summary>
        /// Gets a random double.
        /// </summary>
        public static double RandomDouble(double in_Min, double in_Max)
        {
            // Scales the unit draw from NextDouble into the span and shifts it by in_Min. For
            // example, a draw of 0.25 with bounds 10 and 20 gives 12.5.
            return Rand.NextDouble() * (in_Max - in_Min) + in_Min;
        }

        /// <summary>
        /// Gets a random double.
        /// </summary>
        public static double RandomDouble(double in_Max)
        {
            return Rand.NextDouble() * in_Max;
        }

        /// <summary>
        /// Gets a random double.
        /// </summary>
        public static double RandomDouble()
        {
            return Rand.NextDouble() * double.MaxValue;
        }

        /// <summary>
        /// Gets a random float.
        /// </summary>
        public static float RandomFloat(float in_Min, float in_Max)
        {
            return (float)Rand.NextDouble() * (in_Max - in_Min) + in_Min;
        }

        /// <summary>
        /// Gets a random float.
        /// </summary>
        public static float RandomFloat(float in_Max)
        {
            return (float)Rand.NextDouble() * in_Max;
        }

        /// <summary>
        /// Gets a random float.
        /// </summary>
        public static float RandomFloat()
        {
            return (float)Rand.NextDouble() * float.MaxValue;
        }

        /// <summary>
        /// Gets a random int.
        /// </summary>
        public static int RandomInt(int in_Min, int in_Max)
        {
            // The +1 makes in_Max itself reachable, because Next excludes its upper bound, so
            // RandomInt(1, 6) can return 1 through 6. When in_Max is int.MaxValue, the +1 wraps to
            // int.MinValue in unchecked arithmetic.
            return Rand.Next(in_Min, in_Max + 1);
        }

        /// <summary>
        /// Gets a random int.
        /// </summary>
        public static int RandomInt(int in_Max)
        {
            // Same inclusive rule as the two-bound overload: the result runs from 0 through
            // in_Max.
            return Rand.Next(in_Max + 1);
        }

        /// <summary>
        /// Gets a random int.
        /// </summary>
        public static int RandomInt()
        {
            return Rand.Next();
        }

        /// <summary>
        /// Gets a random bool.
        /// </summary>
        public static bool RandomBool()
        {
            // Draws 0..99 inclusive, and 50 of those 100 outcomes (50..99) are true, giving even
            // odds.
            return RandomInt(0, 99) > 49;
        }

        private static Vector2 CircleToSquare(Vector2 point)
        {
            return CircleToSquare(point, 0);
        }

        /// <summary>
        /// Pushes a point outward along its own direction until it meets the square with edges at
        /// ±1. The scale is 1 / max(|cos θ|, |sin θ|), so the unit-circle point (0.6, 0.8) becomes
        /// (0.75, 1.0). A non-zero innerRoundness blends between the original point and that square
        /// point.
        /// </summary>
        private static Vector2 CircleToSquare(Vector2 point, double innerRoundness)
        {
            // Adding π moves the atan2 result into 0..2π. Each branch below covers one quarter
            // centred on a square edge (left, bottom, right, top) and divides by the matching
            // cosine or sine. The signs are chosen so the scale factor is always positive.
            var angle = (float)Math.Atan2(point.Y, point.X) + MathHelper.Pi;
            Vector2 squarePoint;

            if ((angle <= MathHelper.PiOver4) || (angle > (MathHelper.PiOver2 * 3) + MathHelper.PiOver4))
            {
                squarePoint = point * (float)(1.0d / Math.Cos(angle));
            }
            else if ((angle > MathHelper.PiOver4) && (angle <= MathHelper.PiOver2 + MathHelper.PiOver4))
            {
                squarePoint = point * (float)(1.0d / Math.Sin(angle));
            }
            else if ((angle > MathHelper.PiOver2 + MathHelper.PiOver4) && (angle <= MathHelper.Pi + MathHelper.PiOver4))
            {
                squarePoint = point * (float)(-1.0d / Math.Cos(angle));
            }
            else if ((angle > MathHelper.Pi + MathHelper.PiOver4) && (angle <= (MathHelper.PiOver2 * 3) + MathHelper.PiOver4))
            {
                squarePoint = point * (float)(-1.0d / Math.Sin(angle));
            }
            else
            {
                // The four ranges together cover the whole 0..2π interval, so this line is reached
                // only when the angle is NaN, for example for a point with a NaN component.
                throw new InvalidOperationException("Invalid angle...?");
            }

            // With roundness zero the pure square mapping is returned. A zero-length point also
            // maps to itself, because the right-edge branch then has a factor of 1.
            if (innerRoundness == 0)
                return squarePoint;

            var length = point.Length();
            // The weight is length raised to innerRoundness. Points on the unit circle fully take
            // the square position, and points nearer the centre stay closer to their round
            // position; for example, length 0.5 with roundness 2 gives weight 0.25.
            var influence = (float) Math.Pow(length, innerRoundness);
            return Vector2.Lerp(point, squarePoint, influence);
        }

        #endregion

        #region Angles

        /// <summary>
        /// Gets a random angle (in radians).
        /// </summary>
        public static float RandomAngleRadians()
        {
            return (float)(Rand.NextDouble() * MathHelper.TwoPi);
        }

        /// <summary>
        /// Gets a random angle (in degrees).
        /// </summary>
        public static float RandomAngleDegrees()
        {
            return (float)(Rand.NextDouble() * 360);
        }

        /// <summary>
        /// Gets a random vector with components between -max and max.
        /// </summary>
        public static Vector2 RandomVector(float in_Max)
        {
            Vector2 tempVector = Vector2.Zero;

            // The unit draw is scaled to a span of twice in_Max and shifted down by in_Max,
            // centring the range on zero. For example, in_Max 5 gives -5 up to 5.
            tempVector.X = (float)Rand.NextDouble() * (in_Max + in_Max) - in_Max;
            tempVector.Y = (float)Rand.NextDouble() * (in_Max + in_Max) - in_Max;

            return tempVector;
        }

        /// <summary>
        /// Gets a random vector with components between min and max.
        /// </summary>
        public static Vector2 RandomVector(float in_Max, float in_Min)
        {
            Vector2 tempVector = Vector2.Zero;

            // The bounds are taken maximum first. If in_Max is the smaller of the two, the formula
            // still yields values lying between the two bounds.
            tempVector.X = (float)Rand.NextDouble() * (in_Max - in_Min) + in_Min;
            tempVector.Y = (float)Rand.NextDouble() * (in_Max - in_Min) + in_Min;

            return tempVector;
        }

        #endregion

        #region Vectors

        /// <summary>
        /// Gets a random byte.
        /// </summary>
        public static byte GetRandomByte(byte min, byte max)
        {
            // Unlike RandomInt, max is passed straight to Next, so max itself is never returned.
            // GetRandomByte(0, 255) can yield 0 through 254.
            return (byte)Rand.Next(min, max);
        }

        /// <summary>
        /// Gets a random Vector within bounds.
        /// </summary>
        public static Vector3 GetRandomVector3(float min, float max)
        {
            return new Vector3(RandomFloat(min, max), RandomFloat(min, max), RandomFloat(min, max));
        }

        /// <summary>
        /// Gets a random Vector within bounds.
        /// </summary>
        public static Vector3 GetRandomVector3(float xMax, float yMax, float zMax)
        {
            // Each axis is drawn independently and symmetrically about zero, so the result lies in
            // a box and not in a sphere.
            return new Vector3(RandomFloat(-xMax, xMax), RandomFloat(-yMax, yMax), RandomFloat(-zMax, zMax));
        }

        /// <summary>
        /// Gets a random Vector within bounds.
        /// </summary>
        public static Vector3 GetRandomVector3(Vector3 in_Bounds)
        {
            return new Vector3(RandomFloat(-in_Bounds.X, in_Bounds.X), RandomFloat(-in_Bounds.Y, in_Bounds.Y), RandomFloat(-in_Bounds.Z, in_Bounds.Z));
        }

        /// <summary>
        /// Gets a random Vector within bounds.
        /// </summary>
        public static Vector3 GetRandomVector3(Vector3 in_Min, Vector3 in_Max)
        {
            return new Vector3(RandomFloat(in_Min.X, in_Max.X), RandomFloat(in_Min.Y, in_Max.Y), RandomFloat(in_Min.Z, in_Max.Z));
        }

        /// <summary>
        /// Gets a guaranteed fully opaque random color.
        /// </summary>
        public static Color RandomColor
        {
            get
            {
                // Normalising gives the colour vector unit length, so a draw of (0.3, 0.4, 0)
                // becomes (0.6, 0.8, 0), and an equal draw such as (1, 1, 1) becomes about 0.577
                // on each channel. Alpha comes from the Color(Vector3) constructor, which sets it
                // to fully opaque.
                Vector3 result = new Vector3(RandomFloat(0, 1), RandomFloat(0, 1), RandomFloat(0, 1));
                result.Normalize();
                return new Color(result);
            }
        }

        /// <summary>
        /// Returns a random unit vector.
        /// </summary>
        public static Vector3 RandomNormalVector3
        {
            get
            {
                // Components are drawn in the -1..1 cube and then scaled to unit length.
                Vector3 result = new Vector3(RandomFloat(-1, 1), RandomFloat(-1, 1), RandomFloat(-1, 1));
                result.Normalize();

                return result;
            }
        }

        /// <summary>
        /// Adjusts the heading to be in the 0 to 2pi range.
        /// </summary>
        public static void RadianWrapAngle(ref float in_AngleRadians)
        {
            // Adds or subtracts one turn per loop pass until the angle lies in 0..2π; both 0 and
            // exactly 2π are left unchanged. For example, -1 becomes about 5.283. Large inputs
            // take one pass per full turn.
            while (in_AngleRadians < 0)
            {
                in_AngleRadians += (float)(2 * Math.PI);
            }

            while (in_AngleRadians > (float)(2 * Math.PI))
            {
                in_AngleRadians -= (2 * MathHelper.Pi);
            }
        }

        /// <summary>
        /// Adjusts the heading to be in the 0 to 360 range.
        /// </summary>
        public static void DegreeWrapAngle(ref float in_AngleDegrees)
        {
            // Unlike the radian version, this gives a half-open 0..360 range. An input of 0 is
            // first raised to 360 and then brought back to 0, and -720 ends at 0 after several
            // passes.
            while (in_AngleDegrees <= 0)
            {
                in_AngleDegrees += 360;
            }

            while (in_AngleDegrees >= 360)
            {
                in_AngleDegrees -= 360;
            }
        }

        /// <summary>
        /// Returns the angle of a vector.
        /// </summary>
        public static float RadianGetAngle(Vector2 in_Vector)
        {
            // Math.Atan2 measures from +X toward +Y and returns -π..π. For example, (0, 1) gives
            // π/2.
            return (float)Math.Atan2(in_Vector.Y, in_Vector.X);
        }

        /// <summary>
        /// Returns the angle of a vector.
        /// </summary>
        public static double RadianGetAngle(Vector2Double Vector)
        {
            return Math.Atan2(Vector.Y, Vector.X);
        }

        /// <summary>
        /// Returns the angle of a vector.
        /// </summary>
        public static float DegreeGetAngle(Vector2 Vector)
        {
            return MathHelper.ToDegrees((float)Math.Atan2(Vector.Y, Vector.X));
        }

        /// <summary>
        /// Returns the angle of a vector.
        /// </summary>
        public static double DegreeGetAngle(Vector2Double Vector)
        {
            // Converts the atan2 result to degrees, so (0, 1) gives 90 and (-1, 0) gives 180.
            return Math.Atan2(Vector.Y, Vector.X) / RadiansPerDegree;
        }


        /// <summary>
        /// Calculates a vector from an angle and a speed value.
        /// </summary>
        public static Vector2 RadianGetOffset(float in_AngleRadians, float in_Speed)
        {
            Vector2 Vector = Vector2.Zero;

            // Angle 0 points along +Y and positive angles turn toward -X: π/2 with speed 3 gives
            // about (-3, 0). This is a different zero direction from RadianGetAngle, which
            // measures from +X, so the two are not inverses of each other.
            Vector.X = -(float)Math.Sin(in_AngleRadians);
            Vector.Y = (float)Math.Cos(in_AngleRadians);
            Vector.Normalize();

            return Vector * in_Speed;
        }

        /// <summary>
        /// Calculates a vector from an angle and a speed value.
        /// </summary>
        public static Vector2Double RadianGetOffset(double in_AngleRadians, double in_Speed)
        {
            Vector2Double Vector = Vector2Double.Zero;

            Vector.X = -Math.Sin(in_AngleRadians);
            Vector.Y = Math.Cos(in_AngleRadians);
            Vector.Normalize();

            Vector.X = Vector.X * in_Speed;
            Vector.Y = Vector.Y * in_Speed;

            return Vector;
        }

        /// <summary>
        /// Calculates a vector from an angle and a speed value.
        /// </summary>
        public static Vector2Double DegreeGetOffset(double in_AngleDegrees, double in_Speed)
        {
            Vector2Double Vector = Vector2Double.Zero;

            // Subtracting a quarter turn reduces (-sin, cos) to (cos a, sin a), so 0 degrees
            // points along +X, matching DegreeGetAngle. For example, 90 degrees with speed 2 gives
            // about (0, 2).
            in_AngleDegrees = in_AngleDegrees * RadiansPerDegree;
            in_AngleDegrees -= PiOver2;

            Vector.X = -Math.Sin(in_AngleDegrees);
            Vector.Y = Math.Cos(in_AngleDegrees);
            Vector.Normalize();

            return Vector * in_Speed;
        }

        /// <summary>
        /// Calculates a vector from an angle and a speed value.
        /// </summary>
        public static Vector2 DegreeGetOffset(float in_AngleDegrees, float in_Speed)
        {
            Vector2 Vector = Vector2.Zero;

            in_AngleDegrees = MathHelper.ToRadians(in_AngleDegrees);
            // Same quarter-turn shift as the double overload, so this float version shares the +X
            // zero direction.
            in_AngleDegrees -= MathHelper.PiOver2;

            Vector.X = -(float)Math.Sin(in_AngleDegrees);
            Vector.Y = (float)Math.Cos(in_AngleDegrees);
            Vector.Normalize();

            return Vector * in_Speed;
        }

        /// <summary>
        /// Slowly turns toward a desired angle by turnSpeed radians.
        /// </summary>
        public static void RadianChangeDirection(ref float in_CurrentAngle, float in_DesiredAngle, float in_TurnSpeed)
        {
            // Difference is current minus desired, taken without wrapping. The snap below
            // therefore only fires when the raw values are within in_TurnSpeed of each other, and
            // angles close together across the 0/2π seam still turn by steps.
            float Difference = in_CurrentAngle - in_DesiredAngle;

            if (Math.Abs(Difference) < in_TurnSpeed)
            {
                in_CurrentAngle = in_DesiredAngle;
                return;
            }

            if (Difference > Math.PI)
            {
                Difference += MathHelper.TwoPi;
            }
            else if (Difference < -Math.PI)
            {
                Difference -= MathHelper.TwoPi;
            }

            // A difference smaller than half a turn turns directly toward the target. A larger one
            // turns the other way, across the seam. For example, current 6.0, desired 0.2 and
            // speed 0.1 give a difference of 5.8, so current rises to 6.1. The result is not
            // wrapped, so it can leave 0..2π until passed through RadianWrapAngle.
            if (Difference <= 0)
            {
                if (Difference <= -Math.PI)
                {
                    in_CurrentAngle = in_CurrentAngle - in_TurnSpeed;
                }
                else
                {
                    in_CurrentAngle = in_CurrentAngle + in_TurnSpeed;
                }
            }
            else
            {
                if (Difference >= Math.PI)
                {
                    in_CurrentAngle = in_CurrentAngle + in_TurnSpeed;
                }
                else
                {
                    in_CurrentAngle = in_CurrentAngle - in_TurnSpeed;
                }
            }
        }

        /// <summary>
        /// Slowly turns toward a desired angle by turnSpeed degrees.
        /// </summary>
        public static void DegreeChangeDirection(ref float in_CurrentAngle, float in_DesiredAngle, float in_TurnSpeed)
        {
            // Degree twin of RadianChangeDirection, with 180 as the half turn. For example,
            // current 350, desired 10 and speed 5 give a difference of 340, so current rises to
            // 355 and the result is not wrapped back into 0..360.
            float Difference = in_CurrentAngle - in_DesiredAngle;

            if (Math.Abs(Difference) < in_TurnSpeed)
            {
                in_CurrentAngle = in_DesiredAngle;
                return;
            }

            if (Difference > 180)
            {
                Difference += 360;
            }
            else if (Difference < -180)
            {
                Difference -= 360;
            }

            if (Difference <= 0)
            {
                if (Difference <= -180)
                {
                    in_CurrentAngle = in_CurrentAngle - in_TurnSpeed;
                }
                else
                {
                    in_CurrentAngle = in_CurrentAngle + in_TurnSpeed;
                }
            }
            else
            {
                if (Difference >= 180)
                {
                    in_CurrentAngle = in_CurrentAngle + in_TurnSpeed;
                }
                else
                {
                    in_CurrentAngle = in_CurrentAngle - in_TurnSpeed;
                }
            }
        }

        /// <summary>
        /// Gets the angle a target is relevent to my position.
        /// </summary>
        public static float AngleRadianReleventTo(Vector2 in_MyPosition, Vector2 in_otherPosition)
        {
            // Subtracting first makes the angle describe the direction from my position to the
            // other one, measured from +X. For example, me at (1, 1) and other at (1, 3) gives
            // π/2, and the degree version gives 90.
            in_otherPosition -= in_MyPosition;

            return (float)Math.Atan2(in_otherPosition.Y, in_otherPosition.X);
        }

        /// <summary>
        /// Gets the angle a target is relevent to my position.
        /// </summary>
        public static float AngleDegreeReleventTo(Vector2 in_MyPosition, Vector2 in_OtherPosition)
        {
            in_OtherPosition -= in_MyPosition;

            return MathHelper.ToDegrees((float)Math.Atan2(in_OtherPosition.Y, in_OtherPosition.X));
        }
        #endregion

        #region Positions

        /// <summary>
        ///  Moves a position back within a bounds Value.
        /// </summary>
        public static void WrapPosition(ref Vector2 in_Position, Vector2 in_Bounds)
        {
            // Each axis is shifted by at most one bounds length, so -5 with bounds 100 becomes 95
            // and 230 becomes 130, still outside the range. Values exactly 0 or equal to the bound
            // are left unchanged.
            if (in_Position.X < 0)
            {
                in_Position.X = in_Bounds.X + in_Position.X;
            }
            else if (in_Position.X > in_Bounds.X)
            {
                in_Position.X = in_Position.X - in_Bounds.X;
            }

            if (in_Position.Y < 0)
            {
                in_Position.Y = in_Bounds.Y + in_Position.Y;
            }
            else if (in_Position.Y > in_Bounds.Y)
            {
                in_Position.Y = in_Position.Y - in_Bounds.Y;
            }
        }

        #endregion

        #region Numbers

        /// <summary>
        /// Returns a plain ratio, not a value times 100: 25 of 200 gives 0.125. A zero maximum
        /// yields 1 whatever the value, and nothing is clamped.
        /// </summary>
        public static void Percent(float in_MaxValue, ref float in_ToNormalise)
        {
            if (in_MaxValue == 0)
            {
                in_ToNormalise = 1;
                return;
            }

            in_ToNormalise = in_ToNormalise / in_MaxValue;
        }

        public static float Percent(float in_MaxValue, float in_ToNormalise)
        {
            if (in_MaxValue == 0)
            {
                return 1;
            }

            in_ToNormalise = in_ToNormalise / in_MaxValue;
            return in_ToNormalise;
        }

        /// <summary>
        /// Like Percent, but the ratio is capped at 1 from above only: 30 of 20 gives 1, while -5
        /// of 10 stays -0.5. A zero maximum again yields 1.
        /// </summary>
        public static void SlowLerp(float in_MaxValue, ref float in_ToNormalise)
        {
            if (in_MaxValue == 0)
            {
                in_ToNormalise = 1;
                return;
            }

            in_ToNormalise = in_ToNormalise / in_MaxValue;

            if (in_ToNormalise > 1)
            {
                in_ToNormalise = 1;
            }
        }

        /// <summary>
        /// Same rules as the ref overload, returning the result instead of writing it back.
        /// </summary>
        public static float SlowLerp(float in_MaxValue, float in_ToNormalise)
        {
            if (in_MaxValue == 0)
            {
                return 1;
            }

            in_ToNormalise = in_ToNormalise / in_MaxValue;

            if (in_ToNormalise > 1)
            {
                in_ToNormalise = 1;
            }

            return in_ToNormalise;
        }

        public static double SlowLerp(double in_MaxValue, double in_ToNormalise)
        {
            if (in_MaxValue == 0)
            {
                return 1;
            }

            in_ToNormalise = in_ToNormalise / in_MaxValue;

            if (in_ToNormalise > 1)
            {
                in_ToNormalise = 1;
            }

            return in_ToNormalise;
        }

        /// <summary>
        /// Moves the value by in_Amount toward the target and stops exactly on it. From 3 toward 10
        /// with amount 4 it gives 7, then 10 (11 is cut back). A value already equal to the target
        /// is left unchanged.
        /// </summary>
        public static void TweenTowards(ref float in_FromValue, float in_TargetValue, float in_Amount)
        {
            if (in_FromValue > in_TargetValue)
            {
                in_FromValue -= in_Amount;

                if (in_FromValue < in_TargetValue)
                {
                    in_FromValue = in_TargetValue;
                }
            }
            else if (in_FromValue < in_TargetValue)
            {
                in_FromValue += in_Amount;

                if (in_FromValue > in_TargetValue)
                {
                    in_FromValue = in_TargetValue;
                }
            }
        }

        /// <summary>
        /// Each component steps independently by the same amount, so the path is not a straight
        /// line. From (0, 0) toward (10, 2) with amount 3 it goes to (3, 2), then (6, 2).
        /// </summary>
        public static void TweenTowards(ref Vector2 in_FromValue, Vector2 in_TargetValue, float in_Amount)
        {
            in_FromValue.X = TweenTowards(in_FromValue.X, in_TargetValue.X, in_Amount);
            in_FromValue.Y = TweenTowards(in_FromValue.Y, in_TargetValue.Y, in_Amount);
        }

        public static void TweenTowards(ref Vector3 in_FromValue, Vector3 in_TargetValue, float in_Amount)
        {
            in_FromValue.X = TweenTowards(in_FromValue.X, in_TargetValue.X, in_Amount);
            in_FromValue.Y = TweenTowards(in_FromValue.Y, in_TargetValue.Y, in_Amount);
            in_FromValue.Z = TweenTowards(in_FromValue.Z, in_TargetValue.Z, in_Amount);
        }

        /// <summary>
        /// Components move independently and no normalisation is applied, so intermediate
        /// quaternions need not have unit length.
        /// </summary>
        public static void TweenTowards(ref Quaternion in_FromValue, Quaternion in_TargetValue, float in_Amount)
        {
            in_FromValue.X = TweenTowards(in_FromValue.X, in_TargetValue.X, in_Amount);
            in_FromValue.Y = TweenTowards(in_FromValue.Y, in_TargetValue.Y, in_Amount);
            in_FromValue.Z = TweenTowards(in_FromValue.Z, in_TargetValue.Z, in_Amount);
            in_FromValue.W = TweenTowards(in_FromValue.W, in_TargetValue.W, in_Amount);
        }

        public static float TweenTowards(float in_FromValue, float in_TargetValue, float in_Amount)
        {
            if (in_FromValue > in_TargetValue)
            {
                in_FromValue -= in_Amount;

                if (in_FromValue < in_TargetValue)
                {
                    in_FromValue = in_TargetValue;
                }
                return in_FromValue;
            }

            if (in_FromValue < in_TargetValue)
            {
                in_FromValue += in_Amount;

                if (in_FromValue > in_TargetValue)
                {
                    in_FromValue = in_TargetValue;
                }

                return in_FromValue;
            }

            return in_FromValue;
        }

        public static void TweenTowardsByte(ref byte in_FromValue, byte in_TargetValue, byte in_Amount)
        {
            if (in_FromValue > in_TargetValue)
            {
                // The test is done in int arithmetic before the byte is changed, so the byte never
                // wraps. From 5 toward 2 with amount 10, 5 - 10 = -5 is below the target, so the
                // value lands on 2. Likewise 250 toward 255 with amount 10 lands on 255.
                if (in_FromValue - in_Amount < in_TargetValue)
                {
                    in_FromValue = in_TargetValue;
                }
                else
                {
                    in_FromValue -= in_Amount;
                }
            }
            else if (in_FromValue < in_TargetValue)
            {
                if (in_FromValue + in_Amount > in_TargetValue)
                {
                    in_FromValue = in_TargetValue;
                }
                else
                {
                    in_FromValue += in_Amount;
                }
            }
        }

        //Clamps value to between 0.0 and 1.0
        public static float CapValue(float in_Value)
        {
            if (in_Value < 0)
            {
                in_Value = 0;
            }
            else if (in_Value > 1)
            {
                in_Value = 1;
            }
            return in_Value;
        }

        public static void CapValue(ref float in_Value)
        {
            if (in_Value < 0)
            {
                in_Value = 0;
            }
            else if (in_Value > 1)
            {
                in_Value = 1;
            }
        }

        //Clamps value to between 0.0 and Max
        public static float CapValue(float in_Value, float in_Max)
        {
            // The lower bound is fixed at 0 and only the upper bound comes from in_Max.
            if (in_Value < 0)
            {
                in_Value = 0;
            }
            else if (in_Value > in_Max)
            {
                in_Value = in_Max;
            }
            return in_Value;
        }

        public static void CapValue(ref float in_Value, float in_Max)
        {
            if (in_Value < 0)
            {
                in_Value = 0;
            }
            else if (in_Value > in_Max)
            {
                in_Value = in_Max;
            }
        }

        //Clamps Value to between Min and Max Values
        public static float CapValue(float in_Value, float in_MinValue, float in_MaxValue)
        {
            // Both bounds are tested in turn, so if min exceeds max the max wins: min 5, max 2 and
            // value 0 give 2. The ref overload below uses else-if and would give 5 for the same
            // inputs.
            if (in_Value < in_MinValue)
            {
                in_Value = in_MinValue;
            }

            if (in_Value > in_MaxValue)
            {
                in_Value = in_MaxValue;
            }
            return in_Value;
        }

        //Clamps Value to between Min and Max Values
        public static void CapValue(ref float in_Value, float Min, float Max)
        {
            if (in_Value < Min)
            {
                in_Value = Min;
            }
            else if (in_Value > Max)
            {
                in_Value = Max;
            }
        }
        #endregion

        #region Rotation Helpers

        public static float GetAngleBetweenVectors(Vector3 vec1, Vector3 vec2)
        {
            // Math.Acos of the dot product is the angle only for unit-length inputs. The result is
            // 0..π, and a dot product outside -1..1 (from rounding or unnormalised inputs) gives
            // NaN.
            return (float)Math.Acos(Vector3.Dot(vec1, vec2));
        }


        /// <summary>
        /// Returns the wanted vector at its original length, scaled by the absolute cosine between
        /// the two directions. Parallel or opposite directions keep it whole and perpendicular ones
        /// give zero. For example, my (1, 0, 0) and wanted (3, 4, 0) give a factor of 0.6 and the
        /// result (1.8, 2.4, 0).
        /// </summary>
        public static Vector3 InverseCrossProduct(Vector3 in_MyDirection, Vector3 in_WantedDirection)
        {
            //Store initial speed
            Vector3 myVelocity = in_WantedDirection;

            in_MyDirection.Normalize();

            // A zero wanted vector returns zero before it is normalised, which would otherwise
            // divide by zero.
            if (in_WantedDirection == Vector3.Zero)
            {
                return Vector3.Zero;
            }

            in_WantedDirection.Normalize();

            float angle =
                    GetAngleBetweenVectors(
                        in_MyDirection, in_WantedDirection);

            //0 - Facing
            //180 - Opposite of facing
            //90 - Perpendicular

            float cosine = (float)Math.Cos(angle);

            // cos(acos(d)) is d, so the factor is the absolute dot product of the two unit
            // directions.
            return myVelocity * Math.Abs(cosine);
        }

        public static float DistanceToLine(Vector3 point, Vector3 linePos1, Vector3 linePos2)
        {
            // The cross-product length divided by the segment length is the perpendicular distance
            // from point to the infinite line through both positions. For example, the line
            // (0,0,0)–(2,0,0) and point (1,3,0) give 6 / 2 = 3. Equal line positions give a zero
            // divisor.
            Vector3 v1 = linePos2 - linePos1;
            Vector3 v2 = linePos1 - point;
            return Vector3.Cross(v1, v2).Length() / v1.Length();
        }

        public static float SignedDistanceToPlane(Vector3 point, Vector3 planePosition, Vector3 planeNormal)
        {
            // Uses plane minus point, so a point on the side the normal faces gives a negative
            // value. For example, a plane at the origin with normal (0,1,0) and point (0,2,0)
            // gives -2. The value is a true distance only for a unit-length normal.
            Vector3 v = planePosition - point;
            return Vector3.Dot(planeNormal, v);
        }

        #endregion

        #region Rounding

        public static double NearestMultiple(double value, double factor)
        {
            // Divides, rounds to a whole number and multiplies back. For example, 7.3 with factor
            // 2 gives 3.65, rounded to 4, so 8. Math.Round defaults to rounding midpoints to even,
            // so 5 with factor 2 gives 4, not 6.
            return factor * Math.Round(value / factor);
        }


        public static float Round(float in_Value, int in_Percision)
        {
            // The float is widened to double and rounded to in_Percision decimal places, with
            // midpoints rounding to even. Math.Round throws for a digit count outside 0..15.
            return (float)Math.Round(in_Value, in_Percision);
        }

        public static float Round(float in_Value)
        {
            // The overloads without a precision round to one decimal place.
            return (float)Math.Round(in_Value, 1);
        }

        public static Vector2 Round(Vector2 in_Value, int in_Percision)
        {
            return new Vector2((float)Math.Round(in_Value.X, in_Percision), (float)Math.Round(in_Value.Y, in_Percision));
        }

        public static Vector2 Round(Vector2 in_Value)
        {
            return new Vector2((float)Math.Round(in_Value.X, 1), (float)Math.Round(in_Value.Y, 1));
        }

        public static Vector3 Round(Vector3 in_Value, int in_Percision)
        {
            return new Vector3((float)Math.Round(in_Value.X, in_Percision), (float)Math.Round(in_Value.Y, in_Percision),
                (float)Math.Round(in_Value.Z, in_Percision));
        }

        public static Vector3 Round(Vector3 in_Value)
        {
            return new Vector3((float)Math.Round(in_Value.X, 1), (float)Math.Round(in_Value.Y, 1),
                (float)Math.Round(in_Value.Z, 1));
        }

        public static Vector4 Round(Vector4 in_Value, int in_Percision)
        {
            return new Vector4((float)Math.Round(in_Value.X, in_Percision), (float)Math.Round(in_Value.Y, in_Percision),
                (float)Math.Round(in_Value.Z, in_Percision), (float)Math.Round(in_Value.W, in_Percision));
        }

        public static Vector4 Round(Vector4 in_Value)
        {
            return new Vector4((float)Math.Round(in_Value.X, 1), (float)Math.Round(in_Value.Y, 1),
                (float)Math.Round(in_Value.Z, 1), (float)Math.Round(in_Value.W, 1));
        }

        #endregion

        public static bool InRange(double value, double other, double range)
        {
            // Both comparisons are strict, so a value exactly range away from other counts as out
            // of range, and a range of zero or less is never satisfied.
            return value > other - range && value < other + range;
        }

        #region : AngleBetween :

        public static double AngleBetween(double firstPhi, double secondPhi)
        {
            return AngleBetween(firstPhi, secondPhi, TangentialPath.Shortest);
        }

        /// <summary>
        /// Given a value that lies between a lower and upper bound, this
        /// method will wrap the value around the limits repeatedly so that
        /// an equivalent version of the value can be found in the range.
        /// </summary>
        public static double Wrap(double value, double lower, double upper)
        {
            // The result lies in the half-open range lower up to upper. Using Floor shifts by
            // whole ranges in one step: 7 in 0..2π gives about 0.717, and -1 gives about 5.283.
            if (upper <= lower)
            {
                throw new ArithmeticException("Rotary bounds are of negative or zero size");
            }

            double range_size = upper - lower;
            double div = Math.Floor((value - lower) / range_size);
            return value - div * range_size;
        }

        /// <summary>
        /// Finds the angle from firstPhi to secondPhi along the given path.
        /// </summary>
        /// <param name="firstPhi">Angle in radians</param>
        /// <param name="secondPhi">Angle in radians</param>
        /// <returns>The angle between the two inputs.</returns>
        public static double AngleBetween(double firstPhi, double secondPhi, TangentialPath path)
        {
            // The result is the sweep from firstPhi to secondPhi, so swapping the arguments flips
            // its sign for the Shortest path.
            double angleDiff = secondPhi - firstPhi;
            double returnAngle;
            switch (path)
            {
                case TangentialPath.Shortest:
                    returnAngle = Wrap(angleDiff, 0, Perigon);
                    // Folding the upper half of the turn down by a full turn gives -π..π. For
                    // example, first 0.1 and second 6.2 differ by 6.1, which becomes about -0.183.
                    if (returnAngle >= Math.PI)
                    {
                        returnAngle -= Perigon;
                    }
                    break;
                default:
                    // Wrapping into -2π..0 keeps a whole negative turn as -2π; the Positive path
                    // then shifts it up by a turn.
                    if (angleDiff < 0)
                    {
                        returnAngle = Wrap(angleDiff, -Perigon, 0);
                        if (path == TangentialPath.Positive)
                        {
                            returnAngle += Perigon;
                        }
                    }
                    else
                    {
                        // A non-negative difference wraps into 0..2π. The Negative path then
                        // subtracts a full turn, so a zero difference becomes -2π under that path.
                        returnAngle = Wrap(angleDiff, 0, Perigon);
                        if (path == TangentialPath.Negative)
                        {
                            returnAngle -= Perigon;
                        }
                    }
                    break;
            }
            return returnAngle;
        }

        #endregion

        public static Vector3 AddOffsetToVector(Vector3 in_Position, Quaternion in_Quaternion, float in_Distance)
        {
            // XNA's Vector3.Forward is (0, 0, -1), so with the identity rotation and distance 5
            // the position moves by (0, 0, -5).
            return (in_Position + (Vector3.Transform(Vector3.Forward, in_Quaternion) * in_Distance));
        }

        #region Enums

        /// <summary>
        /// Gets the highest value defined by the enum.
        /// </summary>
        public static EnumType GetHighestValue<EnumType>() where EnumType : IComparable
        {
            // CompareTo on enum values compares their underlying numbers. An enum with no members
            // returns default, which is the value 0. A non-enum type argument makes
            // GetValuesXbox360 throw ArgumentException.
            EnumType[] values = GetValues<EnumType>();

            if (values.Length == 0)
            {
                return default(EnumType);
            }

            EnumType maxValue = values[0];

            for (int i = 1; i < values.Length; i++)
            {
                // Only a strictly greater value replaces the current maximum, so among equal
                // values the first one listed is kept.
                if (values[i].CompareTo(maxValue) > 0)
                {
                    maxValue = values[i];
                }
            }

            return maxValue;
        }

        public static Enum[] GetEnumValues(Type enumType)
        {
            // Every enum's direct base type is Enum. Any other type falls through to the plain
            // Exception below.
            if (enumType.BaseType == typeof(Enum))
            {
                System.Reflection.FieldInfo[] fields =
                    enumType.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);

                // One slot per public static field, meaning one per named member, so members
                // sharing a value each contribute an entry. Values are stored boxed as Enum.
                Enum[] values = new Enum[fields.Length];

                int fieldsCounter = 0;
                foreach (System.Reflection.FieldInfo fi in fields)
                {
                    values.SetValue(fi.GetValue(null), fieldsCounter);
                    fieldsCounter++;
                }

                return values;
            }
            throw
                new Exception("Given type is not an Enum type");
        }

        /// <summary>
        /// Gets the lowest value defined by the enum.
        /// </summary>
        public static EnumType GetLowestValue<EnumType>() where EnumType : IComparable
        {
            // Mirror of GetHighestValue using a strict less-than comparison. Ties keep the first
            // value listed, and an empty enum returns default.
            EnumType[] values = GetValues<EnumType>();

            if (values.Length == 0)
            {
                return default(EnumType);
            }

            EnumType minValue = values[0];

            for (int i = 1; i < values.Length; i++)
            {
                if (values[i].CompareTo(minValue) < 0)
                {
                    minValue = values[i];
                }
            }

            return minValue;
        }

        /// <summary>
        /// Returns an array of values, defined by the enum passed.
        /// </summary>
        public static EnumType[] GetValues<EnumType>()
        {
            // Use reflection to retrieve all the values in the enum.
            return GetValuesXbox360<EnumType>();
        }

        /// <summary>
        /// Xbox 360 friendly method that returns the enum values.
        /// </summary>
        internal static EnumType[] GetValuesXbox360<EnumType>()
        {
            System.Type type = typeof(EnumType);

            // Rejects non-enum types up front, so the cast below always unboxes an enum member.
            if (!type.IsEnum)
            {
                throw
                    new ArgumentException(
                        "The provided type needs to be an enumeration", "EnumType");
            }

            // Use reflection to retrieve all the values in the enum.
            // Get field info for the enumeration type.  Field info objects are returned in the order
            // that the enum values are defined.
            System.Reflection.FieldInfo[] fields = type.GetFields(System.Reflection.BindingFlags.Static |
                                                                  System.Reflection.BindingFlags.Public);

            // The array has one entry per named member, in the order the fields are returned, so
            // duplicate values appear once per name.
            EnumType[] enumValues = new EnumType[fields.Length];

            // Obtain the enum values.
            for (int i = 0; i < fields.Length; i++)
            {
                enumValues[i] = (EnumType)fields[i].GetValue(null);
            }

            return enumValues;
        }

        #endregion
    }
}
