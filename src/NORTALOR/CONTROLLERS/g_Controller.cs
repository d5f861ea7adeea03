/*
 * Polls the keyboard and the first game pad once per frame into short state histories, and answers
 * input questions by comparing the newest entry (index 0) with the one before it (index 1).
 * Startup must run before Update, because it creates the three histories and seeds the pad history
 * with an empty, disconnected state. Update also builds a virtual mouse from the pad: the right
 * stick moves MousePositionOnScreen within the screen, RT held stands for the left button and RB
 * held for the right, and these built states fill MouseStates in place of a real mouse reading.
 * Queries read only the stored histories, so their answers stay fixed until the next Update, and
 * Render draws the cursor at the virtual position.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input.Touch;

using Keys = Microsoft.Xna.Framework.Input.Keys;
using NORTALOR.RENDERING_2D;
using System.Diagnostics;
using NORTALOR.RENDERING_3D;

namespace NORTALOR.CONTROLLERS
{
    /// <summary>
    /// Controller that handles all input types for xbox controller, keyboard, and mouse input.
    /// Interfaces should never interact directly with the input managers. Use this controller instead for all input polling.
    /// </summary>
    public class g_Controller
    {
        /// <summary>
        /// Abstract menu actions that IsMenuInput maps onto pad buttons, stick flicks and keys, so
        /// menus can ask for "Up" without caring which device produced it.
        /// </summary>
        public enum MenuInput
        {
            Up = 0,
            Down = 1,
            Left = 2,
            Right = 3,
            Accept = 4,
            Cancel = 5,
            Pause = 6,

            /// <summary>
            /// Equals the number of real entries (seven, values 0 to 6), so it can serve as a loop
            /// bound; IsMenuInput has no case for it and throws if asked for it.
            /// </summary>
            MAX_INPUTS = 7,
        };

        /// <summary>
        /// Shared instance created the first time the class is touched, which also runs the
        /// constructor and sets the controlling player; IsMenuInput and the mouse bounds checks
        /// reach state through this instance.
        /// </summary>
        public static readonly g_Controller GET = new g_Controller();

        #region Private Data Members

        #region Cursor Controls
        private Texture2D ButtonSpriteA;
        private Texture2D ButtonSpriteB;
        private Texture2D ButtonSpriteX;
        private Texture2D ButtonSpriteY;
        private Texture2D ButtonSpriteDLeft;
        private Texture2D ButtonSpriteDRight;

        private Rectangle ButtonSpriteSource;

        private Rectangle ButtonSpriteADest;
        private Rectangle ButtonSpriteBDest;
        private Rectangle ButtonSpriteXDest;
        private Rectangle ButtonSpriteYDest;
        private Rectangle ButtonSpriteDLeftDest;
        private Rectangle ButtonSpriteDRightDest;

        /// <summary>
        /// Pad, keyboard and mouse histories are created in Startup; every query treats index 0 as
        /// the current frame and index 1 as the previous one, so edges are found by comparing those
        /// two entries.
        /// </summary>
        public History<GamePadState> GamePadStates;
        public History<KeyboardState> KeyboardStates;
        public History<MouseState> MouseStates;

        /// <summary>
        /// Texture drawn by Render at the virtual cursor position; it starts out null here.
        /// </summary>
        private Texture2D MouseCursor = null;
        /// <summary>
        /// Render overwrites only X and Y each frame; the width and height stay as they were last
        /// set.
        /// </summary>
        private Rectangle CursorRect;
        private Rectangle CursorSourceRect;
        /// <summary>
        /// Started by LoadContent on its first successful call.
        /// </summary>
        private Stopwatch ContentTimer;
        private float MaxLoadTime = 250.0f;
        /// <summary>
        /// Guards LoadContent so the timer is only reset and started once.
        /// </summary>
        private bool HasStarted = false;
        private int checkint = 9;
        private float multi = 15;
        #endregion

        #region EditorMode Controls

        /// <summary>
        /// Virtual cursor position in screen pixels, moved by the right stick in Update and clamped
        /// to the screen size, read back by MousePosition and drawn by Render.
        /// </summary>
        public Vector2 MousePositionOnScreen;
        private Vector2 mousePosEditor = Vector2.Zero;

        #endregion

        #endregion

        #region Public Methods

        /// <summary>
        /// Constructor just let's us know who the controlling player is when this class is made the first time
        /// </summary>
        public g_Controller()
        {
            // Every pad and keyboard poll in Update asks for this player, so pad one is the only
            // device read unless the constant is changed elsewhere.
            g_Constants.GET.ControllingPlayer = PlayerIndex.One;
            ContentTimer = new Stopwatch();
        }

        /// <summary>
        /// Starts up the controller manager.
        /// </summary>
        public void Startup()
        {
            // Capacities come from g_Constants; the smoothed trigger methods average over however
            // many states these histories currently hold.
            MouseStates = new History<MouseState>(g_Constants.MaxMouseStates);
            GamePadStates = new History<GamePadState>(g_Constants.MaxGamepadStates);
            KeyboardStates = new History<KeyboardState>(g_Constants.MaxKeyboardStates);

            // Starts the virtual cursor at the top-left corner.
            MousePositionOnScreen = Vector2.Zero;
            // Seeds the pad history with a default state, which reports not connected, so the
            // first Update can read index 0 in IsButtonHeld before any real pad state exists; the
            // held checks then answer false for that frame.
            GamePadStates.push(new GamePadState());

            // Accelerometer setup is done here alongside input so it is ready before the first
            // Update.
            MarbleMazeGame.Accelerometer.Initialize();

            // Enable the gesture types in use
            TouchPanel.EnabledGestures = GestureType.Tap | GestureType.HorizontalDrag | GestureType.Pinch;
        }

        /// <summary>
        /// Returns true only on its first call, after resetting and starting ContentTimer; every
        /// later call returns false and leaves the timer running.
        /// </summary>
        public bool LoadContent()
        {
            if (this.HasStarted)
            {
                return false;
            }

            ContentTimer.Reset();
            ContentTimer.Start();

            HasStarted = true;
            return true;
        }

        /// <summary>
        /// Updates the controller manager
        /// </summary>
        public void Update(GameTime in_GameTime)
        {
            // On the very first call the keyboard state is pushed twice, so index 1 exists for the
            // edge checks; both copies are equal, so a key already held at that moment does not
            // read as just pressed.
            if (KeyboardStates.Count < 1) KeyboardStates.push(Keyboard.GetState(g_Constants.GET.ControllingPlayer));
            // Pushed every frame; the history drops old states according to its capacity.
            KeyboardStates.push(Keyboard.GetState(g_Constants.GET.ControllingPlayer));

            // The cursor only moves once the mouse history has two entries, which happens from the
            // second Update on.
            if (MouseStates.Count > 1)
            {
                // Uses the last two pad samples, before this frame's pad push, scaled by 10 with Y
                // negated; for example, the stick fully right and up in both samples gives (10,
                // -10), moving the cursor 10 pixels right and 10 up on screen, where Y grows
                // downward.
                MousePositionOnScreen += RightThumbStickReverseY(10);

                // Clamps to the camera's screen size; a cursor at X 1275 on a 1280-wide screen
                // pushed by +10 ends at 1280, not 1285.
                if (MousePositionOnScreen.X > g_Camera2D.ScreenWidth) MousePositionOnScreen.X = g_Camera2D.ScreenWidth;
                if (MousePositionOnScreen.Y > g_Camera2D.ScreenHeight) MousePositionOnScreen.Y = g_Camera2D.ScreenHeight;

                // Lower bounds are clamped after the upper ones, so the position always lands in 0
                // to ScreenWidth and 0 to ScreenHeight.
                if (MousePositionOnScreen.X < 0) MousePositionOnScreen.X = 0;
                if (MousePositionOnScreen.Y < 0) MousePositionOnScreen.Y = 0;

                
            }

            // The virtual left and right mouse buttons follow RT and RB being held across the last
            // two pad samples, so a trigger press shows up as a mouse button only after it has
            // been past the threshold for two pad polls.
            ButtonState newLeftButton = IsButtonHeld(Button.RT) ? ButtonState.Pressed : ButtonState.Released;
            ButtonState newRightButton = IsButtonHeld(Button.RB) ? ButtonState.Pressed : ButtonState.Released;
            
            // Builds the mouse state from the rounded virtual position with scroll zero and the
            // middle and extra buttons released, so with these states the middle and extra
            // mouse-button queries are always false.
            MouseState curMouseState = new MouseState((int)Math.Round(MousePositionOnScreen.X), (int)Math.Round(MousePositionOnScreen.Y), 0, newLeftButton, ButtonState.Released, newRightButton, ButtonState.Released, ButtonState.Released);



            // Pushed twice on the first call so index 1 exists and equals index 0, which keeps the
            // first frame from reporting a button edge.
            if (MouseStates.Count < 1) MouseStates.push(curMouseState);

            MouseStates.push(curMouseState);

            // Normally skipped because Startup already seeded one pad state; IndependentAxes
            // applies the dead zone to each stick axis on its own.
            if (GamePadStates.Count < 1) GamePadStates.push(GamePad.GetState(g_Constants.GET.ControllingPlayer, GamePadDeadZone.IndependentAxes));

            // The pad is polled last, so pad-driven mouse values built above always lag the pad
            // history by one frame.
            GamePadStates.push(GamePad.GetState(g_Constants.GET.ControllingPlayer, GamePadDeadZone.IndependentAxes));
        }


        /// <summary>
        /// Draws the cursor texture inside its own HUD render pass; the begin and end calls must
        /// stay paired around the draw.
        /// </summary>
        public void Render()
        {
            // The float position is truncated here, while Update rounds it when building the mouse
            // state.
            CursorRect.X = (int)MousePositionOnScreen.X;
            CursorRect.Y = (int)MousePositionOnScreen.Y;



            g_Camera2D.BeginHudRender();
            g_Camera2D.RenderSpriteRect(MouseCursor, CursorRect, CursorSourceRect);
            g_Camera2D.EndRender();
        }




        /// <summary>
        /// Gets Left Trigger of XBOX Controller
        /// </summary>
        public float LeftTrigger()
        {
            // XBOX Set Up
            return (GamePadStates[1].Triggers.Left + GamePadStates[0].Triggers.Left) / 2.0f;
        }

        /// <summary>
        /// Gets Right Trigger of XBOX Controller
        /// </summary>
        public float RightTrigger()
        {
            // XBOX Set Up
            return (GamePadStates[1].Triggers.Right + GamePadStates[0].Triggers.Right) / 2.0f;
        }

        /// <summary>
        /// Averages the right trigger over every state in the pad history, so a longer history
        /// gives a slower, smoother value; after Startup the history holds at least one state, so
        /// the count is never zero.
        /// </summary>
        private float RightTriggerSmoothed()
        {
            float temp = 0;
            for (int i = 0; i < GamePadStates.Count; i++)
            {
                temp += GamePadStates[i].Triggers.Right;
            }
            temp /= GamePadStates.Count;
            return temp;
        }

        /// <summary>
        /// Static shortcut that reads the smoothed right trigger from the shared instance.
        /// </summary>
        public static float RTS()
        {
            return GET.RightTriggerSmoothed();
        }

        /// <summary>
        /// Same averaging as the right trigger version; with three stored samples of 0.0, 0.3 and
        /// 0.9 it returns 0.4.
        /// </summary>
        private float LeftTriggerSmoothed()
        {
            float temp = 0;
            for (int i = 0; i < GamePadStates.Count; i++)
            {
                temp += GamePadStates[i].Triggers.Left;
            }
            temp /= GamePadStates.Count;
            return temp;
        }

        /// <summary>
        /// Static shortcut that reads the smoothed left trigger from the shared instance.
        /// </summary>
        public static float LTS()
        {
            return GET.LeftTriggerSmoothed();
        }

        /// <summary>
        /// Each stick method returns the mean of the current and previous pad samples, which halves
        /// a one-frame jump; for example X samples of 0.2 and 0.6 give 0.4.
        /// </summary>
        public Vector2 RightThumbStick()
        {
            // XBOX Set Up. Return Right Thumb Stick Value
            return (GamePadStates[1].ThumbSticks.Right + GamePadStates[0].ThumbSticks.Right) / 2.0f;
        }

        public Vector2 LeftThumbStick()
        {
            return (GamePadStates[1].ThumbSticks.Left + GamePadStates[0].ThumbSticks.Left) / 2.0f;
        }

        /// <summary>
        /// The multiplier scales the two-sample mean; X samples of 0.5 and 1.0 with a multiplier of
        /// 10 give 10 * 1.5 / 2 = 7.5.
        /// </summary>
        public Vector2 LeftThumbStick(float in_Multiplyer)
        {
            return in_Multiplyer * (GamePadStates[1].ThumbSticks.Left + GamePadStates[0].ThumbSticks.Left) / 2.0f;
        }

        public Vector2 RightThumbStick(float in_Multiplyer)
        {
            return in_Multiplyer * (GamePadStates[1].ThumbSticks.Right + GamePadStates[0].ThumbSticks.Right) / 2.0f;
        }

        /// <summary>
        /// Negates Y so pushing the stick up yields a negative value, matching screen coordinates
        /// where Y grows downward; X is averaged unchanged.
        /// </summary>
        public Vector2 LeftThumbStickReverseY()
        {
            return new Vector2(
                        (GamePadStates[1].ThumbSticks.Left.X + GamePadStates[0].ThumbSticks.Left.X) / 2.0f,
                        (-GamePadStates[1].ThumbSticks.Left.Y - GamePadStates[0].ThumbSticks.Left.Y) / 2.0f);
        }

        /// <summary>
        /// Update scales this by 10 to move the virtual cursor, so its sign convention decides the
        /// cursor direction.
        /// </summary>
        public Vector2 RightThumbStickReverseY()
        {
            return new Vector2(
                        (GamePadStates[1].ThumbSticks.Right.X + GamePadStates[0].ThumbSticks.Right.X) / 2.0f,
                        (-GamePadStates[1].ThumbSticks.Right.Y - GamePadStates[0].ThumbSticks.Right.Y) / 2.0f);
        }

        /// <summary>
        /// Same as the plain reversed-Y method, with the result scaled by the multiplier.
        /// </summary>
        public Vector2 LeftThumbStickReverseY(float in_Multiplyer)
        {
            return in_Multiplyer * new Vector2(
                        (GamePadStates[1].ThumbSticks.Left.X + GamePadStates[0].ThumbSticks.Left.X) / 2.0f,
                        (-GamePadStates[1].ThumbSticks.Left.Y - GamePadStates[0].ThumbSticks.Left.Y) / 2.0f);
        }

        public Vector2 RightThumbStickReverseY(float in_Multiplyer)
        {
            return in_Multiplyer * new Vector2(
                        (GamePadStates[1].ThumbSticks.Right.X + GamePadStates[0].ThumbSticks.Right.X) / 2.0f,
                        (-GamePadStates[1].ThumbSticks.Right.Y - GamePadStates[0].ThumbSticks.Right.Y) / 2.0f);
        }

        /// <summary>
        /// Negates X instead of Y; pushing the stick right yields a negative X, while Y keeps the
        /// pad's up-is-positive sign.
        /// </summary>
        public Vector2 LeftThumbStickReverseX()
        {
            return new Vector2(
                        (-GamePadStates[1].ThumbSticks.Left.X - GamePadStates[0].ThumbSticks.Left.X) / 2.0f,
                        (GamePadStates[1].ThumbSticks.Left.Y + GamePadStates[0].ThumbSticks.Left.Y) / 2.0f);
        }

        public Vector2 RightThumbStickReverseX()
        {
            return new Vector2(
                        (-GamePadStates[1].ThumbSticks.Right.X - GamePadStates[0].ThumbSticks.Right.X) / 2.0f,
                        (GamePadStates[1].ThumbSticks.Right.Y + GamePadStates[0].ThumbSticks.Right.Y) / 2.0f);
        }

        /// <summary>
        /// Reversed-X mean scaled by the multiplier; a full right push in both samples with a
        /// multiplier of 5 gives X = -5.
        /// </summary>
        public Vector2 LeftThumbStickReverseX(float in_Multiplyer)
        {
            return in_Multiplyer * new Vector2(
                        (-GamePadStates[1].ThumbSticks.Left.X - GamePadStates[0].ThumbSticks.Left.X) / 2.0f,
                        (GamePadStates[1].ThumbSticks.Left.Y + GamePadStates[0].ThumbSticks.Left.Y) / 2.0f);
        }

        public Vector2 RightThumbStickReverseX(float in_Multiplyer)
        {
            return in_Multiplyer * new Vector2(
                        (-GamePadStates[1].ThumbSticks.Right.X - GamePadStates[0].ThumbSticks.Right.X) / 2.0f,
                        (GamePadStates[1].ThumbSticks.Right.Y + GamePadStates[0].ThumbSticks.Right.Y) / 2.0f);
        }

        /// <summary>
        /// Gets if a button on the xbox controller or keyboard or mouse was pressed down
        /// </summary>
        /// <param name="in_Button">Button to look for a pressed down button</param>
        /// <returns>A pressed down button is found</returns>
        public bool IsButtonDown(Button in_Button)
        {
            // not connected... just return false
            // A disconnected pad reports no presses, so stale history cannot fire input.
            if (GamePadStates[0].IsConnected == false) return false;

            // Detects the frame a button goes from up to down: previous Released and current
            // Pressed. Triggers count as pressed above TriggerButtonSensitivity, and stick
            // directions as pressed once the axis reaches StickButtonSensitivity, so a stick flick
            // behaves like a d-pad press. After Startup and one Update the pad history holds at
            // least two states, so index 1 is available.
            switch (in_Button)
            {
                case Button.A:
                    return (GamePadStates[1].Buttons.A == ButtonState.Released && GamePadStates[0].Buttons.A == ButtonState.Pressed);
                case Button.B:
                    return (GamePadStates[1].Buttons.B == ButtonState.Released && GamePadStates[0].Buttons.B == ButtonState.Pressed);
                case Button.X:
                    return (GamePadStates[1].Buttons.X == ButtonState.Released && GamePadStates[0].Buttons.X == ButtonState.Pressed);
                case Button.Y:
                    return (GamePadStates[1].Buttons.Y == ButtonState.Released && GamePadStates[0].Buttons.Y == ButtonState.Pressed);
                case Button.LB:
                    return (GamePadStates[1].Buttons.LeftShoulder == ButtonState.Released && GamePadStates[0].Buttons.LeftShoulder == ButtonState.Pressed);
                case Button.RB:
                    return (GamePadStates[1].Buttons.RightShoulder == ButtonState.Released && GamePadStates[0].Buttons.RightShoulder == ButtonState.Pressed);
                case Button.LT:
                    // A trigger fires once as it rises past the threshold; if the threshold were
                    // 0.3, going from 0.2 to 0.5 fires, but 0.5 to 0.8 does not.
                    return (GamePadStates[1].Triggers.Left <= g_Constants.TriggerButtonSensitivity && GamePadStates[0].Triggers.Left > g_Constants.TriggerButtonSensitivity);
                case Button.RT:
                    return (GamePadStates[1].Triggers.Right <= g_Constants.TriggerButtonSensitivity && GamePadStates[0].Triggers.Right > g_Constants.TriggerButtonSensitivity);
                case Button.DUP:
                    return (GamePadStates[1].DPad.Up == ButtonState.Released && GamePadStates[0].DPad.Up == ButtonState.Pressed);
                case Button.DLEFT:
                    return (GamePadStates[1].DPad.Left == ButtonState.Released && GamePadStates[0].DPad.Left == ButtonState.Pressed);
                case Button.DDOWN:
                    return (GamePadStates[1].DPad.Down == ButtonState.Released && GamePadStates[0].DPad.Down == ButtonState.Pressed);
                case Button.DRIGHT:
                    return (GamePadStates[1].DPad.Right == ButtonState.Released && GamePadStates[0].DPad.Right == ButtonState.Pressed);
                case Button.START:
                    return (GamePadStates[1].Buttons.Start == ButtonState.Released && GamePadStates[0].Buttons.Start == ButtonState.Pressed);
                case Button.BACK:
                    return (GamePadStates[1].Buttons.Back == ButtonState.Released && GamePadStates[0].Buttons.Back == ButtonState.Pressed);
                case Button.LTCLICK:
                    return (GamePadStates[1].Buttons.LeftStick == ButtonState.Released && GamePadStates[0].Buttons.LeftStick == ButtonState.Pressed);
                case Button.RTCLICK:
                    return (GamePadStates[1].Buttons.RightStick == ButtonState.Released && GamePadStates[0].Buttons.RightStick == ButtonState.Pressed);
                case Button.LTUP:
                    // Stick directions compare the current sample against the threshold first; for
                    // up, the Y axis must reach the threshold now and have been below it before.
                    return (GamePadStates[0].ThumbSticks.Left.Y >= g_Constants.StickButtonSensitivity && GamePadStates[1].ThumbSticks.Left.Y < g_Constants.StickButtonSensitivity);
                case Button.LTLEFT:
                    // Left and down use the negated threshold, so the axis must fall to or below
                    // it.
                    return (GamePadStates[0].ThumbSticks.Left.X <= -g_Constants.StickButtonSensitivity && GamePadStates[1].ThumbSticks.Left.X > -g_Constants.StickButtonSensitivity);
                case Button.LTDOWN:
                    return (GamePadStates[0].ThumbSticks.Left.Y <= -g_Constants.StickButtonSensitivity && GamePadStates[1].ThumbSticks.Left.Y > -g_Constants.StickButtonSensitivity);
                case Button.LTRIGHT:
                    return (GamePadStates[0].ThumbSticks.Left.X >= g_Constants.StickButtonSensitivity && GamePadStates[1].ThumbSticks.Left.X < g_Constants.StickButtonSensitivity);
                case Button.RTUP:
                    return (GamePadStates[0].ThumbSticks.Right.Y >= g_Constants.StickButtonSensitivity && GamePadStates[1].ThumbSticks.Right.Y < g_Constants.StickButtonSensitivity);
                case Button.RTLEFT:
                    return (GamePadStates[0].ThumbSticks.Right.X <= -g_Constants.StickButtonSensitivity && GamePadStates[1].ThumbSticks.Right.X > -g_Constants.StickButtonSensitivity);
                case Button.RTDOWN:
                    return (GamePadStates[0].ThumbSticks.Right.Y <= -g_Constants.StickButtonSensitivity && GamePadStates[1].ThumbSticks.Right.Y > -g_Constants.StickButtonSensitivity);
                case Button.RTRIGHT:
                    return (GamePadStates[0].ThumbSticks.Right.X >= g_Constants.StickButtonSensitivity && GamePadStates[1].ThumbSticks.Right.X < g_Constants.StickButtonSensitivity);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Gets if an xbox controller button is being held down for multiple cycles.
        /// </summary>
        /// <param name="in_Button">Input Xbox Controller Button</param>
        /// <returns>Xbox Controller Button is being held</returns>
        public bool IsButtonHeld(Button in_Button)
        {
            // Not connected... just return false
            if (GamePadStates[0].IsConnected == false) return false;

            // Held needs two stored pad states to compare, so with fewer it always answers false.
            if (GamePadStates.Count > 1)
            {


                // Held means pressed in both the previous and current sample, so it first answers
                // true on the second frame of a press, the frame after IsButtonDown fired.
                switch (in_Button)
                {
                    case Button.A:
                        return (GamePadStates[1].Buttons.A == ButtonState.Pressed && GamePadStates[0].Buttons.A == ButtonState.Pressed);
                    case Button.B:
                        return (GamePadStates[1].Buttons.B == ButtonState.Pressed && GamePadStates[0].Buttons.B == ButtonState.Pressed);
                    case Button.X:
                        return (GamePadStates[1].Buttons.X == ButtonState.Pressed && GamePadStates[0].Buttons.X == ButtonState.Pressed);
                    case Button.Y:
                        return (GamePadStates[1].Buttons.Y == ButtonState.Pressed && GamePadStates[0].Buttons.Y == ButtonState.Pressed);
                    case Button.LB:
                        return (GamePadStates[1].Buttons.LeftShoulder == ButtonState.Pressed && GamePadStates[0].Buttons.LeftShoulder == ButtonState.Pressed);
                    case Button.RB:
                        return (GamePadStates[1].Buttons.RightShoulder == ButtonState.Pressed && GamePadStates[0].Buttons.RightShoulder == ButtonState.Pressed);
                    case Button.LT:
                        // Both trigger samples must be strictly above the threshold.
                        return (GamePadStates[1].Triggers.Left > g_Constants.TriggerButtonSensitivity && GamePadStates[0].Triggers.Left > g_Constants.TriggerButtonSensitivity);
                    case Button.RT:
                        return (GamePadStates[1].Triggers.Right > g_Constants.TriggerButtonSensitivity && GamePadStates[0].Triggers.Right > g_Constants.TriggerButtonSensitivity);
                    case Button.DUP:
                        return (GamePadStates[1].DPad.Up == ButtonState.Pressed && GamePadStates[0].DPad.Up == ButtonState.Pressed);
                    case Button.DLEFT:
                        return (GamePadStates[1].DPad.Left == ButtonState.Pressed && GamePadStates[0].DPad.Left == ButtonState.Pressed);
                    case Button.DDOWN:
                        return (GamePadStates[1].DPad.Down == ButtonState.Pressed && GamePadStates[0].DPad.Down == ButtonState.Pressed);
                    case Button.DRIGHT:
                        return (GamePadStates[1].DPad.Right == ButtonState.Pressed && GamePadStates[0].DPad.Right == ButtonState.Pressed);
                    case Button.START:
                        return (GamePadStates[1].Buttons.Start == ButtonState.Pressed && GamePadStates[0].Buttons.Start == ButtonState.Pressed);
                    case Button.BACK:
                        return (GamePadStates[1].Buttons.Back == ButtonState.Pressed && GamePadStates[0].Buttons.Back == ButtonState.Pressed);
                    case Button.LTCLICK:
                        return (GamePadStates[1].Buttons.LeftStick == ButtonState.Pressed && GamePadStates[0].Buttons.LeftStick == ButtonState.Pressed);
                    case Button.RTCLICK:
                        return (GamePadStates[1].Buttons.RightStick == ButtonState.Pressed && GamePadStates[0].Buttons.RightStick == ButtonState.Pressed);
                    case Button.LTUP:
                        // For stick directions the previous sample may sit at the threshold, but
                        // the current one must be strictly past it.
                        return (GamePadStates[1].ThumbSticks.Left.Y >= g_Constants.StickButtonSensitivity && GamePadStates[0].ThumbSticks.Left.Y > g_Constants.StickButtonSensitivity);
                    case Button.LTLEFT:
                        return (GamePadStates[1].ThumbSticks.Left.X <= -g_Constants.StickButtonSensitivity && GamePadStates[0].ThumbSticks.Left.X < -g_Constants.StickButtonSensitivity);
                    case Button.LTDOWN:
                        return (GamePadStates[1].ThumbSticks.Left.Y <= -g_Constants.StickButtonSensitivity && GamePadStates[0].ThumbSticks.Left.Y < -g_Constants.StickButtonSensitivity);
                    case Button.LTRIGHT:
                        return (GamePadStates[1].ThumbSticks.Left.X >= g_Constants.StickButtonSensitivity && GamePadStates[0].ThumbSticks.Left.X > g_Constants.StickButtonSensitivity);
                    case Button.RTUP:
                        return (GamePadStates[1].ThumbSticks.Right.Y >= g_Constants.StickButtonSensitivity && GamePadStates[0].ThumbSticks.Right.Y > g_Constants.StickButtonSensitivity);
                    case Button.RTLEFT:
                        return (GamePadStates[1].ThumbSticks.Right.X <= -g_Constants.StickButtonSensitivity && GamePadStates[0].ThumbSticks.Right.X < -g_Constants.StickButtonSensitivity);
                    case Button.RTDOWN:
                        return (GamePadStates[1].ThumbSticks.Right.Y <= -g_Constants.StickButtonSensitivity && GamePadStates[0].ThumbSticks.Right.Y < -g_Constants.StickButtonSensitivity);
                    case Button.RTRIGHT:
                        return (GamePadStates[1].ThumbSticks.Right.X >= g_Constants.StickButtonSensitivity && GamePadStates[0].ThumbSticks.Right.X > g_Constants.StickButtonSensitivity);
                    default:
                        return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets if a Xbox controller button has been released from being down. (Between frames).
        /// </summary>
        /// <param name="in_Button">Button to get if released from being down.</param>
        /// <returns>Button was just released from being down.</returns>
        public bool IsButtonReleased(Button in_Button)
        {
            // Not connected... just return false
            if (GamePadStates[0].IsConnected == false) return false;

            // Detects the frame a button comes up: previous Pressed and current Released; triggers
            // and sticks use the same thresholds, with the comparisons reversed.
            switch (in_Button)
            {
                case Button.A:
                    return (GamePadStates[1].Buttons.A == ButtonState.Pressed && GamePadStates[0].Buttons.A == ButtonState.Released);
                case Button.B:
                    return (GamePadStates[1].Buttons.B == ButtonState.Pressed && GamePadStates[0].Buttons.B == ButtonState.Released);
                case Button.X:
                    return (GamePadStates[1].Buttons.X == ButtonState.Pressed && GamePadStates[0].Buttons.X == ButtonState.Released);
                case Button.Y:
                    return (GamePadStates[1].Buttons.Y == ButtonState.Pressed && GamePadStates[0].Buttons.Y == ButtonState.Released);
                case Button.LB:
                    return (GamePadStates[1].Buttons.LeftShoulder == ButtonState.Pressed && GamePadStates[0].Buttons.LeftShoulder == ButtonState.Released);
                case Button.RB:
                    return (GamePadStates[1].Buttons.RightShoulder == ButtonState.Pressed && GamePadStates[0].Buttons.RightShoulder == ButtonState.Released);
                case Button.LT:
                    // A trigger release fires when it drops from at or above the threshold to
                    // below it.
                    return (GamePadStates[1].Triggers.Left >= g_Constants.TriggerButtonSensitivity && GamePadStates[0].Triggers.Left < g_Constants.TriggerButtonSensitivity);
                case Button.RT:
                    return (GamePadStates[1].Triggers.Right >= g_Constants.TriggerButtonSensitivity && GamePadStates[0].Triggers.Right < g_Constants.TriggerButtonSensitivity);
                case Button.DUP:
                    return (GamePadStates[1].DPad.Up == ButtonState.Pressed && GamePadStates[0].DPad.Up == ButtonState.Released);
                case Button.DLEFT:
                    return (GamePadStates[1].DPad.Left == ButtonState.Pressed && GamePadStates[0].DPad.Left == ButtonState.Released);
                case Button.DDOWN:
                    return (GamePadStates[1].DPad.Down == ButtonState.Pressed && GamePadStates[0].DPad.Down == ButtonState.Released);
                case Button.DRIGHT:
                    return (GamePadStates[1].DPad.Right == ButtonState.Pressed && GamePadStates[0].DPad.Right == ButtonState.Released);
                case Button.START:
                    return (GamePadStates[1].Buttons.Start == ButtonState.Pressed && GamePadStates[0].Buttons.Start == ButtonState.Released);
                case Button.BACK:
                    return (GamePadStates[1].Buttons.Back == ButtonState.Pressed && GamePadStates[0].Buttons.Back == ButtonState.Released);
                case Button.LTCLICK:
                    return (GamePadStates[1].Buttons.LeftStick == ButtonState.Pressed && GamePadStates[0].Buttons.LeftStick == ButtonState.Released);
                case Button.RTCLICK:
                    return (GamePadStates[1].Buttons.RightStick == ButtonState.Pressed && GamePadStates[0].Buttons.RightStick == ButtonState.Released);
                case Button.LTUP:
                    // Stick releases fire when the axis returns inside the threshold after having
                    // reached it.
                    return (GamePadStates[1].ThumbSticks.Left.Y >= g_Constants.StickButtonSensitivity && GamePadStates[0].ThumbSticks.Left.Y < g_Constants.StickButtonSensitivity);
                case Button.LTLEFT:
                    return (GamePadStates[1].ThumbSticks.Left.X <= -g_Constants.StickButtonSensitivity && GamePadStates[0].ThumbSticks.Left.X > -g_Constants.StickButtonSensitivity);
                case Button.LTDOWN:
                    return (GamePadStates[1].ThumbSticks.Left.Y <= -g_Constants.StickButtonSensitivity && GamePadStates[0].ThumbSticks.Left.Y > -g_Constants.StickButtonSensitivity);
                case Button.LTRIGHT:
                    return (GamePadStates[1].ThumbSticks.Left.X >= g_Constants.StickButtonSensitivity && GamePadStates[0].ThumbSticks.Left.X < g_Constants.StickButtonSensitivity);
                case Button.RTUP:
                    return (GamePadStates[1].ThumbSticks.Right.Y >= g_Constants.StickButtonSensitivity && GamePadStates[0].ThumbSticks.Right.Y < g_Constants.StickButtonSensitivity);
                case Button.RTLEFT:
                    return (GamePadStates[1].ThumbSticks.Right.X <= -g_Constants.StickButtonSensitivity && GamePadStates[0].ThumbSticks.Right.X > -g_Constants.StickButtonSensitivity);
                case Button.RTDOWN:
                    return (GamePadStates[1].ThumbSticks.Right.Y <= -g_Constants.StickButtonSensitivity && GamePadStates[0].ThumbSticks.Right.Y > -g_Constants.StickButtonSensitivity);
                case Button.RTRIGHT:
                    return (GamePadStates[1].ThumbSticks.Right.X >= g_Constants.StickButtonSensitivity && GamePadStates[0].ThumbSticks.Right.X < g_Constants.StickButtonSensitivity);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Combines one-frame pad edges and key edges through the shared instance, so each action
        /// answers true only on the frame its input begins.
        /// </summary>
        public bool IsMenuInput(MenuInput in_MenuInput)
        {
            switch (in_MenuInput)
            {
                // Up accepts the d-pad, a flick of either stick or the Up arrow.
                case MenuInput.Up:
                    // Menu up was pressed with some input
                    if (g_Controller.GET.IsButtonDown(Button.DUP)
                        || g_Controller.GET.IsButtonDown(Button.LTUP)
                        || g_Controller.GET.IsButtonDown(Button.RTUP)
                        || g_Controller.GET.IsKeyDown(Keys.Up))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case MenuInput.Down:
                    // Menu down was recognized
                    if (g_Controller.GET.IsButtonDown(Button.DDOWN)
                        || g_Controller.GET.IsButtonDown(Button.LTDOWN)
                        || g_Controller.GET.IsButtonDown(Button.RTDOWN)
                        || g_Controller.GET.IsKeyDown(Keys.Down))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case MenuInput.Left:
                    // Menu left was recognized
                    if (g_Controller.GET.IsButtonDown(Button.DLEFT)
                        || g_Controller.GET.IsButtonDown(Button.LTLEFT)
                        || g_Controller.GET.IsButtonDown(Button.RTLEFT)
                        || g_Controller.GET.IsKeyDown(Keys.Left))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case MenuInput.Right:
                    // Menu right was recognized
                    if (g_Controller.GET.IsButtonDown(Button.DRIGHT)
                        || g_Controller.GET.IsButtonDown(Button.LTRIGHT)
                        || g_Controller.GET.IsButtonDown(Button.RTRIGHT)
                        || g_Controller.GET.IsKeyDown(Keys.Right))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                // Accept also fires when either trigger is first pulled past the trigger
                // threshold, not only on A, Enter or Space.
                case MenuInput.Accept:
                    // 'A' or enter or space was pressed        
                    if (g_Controller.GET.IsButtonDown(Button.A)
                        || g_Controller.GET.IsKeyDown(Keys.Enter)
                        || g_Controller.GET.IsKeyDown(Keys.Space)
                        || g_Controller.GET.IsButtonDown(Button.RT)
                        || g_Controller.GET.IsButtonDown(Button.LT))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                // Escape is shared with Pause, so one Escape press answers true for both Cancel
                // and Pause on the same frame.
                case MenuInput.Cancel:
                    // 'B' or escape was pressed        
                    if (g_Controller.GET.IsButtonDown(Button.B)
                        || g_Controller.GET.IsKeyDown(Keys.Escape))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case MenuInput.Pause:
                    // 'Start' or escape was pressed        
                    if (g_Controller.GET.IsButtonDown(Button.START)
                        || g_Controller.GET.IsKeyDown(Keys.Escape))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
            }
            // Reached for MAX_INPUTS or any value cast from outside the enum.
            throw new Exception(in_MenuInput + " is unknown menu input");
        }

        /// <summary>
        /// is the key down?
        /// </summary>
        public bool IsKeyDown(Keys in_Key)
        {
            // Don't bother if disabled
            if (Guide.IsVisible) return false;

            // A key reads as down only on the frame it goes from up to down; the first Update
            // pushes two equal keyboard states, so index 1 exists from the start.
            if (KeyboardStates[0].IsKeyDown(in_Key))
            {
                if (KeyboardStates[1].IsKeyUp(in_Key))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Is a key held down?
        /// </summary>
        public bool IsKeyHeld(Keys in_Key)
        {
            // Don't bother if disabled
            if (Guide.IsVisible) return false;

            // Needs two keyboard states to compare, otherwise it answers false.
            if (KeyboardStates.Count > 1)
            {
                if (KeyboardStates[0].IsKeyDown(in_Key))
                {
                    if (KeyboardStates[1].IsKeyDown(in_Key))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Is key released?
        /// </summary>
        public bool IsKeyReleased(Keys in_Key)
        {
            // Don't bother if disabled
            if (Guide.IsVisible) return false;

            // Checks only the current state, so this answers true on every frame the key is up,
            // not just the frame it comes up.
            if (KeyboardStates[0].IsKeyUp(in_Key))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// just returns the current mouse cursor position.
        /// you should really get this from the win manager
        /// </summary>
        public Vector2 MousePosition()
        {
            // Returns the virtual cursor that the right stick moves, not a position read from a
            // mouse device.
            return MousePositionOnScreen;
        }

        /// <summary>
        /// Button is down?
        /// </summary>
        public bool IsButtonDown(MouseButton in_Button)
        {
            // Unless the constant disables it, a cursor outside the back buffer or an inactive
            // game window blocks all mouse presses; X equal to the buffer width still passes
            // because the test is strictly greater.
            if (g_Constants.MouseIgnoreScreenBounds == false)
            {
                // Don't take input from outside the game screen bounds
                if (MouseStates[0].X < 0) return false;
                if (GET.MouseStates[0].X > g_Camera2D.Graphics.PreferredBackBufferWidth) return false;
                if (MouseStates[0].Y < 0) return false;
                if (MouseStates[0].Y > g_Camera2D.Graphics.PreferredBackBufferHeight) return false;
                
                if (!(g_Camera3D.GET.MainGameInstance.IsActive)) return false;
            }

            // Edge check over the mouse history: current Pressed and previous Released, so the
            // virtual left button fires once, on the frame its RT-held state first appears.
            switch (in_Button)
            {
                case MouseButton.LEFTMOUSE:
                    return (MouseStates[0].LeftButton == ButtonState.Pressed && MouseStates[1].LeftButton == ButtonState.Released);
                case MouseButton.MIDDLEMOUSE:
                    return (MouseStates[0].MiddleButton == ButtonState.Pressed && MouseStates[1].MiddleButton == ButtonState.Released);
                case MouseButton.RIGHTMOUSE:
                    return (MouseStates[0].RightButton == ButtonState.Pressed && MouseStates[1].RightButton == ButtonState.Released);
                case MouseButton.XBUTON1:
                    return (MouseStates[0].XButton1 == ButtonState.Pressed && MouseStates[1].XButton1 == ButtonState.Released);
                case MouseButton.XBUTTON2:
                    return (MouseStates[0].XButton2 == ButtonState.Pressed && MouseStates[1].XButton2 == ButtonState.Released);
                default:
                    return false;
            }
        }

        public bool IsButtonHeld(MouseButton in_Button)
        {
            // Uses the same bounds test as the down check, but does not test whether the game
            // window is active.
            if (g_Constants.MouseIgnoreScreenBounds == false)
            {
                // Don't take input from outside the game screen bounds
                if (MouseStates[0].X < 0) return false;
                if (GET.MouseStates[0].X > g_Camera2D.Graphics.PreferredBackBufferWidth) return false;
                if (MouseStates[0].Y < 0) return false;
                if (MouseStates[0].Y > g_Camera2D.Graphics.PreferredBackBufferHeight) return false;
                
            }

            // Held means pressed in both the current and previous mouse state.
            switch (in_Button)
            {
                case MouseButton.LEFTMOUSE:
                    return (MouseStates[0].LeftButton == ButtonState.Pressed && MouseStates[1].LeftButton == ButtonState.Pressed);
                case MouseButton.MIDDLEMOUSE:
                    return (MouseStates[0].MiddleButton == ButtonState.Pressed && MouseStates[1].MiddleButton == ButtonState.Pressed);
                case MouseButton.RIGHTMOUSE:
                    return (MouseStates[0].RightButton == ButtonState.Pressed && MouseStates[1].RightButton == ButtonState.Pressed);
                case MouseButton.XBUTON1:
                    return (MouseStates[0].XButton1 == ButtonState.Pressed && MouseStates[1].XButton1 == ButtonState.Pressed);
                case MouseButton.XBUTTON2:
                    return (MouseStates[0].XButton2 == ButtonState.Pressed && MouseStates[1].XButton2 == ButtonState.Pressed);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Down covers the first frame of a press and Held every later frame, so together they
        /// answer true on every frame the current state is pressed, as long as the bounds checks
        /// pass.
        /// </summary>
        public bool IsButtonHeldOrDown(MouseButton in_Button)
        {
            return IsButtonDown(in_Button) || IsButtonHeld(in_Button);
        }

        /// <summary>
        /// Shift counts when LT or either Shift key is held; since held needs two frames, the first
        /// frame of the press does not count.
        /// </summary>
        public bool ShiftModifier()
        {
            if (IsButtonHeld(Button.LT))
            {
                return true;
            }
            else if (IsKeyHeld(Keys.LeftShift) || IsKeyHeld(Keys.RightShift))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies the same bounds and active-window checks as the down check before testing for a
        /// press ending.
        /// </summary>
        public bool IsButtonReleased(MouseButton in_Button)
        {
            if (g_Constants.MouseIgnoreScreenBounds == false)
            {
                // Don't take input from outside the game screen bounds
                if (MouseStates[0].X < 0) return false;
                if (GET.MouseStates[0].X > g_Camera2D.Graphics.PreferredBackBufferWidth) return false;
                if (MouseStates[0].Y < 0) return false;
                if (MouseStates[0].Y > g_Camera2D.Graphics.PreferredBackBufferHeight) return false;

                if (!(g_Camera3D.GET.MainGameInstance.IsActive)) return false;
            }
            
            // Fires once, on the frame the current state is Released and the previous one Pressed.
            switch (in_Button)
            {
                case MouseButton.LEFTMOUSE:
                    return (MouseStates[0].LeftButton == ButtonState.Released && MouseStates[1].LeftButton == ButtonState.Pressed);
                case MouseButton.MIDDLEMOUSE:
                    return (MouseStates[0].MiddleButton == ButtonState.Released && MouseStates[1].MiddleButton == ButtonState.Pressed);
                case MouseButton.RIGHTMOUSE:
                    return (MouseStates[0].RightButton == ButtonState.Released && MouseStates[1].RightButton == ButtonState.Pressed);
                case MouseButton.XBUTON1:
                    return (MouseStates[0].XButton1 == ButtonState.Released && MouseStates[1].XButton1 == ButtonState.Pressed);
                case MouseButton.XBUTTON2:
                    return (MouseStates[0].XButton2 == ButtonState.Released && MouseStates[1].XButton2 == ButtonState.Pressed);
                default:
                    return false;
            }
        }

        #endregion
    }
}
