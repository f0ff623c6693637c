/*
 * Each transform supplies a matrix, its SVG text and a copy.
 */
namespace ScanCanvas.Figure.Svg.Transforms
{
	public abstract class SvgTransform
	{
		public abstract MathNet.Numerics.LinearAlgebra.Matrix<double> Matrix { get; }

		public abstract string WriteToString();

		public abstract SvgTransform Clone();
	}
}
