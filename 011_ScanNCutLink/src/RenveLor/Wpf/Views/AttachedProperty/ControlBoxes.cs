using System;
using System.Windows;

namespace RenveLor.Wpf.Views.AttachedProperty
{
    /// <summary>
    /// Each member is a distinct bit, so values combine with | and None means no boxes.
    /// </summary>
    [Flags]
    public enum ControlBoxes
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0,

        /// <summary>
        /// Maximize
        /// </summary>
        Maximize = 0x1,

        /// <summary>
        /// Minimize
        /// </summary>
        Minimize = 0x2,

        /// <summary>
        /// Control
        /// </summary>
        Control = 0x4
    }
}
