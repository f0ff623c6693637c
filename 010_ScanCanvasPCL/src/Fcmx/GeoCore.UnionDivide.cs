/*
 * Adds geoFPoint and geoFRect versions of the GeoCore geometry helpers, made visible project-wide
 * under the alias geoCore. Many point routines convert their arguments with D, call the
 * DoublePoint overload of the same name, and copy results back with Set. The others work on
 * geoFPoint directly: point-to-segment classification, polygon area, orientation, crossing and
 * containment, segment and Bezier intersection parameters, and Bezier flattening. Many return 1 or
 * 0 as int instead of bool, and the tolerances use COMPUTE_ERROR.
 */
global using geoCore = ScanCanvas.Fcmx.GeoCore;
using ScanCanvas.Figure.UnionDivide;
using ScanCanvas.Structures;
using System;
using System.Collections.Generic;

namespace ScanCanvas.Fcmx {
	// 和結合・分割(SUnionDivide, geoBezierPath, ArrangeRhinestone)が geoCore の名前で使う geoFPoint 版
	public static partial class GeoCore {
		static DoublePoint D(geoFPoint P) {
			return new DoublePoint(P.fX, P.fY);
		}

		static void Set(ref geoFPoint P, DoublePoint V) {
			// A null target is allocated first, so callers may pass a null ref and receive a new
			// point, as geoGetPointOnBezierByParam and geoGetBezierLSegCrossParam do.
			if (P == null) P = new geoFPoint();
			P.fX = V.X;
			P.fY = V.Y;
		}

		public static int FLOAT_EQUAL(double a, double b) {
			return Math.Abs(a - b) < COMPUTE_ERROR ? 1 : 0;
		}

		public static long GEO_ROUND(double v) {
			// Rounds half up: 2.5 gives 3 and -2.5 gives -2, because floor(-2.0) is -2.
			return (long)Math.Floor(v + 0.5);
		}

		// 大きい方を返し、小さい方を min に入れる
		public static double MAXMIN(double a, double b, out double min) {
			min = Math.Min(a, b);
			return Math.Max(a, b);
		}

		public static double hypot(double x, double y) {
			return Math.Sqrt(x * x + y * y);
		}

		public static double GEO_AREA_SPAN3(geoFPoint P1, geoFPoint P2, geoFPoint Q1, geoFPoint Q2) {
			return GEO_AREA_SPAN3(D(P1), D(P2), D(Q1), D(Q2));
		}

		public static double GEO_DOT_PRODUCT3(geoFPoint P1, geoFPoint P2, geoFPoint Q1, geoFPoint Q2) {
			return GEO_DOT_PRODUCT3(D(P1), D(P2), D(Q1), D(Q2));
		}

		public static int geoIsPointEqual(geoFPoint P1, geoFPoint P2) {
			return geoIsPointEqual(D(P1), D(P2)) ? 1 : 0;
		}

		public static double geoLSegLength(geoFPoint P1, geoFPoint P2) {
			return GEO_POINT_DISTANCE(D(P1), D(P2));
		}

		public static void geoGetPointOnLineByParam(geoFPoint P1, geoFPoint P2, double dPos, ref geoFPoint PO) {
			DoublePoint V = new DoublePoint();
			geoGetPointOnLineByParam(D(P1), D(P2), dPos, ref V);
			Set(ref PO, V);
		}

		public static void geoDivideBezier(geoFPoint BP0, geoFPoint BP1, geoFPoint BP2, geoFPoint BP3, double dT,
			ref geoFPoint BPA1, ref geoFPoint BPA2, ref geoFPoint BPD, ref geoFPoint BPB1, ref geoFPoint BPB2) {
			DoublePoint A1 = new DoublePoint(), A2 = A1, PD = A1, B1 = A1, B2 = A1;
			geoDivideBezier(D(BP0), D(BP1), D(BP2), D(BP3), dT, ref A1, ref A2, ref PD, ref B1, ref B2);
			Set(ref BPA1, A1); Set(ref BPA2, A2); Set(ref BPD, PD); Set(ref BPB1, B1); Set(ref BPB2, B2);
		}

