/*
 * Planar geometry helpers on DoublePoint. They cover dot and cross products, point-to-line and
 * point-to-segment distances with a COMPUTE_ERROR tolerance, and de Casteljau splitting of cubic
 * Béziers. Arc length is measured by halving a curve recursively until each piece's control points
 * lie within a flatness distance of its chord, then summing the chords. geoGetBezierParam runs the
 * same halving in order, from the start to the end of the curve, adding up length and parameter
 * span until a target length is reached, which maps a length to t.
 */
using ScanCanvas.Structures;
using System;

namespace ScanCanvas.Fcmx {
	public static partial class GeoCore {
		/// <summary>
		/// Tolerance used for point equality and for detecting segments or lines of zero length.
		/// </summary>
		public const double COMPUTE_ERROR = 0.00001;
		/// <summary>
		/// Flatness distance used whenever a caller passes a dMaxDistance of zero or less.
		/// </summary>
		public const double BEZIER_STRAIGHT_LINE_THRESHOLD = 0.5;

		// 2つのベクトルの内積を返す
		public static double GEO_DOT_PRODUCT1(double V1x, double V1y, double V2x, double V2y) {
			return V1x * V2x + V1y * V2y;
		}

		// 2つのベクトルの内積を返す
		public static double GEO_DOT_PRODUCT3(DoublePoint P1, DoublePoint P2, DoublePoint Q1, DoublePoint Q2) {
			return GEO_DOT_PRODUCT1(P2.X - P1.X, P2.Y - P1.Y, Q2.X - Q1.X, Q2.Y - Q1.Y);
		}

		// 2つのベクトルの外積を返す
		public static double GEO_AREA_SPAN1(double V1x, double V1y, double V2x, double V2y) {
			// The magnitude is the area of the parallelogram the two vectors span, and the sign
			// tells which side of V1 the vector V2 lies on. For example, (1,0) and (0,1) give 1.
			return V1x * V2y - V1y * V2x;
		}

		// 2つのベクトルの外積を返す
		public static double GEO_AREA_SPAN3(DoublePoint P1, DoublePoint P2, DoublePoint Q1, DoublePoint Q2) {
			return GEO_AREA_SPAN1(P2.X - P1.X, P2.Y - P1.Y, Q2.X - Q1.X, Q2.Y - Q1.Y);
		}

		// 2点間の距離を返す
		public static double GEO_POINT_DISTANCE(DoublePoint P1, DoublePoint P2) {
			return Math.Sqrt((P2.X - P1.X) * (P2.X - P1.X) + (P2.Y - P1.Y) * (P2.Y - P1.Y));
		}

		public static bool geoIsPointEqual(DoublePoint P1, DoublePoint P2) {
			// Each axis is compared separately with a strict less-than, so this is a square
			// tolerance box, not a circle.
			if (Math.Abs(P2.X - P1.X) < GeoCore.COMPUTE_ERROR && Math.Abs(P2.Y - P1.Y) < GeoCore.COMPUTE_ERROR) {
				return true;
			} else {
				return false;
			}
		}
		public static void geoGetPointOnLineByParam(DoublePoint P1, DoublePoint P2, double dPos, ref DoublePoint PO) {
			/* 直線上の一点を求める（内分点の座標を求める）*/
			PO.X = (float)((1.0 - dPos) * P1.X + dPos * P2.X);
			PO.Y = (float)((1.0 - dPos) * P1.Y + dPos * P2.Y);
			return;
		}

		//２点を通る直線と、点との最短距離を求める
		public static double geoGetPPDDist(DoublePoint P1, DoublePoint P2, DoublePoint P) {
			// When P1 and P2 coincide there is no line, so the distance to P1 is returned instead.
			double dist = GeoCore.GEO_POINT_DISTANCE(P1, P2);
			if (dist < GeoCore.COMPUTE_ERROR) {
				return GeoCore.GEO_POINT_DISTANCE(P1, P);
			}

			// The parallelogram area divided by the base length gives the height, which is the
			// perpendicular distance. For example, P1 (0,0), P2 (2,0) and P (1,3) give an area of
			// 6 and a distance of 3.
			double area = GeoCore.GEO_AREA_SPAN3(P1, P2, P1, P);

			if (area < 0)
				return -area / dist;
			else
				return area / dist;
		}

