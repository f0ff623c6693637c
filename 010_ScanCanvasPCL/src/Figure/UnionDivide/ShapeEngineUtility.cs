/*
 * Converts free-form shapes into FPiece/FPath/FSegment/FLine objects. Each shape is flattened into
 * figures, and each non-empty figure becomes a segment of lines. The shape's stroke and fill
 * settings are copied onto the path. Control flows CreatePieces or CreatePiece → CreatePath →
 * CreateSegment → CreateLine, and no state is shared between calls.
 */
using System.Collections.Generic;
using System.Linq;

namespace ScanCanvas.Figure.UnionDivide
{
    public static class ShapeEngineUtility
    {
        /// <summary>
        /// Gives each free form its own FPiece holding exactly one path, so the result has one
        /// piece per input shape, in input order. An empty sequence returns an empty array.
        /// </summary>
        public static FPiece[] CreatePieces(IEnumerable<IFreeForm> freeForms, bool excludeOverlap = true)
        {
            List<FPiece> pieces = new List<FPiece>();

            foreach (var freeForm in freeForms)
            {
                FPiece piece = new FPiece();
                FPath path = CreatePath(freeForm, excludeOverlap);
                piece.m_FPathArrayList.Add(path);
                pieces.Add(piece);
            }
            return pieces.ToArray();
        }

        /// <summary>
        /// Unlike CreatePieces, this puts every free form's path into a single piece, one path per
        /// shape, in input order.
        /// </summary>
        private static FPiece CreatePiece(IEnumerable<IFreeForm> freeForms, bool excludeOverlap)
        {
            FPiece piece = new FPiece();

            foreach (var freeForm in freeForms)
            {
                FPath path = CreatePath(freeForm, excludeOverlap);
                piece.m_FPathArrayList.Add(path);
            }
            return piece;
        }

        private static FPath CreatePath(IFreeForm freeForm, bool excludeOverlap)
        {
            FPath path = new FPath();
            // The free form is expected to be a BaseFreeForm. Any other implementation makes the
            // cast yield null, and the GetFlatten call then throws.
            BaseFreeForm baseFreeForm = freeForm as BaseFreeForm;

            foreach (PathSegmentCollection seg in baseFreeForm.GetFlatten(excludeOverlap).Figures)
            {
                // Empty figures are skipped because CreateSegment reads Items[0] to seed its start
                // point.
                if (seg.Items.Count > 0)
                {
                    FSegment fseg = CreateSegment(seg);
                    path.m_SegmentArrayList.Add(fseg);
                }
            }
            // Colors are stored as their string form, and the line enums as their integer values.
            path.m_PathAtrb.m_strStrokeColor = freeForm.StrokeColor.ToString();
            path.m_PathAtrb.m_strFillColor = freeForm.FillColor.ToString();
            path.m_PathAtrb.m_dStrokeWidth = freeForm.StrokeThickness;
            path.m_PathAtrb.m_nCutDraw = (int)freeForm.LineProp.CutDraw;
            path.m_PathAtrb.m_nDashType = (int)freeForm.LineProp.Line;

            return path;
        }

        private static FSegment CreateSegment(PathSegmentCollection seg)
        {
            FSegment s = new FSegment();
            // The first FLine holds only the figure's start point; each later FLine holds the end
            // of one drawable segment. Example: Line items (0,0)→(1,0) and (1,0)→(1,1) produce
            // FLines (0,0), (1,0), (1,1).
            s.m_FLineArrayList.Add(new FLine(new FPoint(seg.Items[0].StartPoint.X, seg.Items[0].StartPoint.Y)));

            foreach (IFreeFormSegment item in seg.Items)
            {
                FLine line = CreateLine(item);
                if (line != null)
                {
                    s.m_FLineArrayList.Add(line);
                }
            }
            s.m_bOpen = !seg.Closed;
            return s;
        }

        private static FLine CreateLine(IFreeFormSegment seg)
        {
            Line line = seg as Line;
            if (line != null)
            {
                return new FLine(new FPoint(line.EndPoint.X, line.EndPoint.Y));
            }
            Bezier bezier = seg as Bezier;
            if (bezier != null)
            {
                return new FLine(
                    new FPoint(bezier.ControlPoint1.X, bezier.ControlPoint1.Y),
                    new FPoint(bezier.ControlPoint2.X, bezier.ControlPoint2.Y),
                    new FPoint(bezier.EndPoint.X, bezier.EndPoint.Y));
            }
            // Segment types other than Line and Bezier yield null, and CreateSegment leaves them
            // out.
            return null;
        }
    }
}
