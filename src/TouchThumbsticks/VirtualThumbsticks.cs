/*
 * Turns touch-panel input into up to two virtual sticks. Each Update assigns at most one touch to
 * the left stick and one to the right, chosen by which half of the screen a new touch came from.
 * Later frames follow that touch by its id, recording a center and a current position.
 * LeftThumbstick and RightThumbstick turn the offset from the center into a vector scaled by a
 * radius and shaped by a dead zone. When the control type is "Tilt", the left stick comes from the
 * filtered accelerometer instead. All state is static, so reads reflect the last Update call.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using PhoneSample;
#endregion

// This component supports up to 2 virtual thumbsticks on screen, supporting drag operations

namespace TouchThumbsticks
{
    public static class VirtualThumbsticks
    {
        public const float MaxThumbstickDistance = 75.0f;
        #region Public Properties

		/// <summary>
		/// -1 means no touch owns this stick; any other value is a TouchLocation id matched in
		/// Update.
		/// </summary>
		private static int leftId = -1;
		private static int rightId = -1;

		private static Vector2 StaticLeftCenter = new Vector2( 90,270);
		private static Vector2 StaticRightCenter = new Vector2(710,270);

		/// <summary>
		/// Marks a stick with no touch. LeftThumbstick and RightThumbstick return zero when the
		/// center equals this value.
		/// </summary>
		private static Vector2 NoInputThumbPos = new Vector2(-99999,-99999);

		/// <summary>
		/// The offset, in pixels, that maps to a raw stick length of 1. It is also the grab radius
		/// for fixed sticks.
		/// </summary>
		public static float LeftThumbstickDistance
		{
			get
			{
				return
					VirtualThumbsticks.MaxThumbstickDistance * NORTALOR.g_Constants.MovementSensativity;
			}
		}

		public static float RightThumbstickDistance
		{
			get
			{
				return
					VirtualThumbsticks.MaxThumbstickDistance * NORTALOR.g_Constants.GET.CameraRotateSpeed;
			}
		}

		private static Vector2 leftPosition;
		private static Vector2 rightPosition;

		private static Vector2 leftCenter;
		private static Vector2 rightCenter;

		/// <summary>
		/// True when this frame's touch had a previous location in the Moved or Pressed state. It
		/// lets a fixed stick keep a drag that leaves the radius.
		/// </summary>
		private static bool IgnoreLeftHold=false;
		private static bool IgnoreRightHold=false;

		/// <summary>
		/// In fixed mode the getter returns the constant center and the setter ignores writes, so
		/// the center never equals NoInputThumbPos there.
		/// </summary>
		public static Vector2 LeftThumbstickCenter
		{
			get
			{
				if (NORTALOR.g_Constants.UseFixedThumbstickPositions)
					return StaticLeftCenter;

				return leftCenter;
			}

			set
			{
				if (!NORTALOR.g_Constants.UseFixedThumbstickPositions)
					leftCenter = value;
			}
		}

		public static Vector2 RightThumbstickCenter
		{
			get
			{

				if (NORTALOR.g_Constants.UseFixedThumbstickPositions)
					return StaticRightCenter;

				return rightCenter;
			}

			set
			{
				if (!NORTALOR.g_Constants.UseFixedThumbstickPositions)
					rightCenter = value;
			}
		}

		public static Vector2 LeftThumbstick
		{
			get
			{
				switch (NORTALOR.g_Constants.ChosenControlType)
				{
					case "Tilt":
						Vector3 acceleration = MarbleMazeGame.Accelerometer.GetState().Acceleration;
						NORTALOR.MATH.PeldezaMath.NormaliseTiltInput(ref acceleration, NORTALOR.g_Constants.MaxTilt);
						// Uses a fixed dt of 0.1 against the filter's default TimeConstant of 0.1.
						// Each read then averages the new sample and the previous result equally,
						// and every read advances the filter.
						acceleration = Filter.Filter(acceleration, 0.1f);
						Vector2 result = new Vector2(acceleration.X, acceleration.Y);
						result = SmoothAndRepairInput(result);
                        return result;
					case "ThumbSticks":
						if (LeftThumbstickCenter == NoInputThumbPos)
						{
							return Vector2.Zero;
						}
                        break;
                    default:
                        // Reading the stick with any other control type throws.
                        throw new Exception("Unknown input method of : " + NORTALOR.g_Constants.ChosenControlType);
				}

				float maxDist = LeftThumbstickDistance;
				// Example: a touch 45 px right of center with maxDist 75 gives (0.6, 0) before
				// smoothing.
				Vector2 stick = (leftPosition - LeftThumbstickCenter) / maxDist;

				stick = SmoothAndRepairInput(stick);

				return stick;
			}
		}

		public static Vector2 RightThumbstick
		{
			get
			{
				if (RightThumbstickCenter == NoInputThumbPos)
				{
					return Vector2.Zero;
				}

				float maxDist = RightThumbstickDistance;
				Vector2 stick = (rightPosition - RightThumbstickCenter) / maxDist;

				stick = SmoothAndRepairInput(stick);

				return stick;
			}
		}

		private static PhoneSample.LowPassFilter Filter = new LowPassFilter(Vector3.Zero);

		/// <summary>
		/// Scales by 1.44, clamps to length 1, zeroes anything under 0.1, then pulls the vector 0.1
		/// toward the origin. Output length therefore runs from 0 to 0.9. Examples: 0.6 → 0.864 →
		/// 0.764, and 0.05 → 0.072 → zero.
		/// </summary>
		private static Vector2 SmoothAndRepairInput(Vector2 stick)
		{
			stick *= 1.44f;
			if (stick.Length() > 1.0f)
			{
				stick.Normalize();
			}

			if (stick.Length() < 0.1f)
			{
				stick = Vector2.Zero;
			}
			else
			{
				Vector2 pull = stick;
				pull.Normalize();
				pull /= 10.0f;
				stick -= pull;
			}
			return stick;
		}


        #endregion

        #region Public Methods
        /// <summary>
		/// Updates the properties of the virtual sticks
		/// </summary>
		public static void Update()
		{
			TouchLocation? leftStickTouchLocation = null;
			TouchLocation? rightStickTouchLocation = null;

			TouchCollection tc = Microsoft.Xna.Framework.Input.Touch.TouchPanel.GetState();

			foreach (TouchLocation tl in tc)
			{
				// A touch already owning a stick stays with it wherever it moves on screen.
				if (tl.Id == leftId)
					leftStickTouchLocation = tl;
				else if (tl.Id == rightId)
					rightStickTouchLocation = tl;
				else
				{
					// New touches are sided by their previous position, or by the current one if
					// there is none. If several qualify, the last in the collection wins.
					TouchLocation prev;
					if (!tl.TryGetPreviousLocation(out prev))
						prev = tl;

					if (leftId == -1 && prev.Position.X < TouchPanel.DisplayWidth / 2)
						leftStickTouchLocation = prev;
					else if (rightId == -1 && prev.Position.X >= TouchPanel.DisplayWidth / 2)
						rightStickTouchLocation = prev;
				}
			}



			IgnoreLeftHold = false;

			if (leftStickTouchLocation != null)
			{
				TouchLocation prev2;
				if (leftStickTouchLocation.Value.TryGetPreviousLocation(out prev2))
				{
					if (prev2.State == TouchLocationState.Moved || prev2.State == TouchLocationState.Pressed)
					{
						IgnoreLeftHold = true;
					}
				}
			}

			IgnoreRightHold = false;

			if (rightStickTouchLocation != null)
			{
				TouchLocation prev2;
				if (rightStickTouchLocation.Value.TryGetPreviousLocation(out prev2))
				{
					if (prev2.State == TouchLocationState.Moved || prev2.State == TouchLocationState.Pressed)
					{
						IgnoreRightHold = true;
					}
				}
			}


			if (IsTouchingLeftThumbstick(ref leftStickTouchLocation))
			{
                // On the first frame of a touch the center is placed under the finger. In fixed
                // mode this write is ignored.
                if (LeftThumbstickCenter == NoInputThumbPos)
                    LeftThumbstickCenter = leftStickTouchLocation.Value.Position;

				leftPosition = leftStickTouchLocation.Value.Position;
				leftId = leftStickTouchLocation.Value.Id;
			}
			else
			{
				LeftThumbstickCenter = NoInputThumbPos;
				// In fixed mode this sets the position to the static center, so the offset is zero
				// and the stick reads zero.
				leftPosition = LeftThumbstickCenter;
				leftId = -1;
			}

			if (IsTouchingRightThumbstick(ref rightStickTouchLocation))
			{
				if (RightThumbstickCenter == NoInputThumbPos)
					RightThumbstickCenter = rightStickTouchLocation.Value.Position;

				rightPosition = rightStickTouchLocation.Value.Position;
				rightId = rightStickTouchLocation.Value.Id;
			}
			else
			{
				RightThumbstickCenter = NoInputThumbPos;
				rightPosition = RightThumbstickCenter;
				rightId = -1;
			}
		}


        #endregion

        #region Private Methods

        /// <summary>
        /// No touch gives false. With movable sticks any touch counts. With fixed sticks a touch
        /// farther than the radius from the center is rejected unless IgnoreLeftHold is set.
        /// </summary>
        public static Boolean IsTouchingLeftThumbstick(ref TouchLocation? in_LeftTouch)
		{
			if (!in_LeftTouch.HasValue)
			{
				IgnoreLeftHold = false;
				return false;
			}
			if (!NORTALOR.g_Constants.UseFixedThumbstickPositions) //If the thumbsticks arent fixed just return true
			{
				if (in_LeftTouch.HasValue)
					return true;
				else return false;
			}

			if (!IgnoreLeftHold)
			{
				if (Vector2.Distance(in_LeftTouch.Value.Position, LeftThumbstickCenter) > LeftThumbstickDistance)
				{
					return false;
				}
			}

			return true;
		}

        /// <summary>
        /// Mirrors IsTouchingLeftThumbstick, using the right center, RightThumbstickDistance and
        /// IgnoreRightHold.
        /// </summary>
        public static Boolean IsTouchingRightThumbstick(ref TouchLocation? in_RightTouch)
		{
			if (!in_RightTouch.HasValue)
			{
				IgnoreRightHold = false;
				return false;
			}

			if (!NORTALOR.g_Constants.UseFixedThumbstickPositions) //If the thumbsticks arent fixed just return true
			{
				if (in_RightTouch.HasValue)
					return true;
				else return false;
			}
			if (!IgnoreRightHold)
			{
				if (Vector2.Distance(in_RightTouch.Value.Position, RightThumbstickCenter) > RightThumbstickDistance)
				{
					return false;
				}
			}

			return true;
		}
		#endregion
    }
}
