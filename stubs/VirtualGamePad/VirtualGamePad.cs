// Device stand-in for an Xbox pad, for machines that have none: an SDL virtual game controller
// whose buttons and left stick follow keys that neither the game nor its console reads (the
// table is in README). A caller may also hold pad buttons itself through Held. A real pad keeps
// working beside it.
using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace SdlVirtualPad
{
    public class VirtualGamePad : GameComponent
    {
        private const string Sdl = "libSDL2-2.0.so.0";
        private const int GameControllerType = 1;
        private const short AxisMax = short.MaxValue;

        [DllImport(Sdl)] private static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(Sdl)] private static extern int SDL_JoystickDetachVirtual(int deviceIndex);
        [DllImport(Sdl)] private static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(Sdl)] private static extern void SDL_JoystickClose(IntPtr joystick);
        [DllImport(Sdl)] private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(Sdl)] private static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        private static readonly Keys[] KeyOrder =
        {
            Keys.F1, Keys.F2, Keys.F3, Keys.F4, Keys.F5, Keys.F6, Keys.F7, Keys.F8, Keys.F9, Keys.F10,
            Keys.Home, Keys.Delete, Keys.End, Keys.PageDown
        };

        private static readonly Buttons[] KeyButtons =
        {
            Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Start, Buttons.Back,
            Buttons.LeftShoulder, Buttons.RightShoulder, Buttons.LeftTrigger, Buttons.RightTrigger,
            Buttons.LeftThumbstickUp, Buttons.LeftThumbstickLeft, Buttons.LeftThumbstickDown, Buttons.LeftThumbstickRight
        };

        /// <summary>
        /// The pad buttons in SDL's order: index i is SDL's button i.
        /// </summary>
        private static readonly Buttons[] SdlButtons =
        {
            Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start,
            Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight
        };

        private int deviceIndex = -1;
        private IntPtr joystick;

        /// <summary>
        /// Pad buttons held down beside those the keys press.
        /// </summary>
        public Buttons Held;

        public VirtualGamePad(Game game) : base(game)
        {
        }

        public override void Initialize()
        {
            deviceIndex = SDL_JoystickAttachVirtual(GameControllerType, 6, SdlButtons.Length, 0);
            if (deviceIndex >= 0)
            {
                joystick = SDL_JoystickOpen(deviceIndex);
            }
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            if (joystick == IntPtr.Zero) return;

            Buttons down = Held;
            KeyboardState keys = Keyboard.GetState();
            for (int i = 0; i < KeyOrder.Length; i++)
            {
                if (keys.IsKeyDown(KeyOrder[i])) down |= KeyButtons[i];
            }

            for (int i = 0; i < SdlButtons.Length; i++)
            {
                SDL_JoystickSetVirtualButton(joystick, i, (byte)((down & SdlButtons[i]) != 0 ? 1 : 0));
            }
            SDL_JoystickSetVirtualAxis(joystick, 0, Axis(down, Buttons.LeftThumbstickLeft, Buttons.LeftThumbstickRight));
            SDL_JoystickSetVirtualAxis(joystick, 1, Axis(down, Buttons.LeftThumbstickUp, Buttons.LeftThumbstickDown));
            SDL_JoystickSetVirtualAxis(joystick, 4, Trigger(down, Buttons.LeftTrigger));
            SDL_JoystickSetVirtualAxis(joystick, 5, Trigger(down, Buttons.RightTrigger));
        }

        /// <summary>
        /// SDL's axes grow to the right and down.
        /// </summary>
        private static short Axis(Buttons down, Buttons negative, Buttons positive)
        {
            if ((down & negative) != 0) return -AxisMax;
            if ((down & positive) != 0) return AxisMax;
            return 0;
        }

        /// <summary>
        /// A trigger at rest sits at the bottom of SDL's range.
        /// </summary>
        private static short Trigger(Buttons down, Buttons trigger)
        {
            return (down & trigger) != 0 ? AxisMax : short.MinValue;
        }

        protected override void Dispose(bool disposing)
        {
            if (joystick != IntPtr.Zero)
            {
                SDL_JoystickClose(joystick);
                SDL_JoystickDetachVirtual(deviceIndex);
                joystick = IntPtr.Zero;
            }
            base.Dispose(disposing);
        }
    }
}
