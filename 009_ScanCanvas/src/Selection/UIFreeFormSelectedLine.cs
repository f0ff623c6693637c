/*
 * Draws one freeform segment as a view-model path. Update rotates the segment about a centre,
 * scales it to the canvas, offsets it by the canvas view position and stores the resulting native
 * geometry in Data. SetSegmentType swaps the segment for one of another type through the owning
 * figure.
 */
using System.Windows.Shapes;
using ScanCanvas.Canvas;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.Structures;
using ScanCanvas.Vm;

namespace ScanCanvas.Selection
{
    public class UIFreeFormSelectedLine : PathVm, IUIFreeFormSelectedLine
    {
        private const long BorderColor = 0xFF00FFFFL;
        private const int BorderWidth = 1;
        public Path Path { get; private set; }

        public PathSegmentCollection Figure { get; }
        public IFreeFormSegment Segment { get; private set; }
        public IManager Manager { get; private set; }

        public UIFreeFormSelectedLine(Path path, IManager manager, PathSegmentCollection figure, IFreeFormSegment freeFormSegment)
        {
            Manager = manager;
            Figure = figure;
            Segment = freeFormSegment;
            Stroke = BorderColor;
            StrokeThickness = 1;
            Transparency = true;
            SnapsToDevicePixels = true;
            PathBinding.Bind(path, this);
            Path = path;
        }

        public void Update(DoublePoint centerPoint, double angle)
        {
            // Without a manager, the scale falls back to 1.
            Update(Manager?.CanvasManager.Scale ?? 1, centerPoint, angle);
        }

        internal void Update(double canvasScale, DoublePoint centerPoint, double angle)
        {
            // Rotation comes before scaling, so the centre point is given in unscaled canvas
            // units.
            var g = new PathGeometry(new PathFigure[] { new PathFigure(new IFreeFormSegment[]{
                Segment.Rotate(centerPoint, angle).ChangeScale(canvasScale)
            }, false) });

            if (Manager != null)
            {
                var pos = Manager.CanvasManager.CanvasView.Pos;
                // The view position is multiplied by the scale so that the offset matches the
                // scaled geometry.
                g.Transform = new TranslateTransform(pos.X * canvasScale, pos.Y * canvasScale);
            }

            Data = g.ToNativePathGeometry();
        }

        public void SetSegmentType(FreeFormSegmentType freeFormSegmentType)
        {
            // Stores the segment the figure returns, so later Update calls draw the new type
            // rather than the old one.
            Segment = Figure.SetSegmentType(Segment, freeFormSegmentType);
        }
    }
}