		//線分と点の最短距離を返す
		public static double geoGetLSeg2PointMinDistance(DoublePoint Q1, DoublePoint Q2, DoublePoint P) {
			double a = GeoCore.GEO_DOT_PRODUCT3(Q1, P, Q1, Q2); //a=(P-Q1)*(Q2-Q1)
			double b = GeoCore.GEO_DOT_PRODUCT3(Q1, Q2, Q1, Q2);//b=(Q2-Q1)*(Q2-Q1)=|Q2-Q1|^2
			double dist;
			double r;

			if (Math.Abs(b) < GeoCore.COMPUTE_ERROR) { //|Q2-Q1|==0
				return GeoCore.GEO_POINT_DISTANCE(P, Q1);
			}

			// r is where P projects onto the segment: 0 at Q1, 1 at Q2, and outside 0 to 1 beyond
			// either end.
			r = a / b;

			if (r < 0) {
				//---------
				//P-----Q------------Q2
				//---------
				dist = GeoCore.GEO_POINT_DISTANCE(P, Q1);
			} else if (r > 1) {
				//---------
				//Q1-----------Q-----P
				//---------
				dist = GeoCore.GEO_POINT_DISTANCE(P, Q2);
			} else {
				//---------
				//       P
				// Q1---Q2
				//---------
				dist = GeoCore.geoGetPPDDist(Q1, Q2, P);
			}
			return dist;
		}

		//線分上に終点があるか調べる
		public static bool geoChkPointOnLSeg(DoublePoint Q1, DoublePoint Q2, DoublePoint P, double d) {
			//Ｘ軸チェック
			if (Q1.X < Q2.X) {
				// The segment's bounding box, grown by d on each side, rejects far points cheaply
				// before any distance is computed.
				if (P.X < Q1.X - d) return false;
				if (P.X > Q2.X + d) return false;
			} else {
				if (P.X < Q2.X - d) return false;
				if (P.X > Q1.X + d) return false;
			}

			//Ｙ軸チェック
			if (Q1.Y < Q2.Y) {
				if (P.Y < Q1.Y - d) return false;
				if (P.Y > Q2.Y + d) return false;
			} else {
				if (P.Y < Q2.Y - d) return false;
				if (P.Y > Q1.Y + d) return false;
			}

			//終点と線分の距離チェック
			if (d >= geoGetLSeg2PointMinDistance(Q1, Q2, P)) {
				// The distance test is inclusive: a point exactly d away counts as on the segment.
				return true;
			}
			return false;
		}

		//ベジエ曲線をｔで分割する
		//BPA1	分割した時の、始点側ベジエ曲線の、始点から２番目のポイント
		//BPA2	分割した時の、始点側ベジエ曲線の、終点から２番目のポイント
		//BPD	ベジエ曲線上の、t時の座標
		//BPB1	分割した時の、終点側ベジエ曲線の、始点から２番目のポイント
		//BPB2	分割した時の、終点側ベジエ曲線の、終点から２番目のポイント
		public static void geoDivideBezier(DoublePoint BP0, DoublePoint BP1, DoublePoint BP2, DoublePoint BP3, double dT,
			ref DoublePoint BPA1, ref DoublePoint BPA2, ref DoublePoint BPD, ref DoublePoint BPB1, ref DoublePoint BPB2) {
			// V is the midpoint level of the middle control leg. After the six interpolations,
			// BP0, BPA1, BPA2, BPD form the first part of the curve and BPD, BPB1, BPB2, BP3 form
			// the second.
			DoublePoint V = new DoublePoint();

			GeoCore.geoGetPointOnLineByParam(BP0, BP1, dT, ref BPA1);
			GeoCore.geoGetPointOnLineByParam(BP1, BP2, dT, ref V);
			GeoCore.geoGetPointOnLineByParam(BP2, BP3, dT, ref BPB2);
			GeoCore.geoGetPointOnLineByParam(BPA1, V, dT, ref BPA2);
			GeoCore.geoGetPointOnLineByParam(V, BPB2, dT, ref BPB1);
			GeoCore.geoGetPointOnLineByParam(BPA2, BPB1, dT, ref BPD);
			return;
		}

