/*
 * Holds a nested figure model that turns into SVG path data: an FPiece holds FPaths, each FPath
 * pairs an FPathAtrb attribute block with a list of FSegments, and each FSegment is an ordered
 * list of FLines plus an open flag. Each FLine is either a straight line or a cubic curve ending
 * at an FPoint. Its ToString emits the matching SVG path command, ending in a space so the strings
 * can be joined directly.
 */
using System.Collections.Generic;
using System.Globalization;

namespace ScanCanvas.Figure.UnionDivide
{
    #region Fig --> SVG
    public class FPiece
    {
        //FPath[fpieceからみると孫・・・]の集合。

        public List<FPath> m_FPathArrayList = new List<FPath>();

    }

    public class FPath
    {
        internal FPathAtrb m_PathAtrb = new FPathAtrb();  //Geometryから抜き出した一つのslicemap要素に関する属性
        public List<FSegment> m_SegmentArrayList = new List<FSegment>();//点列の集合
    }

    public class FSegment
    {
        /// <summary>
        /// Segments count as open unless this is set to false.
        /// </summary>
        public bool m_bOpen = true;
        public List<FLine> m_FLineArrayList = new List<FLine>();
    }

    public class FPathAtrb
    {
        internal bool m_bNeedAdjustScan;

        internal string m_strFillColor;
        internal string m_strStrokeColor;
        internal int m_dStrokeWidth;
        internal int m_nCutDraw;
        internal int m_nDashType;
    }

    public class FLine
    {
        //線情報 Lineにするかcurveにするかどうかは、点の数If方式 OR フラグで行う。

        internal FPoint m_PrevCtrlFPoint;
        internal FPoint m_EndCtrlFPoint;
        internal FPoint m_EndFPoint;
        internal int m_nLineType; //0 = Line 1 = Curve

        /// <summary>
        /// A single end point makes a straight segment; the control points keep their default (0,0)
        /// and ToString ignores them.
        /// </summary>
        public FLine(FPoint EndFPoint)
        {
            this.m_EndFPoint = EndFPoint;
            this.m_nLineType = (int)LineTypeEnum.Normal;
        }
        /// <summary>
        /// Three points make a cubic curve: first control point, second control point, then end
        /// point, the same order as SVG's C arguments.
        /// </summary>
        public FLine(FPoint PrevCtrlFPoint, FPoint EndCtrlFPoint, FPoint EndFPoint)
        {
            this.m_PrevCtrlFPoint = PrevCtrlFPoint;
            this.m_EndCtrlFPoint = EndCtrlFPoint;
            this.m_EndFPoint = EndFPoint;
            this.m_nLineType = (int)LineTypeEnum.Curve;
        }
        /// <summary>
        /// Normal type emits "L" plus the end point; any other type emits "C" with both control
        /// points. E.g. an end point (1.5, 2) gives "L1.5,2 ".
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, (m_nLineType == (int)LineTypeEnum.Normal)
                ? string.Format("L{0} ", this.m_EndFPoint)
                : string.Format("C{0} {1} {2} ", this.m_PrevCtrlFPoint, this.m_EndCtrlFPoint, this.m_EndFPoint));
        }
    }

    public struct FPoint
    {
        internal double m_fX;
        internal double m_fY;
        public FPoint(double x, double y)
        {
            m_fX = x;
            m_fY = y;
        }
        public override string ToString()
        {
            // Invariant culture keeps "." as the decimal separator, so (0.5, 3) gives "0.5,3" on
            // any locale.
            return string.Format(CultureInfo.InvariantCulture, "{0},{1}", this.m_fX, this.m_fY);
        }
    }



    #endregion

}