		public static void geoGetPointOnBezierByParam(geoFPoint BP0, geoFPoint BP1, geoFPoint BP2, geoFPoint BP3, double dT, ref geoFPoint PO) {
			geoFPoint A1 = null, A2 = null, B1 = null, B2 = null;
			// The split point PD of the division at dT is the point on the curve; the four
			// sub-curve control points are discarded.
			geoDivideBezier(BP0, BP1, BP2, BP3, dT, ref A1, ref A2, ref PO, ref B1, ref B2);
		}

		// 有向線分 Q1→Q2 に対する点 P の位置
		public static geoLSegType geoClassifyPointPosForLSeg(geoFPoint Q1, geoFPoint Q2, geoFPoint P) {
			double ax = Q2.fX - Q1.fX, ay = Q2.fY - Q1.fY, bx = P.fX - Q1.fX, by = P.fY - Q1.fY;
			double len = hypot(ax, ay);
			double sa = GEO_AREA_SPAN1(ax, ay, bx, by);
			// The signed area is compared against COMPUTE_ERROR times the segment length, so the
			// tolerance behaves as a distance from the line. Inside that band, with Q1 (0,0) and
			// Q2 (2,0), P (-1,0) is BEHIND, (3,0) is BEYOND and (1,0) is BETWEEN.
			if (sa > COMPUTE_ERROR * len) return geoLSegType.LSEG_LEFT;
			if (sa < -COMPUTE_ERROR * len) return geoLSegType.LSEG_RIGHT;
			if (geoIsPointEqual(Q1, P) != 0) return geoLSegType.LSEG_ORIGIN;
			if (geoIsPointEqual(Q2, P) != 0) return geoLSegType.LSEG_DESTINATION;
			if (ax * bx < 0 || ay * by < 0) return geoLSegType.LSEG_BEHIND;
			if (len < hypot(bx, by)) return geoLSegType.LSEG_BEYOND;
			return geoLSegType.LSEG_BETWEEN;
		}

		public static void geoReversePoints(ref geoFPoint[] pPnt, int nPnt) {
			Array.Reverse(pPnt, 0, nPnt);
		}

		public static void geoReversePoints(ref geoFPoint[] pPnt, int iStart, int nPnt) {
			Array.Reverse(pPnt, iStart, nPnt);
		}

		public static void geoGetPointsMinRect(geoFPoint[] pPnt, int nPnt, ref geoFRect rc) {
			geoFRect r = new geoFRect();
			for (int i = 0; i < nPnt; i++) {
				if (i == 0 || pPnt[i].fX < r.l) r.l = pPnt[i].fX;
				if (i == 0 || pPnt[i].fX > r.r) r.r = pPnt[i].fX;
				if (i == 0 || pPnt[i].fY < r.t) r.t = pPnt[i].fY;
				if (i == 0 || pPnt[i].fY > r.b) r.b = pPnt[i].fY;
			}
			rc = r;
		}

		public static void geoUnionRect(geoFRect r1, geoFRect r2, ref geoFRect rc) {
			rc = new geoFRect() { l = Math.Min(r1.l, r2.l), t = Math.Min(r1.t, r2.t), r = Math.Max(r1.r, r2.r), b = Math.Max(r1.b, r2.b) };
		}

		// 重なりがあれば 1
		public static int geoIntersectRect(geoFRect r1, geoFRect r2, ref geoFRect rc) {
			// rc is filled even when there is no overlap; it is then inverted (l > r or t > b) and
			// 0 is returned.
			rc = new geoFRect() { l = Math.Max(r1.l, r2.l), t = Math.Max(r1.t, r2.t), r = Math.Min(r1.r, r2.r), b = Math.Min(r1.b, r2.b) };
			return (rc.l <= rc.r && rc.t <= rc.b) ? 1 : 0;
		}

