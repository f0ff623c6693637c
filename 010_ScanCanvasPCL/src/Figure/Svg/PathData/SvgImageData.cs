/*
 * Represents an embedded image: a base64 data string placed in the rectangle X, Y, Width, Height,
 * with its preserveAspectRatio setting and transform matrix. Its colors and flags come from the
 * element's inherited properties.
 */
using ScanCanvas.Figure.Svg.BasicShapes;
using ScanCanvas.Figure.Svg.DataTypes;
using ScanCanvas.Figure.Svg.DocumentStructure;
using ScanCanvas.Figure.Svg.Pathing;
using ScanCanvas.Misc;
using System.Xml.Linq;

namespace ScanCanvas.Figure.Svg.PathData
{
    public class SvgImageData : AbstractSvgPathData
	{
		public double X { get; }
		public double Y { get; }
		public double Width { get; }
		public double Height { get; }
		/// <summary>
		/// Base64形式の画像データ文字列
		/// key:data:image/jpeg;base64など
		/// </summary>
		public string Base64Image { get; }
		public SvgPreserveAspectRatio PreserveAspectRatio { get; }
		public MathNet.Numerics.LinearAlgebra.Matrix<double> Transform { get; }

		public SvgImageData(string base64Image, double x, double y, double width, double height, SvgPreserveAspectRatio preserveAspectRatio, MathNet.Numerics.LinearAlgebra.Matrix<double> transform, SvgElementProperty el):base(el)			
		{
			this.X = x;
			this.Y = y;
			this.Width = width;
			this.Height = height;
			this.Base64Image = base64Image;
			this.PreserveAspectRatio = preserveAspectRatio;
			this.Transform = transform;
		}

		public override ISvgPathData[] RemoveBlank()
		{
			// An image with zero width or height is dropped as blank; any other size, including a
			// negative one, keeps the image itself.
			if (this.Width == 0 || this.Height == 0) { return new ISvgPathData[0]; }
			return new SvgImageData[] { this };
		}
    }
}
