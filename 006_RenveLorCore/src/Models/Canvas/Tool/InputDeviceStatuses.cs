namespace RenveLor.Core.Models.Canvas.Tool
{
    /// <summary>
    /// ボタンを離した時の ToolBase.InputDeviceStatus の値（0: 押されたキー無し, 4: Shift, 16: Alt）
    /// </summary>
    public static class InputDeviceStatuses
    {
        /// <summary>
        /// ToolZoomEx.ZoomDelta zooms in on 0 and zooms out on 4 or 16.
        /// </summary>
        public const int MouseLDown = 0;
        public const int MouseR1Down = 4;
        public const int MouseR2Down = 16;
    }
}