		// 符号付き面積の2倍
		static double SignedArea2(geoFPoint[] pPnt, int nPnt) {
			// Shoelace sum that closes from the last point back to the first: the square
			// (0,0),(1,0),(1,1),(0,1) gives 2, hence area 1 and orientation 0.
			double s = 0;
			for (int i = 0; i < nPnt; i++) {
				geoFPoint p = pPnt[i], q = pPnt[(i + 1) % nPnt];
				s += p.fX * q.fY - q.fX * p.fY;
			}
			return s;
		}

		public static double geoGetPolygonArea(geoFPoint[] pPnt, int nPnt) {
			return Math.Abs(SignedArea2(pPnt, nPnt)) / 2;
		}

		// 0:正の向き(外周) 1:逆向き
		public static int geoChkPolygonOrientation(geoFPoint[] pPnt, int nPnt) {
			return SignedArea2(pPnt, nPnt) >= 0 ? 0 : 1;
		}

		// 線分 P1P2 と Q1Q2 が端点以外で交差するか
		static bool IsLSegCross(geoFPoint P1, geoFPoint P2, geoFPoint Q1, geoFPoint Q2) {
			// A bounding-box check rejects distant segments early. The straddle test then needs
			// strictly opposite signs on both segments, so touching at an end point or lying
			// collinear does not count.
			if (Math.Max(P1.fX, P2.fX) < Math.Min(Q1.fX, Q2.fX) || Math.Max(Q1.fX, Q2.fX) < Math.Min(P1.fX, P2.fX)
				|| Math.Max(P1.fY, P2.fY) < Math.Min(Q1.fY, Q2.fY) || Math.Max(Q1.fY, Q2.fY) < Math.Min(P1.fY, P2.fY))
				return false;
			double d1 = GEO_AREA_SPAN3(P1, P2, P1, Q1), d2 = GEO_AREA_SPAN3(P1, P2, P1, Q2);
			double d3 = GEO_AREA_SPAN3(Q1, Q2, Q1, P1), d4 = GEO_AREA_SPAN3(Q1, Q2, Q1, P2);
			return d1 * d2 < 0 && d3 * d4 < 0;
		}

		// 自己交差していれば 1
		public static int geoChkPolygonSelfCross(geoFPoint[] pPnt, int nPnt) {
			// j starts at i+2 to skip the neighbouring edge, and the first/last edge pair is
			// skipped because both edges meet at point 0. For the last two values of i the inner
			// loop is empty, so pPnt[i + 1] is never read past the end.
			for (int i = 0; i < nPnt; i++)
				for (int j = i + 2; j < nPnt; j++) {
					if (i == 0 && j == nPnt - 1) continue;
					if (IsLSegCross(pPnt[i], pPnt[i + 1], pPnt[j], pPnt[(j + 1) % nPnt])) return 1;
				}
			return 0;
		}

		// 2つの多角形の辺が交差していれば 1
		public static int geoChkPolygonPolygonCross(geoFPoint[] pPnt1, int nPnt1, geoFPoint[] pPnt2, int nPnt2) {
			for (int i = 0; i < nPnt1; i++)
				for (int j = 0; j < nPnt2; j++)
					if (IsLSegCross(pPnt1[i], pPnt1[(i + 1) % nPnt1], pPnt2[j], pPnt2[(j + 1) % nPnt2])) return 1;
			return 0;
		}

