/*
 * Turns DXF text into canvas free-forms, one per drawable entity. Loaded entities are walked with
 * block inserts expanded. Each supported entity (line, arc, circle, ellipse, polyline, spline) is
 * written as SVG path data and parsed back into segment collections. Those segments are then
 * placed by the insert matrix in effect. Build next scales every figure and flips Y so the union's
 * corner sits at the origin. Each figure is wrapped in a free-form with fill 0 and the common
 * pen's stroke. Iterate passes the current matrix to AddEntity only through the iterate field, so
 * that field must be set right before each callback.
 */
using DXFImport;
using ScanCanvas.Figure.Svg;
using ScanCanvas.Figure.UnionDivide;
using ScanCanvas.Geometry;
using ScanCanvas.Messages;
using ScanCanvas.Structures;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using static ScanCanvas.Geometry.UnitConverter;

namespace ScanCanvas.Figure.Dxf
{
    /// <summary>
    /// Dxf形式の図形をSVGのパスデータにして、フリーフォームを構築するクラスを定義します。
    /// </summary>
    internal class FreeFormDxfBuilder
    {
        /// <summary>
        /// Figures in DXF coordinates, one for each entity whose path data parsed to at least one
        /// path.
        /// </summary>
        private readonly List<PathSegmentCollections> figures = new List<PathSegmentCollections>();
        /// <summary>
        /// Placement of the entity now being handled; Iterate writes it just before the callback
        /// and AddEntity reads its matrix.
        /// </summary>
        private CADIterate iterate;

        /// <summary>
        /// Dxf形式からフリーフォームを構築します。図形1つにフリーフォーム1つ、図面の左上が原点になります。
        /// </summary>
        /// <param name="getScale">Dxfの1単位のmm。0以下は取り消し。</param>
        public static SvgBuildResult Build(IManager manager, string dxf, Func<double> getScale)
        {
            var builder = new FreeFormDxfBuilder();
            try
            {
                // Top-level entities start with the identity matrix, so they are placed as drawn.
                var param = new CADIterate { matrix = new DXFMatrix(1, 0, 0, 1, 0, 0) };
                builder.Iterate(DXFConverter.Load(dxf).Entities, builder.AddEntity, param);
            }
            catch (FormatException)
            {
                // Only a FormatException thrown while loading or walking turns into the XML-error
                // result; other exceptions are not caught here.
                manager.MessageCenter.Send(new SvgParserMessage_XmlError());
                return new SvgBuildResult(new IScanCanvasObject[0], SvgParseResult.SvgParseError.XmlError);
            }

            if (builder.figures.Count == 0)
            {
                manager.MessageCenter.Send(new SvgParserMessage_NoElement());
                return new SvgBuildResult(new IScanCanvasObject[0], SvgParseResult.SvgParseError.NoElement);
            }

            // getScale is asked only after parsing succeeded and found at least one figure; it
            // returns mm per DXF unit, converted to canvas units.
            double scale = MMToSC(getScale());
            if (scale <= 0)
            {
                // A scale of zero or less means the user cancelled: an empty result with no error
                // and no message.
                return new SvgBuildResult(new IScanCanvasObject[0], SvgParseResult.SvgParseError.None);
            }

            // Dxfは上向きのY軸
            Rect bounds = builder.figures.Select(f => f.GetBounds()).Aggregate(Rect.Union);
            // Y is negated and (Left, Bottom) maps to (0,0); e.g. scale 2, Left 10, Bottom 20:
            // (10,20) goes to (0,0) and (50,0) goes to (80,40).
            var toCanvas = Matrix.Create(scale, 0, 0, -scale, -bounds.Left * scale, bounds.Bottom * scale);
            var pen = FreeFormCommonSetting.Instance.Pen;
            var result = new List<IScanCanvasObject>();
            foreach (PathSegmentCollections segments in builder.figures)
            {
                // TransformBy rewrites the segments in place and returns the same object, so the
                // collected figures are changed by this loop.
                IFreeForm freeForm = FreeFormBuilder.Create(manager, true, segments.TransformBy(toCanvas));
                freeForm.FillColor = 0;
                freeForm.StrokeColor = pen.StrokeColor;
                freeForm.SetStrokeThickness(pen.StrokeThickness, Unit.sc);
                result.Add(freeForm);
            }
            return new SvgBuildResult(result.ToArray(), SvgParseResult.SvgParseError.None);
        }

