namespace RenveLor.Core.Models.Canvas.Tool
{
    /// <summary>
    /// ToolBase.InputDeviceStatus の値（1: 左ボタン, 2: 右ボタン, 4: Shift）
    /// </summary>
    public static class InputDeviceStatuses
    {
        public const int MouseLDown = 1;
        public const int MouseR1Down = 2;
        public const int MouseR2Down = 2 | 4;
    }
}
