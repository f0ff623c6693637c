/*
 * Translates a macOS key code to an SCKey by matching enum names. A code that is a KeyCode member
 * is turned into its name and parsed as an SCKey; anything else gives SCKey.None.
 */
using System;
using ScanCanvas.Structures;

namespace RenveLor.Mac.Utils
{
    /// <summary>
    /// macOS の仮想キーコード(ScanCanvas が扱うキーのみ。名前は SCKey と同じにしてある)
    /// </summary>
    public enum KeyCode
    {
        A = 0, S = 1, F = 3, H = 4, G = 5, Z = 6, X = 7, C = 8, V = 9, Q = 12, E = 14, R = 15, Y = 16, T = 17,
        O = 31, P = 35, L = 37, N = 45, M = 46,
        D1 = 18, D2 = 19, D3 = 20, D4 = 21, D5 = 23,
        OemPlus = 24, Minus = 27, RightBracket = 30, LeftBracket = 33, OemSemicolon = 41, OemComma = 43, Backtick = 50,
        Enter = 36, Space = 49, BackSpace = 51, Escape = 53, Delete = 117, F2 = 120,
        Left = 123, Right = 124, Down = 125, Up = 126,
    }

    /// <summary>
    /// macOS のキーコードを ScanCanvas のキーに変換する
    /// </summary>
    public static class KeyCodeConverter
    {
        public static SCKey ToSCKey(int keyCode)
        {
            // Backspace is mapped by hand, since matching by name would look for SCKey.BackSpace.
            // Delete (117) still maps by name, so both codes give SCKey.Delete.
            if (keyCode == (int)KeyCode.BackSpace)
            {
                return SCKey.Delete;
            }
            SCKey key;
            // Example: 0 is KeyCode.A, so "A" parses to SCKey.A. 2 is not a member and gives None,
            // as does any name that SCKey lacks.
            return Enum.IsDefined(typeof(KeyCode), keyCode) && Enum.TryParse(((KeyCode)keyCode).ToString(), out key) ? key : SCKey.None;
        }
    }
}
