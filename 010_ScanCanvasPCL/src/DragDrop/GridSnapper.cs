/*
 * Grid snapping arithmetic for the canvas, with the grid size read from the owning canvas manager
 * on each use. CalcClipPos floors a coordinate to a grid line, and the other methods build on it.
 * Snap moves a rectangle so that one of its edges lands on a grid line when the move reaches that
 * line. SnapSimple rounds a point to the nearest line. SnapStretch keeps a stretched handle on the
 * line through the opposite handle while snapping it to a crossing with the grid.
 */
using System;
using System.Linq;
using ScanCanvas.Figure;
using ScanCanvas.Structures;

namespace ScanCanvas.DragDrop
{
    public class GridSnapper
    {
        public ICanvasManager Owner { get; set; }

        public GridSnapper(ICanvasManager canvasManager)
        {
            this.Owner = canvasManager;
        }

        public double GridSize
        {
            get
            {
                return this.Owner.GridSize;
            }
        }

        /* クリップする */
        public double CalcClipPos(double p)
        {
            // Floors p to a multiple of GridSize toward negative infinity. The int cast truncates
            // toward zero, so a negative value that is not a multiple is moved down one more step.
            // Example with GridSize 10: 23 gives 20, -23 gives -20 and then -30, and -20 stays
            // -20.
            double val = (int)(p / this.GridSize) * this.GridSize;
            if (p < 0) {
                val -= this.GridSize * ((p % this.GridSize == 0) ? 0 : 1);
            }
            return val;
        }

        /* スナップする */
        // p: 元の位置
        // s1: 左、または上
        // s2: 右、または下
        // dir: オブジェクト自体の移動量
        double CalcSnapPos(double p, double s1, double s2, double dir)
        {
            // Moves longer than one grid cell are handled step by step. Each snap shifts p and
            // both edges by the same delta and uses up that much of dir, and the loop stops early
            // if a step does not move. Example with GridSize 10, left 23, right 43 and dir 25: the
            // steps move p to 30 (dir left 18) and then to 40 (dir left 8), and the final call
            // keeps 40 because 8 does not reach the next line, which is 10 away.
            while (Math.Abs(dir) > this.GridSize)
            {
                double pos = this.CalcSnapPosShort(p, s1, s2, dir);
                double delta = pos - p;
                if (delta == 0)
                {
                    break;
                }
                dir -= delta;
                s1 += delta;
                s2 += delta;
                p = pos;
            }
            return this.CalcSnapPosShort(p, s1, s2, dir);
        }

        /// <summary>
        /// One snap step. For each edge it finds the next grid line in the direction of dir and the
        /// distance to it. If dir reaches the nearer one, p is returned moved so that this edge
        /// sits on that line; otherwise p is returned unchanged. p is treated as the left or top
        /// coordinate.
        /// </summary>
        double CalcSnapPosShort(double p, double s1, double s2, double dir)
        {
            double size = (s2 - s1);
            // No move, or an empty or inverted span, leaves p as it is.
            if (dir == 0 || size <= 0)
            {
                return p;
            }
            double s1_ = this.CalcClipPos(s1);
            double s2_ = this.CalcClipPos(s2);
            double s1e = 0, s2e = 0;
            int d;
            // Moving forward, the target is the line after the floored edge; moving back, it is
            // the floored line itself.
            if (dir > 0)
            {
                d = 1;
                s1_ += this.GridSize;
                s2_ += this.GridSize;
                s1e = s1_ - s1;
                s2e = s2_ - s2;
            }
            else
            {
                d = -1;
                s1e = s1 - s1_;
                s2e = s2 - s2_;
            }
            double g = d * this.GridSize;
            // An edge already on a grid line (within 0.00001) would have a distance of zero, so
            // its target moves one more cell in the direction of travel and its distance becomes a
            // full cell.
            if (Math.Abs(s1e) < 0.00001)
            {
                s1e = this.GridSize;
                s1_ += g;
            }
            if (Math.Abs(s2e) < 0.00001)
            {
                s2e = this.GridSize;
                s2_ += g;
            }
            double dir_ = Math.Abs(dir);
            double s1e_ = Math.Abs(s1e);
            double s2e_ = Math.Abs(s2e);
            // The nearer edge wins, and on equal distances the right or bottom edge is used.
            // Example with GridSize 10, left 23, right 38 and dir 5: the left edge needs 7 and the
            // right edge needs 2, so p becomes 40 - 15 = 25.
            if (s1e_ < s2e_)
            {
                if (dir_ >= s1e_)
                {
                    p = s1_;
                }
            }
            else
            {
                if (dir_ >= s2e_)
                {
                    p = s2_ - size;
                }
            }
            return p;
        }

        public void Snap(ref double x, ref double y, Rect r, double dirX, double dirY)
        {
            x = this.CalcSnapPos(x, r.Left, r.Right, dirX);
            y = this.CalcSnapPos(y, r.Top, r.Bottom, dirY);
        }