		/// <summary>
		/// Works in place: after the loops, Bez holds the control points of the part of the curve
		/// from 0 to dT, with Bez[0] unchanged and Bez[3] at the point on the curve at dT.
		/// </summary>
		public static void geoBezierLeftPortion(double dT, DoublePoint[] Bez) {
			for (int i = 1; i < 4; ++i) {
				for (int j = 3; j > i - 1; --j) {
					GeoCore.geoGetPointOnLineByParam(Bez[j - 1], Bez[j], dT, ref Bez[j]);
				}
			}
		}

		/// <summary>
		/// Works in place: Bez ends up holding the part of the curve from dT to 1, with Bez[3]
		/// unchanged.
		/// </summary>
		public static void geoBezierRightPortion(double dT, DoublePoint[] Bez) {
			for (int i = 1; i < 4; ++i) {
				for (int j = 0; j < 4 - i; ++j) {
					GeoCore.geoGetPointOnLineByParam(Bez[j], Bez[j + 1], dT, ref Bez[j]);
				}
			}
		}

		public static void geoBezierPortionBezier(double[] I, DoublePoint[] Bez) {
			if (Math.Abs(I[0]) < GeoCore.COMPUTE_ERROR) {
				if (Math.Abs(I[1] - 1) < GeoCore.COMPUTE_ERROR) {
					return;
				}

				GeoCore.geoBezierLeftPortion(I[1], Bez);
			} else {
				GeoCore.geoBezierRightPortion(I[0], Bez);
				if (Math.Abs(I[1] - 1) < GeoCore.COMPUTE_ERROR) {
					return;
				}

				GeoCore.geoBezierLeftPortion((I[1] - I[0]) / (1.0 - I[0]), Bez);
			}
		}

		public static double geoGetBezierLength2(DoublePoint BP0, DoublePoint BP1, DoublePoint BP2, DoublePoint BP3, double dMaxDistance) {
			double dA, dB, dACOMPUTE_ERROR;
			DoublePoint BPA1, BPA2, BPD, BPB1, BPB2;

			BPA1 = new DoublePoint(); BPA2 = new DoublePoint();
			BPD = new DoublePoint();
			BPB1 = new DoublePoint(); BPB2 = new DoublePoint();
			if (dMaxDistance <= 0.0) {
				dMaxDistance = GeoCore.BEZIER_STRAIGHT_LINE_THRESHOLD;
			}

			//点列P0～P3が直線状に並んでいるかを求める
			dACOMPUTE_ERROR = GeoCore.GEO_POINT_DISTANCE(BP0, BP3);
			// When the chord is longer than 0.01, flatness is the distance of BP1 and BP2 from the
			// chord line. A shorter chord would make that division unstable.
			if (dACOMPUTE_ERROR > 0.01) {
				dA = Math.Abs(GeoCore.GEO_AREA_SPAN3(BP0, BP3, BP0, BP1)) / dACOMPUTE_ERROR;
				dB = Math.Abs(GeoCore.GEO_AREA_SPAN3(BP0, BP3, BP0, BP2)) / dACOMPUTE_ERROR;
			} else {
				//P0とP3のポインタが極端に近い場合は点P1とP2の距離で判定する
				dA = GeoCore.GEO_POINT_DISTANCE(BP0, BP1);
				dB = GeoCore.GEO_POINT_DISTANCE(BP3, BP2);
			}
			// When both control points are within dMaxDistance, the chord length stands in for the
			// arc length.
			if (dA < dMaxDistance && dB < dMaxDistance) {
				//ベジエ曲線が直線なので、分割しない
				return dACOMPUTE_ERROR;
			}

			//パスを分割する
			GeoCore.geoDivideBezier(BP0, BP1, BP2, BP3, 0.5, ref BPA1, ref BPA2, ref BPD, ref BPB1, ref BPB2);
			double dDis1 = GeoCore.geoGetBezierLength2(BP0, BPA1, BPA2, BPD, dMaxDistance);
			double dDis2 = GeoCore.geoGetBezierLength2(BPD, BPB1, BPB2, BP3, dMaxDistance);
			return dDis1 + dDis2;
		}

