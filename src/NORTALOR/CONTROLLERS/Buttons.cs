/*
 * Declares the input enumerations: editor and game actions, mouse buttons, and pad inputs.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace NORTALOR.CONTROLLERS
{
    public enum ControlButton
    {
        UNDO,
        REDO,
        EDITORMODE,
        CREATE,
        EDIT,
        PAUSE,
        SLOW,
        CANCEL,
        ACCEPT,
        ACCEPTHELD,
        ACCEPTRELEASED,
        GRABRUNNING,
        GRABRUNNINGHELD,
        GRIDTOGGLE,
        STATICTOGGLE,
        ROTATIONRESET,
        DELETE,
        ZOOMIN,
        ZOOMOUT,
        /// <summary>
        /// Being last, MAX_TYPES has the value 19, the number of actions before it.
        /// </summary>
        MAX_TYPES
    };
    public enum MouseButton
    {
        LEFTMOUSE,
        MIDDLEMOUSE,
        RIGHTMOUSE,
        XBUTON1,
        XBUTTON2,
        /// <summary>
        /// MAX_MOUSEBUTTONS is 5, the number of mouse buttons listed before it.
        /// </summary>
        MAX_MOUSEBUTTONS
    };

    /// <summary>
    /// The pad's inputs as g_Controller tests them; the stick directions act as buttons.
    /// </summary>
    public enum Button
    {
        A,
        B,
        X,
        Y,
        LB,
        RB,
        LT,
        RT,
        DUP,
        DDOWN,
        DLEFT,
        DRIGHT,
        START,
        BACK,
        LTCLICK,
        RTCLICK,
        LTUP,
        LTDOWN,
        LTLEFT,
        LTRIGHT,
        RTUP,
        RTDOWN,
        RTLEFT,
        RTRIGHT
    };
}