        /// <summary>
        /// A non-insert entity is handed to proc with param stored first; an insert with a block
        /// recurses into the block's entities; an insert without a block is skipped.
        /// </summary>
        private void Iterate(IEnumerable<DXFEntity> entities, CADEntityProc proc, CADIterate param)
        {
            foreach (DXFEntity entity in entities)
            {
                var insert = entity as DXFInsert;
                if (insert == null)
                {
                    this.iterate = param;
                    proc(entity);
                }
                else if (insert.Block != null)
                {
                    var inner = param;
                    // The insert's matrix is combined with the enclosing one, so nested blocks add
                    // up their placements down the chain.
                    inner.matrix = DXFMatrix.MatXMat(insert.Matrix, param.matrix);
                    Iterate(insert.Block.Entities, proc, inner);
                }
            }
        }

        private void AddEntity(DXFEntity entity)
        {
            // Unsupported entity types give null and are dropped without a message.
            string d = ToPathData(entity);
            if (d == null)
            {
                return;
            }

            // The path-data string is parsed by the SVG parser to build the segments; an empty
            // parse adds nothing.
            PathSegmentCollections segments = SvgParser.ParsePathDataDAttr(d);
            if (segments.Count > 0)
            {
                DXFMatrix m = this.iterate.matrix;
                // The DXF matrix's six fields are copied in the same order into the canvas affine
                // matrix.
                this.figures.Add(segments.TransformBy(Matrix.Create(m.M11, m.M12, m.M21, m.M22, m.OffsetX, m.OffsetY)));
            }
        }

        private static string ToPathData(DXFEntity entity)
        {
            if (entity is DXFLine)
            {
                var line = entity as DXFLine;
                return MoveTo(line.Point1) + new FLine(line.Point2.ToFPoint());
            }
            if (entity is DXFArc)
            {
                var arc = entity as DXFArc;
                // DXF arc angles are in degrees; they are converted to radians and drawn as an
                // unrotated ellipse with equal radii.
                return EllipseArc(arc.Point1, arc.Radius, arc.Radius, 0, arc.StartAngle * Math.PI / 180, arc.EndAngle * Math.PI / 180);
            }
            if (entity is DXFCircle)
            {
                var circle = entity as DXFCircle;
                return EllipseArc(circle.Point1, circle.Radius, circle.Radius, 0, 0, 2 * Math.PI);
            }
            if (entity is DXFEllipse)
            {
                var ellipse = entity as DXFEllipse;
                // The major-axis vector gives both rx (its length) and the rotation (its
                // direction); e.g. MajorAxis (3,4) gives rx 5 and angle atan2(4,3); the minor
                // radius is rx times Ratio.
                double rx = Math.Sqrt(ellipse.MajorAxis.X * ellipse.MajorAxis.X + ellipse.MajorAxis.Y * ellipse.MajorAxis.Y);
                double angle = Math.Atan2(ellipse.MajorAxis.Y, ellipse.MajorAxis.X);
                return EllipseArc(ellipse.Point1, rx, rx * ellipse.Ratio, angle, ellipse.StartParam, ellipse.EndParam);
            }
            if (entity is DXFPolyline)
            {
                return PolylineData(entity as DXFPolyline);
            }
            if (entity is DXFSpline)
            {
                return SplineData(entity as DXFSpline);
            }
            return null;
        }

        private static string MoveTo(SFPoint p)
        {
            return "M" + p.ToFPoint() + " ";
        }

        private static string ArcTo(double rx, double ry, double angle, bool large, bool positive, SFPoint p)
        {
            // InvariantCulture keeps '.' as the decimal mark; the rotation goes out in degrees and
            // the two flags as 0 or 1, as SVG's A command expects.
            return string.Format(CultureInfo.InvariantCulture, "A{0},{1} {2} {3} {4} {5} ",
                rx, ry, angle * 180 / Math.PI, large ? 1 : 0, positive ? 1 : 0, p.ToFPoint());
        }

        /// <summary>
        /// The parametric point is rotated by angle about c and rounded to 6 decimals before being
        /// narrowed to float.
        /// </summary>
        private static SFPoint PointOnEllipse(SFPoint c, double rx, double ry, double angle, double t)
        {
            double x = rx * Math.Cos(t);
            double y = ry * Math.Sin(t);
            return new SFPoint(
                (float)Math.Round(c.X + x * Math.Cos(angle) - y * Math.Sin(angle), 6),
                (float)Math.Round(c.Y + x * Math.Sin(angle) + y * Math.Cos(angle), 6),
                0);
        }

