/*
 * Cuts every segment of a path into open dash segments that follow a repeating pattern of dash and
 * gap lengths. A segment is an FLine list in which the first entry holds only the start point.
 * Each later entry describes the piece from the previous end point, either straight (type 0, or
 * control points that IsStraightLineSeg finds on the chord) or a cubic Bezier.
 * DividePathByDashPattern sends each segment to DivideIntoSegmentsByDashPattern, which walks the
 * pieces measuring their lengths and records each dash start and end as a piece index plus a
 * parameter. MakeOneStrokePath then rebuilds the curve between two such positions, and the
 * collected dashes replace the original segments.
 */
using System.Collections.Generic;
using ScanCanvas.Structures;

namespace ScanCanvas.Fcmx
{
    /// <summary>
    /// One piece of a segment. It runs from the previous FLine's m_EndFPoint to this m_EndFPoint,
    /// with m_PrevCtrlFPoint and m_EndCtrlFPoint as its Bezier controls. In this file an
    /// m_nLineType of 0 is handled as a straight line between the two end points.
    /// </summary>
    public class FLine
    {
        public DoublePoint m_PrevCtrlFPoint;
        public DoublePoint m_EndCtrlFPoint;
        public DoublePoint m_EndFPoint;
        public int m_nLineType { get; set; }
    }

    public class FSegment
    {
        // 제어점을 가진 직선좌표
        public List<FLine> m_FLineArrayList { get; set; } = new List<FLine>();
        /// <summary>
        /// MakeOneStrokePath sets this to true on every dash it builds.
        /// </summary>
        public bool m_bOpen { get; set; }
    }

    public class FPath
    {
        // 곡선좌표
        public List<FSegment> m_SegmentArrayList { get; set; } = new List<FSegment>();
    }

    /// <summary>
    /// Entries alternate between dash and gap lengths starting with a dash at index 0, and
    /// m_nStroke caches the entry count. A zero count makes the modulo in
    /// DivideIntoSegmentsByDashPattern throw DivideByZeroException as soon as a segment has a
    /// piece.
    /// </summary>
    public class DashPattern
    {
        public int m_nStroke;
        public double[] m_Pattern;

        public DashPattern(params double[] pattern)
        {
            m_nStroke = pattern.Length;
            m_Pattern = pattern;
        }
    }

    public class DashedLineMaker
    {
        /// <summary>
        /// Each segment is divided on its own, with the pattern restarting at its start. Dashes
        /// from all segments are gathered in order into one list that then replaces Path's
        /// segments, so a segment that yields no dash disappears from the path.
        /// </summary>
        public void DividePathByDashPattern(DashPattern dashPattern, ref FPath Path)
        {
            List<FSegment> DivSegs = new List<FSegment>();

            for (int segI = 0; segI < Path.m_SegmentArrayList.Count; segI++)
            {
                FSegment OrgSeg = Path.m_SegmentArrayList[segI];
                DivideIntoSegmentsByDashPattern(OrgSeg, dashPattern, ref DivSegs);
            }

            // 반환
            Path.m_SegmentArrayList = DivSegs;

        }

