/*
 * Draws a thin line between two points given by the frame. It has no mouse handlers.
 */
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Media;
using ScanCanvas.Geometry;
using ScanCanvas.Figure;
using ScanCanvas.Vm;

namespace ScanCanvas.Selection {
    public class UISelectionRotationLine : PathVm {
        private const long BorderColor =			0x_ff00_00ff;
        private const int BorderWidth =			2;

        public Path Path { get; private set; }

        public UISelectionRotationLine(Path path) : base() {
            Stroke = BorderColor;
            StrokeThickness = BorderWidth;
            Transparency = true;
            SnapsToDevicePixels = true;
            Data = new LineGeometry();

            PathBinding.Bind(path, this);

            this.Path = path;
        }
        

        /// <summary>
        /// Updates the LineGeometry created in the constructor in place, so it relies on Data still
        /// being that LineGeometry.
        /// </summary>
        internal void Draw(Point point1, Point point2) {
            var data = Data as LineGeometry;
            data.StartPoint = point1;
            data.EndPoint = point2;
            Data = data;
        }
    }
}
