/*
 * Draws a small filled square that can be grabbed to move the selection, and inherits its event
 * routing and visibility rule from UISelectionMoveArea.
 */
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Media;
using ScanCanvas.Geometry;
using ScanCanvas.Figure;
using ScanCanvas.Vm;
using ScanCanvas.Canvas;

namespace ScanCanvas.Selection {
    public class UISelectionMovePoint : UISelectionMoveArea {
        private const long BorderColor =			0x_ff00_00ff;
        private const long FillColor =				0x_80ff_ffff;

        public const int BorderWidth = 2;
        public const int BorderSize = 2;

        /// <summary>
        /// Centres a BorderSize square on the given point; with BorderSize 2 the integer half is 1,
        /// so a centre of (10, 20) gives Rect(9, 19, 2, 2). The setter relies on Data being a
        /// RectangleGeometry.
        /// </summary>
        public System.Windows.Point Center {
            set {
                (Data as RectangleGeometry).Rect = new Rect(value.X - BorderSize/2, value.Y - BorderSize / 2, BorderSize, BorderSize);
            }
        }

        public UISelectionMovePoint(Path path, BaseSelectionFrame selectionFrame, IScanCanvasObject scobject) : base(path, selectionFrame, scobject) {
            this.Init(path);
        }

        /// <summary>
        /// SetRectangleData gives the initial geometry at the origin, which the Center setter then
        /// moves.
        /// </summary>
        private void Init(Path path) {
            Path = path;

            Stroke = BorderColor;
            StrokeThickness = BorderWidth;
            StrokeThicknessExpand = 10;
            Fill = FillColor;
            Transparency = false;
            SetRectangleData(0, 0, BorderSize, BorderSize);
            SnapsToDevicePixels = true;

            PathBinding.Bind(path, this);
        }

    }
}
