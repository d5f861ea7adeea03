using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using NORTALOR;
using NORTALOR.CONTROLLERS;
using NORTALOR.MATH;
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
        private static GamePadState Pad(Buttons buttons, float rightTrigger = 0, float leftStickY = 0)
        {
            return new GamePadState(new GamePadThumbSticks(new Vector2(0, leftStickY), Vector2.Zero),
                new GamePadTriggers(0, rightTrigger), new GamePadButtons(buttons), new GamePadDPad());
        }

        [Fact]
        public void PadButtonsAreDownHeldAndReleasedByTheirLastTwoStates()
        {
            History<GamePadState> gameStates = g_Controller.GET.GamePadStates;
            var states = new History<GamePadState>(g_Constants.MaxGamepadStates);
            g_Controller.GET.GamePadStates = states;
            try
            {
                states.push(Pad(0));
                states.push(Pad(Buttons.A, 0.5f, -1));
                Assert.True(g_Controller.GET.IsButtonDown(Button.A));
                Assert.True(g_Controller.GET.IsButtonDown(Button.RT));
                Assert.True(g_Controller.GET.IsButtonDown(Button.LTDOWN));
                Assert.False(g_Controller.GET.IsButtonHeld(Button.A));
                Assert.False(g_Controller.GET.IsButtonDown(Button.B));

                states.push(Pad(Buttons.A, 0.5f, -1));
                Assert.False(g_Controller.GET.IsButtonDown(Button.A));
                Assert.False(g_Controller.GET.IsButtonDown(Button.RT));
                Assert.True(g_Controller.GET.IsButtonHeld(Button.A));

                states.push(Pad(0));
                Assert.True(g_Controller.GET.IsButtonReleased(Button.A));
                Assert.True(g_Controller.GET.IsButtonReleased(Button.LTDOWN));
                Assert.False(g_Controller.GET.IsButtonHeld(Button.A));

                // A pad that is not connected presses nothing.
                states.push(new GamePadState());
                Assert.False(g_Controller.GET.IsButtonReleased(Button.A));
                states.push(new GamePadState());
                Assert.False(g_Controller.GET.IsButtonDown(Button.START));
            }
            finally
            {
                g_Controller.GET.GamePadStates = gameStates;
            }
        }

        [Fact]
        public void TheSameSeedGivesTheSameRandomValues()
        {
            PeldezaMath.Rand.Reinitialise(1001);
            var first = new object[] { PeldezaMath.RandomFloat(-1600, 1600), PeldezaMath.RandomInt(1, 6), PeldezaMath.RandomAngleRadians(), PeldezaMath.RandomVector(5) };
            PeldezaMath.Rand.Reinitialise(1001);
            var again = new object[] { PeldezaMath.RandomFloat(-1600, 1600), PeldezaMath.RandomInt(1, 6), PeldezaMath.RandomAngleRadians(), PeldezaMath.RandomVector(5) };
            PeldezaMath.Rand.Reinitialise(1002);
            var other = new object[] { PeldezaMath.RandomFloat(-1600, 1600), PeldezaMath.RandomInt(1, 6), PeldezaMath.RandomAngleRadians(), PeldezaMath.RandomVector(5) };

            Assert.Equal(first, again);
            Assert.NotEqual(first, other);
            Assert.InRange((int)first[1], 1, 6);
        }
    }
}
