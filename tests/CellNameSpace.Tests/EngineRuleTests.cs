/*
 * Checks engine rules directly, without a running level. It covers how the controller reads
 * buttons, triggers and sticks from its last two pad states, and which sign AngleBetween gives
 * along a chosen path. It also checks that a touch on the right half of the screen can reach the
 * fixed right stick, and that the random generator repeats its values for a given seed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using NORTALOR;
using NORTALOR.CONTROLLERS;
using NORTALOR.MATH;
using TouchThumbsticks;
using Xunit;

namespace CellNameSpace.Tests
{
    /// <summary>
    /// The controller and the random generator are shared with the running game, so these wait
    /// their turn with the game's tests.
    /// </summary>
    [Collection("Game")]
    public class EngineRuleTests
    {
        /// <summary>
        /// Builds a pad state with the given buttons, right trigger and left stick Y; all other
        /// inputs are at rest.
        /// </summary>
        private static GamePadState Pad(Buttons buttons, float rightTrigger = 0, float leftStickY = 0)
        {
            return new GamePadState(new GamePadThumbSticks(new Vector2(0, leftStickY), Vector2.Zero),
                new GamePadTriggers(0, rightTrigger), new GamePadButtons(buttons), new GamePadDPad());
        }

        [Fact]
        public void PadButtonsAndSticksAreReadFromTheirLastTwoStates()
        {
            // The game's own history is kept aside and put back in the finally block, so the
            // running game reads its real pad again afterwards.
            History<GamePadState> gameStates = g_Controller.GET.GamePadStates;
            // A fresh history of the same capacity lets the test decide exactly which two states
            // are the latest.
            var states = new History<GamePadState>(g_Constants.MaxGamepadStates);
            g_Controller.GET.GamePadStates = states;
            try
            {
                states.push(Pad(0));
                // The previous state pressed nothing, so A, the right trigger at 0.5 and the left
                // stick at Y -1 all read as newly down (RT and LTDOWN). A is not yet held, because
                // it was up in the state before.
                states.push(Pad(Buttons.A, 0.5f, -1));
                Assert.True(g_Controller.GET.IsButtonDown(Button.A));
                Assert.True(g_Controller.GET.IsButtonDown(Button.RT));
                Assert.True(g_Controller.GET.IsButtonDown(Button.LTDOWN));
                Assert.False(g_Controller.GET.IsButtonHeld(Button.A));
                Assert.False(g_Controller.GET.IsButtonDown(Button.B));

                // The same state pushed again no longer counts as down, but A now reads as held.
                states.push(Pad(Buttons.A, 0.5f, -1));
                Assert.False(g_Controller.GET.IsButtonDown(Button.A));
                Assert.False(g_Controller.GET.IsButtonDown(Button.RT));
                Assert.True(g_Controller.GET.IsButtonHeld(Button.A));

                // Going back to rest reports a release for both the button and the stick
                // direction.
                states.push(Pad(0));
                Assert.True(g_Controller.GET.IsButtonReleased(Button.A));
                Assert.True(g_Controller.GET.IsButtonReleased(Button.LTDOWN));
                Assert.False(g_Controller.GET.IsButtonHeld(Button.A));

                // Sticks held steady read as themselves: the average of the two states.
                var sticks = new GamePadState(new GamePadThumbSticks(new Vector2(0.5f, 0.25f), new Vector2(0.25f, 0.5f)),
                    new GamePadTriggers(), new GamePadButtons(0), new GamePadDPad());
                states.push(sticks);
                states.push(sticks);
                // The left stick (0.5, 0.25) with Y reversed gives (0.5, -0.25). The right stick
                // (0.25, 0.5) scaled by 10 gives (2.5, -5). The ReverseX forms negate X and keep
                // Y.
                Assert.Equal(new Vector2(0.5f, -0.25f), g_Controller.GET.LeftThumbStickReverseY());
                Assert.Equal(new Vector2(2.5f, -5), g_Controller.GET.RightThumbStickReverseY(10));
                Assert.Equal(new Vector2(-0.5f, 0.25f), g_Controller.GET.LeftThumbStickReverseX());
                Assert.Equal(new Vector2(-2.5f, 5), g_Controller.GET.RightThumbStickReverseX(10));

                // A pad that is not connected presses nothing.
                states.push(new GamePadState());
                Assert.False(g_Controller.GET.IsButtonReleased(Button.A));
                states.push(new GamePadState());
                Assert.False(g_Controller.GET.IsButtonDown(Button.START));
            }
            finally
            {
                // Restores the game's history even when an assertion fails.
                g_Controller.GET.GamePadStates = gameStates;
            }
        }

        [Fact]
        public void AnAngleAlongADirectedPathHasThatPathsSign()
        {
            // From 1 to 0.5 the negative path gives -0.5, while the positive path goes the other
            // way round and gives Perigon - 0.5. Both are compared to 6 decimal places.
            Assert.Equal(-0.5, PeldezaMath.AngleBetween(1, 0.5, PeldezaMath.TangentialPath.Negative), 6);
            Assert.Equal(PeldezaMath.Perigon - 0.5, PeldezaMath.AngleBetween(1, 0.5, PeldezaMath.TangentialPath.Positive), 6);
        }

        [Fact]
        public void AFreshTouchOnTheRightHalfCanTakeTheFixedRightStick()
        {
            // The right half of the 800x480 phone screen the fixed sticks are laid out for.
            bool engaged = false;
            // Scans a 10-pixel grid over x 400-790 and y 0-470; a single engaging point is enough,
            // because the results are OR-ed together.
            for (int x = 400; x < 800; x += 10)
            {
                for (int y = 0; y < 480; y += 10)
                {
                    TouchLocation? touch = new TouchLocation(1, TouchLocationState.Pressed, new Vector2(x, y));
                    engaged |= VirtualThumbsticks.IsTouchingRightThumbstick(ref touch);
                }
            }
            Assert.True(engaged);
        }

        [Fact]
        public void TheSameSeedGivesTheSameRandomValues()
        {
            // Reseeding with 1001 replays the sequence. Each array draws one value of each kind in
            // the same order, so the two runs line up value by value.
            PeldezaMath.Rand.Reinitialise(1001);
            var first = new object[] { PeldezaMath.RandomFloat(-1600, 1600), PeldezaMath.RandomInt(1, 6), PeldezaMath.RandomAngleRadians(), PeldezaMath.RandomVector(5) };
            PeldezaMath.Rand.Reinitialise(1001);
            var again = new object[] { PeldezaMath.RandomFloat(-1600, 1600), PeldezaMath.RandomInt(1, 6), PeldezaMath.RandomAngleRadians(), PeldezaMath.RandomVector(5) };
            PeldezaMath.Rand.Reinitialise(1002);
            var other = new object[] { PeldezaMath.RandomFloat(-1600, 1600), PeldezaMath.RandomInt(1, 6), PeldezaMath.RandomAngleRadians(), PeldezaMath.RandomVector(5) };

            Assert.Equal(first, again);
            // Seed 1002 must differ from seed 1001 in at least one of the four values.
            Assert.NotEqual(first, other);
            Assert.InRange((int)first[1], 1, 6);
        }
    }
}
