/*
 * Colours as "#RRGGBB" strings. Because they are const, their values are compiled into every
 * assembly that uses them, so changing one requires rebuilding those assemblies.
 */
namespace RenveLor.Resources.Controls
{
    /// <summary>
    /// HTML colours of the program's drawing defaults and controls.
    /// </summary>
    public static class Colors
    {
        /// <summary>
        /// Shapes and text share the same defaults: a white fill and a black line.
        /// </summary>
        public const string DefaultShapeFillColor = "#FFFFFF";

        public const string DefaultShapeLineColor = "#000000";

        public const string DefaultTextFillColor = "#FFFFFF";

        public const string DefaultTextLineColor = "#000000";

        public const string CanvasBackgroundColor = "#FFFFFF";

        public const string CanvasPageBorderColor = "#808080";

        public const string PanelBackgroundColor = "#F0F0F0";

        public const string PositiveTextButtonNormalBackgroundColor = "#0066CC";

        public const string TextSubTitleColor = "#666666";

        public const string IconButtonBackgroundPressedColor = "#CCCCCC";
    }
}
