/*
 * Positions text along the path held by the path-fitting group that owns the text form. Every
 * Figures access rereads the path geometry, so all lengths follow the current path. The start
 * point is stored as a fraction of the total length and turned into a distance when it is read.
 * SetXPosition snaps that distance to the start, middle or end of one figure. The point and
 * spacing methods turn a distance plus a per-glyph offset into a point and an angle; in Distribute
 * mode they measure offsets within one open figure instead of across all figures.
 */
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.Group;
using ScanCanvas.Structures;
using System;
using System.Linq;

namespace ScanCanvas.Text
{
    public class FittingInfo
    {
        /// <summary>
        /// This is null when the text form's parent is not a PathFittingGroup, so every Figures
        /// access needs a parent of that type.
        /// </summary>
        BaseFreeForm PathFreeForm
        {
            get
            {
                return (TextFreeForm.Parent as PathFittingGroup)?.PathFreeForm;
            }
        }
        BaseFreeForm TextFreeForm { get; set; }
        PathSegmentCollections figures;
        PathSegmentCollections Figures
        {
            get
            {
                var next = GetFigures();
                // The cached collection is replaced only when the fresh geometry differs, so
                // unchanged geometry keeps the earlier instance.
                if (!next.Equals(figures))
                {
                    figures = next;
                }
                return figures;
            }
        }
        private PathSegmentCollections GetFigures()
        {
            return (PathSegmentCollections)PathFreeForm.GetActualPathGeometry();
        }
        /// <summary>
        /// This is a distance along the whole path. For a total length of 200 and RelativeOrigin
        /// 0.25 it reads 50, and if the path grows to 400 it reads 100, because only the fraction
        /// is stored.
        /// </summary>
        public double Origin
        {
            get
            {
                return Figures.Length * RelativeOrigin;
            }
            set
            {
                RelativeOrigin = value / Figures.Length;
            }
        }
        public double RelativeOrigin { get; set; }
        public AlignPosition XPosition { get; set; }
        public FittingDirection Direction { get; set; }
        public void SetXPosition(AlignPosition pos)
        {
            // GetFitPath picks the figure that holds the current origin, so the alignment applies
            // to that figure.
            SetXPosition(pos, Figures.GetFitPath(Origin));
        }
        private void SetXPosition(AlignPosition pos, int path)
        {
            XPosition = pos;
            // For figures of lengths 30 and 50 with the origin in the second, Left sets the origin
            // to from, Center to from plus 25, and Right to from plus 49.99. The 0.01 keeps the
            // origin short of that figure's end. Distribute leaves the origin unchanged.
            double from = Figures.GetLengthUntilPath(path);
            switch (pos)
            {
                case AlignPosition.Left:
                    Origin = from;
                    break;
                case AlignPosition.Center:
                    Origin = from + Figures.Figures[path].Length / 2;
                    break;
                case AlignPosition.Right:
                    Origin = from + Figures.Figures[path].Length - 0.01;
                    break;
                case AlignPosition.Distribute:
                default:
                    break;
            }
        }
        public GeometryPosition YPosition { get; set; } = GeometryPosition.Baseline;
        public FittingInfo(BaseFreeForm textFreeForm)
        {
            TextFreeForm = textFreeForm;
        }

        /// <summary>
        /// Copies the fraction rather than the absolute origin, so the clone's origin scales with
        /// its own path's length.
        /// </summary>
        public FittingInfo Clone(BaseFreeForm textFreeForm)
        {
            return new FittingInfo(textFreeForm)
            {
                RelativeOrigin = RelativeOrigin,
                YPosition = YPosition,
                XPosition = XPosition,
                Direction = Direction
            };
        }
        public Tuple<DoublePoint, Angle> GetOriginPointAndAngle()
        {
            return Figures.GetPointAndAngle(Origin, 0);
        }
        public bool HandleVisible
        {
            get
            {
                // The handle is hidden only in Distribute mode on a single open figure.
                return XPosition != AlignPosition.Distribute 
                    || Figures.Count > 1 
                    || Figures.Figures[0].Closed;
            }
        }
        /// <summary>
        /// For lengths 30 and 50, position 40 selects the second figure and 30 selects the first,
        /// since a boundary belongs to the earlier figure. Positions past the total return the last
        /// figure.
        /// </summary>
        private PathSegmentCollection GetFittingFigure(double position)
        {
            foreach (var f in Figures.Figures)
            {
                if (position > f.Length)
                {
                    position -= f.Length;
                }
                else
                {
                    return f;
                }
            }
            return Figures.Figures.Last();
        }
        public Tuple<DoublePoint, Angle> GetPointAndAngle(double position, double offset)
        {
            if (XPosition != AlignPosition.Distribute)
            {
                return Figures.GetPointAndAngle(position, offset);
            }
            var fig = GetFittingFigure(position);
            if (fig.Closed)
            {
                return Figures.GetPointAndAngle(position, offset);
            }
            // In Distribute mode on an open figure, the offset is measured along that figure
            // alone. A negative (backward) offset counts from its end, so -10 on a length of 50
            // becomes 40.
            if (offset < 0)
            {
                offset += fig.Length;
            }
            return fig.GetPointAndAngle(offset);
        }
        /// <summary>
        /// For an open figure of length 100, a text width of 40 and four glyphs, the gap is 20, so
        /// the text spans the whole figure. A single glyph is offset by half the length. A closed
        /// figure divides by count, which leaves a gap after the last glyph too.
        /// </summary>
        internal double GetSpacingForDistribute(double position, int count, double textWidth)
        {
            var fig = GetFittingFigure(position);
            if(fig.Closed)
            {
                return (fig.Length - textWidth) / count;
            }
            else
            {
                if (count == 1)
                {
                    return fig.Length / 2;
                }
                return (fig.Length - textWidth) / (count - 1);
            }
        }

        public double GetPosition(DoublePoint pos)
        {
            return Figures.GetPosition(pos);
        }
    }
}
