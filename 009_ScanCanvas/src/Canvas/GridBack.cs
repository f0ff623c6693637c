/*
 * Draws a background grid for a CanvasBack as one WPF Path. Draw takes the path off the canvas
 * container, picks the area (the mat size when the mat is shown, else the full size), rebuilds the
 * line geometry only if that area or the grid step changed, and re-adds the path at the canvas
 * margin. Color, Visible and GridType restyle the existing path in place, while setting Size
 * redraws it.
 */
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.Misc;
using ScanCanvas.Structures;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using System.Windows.Shapes;

#pragma warning disable CS1591

namespace ScanCanvas.Canvas
{
    public class GridBack
    {
        private long mColor;
        private double mSize;
        private bool mVisible;
        private DoubleCollection mDashArray;
        private CanvasBackLineType mGridType;
        private System.Windows.Shapes.Path mGrid;

        public CanvasBack Canvas { get; private set; }

        public long Color
        {
            get
            {
                return mColor;
            }
            set
            {
                mColor = value;
                mGrid.Stroke = mColor.ToBrush();
            }
        }

        public double Size
        {
            get
            {
                return mSize;
            }
            set
            {
                mSize = value;
                Draw();
            }
        }

        public bool Visible
        {
            get
            {
                return mVisible;
            }
            set
            {
                mVisible = value;
                mGrid.Visibility = mVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            }
        }

        public DoubleCollection DashArray
        {
            get
            {
                // Only ShortDash gets the pattern built in the constructor; any other type yields
                // null, which gives a solid stroke.
                return (GridType == CanvasBackLineType.ShortDash) ? mDashArray : null;
            }
        }

        public CanvasBackLineType GridType
        {
            get
            {
                return mGridType;
            }
            set
            {
                mGridType = value;
                mGrid.StrokeDashArray = DashArray;
            }
        }

        public GridBack(CanvasBack canvas)
        {
            this.Canvas = canvas;

            // The path is created before any setter runs, because the GridType and Color setters
            // below write to it.
            mGrid = new System.Windows.Shapes.Path() { StrokeLineJoin = PenLineJoin.Bevel };

            mDashArray = Util.CreateDashArray(1.0, 4.0);
            GridType = CanvasBackLineType.ShortDash;
            // Set through the field rather than Size, so the constructor does not trigger Draw.
            mSize = 1000;
            mVisible = true;
            Color = 0xffbbbbbb;
        }

        public void Clear()
        {
            Canvas.Container.Children.Remove(mGrid);
        }

        /// <summary>
        /// The area and step that built the current geometry. They start at zero, so the first Draw
        /// after construction (mSize 1000) always builds it.
        /// </summary>
        DoubleSize oldMatSize;
        double oldGridSize;

        public void Draw()
        {
            Clear();
            var backMargin = Canvas.Margin;
            var matSize = Canvas.MatVisible ? Canvas.GetMatSize(Canvas.Type) : Canvas.CurrentSizeInfo.AllSizeSC;
            // On a NaN area or margin nothing is drawn, and the path stays removed by Clear above.
            if (Utils.IsNaN(matSize.W, matSize.H, backMargin.W, backMargin.H))
            {
                return;
            }

            if (oldMatSize.W != matSize.W || oldMatSize.H != matSize.H || oldGridSize != mSize)
            {
                oldMatSize = matSize;
                oldGridSize = mSize;

                var step = mSize;
                var lines = new List<ScanCanvas.Figure.Line>();
                // Inner lines only: for H = 2500 and step 1000, Ceiling gives 3, so Range yields y
                // = 1000 and 2000; for H = 2000 it yields only 1000, with no line on the far edge.
                lines.AddRange(Enumerable.Range(1, (int)Math.Ceiling(matSize.H / step) - 1).Select(y => new ScanCanvas.Figure.Line(0, y * step, matSize.W, y * step)));
                lines.AddRange(Enumerable.Range(1, (int)Math.Ceiling(matSize.W / step) - 1).Select(x => new ScanCanvas.Figure.Line(x * step, 0, x * step, matSize.H)));

                // Each line becomes its own open figure. In the serialized invariant-culture text,
                // every space becomes a 'z' close command and one more 'z' is appended before WPF
                // parses it back.
                string pathString = new ScanCanvas.Geometry.PathGeometry(lines.Select(line => new ScanCanvas.Geometry.PathFigure(new[] { line }, false)))
                    .ToNativePathGeometry().ToString(CultureInfo.InvariantCulture).Replace(' ', 'z') + 'z';//for bug

                mGrid.Data = System.Windows.Media.Geometry.Parse(pathString);
            }
            // Thickness and placement are reapplied on every call, even when the cached geometry
            // is reused.
            mGrid.StrokeThickness = Canvas.StrokeThickness;
            Canvas.AddShape(mGrid, backMargin.W, backMargin.H);
        }
    }
}
