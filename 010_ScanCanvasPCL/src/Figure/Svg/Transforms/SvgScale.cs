/*
 * A scale transform with separate X and Y factors; its matrix comes from Geometry.Matrix.Scale,
 * and its text is scale(x, y) in invariant culture.
 */
using System.Globalization;

namespace ScanCanvas.Figure.Svg.Transforms
{
	public sealed class SvgScale : SvgTransform
	{
		public double X { get; set; }

		public double Y { get; set; }

		public override MathNet.Numerics.LinearAlgebra.Matrix<double> Matrix
		{
			get
			{
				return Geometry.Matrix.Scale(this.X, this.Y);
			}
		}

		public override string WriteToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "scale({0}, {1})", X, Y);
		}

		public override SvgTransform Clone()
		{
			return new SvgScale(X, Y);
		}

		/// <summary>
		/// One factor scales both axes: 2 gives X = Y = 2.
		/// </summary>
		public SvgScale(double x)
			: this(x, x)
		{
		}

		public SvgScale(double x, double y)
		{
			X = x;
			Y = y;
		}
	}
}