        /// <summary>
        /// Treats a Bezier piece as straight in two cases: when both controls sit on their
        /// neighbouring end points, or when the end points differ and both controls lie on the
        /// chord P1–P4 within the 0.5 tolerance passed to geoChkPointOnLSeg. The P1 != P4 check
        /// keeps a zero-length chord from being used as the line to test against.
        /// </summary>
        private static bool IsStraightLineSeg(DoublePoint P1, DoublePoint P2, DoublePoint P3, DoublePoint P4)
        {
            if (GeoCore.geoIsPointEqual(P1, P2) && GeoCore.geoIsPointEqual(P3, P4))
            {
                return true;
            }

            if (!GeoCore.geoIsPointEqual(P1, P4) && GeoCore.geoChkPointOnLSeg(P1, P4, P2, 0.5) && GeoCore.geoChkPointOnLSeg(P1, P4, P3, 0.5)) // P1 != P4, P2와 P3가 [P1,P4]위에 존재한다면
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds one open dash from parameter dDivPosParamS on piece iDivPosIndexS to
        /// dDivPosParamE on piece iDivPosIndexE, where piece k is the curve from entry k's end
        /// point to entry k+1, so both k+1 entries must exist. The result starts with a type-0
        /// FLine holding only the start point, followed by one FLine per touched piece. For S=1 and
        /// E=3 that is start, tail of piece 1, all of piece 2 and head of piece 3: E−S+2 entries,
        /// or 2 when S equals E.
        /// </summary>
        private FSegment MakeOneStrokePath(FSegment OrgSeg, int iDivPosIndexS, double dDivPosParamS, int iDivPosIndexE, double dDivPosParamE)
        {
            DoublePoint prevDP;
            DoublePoint currDP;

            FSegment DashSeg = new FSegment();
            DashSeg.m_FLineArrayList = new List<FLine>();

            // CtrlPts is reused for each trimmed piece. Coordinates are copied into these fresh
            // points, so the Bezier split calls, which leave their result in CtrlPts, work on this
            // array rather than on the source segment's points.
            double[] uPara = new double[2]{0,0};
            DoublePoint[] CtrlPts = new DoublePoint[4];

            for(int i=0; i < 4; i++)
            {
                CtrlPts[i] = new DoublePoint();
            }

            FLine SrcFLine = OrgSeg.m_FLineArrayList[iDivPosIndexS];
            FLine SrcFLineS = OrgSeg.m_FLineArrayList[iDivPosIndexS + 1];

            prevDP = SrcFLine.m_EndFPoint;
            currDP = SrcFLineS.m_PrevCtrlFPoint;
            DoublePoint currDPc2 = SrcFLineS.m_EndCtrlFPoint;
            DoublePoint currDPTo = SrcFLineS.m_EndFPoint;

            int nType;
            // The dash begins and ends on the same piece, so one trim between the two parameters
            // is enough.
            if (iDivPosIndexS == iDivPosIndexE)
            {
                if (SrcFLineS.m_nLineType == 0 || IsStraightLineSeg(prevDP, currDP, currDPc2, currDPTo)) //직선
                {
                    // Straight pieces are trimmed by interpolating between the two end points
                    // only, and their controls are zeroed as for every type-0 FLine built here.
                    GeoCore.geoGetPointOnLineByParam(prevDP, currDPTo, dDivPosParamS, ref CtrlPts[0]);
                    CtrlPts[1].X = 0;
                    CtrlPts[1].Y = 0;
                    GeoCore.geoGetPointOnLineByParam(prevDP, currDPTo, dDivPosParamE, ref CtrlPts[3]);
                    CtrlPts[2].X = 0;
                    CtrlPts[2].Y = 0;
                    nType = 0;
                }
                else //곡선
                {
                    uPara[0] = dDivPosParamS;
                    uPara[1] = dDivPosParamE;
                    CtrlPts[0].X = prevDP.X;
                    CtrlPts[0].Y = prevDP.Y;
                    CtrlPts[1].X = currDP.X;
                    CtrlPts[1].Y = currDP.Y;
                    CtrlPts[2].X = currDPc2.X;
                    CtrlPts[2].Y = currDPc2.Y;
                    CtrlPts[3].X = currDPTo.X;
                    CtrlPts[3].Y = currDPTo.Y;

                    // Afterwards CtrlPts holds the sub-curve between uPara[0] and uPara[1]; for
                    // example, 0.25 and 0.75 keep the middle half of the parameter range.
                    GeoCore.geoBezierPortionBezier(uPara, CtrlPts);
                    nType = 1;
                }

                // The first FLine carries only the dash's start point, matching the layout where
                // entry 0 of a segment is its start.
                FLine DashFLine0 = new FLine();
                DashFLine0.m_PrevCtrlFPoint = new DoublePoint();
                DashFLine0.m_EndCtrlFPoint = new DoublePoint();
                DashFLine0.m_EndFPoint = new DoublePoint();
                DashFLine0.m_PrevCtrlFPoint.X = DashFLine0.m_PrevCtrlFPoint.Y = 0;
                DashFLine0.m_EndCtrlFPoint.X = DashFLine0.m_EndCtrlFPoint.Y = 0;
                DashFLine0.m_EndFPoint.X = CtrlPts[0].X;
                DashFLine0.m_EndFPoint.Y = CtrlPts[0].Y;
                DashFLine0.m_nLineType = 0;

                FLine DashFLine1 = new FLine();
                DashFLine1.m_PrevCtrlFPoint = new DoublePoint();
                DashFLine1.m_EndCtrlFPoint = new DoublePoint();
                DashFLine1.m_EndFPoint = new DoublePoint();
                DashFLine1.m_PrevCtrlFPoint.X = CtrlPts[1].X;
                DashFLine1.m_PrevCtrlFPoint.Y = CtrlPts[1].Y;
                DashFLine1.m_EndCtrlFPoint.X = CtrlPts[2].X;
                DashFLine1.m_EndCtrlFPoint.Y = CtrlPts[2].Y;
                DashFLine1.m_EndFPoint.X = CtrlPts[3].X;
                DashFLine1.m_EndFPoint.Y = CtrlPts[3].Y;
                DashFLine1.m_nLineType = nType;

                DashSeg.m_FLineArrayList.Add(DashFLine0);
                DashSeg.m_FLineArrayList.Add(DashFLine1);
            }
            else
            {
                // For a dash spanning several pieces, the first piece keeps only the part after
                // dDivPosParamS, up to its own end point.
                if (SrcFLineS.m_nLineType == 0 || IsStraightLineSeg(prevDP, currDP, currDPc2, currDPTo)) //직선
                {
                    GeoCore.geoGetPointOnLineByParam(prevDP, currDPTo, dDivPosParamS, ref CtrlPts[0]);
                    CtrlPts[1].X = 0;
                    CtrlPts[1].Y = 0;
                    CtrlPts[2].X = 0;
                    CtrlPts[2].Y = 0;
                    CtrlPts[3].X = currDPTo.X;
                    CtrlPts[3].Y = currDPTo.Y;
                    nType = 0;
                }

                else //곡선
                {
                    CtrlPts[0].X = prevDP.X;
                    CtrlPts[0].Y = prevDP.Y;
                    CtrlPts[1].X = currDP.X;
                    CtrlPts[1].Y = currDP.Y;
                    CtrlPts[2].X = currDPc2.X;
                    CtrlPts[2].Y = currDPc2.Y;
                    CtrlPts[3].X = currDPTo.X;
                    CtrlPts[3].Y = currDPTo.Y;
                    // Leaves in CtrlPts the portion of the curve from dDivPosParamS to the piece's
                    // end.
                    GeoCore.geoBezierRightPortion(dDivPosParamS, CtrlPts);
                    nType = 1;
                }

                FLine DashFLine0 = new FLine();
                DashFLine0.m_PrevCtrlFPoint = new DoublePoint();
                DashFLine0.m_EndCtrlFPoint = new DoublePoint();
                DashFLine0.m_EndFPoint = new DoublePoint();
                DashFLine0.m_PrevCtrlFPoint.X = DashFLine0.m_PrevCtrlFPoint.Y = 0;
                DashFLine0.m_EndCtrlFPoint.X = DashFLine0.m_EndCtrlFPoint.Y = 0;
                DashFLine0.m_EndFPoint.X = CtrlPts[0].X;
                DashFLine0.m_EndFPoint.Y = CtrlPts[0].Y;
                DashFLine0.m_nLineType = 0;
                DashSeg.m_FLineArrayList.Add(DashFLine0);

                FLine DashFLine1 = new FLine();
                DashFLine1.m_PrevCtrlFPoint = new DoublePoint();
                DashFLine1.m_EndCtrlFPoint = new DoublePoint();
                DashFLine1.m_EndFPoint = new DoublePoint();
                DashFLine1.m_PrevCtrlFPoint.X = CtrlPts[1].X;
                DashFLine1.m_PrevCtrlFPoint.Y = CtrlPts[1].Y;
                DashFLine1.m_EndCtrlFPoint.X = CtrlPts[2].X;
                DashFLine1.m_EndCtrlFPoint.Y = CtrlPts[2].Y;
                DashFLine1.m_EndFPoint.X = CtrlPts[3].X;
                DashFLine1.m_EndFPoint.Y = CtrlPts[3].Y;
                DashFLine1.m_nLineType = nType;
                DashSeg.m_FLineArrayList.Add(DashFLine1);

                // Pieces lying wholly inside the dash are copied with their full geometry. Their
                // controls are zeroed when the piece counts as straight, so the output type and
                // controls agree.
                for (int j = iDivPosIndexS + 1; j < iDivPosIndexE; j++)
                {
                    FLine SrcFLine1 = OrgSeg.m_FLineArrayList[j];
                    SrcFLineS = OrgSeg.m_FLineArrayList[j + 1];

                    prevDP = SrcFLine1.m_EndFPoint;
                    currDP = SrcFLineS.m_PrevCtrlFPoint;
                    currDPc2 = SrcFLineS.m_EndCtrlFPoint;
                    currDPTo = SrcFLineS.m_EndFPoint;

                    if (SrcFLineS.m_nLineType == 0 || IsStraightLineSeg(prevDP, currDP, currDPc2, currDPTo)) //직선
                    {
                        nType = 0;
                    }
                    else
                    {
                        nType = 1;
                    }

                    FLine DashFLineN = new FLine();
                    DashFLineN.m_PrevCtrlFPoint = new DoublePoint();
                    DashFLineN.m_EndCtrlFPoint = new DoublePoint();
                    DashFLineN.m_EndFPoint = new DoublePoint();

                    if (nType == 0)
                    {
                        DashFLineN.m_PrevCtrlFPoint.X = 0;
                        DashFLineN.m_PrevCtrlFPoint.Y = 0;
                        DashFLineN.m_EndCtrlFPoint.X = 0;
                        DashFLineN.m_EndCtrlFPoint.Y = 0;
                    }
                    else
                    {
                        DashFLineN.m_PrevCtrlFPoint.X = SrcFLineS.m_PrevCtrlFPoint.X;
                        DashFLineN.m_PrevCtrlFPoint.Y = SrcFLineS.m_PrevCtrlFPoint.Y;
                        DashFLineN.m_EndCtrlFPoint.X = SrcFLineS.m_EndCtrlFPoint.X;
                        DashFLineN.m_EndCtrlFPoint.Y = SrcFLineS.m_EndCtrlFPoint.Y;
                    }

                    DashFLineN.m_EndFPoint.X = SrcFLineS.m_EndFPoint.X;
                    DashFLineN.m_EndFPoint.Y = SrcFLineS.m_EndFPoint.Y;
                    DashFLineN.m_nLineType = nType;

                    DashSeg.m_FLineArrayList.Add(DashFLineN);

                }

                // The last piece is cut from its start to dDivPosParamE.
                FLine SrcFLineE = OrgSeg.m_FLineArrayList[iDivPosIndexE];
                SrcFLineS = OrgSeg.m_FLineArrayList[iDivPosIndexE + 1];

                prevDP = SrcFLineE.m_EndFPoint;
                currDP = SrcFLineS.m_PrevCtrlFPoint;
                currDPc2 = SrcFLineS.m_EndCtrlFPoint;
                currDPTo = SrcFLineS.m_EndFPoint;

                if (SrcFLineS.m_nLineType == 0 || IsStraightLineSeg(prevDP, currDP, currDPc2, currDPTo)) //직선
                {
                    GeoCore.geoGetPointOnLineByParam(prevDP, currDPTo, dDivPosParamE, ref CtrlPts[3]);
                    CtrlPts[0].X = prevDP.X;
                    CtrlPts[0].Y = prevDP.Y;
                    CtrlPts[1].X = 0;
                    CtrlPts[1].Y = 0;
                    CtrlPts[2].X = 0;
                    CtrlPts[2].Y = 0;

                    nType = 0;
                }
                
                else //곡선
                {
                    CtrlPts[0].X = prevDP.X;
                    CtrlPts[0].Y = prevDP.Y;
                    CtrlPts[1].X = currDP.X;
                    CtrlPts[1].Y = currDP.Y;
                    CtrlPts[2].X = currDPc2.X;
                    CtrlPts[2].Y = currDPc2.Y;
                    CtrlPts[3].X = currDPTo.X;
                    CtrlPts[3].Y = currDPTo.Y;

                    // Keeps the portion from the piece start to dDivPosParamE. Only CtrlPts[1] to
                    // [3] go into the FLine, because the start is already the previous FLine's end
                    // point.
                    GeoCore.geoBezierLeftPortion(dDivPosParamE, CtrlPts);
                    nType = 1;
                }

                FLine DashFLineS = new FLine();
                DashFLineS.m_PrevCtrlFPoint = new DoublePoint();
                DashFLineS.m_EndCtrlFPoint = new DoublePoint();
                DashFLineS.m_EndFPoint = new DoublePoint();
                DashFLineS.m_PrevCtrlFPoint.X = CtrlPts[1].X;
                DashFLineS.m_PrevCtrlFPoint.Y = CtrlPts[1].Y;
                DashFLineS.m_EndCtrlFPoint.X = CtrlPts[2].X;
                DashFLineS.m_EndCtrlFPoint.Y = CtrlPts[2].Y;
                DashFLineS.m_EndFPoint.X = CtrlPts[3].X;
                DashFLineS.m_EndFPoint.Y = CtrlPts[3].Y;
                DashFLineS.m_nLineType = nType;

                DashSeg.m_FLineArrayList.Add(DashFLineS);
            }

            DashSeg.m_bOpen = true;

            return DashSeg;
        }

        /// <summary>
        /// Walks the pieces of one segment while stepping through strokes, and emits a dash through
        /// MakeOneStrokePath each time a dash stroke ends. Acc is the length of the pieces already
        /// passed and AccAcc the pattern length consumed. Even CurStroke values are dashes and odd
        /// ones are gaps. CurStroke cycles over twice the pattern size, so an odd-length pattern
        /// swaps roles on its second pass: [5,3,2] runs dash 5, gap 3, dash 2, gap 5, dash 3, gap
        /// 2.
        /// </summary>
        private void DivideIntoSegmentsByDashPattern(FSegment OrgSeg, DashPattern dashPattern, ref List<FSegment> DivSegs)
        {
            DashPattern Dash = dashPattern;
            int nStroke = Dash.m_nStroke;
            
            // The first dash starts at the segment's start (piece 0, parameter 0). A value of -1
            // in an index means no dash start or end is pending.
            int DivPosIndexS = 0;
            int DivPosIndexE = -1; // initialized to -1
            double DivPosParamS = 0;
            double DivPosParamE = 0;
            double Acc = 0;
            double AccAcc = 0;
            int CurStroke = 0;

            // Piece i is the curve from entry i's end point to entry i+1, so a list with fewer
            // than two entries has no pieces and yields no dash.
            for (int i = 0; i + 1 < OrgSeg.m_FLineArrayList.Count; i++)
            {
                FLine SrcFLine = OrgSeg.m_FLineArrayList[i];
                FLine SrcFLineS = OrgSeg.m_FLineArrayList[i + 1];

                DoublePoint prevDP = SrcFLine.m_EndFPoint;
                DoublePoint currDP = SrcFLineS.m_PrevCtrlFPoint;
                DoublePoint currDPc2 = SrcFLineS.m_EndCtrlFPoint;
                DoublePoint currDPTo = SrcFLineS.m_EndFPoint;

                bool bStraightLine = false;
                double dLineLength = 0;
                if (SrcFLineS.m_nLineType == 0 || IsStraightLineSeg(prevDP, currDP, currDPc2, currDPTo)) //직선
                {
                    bStraightLine = true;
                    dLineLength = GeoCore.GEO_POINT_DISTANCE(prevDP, currDPTo);
                }
                else //곡선
                {
                    dLineLength = GeoCore.geoGetBezierLength2(prevDP, currDP, currDPc2, currDPTo, 0.5);// 0.5는 상대오차 5%
                }

                while (true)
                {
                    double dStrokeLength = Dash.m_Pattern[CurStroke % nStroke];

                    // Stops when the next stroke boundary lies past this piece; that stroke is
                    // tried again on the next piece with a larger Acc. Passing this check keeps
                    // the local offset AccAcc + dStrokeLength − Acc no greater than dLineLength,
                    // so a boundary exactly at the piece end gives parameter 1.
                    if (AccAcc + dStrokeLength > Acc + dLineLength) //Dash가 line을 벗어남
                    {
                        break;
                    }

                    if (CurStroke % 2 == 0) //jump가 아니면
                    {
                        DivPosIndexE = i;

                        if (bStraightLine)
                        {
                            // Example with pattern [10,5] on one straight piece of length 30:
                            // dashes end at 10/30 and 25/30 and gaps end at 15/30 and 30/30, so
                            // the dashes cover 0–10 and 15–25.
                            DivPosParamE = (AccAcc + dStrokeLength - Acc) / dLineLength;
                        }
                        else
                        {
                            // For curves the same local distance is turned into a parameter by
                            // measuring along the curve instead of dividing by the length.
                            GeoCore.geoGetBezierParam(prevDP, currDP, currDPc2, currDPTo, 0.5, AccAcc + dStrokeLength - Acc, ref DivPosParamE); // 0.5는 오차 5% 이내
                        }
                        FSegment newSegment = MakeOneStrokePath(OrgSeg, DivPosIndexS, DivPosParamS, DivPosIndexE, DivPosParamE);
                        DivSegs.Add(newSegment);

                        // Both indexes go to -1 so the tail check below knows no dash is open; the
                        // next gap end sets the new start.
                        DivPosIndexS = DivPosIndexE = -1;
                    }
                    else //jump일 때
                    {
                        // A gap end marks where the next dash begins.
                        DivPosIndexS = i;

                        if (bStraightLine)
                        {
                            DivPosParamS = (AccAcc + dStrokeLength - Acc) / dLineLength;
                        }
                        else
                        {
                            GeoCore.geoGetBezierParam(prevDP, currDP, currDPc2, currDPTo, 0.5, AccAcc + dStrokeLength - Acc, ref DivPosParamS); // 0.5는 오차 5% 이내
                        }
                    }

                    AccAcc += dStrokeLength;
                    CurStroke = (CurStroke + 1) % (2 * nStroke);
                } //end while Divide

                // Acc moves to the start of the next piece while AccAcc stays as is, so a stroke
                // that ran past this piece is measured again from there.
                Acc += dLineLength;
            } // end for i

            // A dash that started but never ended is emitted up to the end of the last piece
            // (index Count−2, parameter 1) only when at least 100 of length remains past the last
            // stroke boundary; shorter leftovers are dropped. AccAcc stays 0 when no stroke fits,
            // so a segment shorter than its first dash is kept whole only if its length is at
            // least 100.
            if (DivPosIndexS != -1 && DivPosIndexE == -1 && Acc - AccAcc >= 100)
            {
                DivPosParamE = 1;
                DivPosIndexE = OrgSeg.m_FLineArrayList.Count - 2;
                FSegment newSegment = MakeOneStrokePath(OrgSeg, DivPosIndexS, DivPosParamS, DivPosIndexE, DivPosParamE);
                DivSegs.Add(newSegment);
            }

            return ;
        }
    }
}