        /// <summary>
        /// 楕円の<paramref name="t0"/>から<paramref name="t1"/>まで反時計回り（Dxfの座標で）の弧。一周は閉じたパス。
        /// </summary>
        private static string EllipseArc(SFPoint c, double rx, double ry, double angle, double t0, double t1)
        {
            // The sweep is pushed into (0, 2π], so equal angles mean a full turn; e.g. t0 = 3π/2
            // and t1 = π/2 give -π, then π.
            double sweep = t1 - t0;
            while (sweep <= 0)
            {
                sweep += 2 * Math.PI;
            }

            var sb = new StringBuilder(MoveTo(PointOnEllipse(c, rx, ry, angle, t0)));
            // For a full turn (within 1e-6), a single arc whose start equals its end would draw
            // nothing, so two half arcs are written through t0 + π and back, then closed.
            if (sweep >= 2 * Math.PI - 1e-6)
            {
                sb.Append(ArcTo(rx, ry, angle, false, true, PointOnEllipse(c, rx, ry, angle, t0 + Math.PI)));
                sb.Append(ArcTo(rx, ry, angle, false, true, PointOnEllipse(c, rx, ry, angle, t0)));
                sb.Append("Z");
            }
            else
            {
                // The large-arc flag is set when the sweep passes π; the sweep flag is always 1,
                // matching the counter-clockwise DXF direction.
                sb.Append(ArcTo(rx, ry, angle, sweep > Math.PI, true, PointOnEllipse(c, rx, ry, angle, t1)));
            }
            return sb.ToString();
        }

        private static string PolylineData(DXFPolyline polyline)
        {
            List<DXFVertex> v = polyline.Vertexes;
            // A polyline with fewer than two vertices yields no figure.
            if (v.Count < 2)
            {
                return null;
            }

            var sb = new StringBuilder(MoveTo(v[0].Point1));
            // A closed polyline gets one extra segment from the last vertex back to the first
            // through the modulo below.
            int count = polyline.Closed ? v.Count : v.Count - 1;
            for (int i = 0; i < count; i++)
            {
                SFPoint p1 = v[i].Point1;
                SFPoint p2 = v[(i + 1) % v.Count].Point1;
                // The bulge stored on vertex i shapes the segment from vertex i to vertex i+1;
                // zero means a straight line.
                double bulge = v[i].Bulge;
                if (bulge == 0)
                {
                    sb.Append(new FLine(p2.ToFPoint()));
                }
                else
                {
                    // bulge = tan(弧の角度 / 4)
                    double chord = Math.Sqrt((p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y));
                    // Half the arc angle is 2·atan|bulge|, so r = chord / (2·sin of that); e.g.
                    // bulge 1 and chord 10 give sin(π/2) = 1 and r = 5, a semicircle.
                    double r = chord / (2 * Math.Sin(2 * Math.Atan(Math.Abs(bulge))));
                    // A |bulge| above 1 means the arc spans more than π, so the large-arc flag is
                    // set; the bulge's sign picks the direction.
                    sb.Append(ArcTo(r, r, 0, Math.Abs(bulge) > 1, bulge > 0, p2));
                }
            }
            if (polyline.Closed)
            {
                sb.Append("Z");
            }
            return sb.ToString();
        }

        private static string SplineData(DXFSpline spline)
        {
            List<SFPoint> p = spline.GetBezierPoints();
            int d = spline.Degree;
            // No control points, or a degree above 3, yields no figure.
            if (p == null || d > 3)
            {
                return null;
            }

            var sb = new StringBuilder(MoveTo(p[0]));
            // After the first point, points are consumed d at a time and a trailing group shorter
            // than d is dropped; e.g. d = 3 with 7 points uses 1–3 and 4–6, then stops.
            for (int i = 1; i + d - 1 < p.Count; i += d)
            {
                if (d == 3)
                {
                    // Cubic piece: two control points and an end point.
                    sb.Append(new FLine(p[i].ToFPoint(), p[i + 1].ToFPoint(), p[i + 2].ToFPoint()));
                }
                else if (d == 2)
                {
                    // Quadratic piece is written directly as SVG Q with one control point and an
                    // end point.
                    sb.Append("Q" + p[i].ToFPoint() + " " + p[i + 1].ToFPoint() + " ");
                }
                else
                {
                    // Any other degree takes one point per step and draws a straight line to it.
                    sb.Append(new FLine(p[i].ToFPoint()));
                }
            }
            if (spline.Closed)
            {
                sb.Append("Z");
            }
            return sb.ToString();
        }
    }
}