		// 点の多角形に対する位置 1:内側 0:辺上 -1:外側
		static int PointInPolygon(geoFPoint[] pPnt, int nPnt, geoFPoint P) {
			// Crossing-number test: an edge counts only when P's y lies in a half-open range
			// between its ends, so a vertex shared by two edges is counted once. A point classed
			// as lying on an edge returns 0 at once.
			int cn = 0;
			for (int i = 0; i < nPnt; i++) {
				geoFPoint Q1 = pPnt[i], Q2 = pPnt[(i + 1) % nPnt];
				switch (geoClassifyPointPosForLSeg(Q1, Q2, P)) {
					case geoLSegType.LSEG_LEFT:
						if (Q1.fY < P.fY && P.fY <= Q2.fY) cn = 1 - cn;
						break;
					case geoLSegType.LSEG_RIGHT:
						if (Q2.fY < P.fY && P.fY <= Q1.fY) cn = 1 - cn;
						break;
					case geoLSegType.LSEG_BETWEEN:
					case geoLSegType.LSEG_ORIGIN:
					case geoLSegType.LSEG_DESTINATION:
						return 0;
				}
			}
			return cn != 0 ? 1 : -1;
		}

		// 多角形2が多角形1の内側にあれば 1、それ以外は 0
		public static int geoChkPolygonPolygonPosition(geoFPoint[] pPnt1, int nPnt1, geoFPoint[] pPnt2, int nPnt2) {
			int nIn = 0;
			// Any vertex of polygon 2 outside polygon 1 rejects immediately. Boundary vertices are
			// allowed, but at least one vertex must be strictly inside and no edges may cross, so
			// a polygon whose vertices all lie on polygon 1's edges gives 0.
			for (int i = 0; i < nPnt2; i++) {
				int r = PointInPolygon(pPnt1, nPnt1, pPnt2[i]);
				if (r < 0) return 0;
				if (r > 0) nIn++;
			}
			if (nIn == 0 || geoChkPolygonPolygonCross(pPnt1, nPnt1, pPnt2, nPnt2) != 0) return 0;
			return 1;
		}

		// 線分同士の交点のパラメータ(s:P1P2, t:Q1Q2)。重なる場合は重なりの端点
		public static int geoGetLSegLSegCrossParam(geoFPoint P1, geoFPoint P2, geoFPoint Q1, geoFPoint Q2, ref double[] s, ref double[] t) {
			double ax = P2.fX - P1.fX, ay = P2.fY - P1.fY, bx = Q2.fX - Q1.fX, by = Q2.fY - Q1.fY;
			double cx = Q1.fX - P1.fX, cy = Q1.fY - P1.fY;
			double den = GEO_AREA_SPAN1(ax, ay, bx, by);
			double la = ax * ax + ay * ay, lb = bx * bx + by * by;
			if (la < COMPUTE_ERROR || lb < COMPUTE_ERROR) return 0;
			// Non-parallel case: the determinant is compared against a tolerance scaled by both
			// lengths, and parameters just outside 0..1 are accepted and clamped into it.
			if (Math.Abs(den) > COMPUTE_ERROR * Math.Sqrt(la * lb)) {
				double ss = GEO_AREA_SPAN1(cx, cy, bx, by) / den, tt = GEO_AREA_SPAN1(cx, cy, ax, ay) / den;
				if (ss < -COMPUTE_ERROR || ss > 1 + COMPUTE_ERROR || tt < -COMPUTE_ERROR || tt > 1 + COMPUTE_ERROR) return 0;
				s[0] = Math.Min(Math.Max(ss, 0), 1);
				t[0] = Math.Min(Math.Max(tt, 0), 1);
				return 1;
			}
			// Parallel but not on the same line: Q1's offset from P1 lies off the line of P1P2, so
			// there is no intersection.
			if (Math.Abs(GEO_AREA_SPAN1(ax, ay, cx, cy)) > COMPUTE_ERROR * Math.Sqrt(la)) return 0;
			// 同一直線上: 各端点が相手の線分上にあれば交点とする
			int n = 0;
			// The rows are P1 and P2 projected onto Q1Q2, then Q1 and Q2 projected onto P1P2, each
			// as (s, t). For P (0,0)-(2,0) and Q (1,0)-(3,0) the rows are (0,-0.5), (1,0.5),
			// (0.5,0) and (1.5,1); the first and last fall outside, so 2 is returned. An s already
			// stored within COMPUTE_ERROR is skipped, and at most s.Length pairs are stored.
			double[,] c = {
				{ 0, ((P1.fX - Q1.fX) * bx + (P1.fY - Q1.fY) * by) / lb },
				{ 1, ((P2.fX - Q1.fX) * bx + (P2.fY - Q1.fY) * by) / lb },
				{ (cx * ax + cy * ay) / la, 0 },
				{ ((Q2.fX - P1.fX) * ax + (Q2.fY - P1.fY) * ay) / la, 1 } };
			for (int i = 0; i < 4 && n < s.Length; i++) {
				if (c[i, 0] < -COMPUTE_ERROR || c[i, 0] > 1 + COMPUTE_ERROR || c[i, 1] < -COMPUTE_ERROR || c[i, 1] > 1 + COMPUTE_ERROR) continue;
				int k;
				for (k = 0; k < n; k++)
					if (Math.Abs(s[k] - c[i, 0]) < COMPUTE_ERROR) break;
				if (k < n) continue;
				s[n] = c[i, 0];
				t[n] = c[i, 1];
				n++;
			}
			return n;
		}

