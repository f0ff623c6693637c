/*
 * Names the integer key codes that key events report for a few letters, the arrow keys, space,
 * delete and F2.
 */
namespace RenveLor.Mac.Utils
{
    public enum KeyCodeMap : int
    {
        keyCode_Z = 6,
        keyCode_V = 9,
        keyCode_T = 17,
        keyCode_H = 4,
        keyCode_P = 35,
        keyCode_F = 3,
        keyCode_Left = 123,
        keyCode_Right = 124,
        keyCode_Down = 125,
        keyCode_Up = 126,
        keyCode_Space = 49,
        keyCode_Delete = 51,
        keyCode_F2 = 120
    }
}
