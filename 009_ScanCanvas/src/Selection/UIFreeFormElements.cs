/*
 * Draws a straight line between two freeform points, such as a Bezier control handle. The line
 * adds itself to both points' Lines collections so it can be found from either end. Update
 * rebuilds its geometry from the points' window positions at a given canvas scale. SetSelected
 * switches between two stroke colours.
 */
using System.Windows.Media;
using System.Windows.Shapes;
using ScanCanvas.Figure;
using static ScanCanvas.Global;
using ScanCanvas.InputDevices;
using ScanCanvas.Structures;
using ScanCanvas.Vm;

namespace ScanCanvas.Selection
{
    public class UIFreeFormBezierControlLine : PathVm
    {
        private const int BorderWidth = 1;
        private const long BorderColor = 0xFF0000FFL;
        private const long SelectedBorderColor = 0xFF00FFFFL;
        private UIFreeFormElementPoint point1;
        private UIFreeFormElementPoint point2;

        public Path Path { get; }

        public UIFreeFormBezierControlLine(Path path, UIFreeFormElementPoint point1, UIFreeFormElementPoint point2)
        {
            this.point1 = point1;
            this.point2 = point2;
            // This links the line to both end points so it can be located through either one.
            point1.Lines.Add(this);
            point2.Lines.Add(this);
            Stroke = BorderColor;
            StrokeThickness = 1;
            Transparency = true;
            SnapsToDevicePixels = true;
            PathBinding.Bind(path, this);
            Path = path;
        }

        private System.Windows.Media.Geometry GetGeometry(double canvasScale)
        {
            return new System.Windows.Media.LineGeometry(point1.GetWindowsPoint(canvasScale), point2.GetWindowsPoint(canvasScale));
        }

        internal void Update(double canvasScale)
        {
            // Needs calling again whenever either point moves or the scale changes, because the
            // geometry is not rebuilt on its own.
            Data = GetGeometry(canvasScale);
        }

        public bool HasPoint(IUIFreeFormElementPoint point)
        {
            // Reference comparison, so only the two point objects given to the constructor match.
            return this.point1 == point || this.point2 == point;
        }

        public void SetSelected(bool isSelected) {
            long color = isSelected ? SelectedBorderColor : BorderColor;
            Stroke = color;
        }
    }
}
