/*
 * Platform-neutral key codes that each platform's key codes are converted into; None is the first
 * member and so the default value.
 */
namespace ScanCanvas.Structures
{
    /// <summary>
    /// ScanCanvas のキー(各プラットフォームのキーコードから変換する)
    /// </summary>
    public enum SCKey
    {
        None,
        A, C, E, F, G, H, L, M, N, O, P, Q, R, S, T, V, X, Y, Z,
        D1, D2, D3, D4, D5,
        F2,
        Back, Delete, Enter, Escape, Space,
        Left, Right, Up, Down,
        /// <summary>
        /// These names are aliases with the same values as Left, Right, Up and Down, so comparisons
        /// treat them as one key and a switch cannot list both.
        /// </summary>
        LeftArrow = Left, RightArrow = Right, UpArrow = Up, DownArrow = Down,
        OemMinus, OemPlus, OemComma, OemSemicolon, OemOpenBrackets, OemCloseBrackets, Backtick,
        Minus = OemMinus, LeftBracket = OemOpenBrackets, RightBracket = OemCloseBrackets,
    }
}
