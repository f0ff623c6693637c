/*
 * Mouse event data that stays open to change: the button, its state, a Handled flag that handlers
 * can set, and five positions named for different frames. Every property has a public setter.
 */
namespace ScanCanvas.Structures
{
    using System;
    using ScanCanvas.InputDevices;

    /// <summary>
    /// SCMouseDownイベントのデータです。
    /// </summary>
    public class SCMouseEventArgs : EventArgs
    {
        public MouseButton Button { get; set; }
        public MouseButtonState ButtonState { get; set; }
        public bool Handled { get; set; }

        public DoublePoint GlobalPosition { get; set; }
        public DoublePoint LocalPosition { get; set; }
        public DoublePoint SelectPosition { get; set; }
        public DoublePoint RootPosition { get; set; }
        public DoublePoint CanvasPosition { get; set; }

        public SCMouseEventArgs()
            :base()
        {
        }

        /// <summary>
        /// Sets only Button. ButtonState, Handled and the positions keep their defaults until
        /// someone assigns them.
        /// </summary>
        public SCMouseEventArgs(MouseButton button)
        {
            this.Button = button;
        }
    }
}