		// ベジエ制御点の1成分 p0..p3 の3次式が 0 になる 0～1 の値
		static int CubicRoots(double p0, double p1, double p2, double p3, double[] roots) {
			// a, b and c are the power-basis coefficients of the cubic Bezier with values p0..p3,
			// so f(0) is p0 and f(1) is p3.
			double a = -p0 + 3 * p1 - 3 * p2 + p3, b = 3 * p0 - 6 * p1 + 3 * p2, c = -3 * p0 + 3 * p1;
			Func<double, double> f = u => ((a * u + b) * u + c) * u + p0;
			List<double> knots = new List<double>() { 0 };
			// 極値で単調区間に分ける
			double qa = 3 * a, qb = 2 * b, disc = qb * qb - 4 * qa * c;
			if (Math.Abs(qa) > 1e-12 && disc >= 0) {
				double r1 = (-qb - Math.Sqrt(disc)) / (2 * qa), r2 = (-qb + Math.Sqrt(disc)) / (2 * qa);
				knots.Add(Math.Min(r1, r2));
				knots.Add(Math.Max(r1, r2));
			} else if (Math.Abs(qa) <= 1e-12 && Math.Abs(qb) > 1e-12) {
				knots.Add(-c / qb);
			}
			knots.Add(1);
			knots.RemoveAll(u => u < 0 || u > 1);
			knots.Sort();
			int n = 0;
			for (int i = 0; i + 1 < knots.Count; i++) {
				double lo = knots[i], hi = knots[i + 1], flo = f(lo), fhi = f(hi);
				if (flo * fhi > 0 || hi - lo < 1e-12) continue;
				for (int k = 0; k < 60 && flo != 0; k++) {
					double mid = (lo + hi) / 2, fm = f(mid);
					if ((fm < 0) == (flo < 0)) { lo = mid; flo = fm; } else { hi = mid; }
				}
				double root = flo == 0 ? lo : (lo + hi) / 2;
				if (n > 0 && Math.Abs(roots[n - 1] - root) < 1e-9) continue;
				roots[n++] = root;
			}
			return n;
		}

