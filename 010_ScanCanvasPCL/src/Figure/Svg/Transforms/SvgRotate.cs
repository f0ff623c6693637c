/*
 * An SVG rotate transform with an angle in degrees and an optional center. It is converted to a
 * matrix through the geometry helpers and written back as rotate(angle, cx, cy).
 */
using System.Globalization;

namespace ScanCanvas.Figure.Svg.Transforms
{
	public sealed class SvgRotate : SvgTransform
	{
		public double Angle { get; set; }

		public double CenterX { get; set; }

		public double CenterY { get; set; }

		public override MathNet.Numerics.LinearAlgebra.Matrix<double> Matrix
		{
			get
			{
				return Geometry.Matrix.Rotate(Geometry.Angle.FromDegrees(this.Angle), this.CenterX, this.CenterY);
			}
		}

		public override string WriteToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "rotate({0}, {1}, {2})", Angle, CenterX, CenterY);
		}

		public override SvgTransform Clone()
		{
			return new SvgRotate(Angle, CenterX, CenterY);
		}

		/// <summary>
		/// The center stays at (0, 0), and WriteToString still writes all three values.
		/// </summary>
		public SvgRotate(double angle)
		{
			Angle = angle;
		}

		public SvgRotate(double angle, double centerX, double centerY)
			: this(angle)
		{
			CenterX = centerX;
			CenterY = centerY;
		}
	}
}
