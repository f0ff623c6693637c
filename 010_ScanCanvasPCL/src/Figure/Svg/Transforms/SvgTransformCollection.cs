/*
 * A transform list that combines its members into one matrix and applies it to path segments;
 * parent transforms are inserted before the element's own.
 */
using MathNet.Numerics.LinearAlgebra;
using System.Collections.Generic;
using System.Linq;

namespace ScanCanvas.Figure.Svg.Transforms
{
	/// <summary>
	/// transform属性の変換の並び(先頭が外側)
	/// </summary>
	public sealed class SvgTransformCollection : List<SvgTransform>
	{
		/// <summary>
		/// 全ての変換を合成した行列
		/// </summary>
		public Matrix<double> Matrix
		{
			get
			{
				// Starts from Geometry.Matrix.Create() and right-multiplies in list order, so an
				// empty list yields that starting matrix.
				var matrix = Geometry.Matrix.Create();
				foreach (var transform in this)
				{
					matrix = matrix.Multiply(transform.Matrix);
				}
				return matrix;
			}
		}

		/// <summary>
		/// 親要素の変換を先頭に加える
		/// </summary>
		public void AddToFirst(SvgTransformCollection transforms)
		{
			InsertRange(0, transforms);
		}

		public void Assign(SvgTransformCollection transforms)
		{
			// Copying first keeps Assign(this) from clearing the source before it is read.
			var list = transforms.ToList();
			Clear();
			AddRange(list);
		}

		public PathSegmentCollections Apply(PathSegmentCollections list)
		{
			// Matrix is rebuilt on every access, so later list changes take effect here.
			return list.TransformBy(Matrix);
		}

		public SvgTransformCollection Clone()
		{
			var ret = new SvgTransformCollection();
			ret.AddRange(this.Select(t => t.Clone()));
			return ret;
		}
	}
}