		// ベジエと線分の交点のパラメータ(s:ベジエ, t:線分)
		public static int geoGetBezierLSegCrossParam(geoFPoint BP0, geoFPoint BP1, geoFPoint BP2, geoFPoint BP3,
			geoFPoint P1, geoFPoint P2, ref double[] s, ref double[] t) {
			double ax = P2.fX - P1.fX, ay = P2.fY - P1.fY, la = ax * ax + ay * ay;
			if (la < COMPUTE_ERROR) return 0;
			geoFPoint[] B = { BP0, BP1, BP2, BP3 };
			double[] d = new double[4];
			// Each control point is measured against the line through P1P2 with GEO_AREA_SPAN1.
			// The roots of the cubic built from these values are taken as the curve parameters
			// where the curve meets that line, and each hit is projected onto P1P2 and kept only
			// if its t lies within the segment.
			for (int i = 0; i < 4; i++) d[i] = GEO_AREA_SPAN1(ax, ay, B[i].fX - P1.fX, B[i].fY - P1.fY);
			double[] roots = new double[4];
			int nRoot = CubicRoots(d[0], d[1], d[2], d[3], roots), n = 0;
			for (int i = 0; i < nRoot && n < s.Length; i++) {
				geoFPoint P = null;
				geoGetPointOnBezierByParam(BP0, BP1, BP2, BP3, roots[i], ref P);
				double tt = ((P.fX - P1.fX) * ax + (P.fY - P1.fY) * ay) / la;
				if (tt < -COMPUTE_ERROR || tt > 1 + COMPUTE_ERROR) continue;
				s[n] = roots[i];
				t[n] = Math.Min(Math.Max(tt, 0), 1);
				n++;
			}
			return n;
		}

		// ベジエ曲線を折れ線で近似し、始点と途中の点(終点は含まない)を pPnt[iStart] から入れる。入りきらなければ 0
		public static int geoBezier2ApproxLSegs(geoFPoint BP0, geoFPoint BP1, geoFPoint BP2, geoFPoint BP3, double dMaxDistance,
			ref geoFPoint[] pPnt, int iStart, ref int nApprox, int nMaxAdd) {
			List<DoublePoint> pts = new List<DoublePoint>();
			ApproxBezier(D(BP0), D(BP1), D(BP2), D(BP3), dMaxDistance <= 0 ? BEZIER_STRAIGHT_LINE_THRESHOLD : dMaxDistance, 0, pts);
			nApprox = 0;
			// The count is checked before anything is copied, so when 0 is returned pPnt is
			// untouched and nApprox is 0.
			if (pts.Count > nMaxAdd) return 0;
			foreach (DoublePoint p in pts) pPnt[iStart + nApprox++] = new geoFPoint(p.X, p.Y);
			return 1;
		}

		static void ApproxBezier(DoublePoint BP0, DoublePoint BP1, DoublePoint BP2, DoublePoint BP3, double dMaxDistance, int nDepth, List<DoublePoint> pts) {
			double dA, dB, dLen = GEO_POINT_DISTANCE(BP0, BP3);
			// Flatness is measured as how far the inner control points lie from the chord BP0-BP3;
			// when the chord is 0.01 or shorter, the lengths of the two control arms are used
			// instead.
			if (dLen > 0.01) {
				dA = Math.Abs(GEO_AREA_SPAN3(BP0, BP3, BP0, BP1)) / dLen;
				dB = Math.Abs(GEO_AREA_SPAN3(BP0, BP3, BP0, BP2)) / dLen;
			} else {
				dA = GEO_POINT_DISTANCE(BP0, BP1);
				dB = GEO_POINT_DISTANCE(BP3, BP2);
			}
			// A flat piece, or one deeper than 16, adds only its start point, so the list holds
			// the piece starts in order and never the curve's end. The depth limit caps the output
			// at 2^17 points.
			if ((dA < dMaxDistance && dB < dMaxDistance) || nDepth > 16) {
				pts.Add(BP0);
				return;
			}
			DoublePoint A1 = new DoublePoint(), A2 = A1, PD = A1, B1 = A1, B2 = A1;
			geoDivideBezier(BP0, BP1, BP2, BP3, 0.5, ref A1, ref A2, ref PD, ref B1, ref B2);
			ApproxBezier(BP0, A1, A2, PD, dMaxDistance, nDepth + 1, pts);
			ApproxBezier(PD, B1, B2, BP3, dMaxDistance, nDepth + 1, pts);
		}
	}
}
