/*
 * Draws a move area as a wide, transparent stroke over a given path, bound to that path, so the
 * frame's outline can be grabbed and dragged.
 */
using System.Windows;
using System.Windows.Shapes;
using ScanCanvas.Geometry;
using ScanCanvas.Figure;
using ScanCanvas.Vm;
using ScanCanvas.Canvas;

namespace ScanCanvas.Selection {
    public class UISelectionMoveBorder : UISelectionMoveArea {

        private const long BorderColor = 0x_ff_ff_ff;
        private const int BorderWidth = 8;

        public UISelectionMoveBorder(Path path, BaseSelectionFrame selectionFrame, IScanCanvasObject scobject) 
        : base(path, selectionFrame, scobject) {
            Init(path);
        }
        /// <summary>
        /// Init runs after the base constructor, so Path is set only once the event handlers and
        /// the visibility check are already in place.
        /// </summary>
        private void Init(Path path) {
            this.Path = path;
            Stroke = BorderColor;
            StrokeThickness = BorderWidth;
            Transparency = true;
            SnapsToDevicePixels = true;

            PathBinding.Bind(path, this);
        }

    }
}
