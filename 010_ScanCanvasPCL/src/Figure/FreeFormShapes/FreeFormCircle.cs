/*
 * Builds an ellipse as four cubic Bezier quarter arcs, from either two corner points or a centre
 * and radius. Both Create overloads reduce their input to an ordered bounding box, InnerCreate
 * derives the centre and radii, and CreateArc builds each quarter with control points set off by
 * the constant factor times each radius.
 */
using System;
namespace ScanCanvas.Figure.FreeFormShapes {
	public sealed class FreeFormCircle {
		private const double r = 0.551970381;

		private FreeFormCircle() {
		}

		public static IFreeFormSegment[] Create(double x1, double y1, double x2, double y2) {
			return InnerCreate(System.Math.Min(x1, x2), System.Math.Min(y1, y2), System.Math.Max(x1, x2), System.Math.Max(y1, y2));
		}

		/// <summary>
		/// Here the parameter r hides the constant, so r is the radius and the box is square.
		/// </summary>
		public static IFreeFormSegment[] Create(double cx, double cy, double r) {
			return InnerCreate(cx - r, cy - r, cx + r, cy + r);
		}

		public static Bezier CreateArc(double x, double y, double rx, double ry, int pos) {
			double dx = rx * r;
			double dy = ry * r;
			double x1 = x - rx;
			double x2 = x;
			double x3 = x + rx;
			double x4 = x - dx;
			double x5 = x + dx;
			double y1 = y - ry;
			double y2 = y;
			double y3 = y + ry;
			double y4 = y - dy;
			double y5 = y + dy;
			// Each quarter is named by position: 1 runs top to right, 2 right to bottom, 3 bottom
			// to left, and any other value left to top.
			switch (pos) {
			case 1:
				return new Bezier(x2, y1, x5, y1, x3, y4, x3, y2);
			case 2:
				return new Bezier(x3, y2, x3, y5, x5, y3, x2, y3);
			case 3:
				return new Bezier(x2, y3, x4, y3, x1, y5, x1, y2);
			default:
				return new Bezier(x1, y2, x1, y4, x4, y1, x2, y1);
			}
		}

		private static IFreeFormSegment[] InnerCreate(double x1, double y1, double x2, double y2) {
			double cx = (x1 + x2) / 2;
			double cy = (y1 + y2) / 2;
			double rx = System.Math.Abs(x1 - x2) / 2;
			double ry = System.Math.Abs(y1 - y2) / 2;
			// The order 2,3,0,1 chains the arcs end to start. For a box (0,0)-(10,4), the curve
			// starts and ends at (10,2).
			var result = new Bezier[] { CreateArc(cx, cy, rx, ry, 2), CreateArc(cx, cy, rx, ry, 3), CreateArc(cx, cy, rx, ry, 0), CreateArc(cx, cy, rx, ry, 1) };
			return result;
		}
	}
}
