/*
 * Lists pad inputs, with each stick split into four directions. MAX comes last and equals 16, the
 * number of inputs before it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace NORTALOR.CONTROLLERS
{
    public enum SmoothButton
    {
        A_Button,
        B_Button,
        X_Button,
        Y_Button,
        Left_Bumper,
        Right_Bumper,
        Left_Trigger,
        Right_Trigger,
        Left_Stick_Up,
        Left_Stick_Right,
        Left_Stick_Down,
        Left_Stick_Left,
        Right_Stick_Up,
        Right_Stick_Right,
        Right_Stick_Down,
        Right_Stick_Left,
        MAX,
    }
}