        /// <summary>
        /// Rounds p to the nearer of the two grid lines around it, and a value exactly halfway goes
        /// up. Example with GridSize 10: 23 gives 20 and 25 gives 30.
        /// </summary>
        double CalcSnapPosSimple(double p)
        {
            double val1 = this.CalcClipPos(p);
            double val2 = val1 + this.GridSize;
            if (Math.Abs(val1 - p) < Math.Abs(val2 - p))
            {
                p = val1;
            }
            else
            {
                p = val2;
            }
            return p;
        }

        public void SnapSimple(ref double x, ref double y)
        {
            x = this.CalcSnapPosSimple(x);
            y = this.CalcSnapPosSimple(y);
        }

        /// <summary>
        /// Direction of the line from the opposite handle to the dragged one in the unrotated
        /// frame: the diagonal for corners, vertical for the top and bottom centers, and 0
        /// (horizontal) for the rest.
        /// </summary>
        double GetDragAngle(Rect r, PointPosition pos)
        {
            switch (pos)
            {
                case PointPosition.TopLeft:
                case PointPosition.BottomRight:
                    return Math.Atan2(r.Height, r.Width);
                case PointPosition.BottomLeft:
                case PointPosition.TopRight:
                    return Math.Atan2(-r.Height, r.Width);
                case PointPosition.TopCenter:
                case PointPosition.BottomCenter:
                    return Math.PI / 2;
            }
            return 0;
        }

        /// <summary>
        /// Predicts where the dragged handle lands. The size from StretchSizeByMoveSelectionPoint
        /// is added to the opposite handle of the frame bounds in the handle's direction, and the
        /// point is then rotated by the object's angle around the bounds center.
        /// </summary>
        DoublePoint CalcPreviewStretchPoint(double x, double y, IScanCanvasObject obj, PointPosition pos)
        {
            var bnds = obj.ObjFrame.Bounds;
            var sz = obj.StretchSizeByMoveSelectionPoint(x, y, pos);
            var point = bnds.GetPoint(pos.OppositeSide());
            switch (pos)
            {
                case PointPosition.TopLeft:
                    point.AddXY(-sz.W, -sz.H);
                    break;
                case PointPosition.TopRight:
                    point.AddXY(sz.W, -sz.H);

                    break;
                case PointPosition.BottomLeft:
                    point.AddXY(-sz.W, sz.H);
                    break;
                case PointPosition.BottomRight:
                    point.AddXY(sz.W, sz.H);
                    break;
                case PointPosition.CenterLeft:
                    point.AddXY(-sz.W, 0);
                    break;
                case PointPosition.CenterRight:
                    point.AddXY(sz.W, 0);
                    break;
                case PointPosition.TopCenter:
                    point.AddXY(0, -sz.H);
                    break;
                case PointPosition.BottomCenter:
                    point.AddXY(0, sz.H);
                    break;
            }
            return point.RotateAround(obj.Angle, bnds.CenterPoint);
        }

        public void SnapStretch(ref double x, ref double y, IScanCanvasObject obj, PointPosition pos)
        {
            var point = CalcPreviewStretchPoint(x, y, obj, pos);
            x = point.X;
            y = point.Y;
            var objFrameBounds = obj.ObjFrame.Bounds;
            // The object's angle is in degrees and is converted to radians before being added to
            // the drag direction.
            double angle = this.GetDragAngle(objFrameBounds, pos) + obj.Angle / 180 * Math.PI;
            var origin = objFrameBounds.GetPoint(pos.OppositeSide()).RotateAround(obj.Angle, objFrameBounds.CenterPoint);

            const double near0 = 1.0e-5;
            var tn = Math.Tan(angle);
            var sn = Math.Sin(angle);
            var cn = Math.Cos(angle);
            // A near-horizontal line snaps only X and pins Y to the origin, and a near-vertical
            // line, handled below, does the reverse. The general case would otherwise divide by a
            // tangent near zero or rely on a tangent near infinity.
            if (Math.Abs(sn) < near0)
            {
                x = this.CalcSnapPosSimple(x);
                y = origin.Y;
                return;
            }
            if (Math.Abs(cn) < near0)
            {
                x = origin.X;
                y = this.CalcSnapPosSimple(y);
                return;
            }

            // searchY and searchX give the other coordinate of the point on the line through
            // origin with slope tn.
            Func<double, double> searchY = _x => (_x - origin.X) * tn + origin.Y;
            Func<double, double> searchX = _y => (_y - origin.Y) / tn + origin.X;

            double x1 = this.CalcClipPos(x), x2 = x1 + this.GridSize;
            double y1 = this.CalcClipPos(y), y2 = y1 + this.GridSize;

            // The candidates are where the line crosses the two vertical and the two horizontal
            // grid lines around the point. The one whose X is nearest to the unsnapped X is kept,
            // so the result stays on the stretch line.
            var candidate = new[] {
                new DoublePoint(x1, searchY(x1)),
                new DoublePoint(x2, searchY(x2)),
                new DoublePoint(searchX(y1), y1),
                new DoublePoint(searchX(y2), y2)
            };

            double tx = x;
            var snappedPoint = candidate.OrderBy(p => Math.Abs(p.X - tx)).First();

            x = snappedPoint.X;
            y = snappedPoint.Y;
        }
    }
}
