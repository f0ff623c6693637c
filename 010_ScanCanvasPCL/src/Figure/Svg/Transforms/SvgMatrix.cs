/*
 * An SVG matrix(a, b, c, d, e, f) transform held as six numbers. It is exposed as a 3×3 affine
 * matrix and written back in the same textual form.
 */
using MathNet.Numerics.LinearAlgebra;
using System.Collections.Generic;
using System.Globalization;

namespace ScanCanvas.Figure.Svg.Transforms
{
	public sealed class SvgMatrix : SvgTransform
	{
		private List<double> points;

		public override Matrix<double> Matrix
		{
			get
			{
				// Column-major filling yields the rows [a c e], [b d f] and [0 0 1].
				var matrix = Matrix<double>.Build.DenseOfColumnMajor(3, 3, new double[] { points[0], points[1], 0, points[2], points[3], 0, points[4], points[5], 1 });
				return matrix;
			}
		}

		public override string WriteToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "matrix({0}, {1}, {2}, {3}, {4}, {5})", points[0], points[1], points[2], points[3], points[4], points[5]);
		}

		public override SvgTransform Clone()
		{
			var p = new List<double>(points);
			return new SvgMatrix(p);
		}

		public SvgMatrix(List<double> m)
		{
			// The list is kept by reference; Clone is what copies it.
			this.points = m;
		}
	}
}