		/// <summary>
		/// Walks the pieces of the curve depth-first, first half before second half. dSumLen and
		/// dSumPos collect the length and parameter span of the flat pieces already passed, and a
		/// piece at depth n spans 0.5^n of t. For example, a flat curve of length 10 with dLen 4
		/// gives dPos = 1 * (4 - 0) / 10 = 0.4.
		/// </summary>
		static bool GetBezierParamCore(DoublePoint BP0, DoublePoint BP1, DoublePoint BP2, DoublePoint BP3, int nDepth, double dMaxDistance,
			ref double dSumLen, ref double dSumPos, double dLen, ref double dPos) {
			if (dMaxDistance <= 0.0) {
				dMaxDistance = GeoCore.BEZIER_STRAIGHT_LINE_THRESHOLD;
			}

			double dA, dB, dLen2;
			//点列P0～P3が直線状に並んでいるかを求める
			dLen2 = GeoCore.GEO_POINT_DISTANCE(BP0, BP3);
			if (dLen2 > 0.01) {
				dA = Math.Abs(GeoCore.GEO_AREA_SPAN3(BP0, BP3, BP0, BP1)) / dLen2;
				dB = Math.Abs(GeoCore.GEO_AREA_SPAN3(BP0, BP3, BP0, BP2)) / dLen2;
			} else {
				//P0とP3のポインタが極端に近い場合は点P1とP2の距離で判定する
				dA = GeoCore.GEO_POINT_DISTANCE(BP0, BP1);
				dB = GeoCore.GEO_POINT_DISTANCE(BP3, BP2);
			}
			if (dA < dMaxDistance && dB < dMaxDistance) {
				//ベジエ曲線が直線なので、分割しない
				if (dSumLen + dLen2 >= dLen) {
					dPos = dSumPos + (Math.Pow(0.5, (double)nDepth)) * (dLen - dSumLen) / dLen2;
					return true;
				}
				dSumLen += dLen2;
				dSumPos += (Math.Pow(0.5, (double)nDepth));
				// Returning false passes the updated sums on to the next piece. If dLen exceeds
				// the whole length, the top call returns false and leaves dPos untouched.
				return false;
			}

			DoublePoint BPA1 = new DoublePoint(), BPA2 = new DoublePoint(), BPD = new DoublePoint(), BPB1 = new DoublePoint(), BPB2 = new DoublePoint();
			//パスを分割する
			GeoCore.geoDivideBezier(BP0, BP1, BP2, BP3, 0.5, ref BPA1, ref BPA2, ref BPD, ref BPB1, ref BPB2);
			if (GetBezierParamCore(BP0, BPA1, BPA2, BPD, nDepth + 1, dMaxDistance, ref dSumLen, ref dSumPos, dLen, ref dPos)) {
				return true;
			}
			if (GetBezierParamCore(BPD, BPB1, BPB2, BP3, nDepth + 1, dMaxDistance, ref dSumLen, ref dSumPos, dLen, ref dPos)) {
				return true;
			}
			return false;
		}

		// 指定したベジェ曲線の長さに対応する０～１の値を求める
		public static bool geoGetBezierParam(DoublePoint BP0, DoublePoint BP1, DoublePoint BP2, DoublePoint BP3,
			double dMaxDistance, double dLen, ref double dPos) {
			// Both sums start at zero so that the top call covers the full t range from 0 to 1.
			double dSumLen = 0, dSumPos = 0;
			return GetBezierParamCore(BP0, BP1, BP2, BP3, 0, dMaxDistance, ref dSumLen, ref dSumPos, dLen, ref dPos);
		}
	}
}
