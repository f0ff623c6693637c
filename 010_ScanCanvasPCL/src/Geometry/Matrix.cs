/*
 * Builds 3x3 affine matrices with MathNet.Numerics and applies them to points and rectangles,
 * treating a point as the column vector (x, y, 1) multiplied on the right. Matrix wraps one such
 * matrix with named accessors, its static builders return raw matrices for TransformBy, and
 * MatrixGroup chains several into one in the order they were added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Figure;
using ScanCanvas.Structures;
using MathNet.Numerics.LinearAlgebra;

namespace ScanCanvas.Geometry
{
    /// <summary>
    /// このクラスは構造体ですが自動生成性(シリアライゼーション)がなくなるのでrefに変更します。
    /// </summary>
    public class Matrix
    {
        /// <summary>
        /// Held by reference, so property writes change the matrix that was passed to the
        /// constructor.
        /// </summary>
        private MathNet.Numerics.LinearAlgebra.Matrix<double> matrix;

        public double M11
        {
            get
            {
                return matrix[0, 0];
            }
            set
            {
                matrix[0, 0] = value;
            }
        }
        /// <summary>
        /// Entries follow the column-vector layout: M12 and M21 sit at [1,0] and [0,1], which is
        /// where Create places its m12 and m21 arguments.
        /// </summary>
        public double M12
        {
            get
            {
                return matrix[1, 0];
            }
            set
            {
                matrix[1, 0] = value;
            }
        }
        public double M21
        {
            get
            {
                return matrix[0, 1];
            }
            set
            {
                matrix[0, 1] = value;
            }
        }
        public double M22
        {
            get
            {
                return matrix[1, 1];
            }
            set
            {
                matrix[1, 1] = value;
            }
        }
        public double OffsetX
        {
            get
            {
                return matrix[0, 2];
            }
            set
            {
                matrix[0, 2] = value;
            }
        }
        public double OffsetY
        {
            get
            {
                return matrix[1, 2];
            }
            set
            {
                matrix[1, 2] = value;
            }
        }

        public Matrix(MathNet.Numerics.LinearAlgebra.Matrix<double> m)
        {
            matrix = m;
        }

        public static MathNet.Numerics.LinearAlgebra.Matrix<double> Translate(double x, double y)
        {
            // Build.Dense takes its values column by column, so the last three values x, y, 1 form
            // the third column that TransformBy adds to a point.
            return MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(3, 3, new[] { 1.0, 0, 0, 0, 1.0, 0, x, y, 1.0 });
        }

        public static MathNet.Numerics.LinearAlgebra.Matrix<double> Rotate(Angle angle)
        {
            // Only exactly 90 or 270 degrees zero the cosine, and only exactly 0 or 180 zero the
            // sine, so these turns avoid tiny floating-point residues.
            var cos = angle.Degrees == 90 || angle.Degrees == 270 ? 0 : Math.Cos(angle.Radians);
            var sin = angle.Degrees == 0 || angle.Degrees == 180 ? 0 : Math.Sin(angle.Radians);
            return MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(3, 3, new[] { cos, sin, 0, -sin, cos, 0, 0, 0, 1.0 });
        }

        public static MathNet.Numerics.LinearAlgebra.Matrix<double> Rotate(Angle angle, double centerX, double centerY)
        {
            var cos = angle.Degrees == 90 || angle.Degrees == 270 ? 0 : Math.Cos(angle.Radians);
            var sin = angle.Degrees == 0 || angle.Degrees == 180 ? 0 : Math.Sin(angle.Radians);
            // These offsets keep the center fixed. For 90 degrees about (10, 0), dx = 10 and dy =
            // -10, and (10, 0) maps back to (10, 0).
            var dx = centerX * (1.0 - cos) + centerY * sin;
            var dy = centerY * (1.0 - cos) - centerX * sin;
            return MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(3, 3, new[] { cos, sin, 0, -sin, cos, 0, dx, dy, 1.0 });
        }

        public static MathNet.Numerics.LinearAlgebra.Matrix<double> Scale(double x, double y)
        {
            return MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(3, 3, new[] { x, 0, 0, 0, y, 0, 0, 0, 1.0 });
        }

        public static MathNet.Numerics.LinearAlgebra.Matrix<double> Scale(double scaleX, double scaleY, double centerX, double centerY)
        {
            // The offset c - s*c keeps the center in place: scaling by 2 about x = 5 gives an
            // offset of -5, so 5 maps to 2*5 - 5 = 5.
            return Create(scaleX, 0, 0, scaleY, centerX - scaleX * centerX, centerY - scaleY * centerY);
        }

        public static MathNet.Numerics.LinearAlgebra.Matrix<double> Create(
            double m11, double m12,
            double m21, double m22,
            double offsetX, double offsetY)
        {
            return MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(3, 3, new[] { m11, m12, 0, m21, m22, 0, offsetX, offsetY, 1.0 });
        }

        public static MathNet.Numerics.LinearAlgebra.Matrix<double> Create()
        {
            return MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(3, 3, new[] { 1.0, 0, 0, 0, 1.0, 0, 0, 0, 1.0 });
        }

        public static DoublePoint TransformBy(DoublePoint p, MathNet.Numerics.LinearAlgebra.Matrix<double> m)
        {
            // The point becomes the column (x, y, 1), and the first two rows of the product are
            // the new coordinates; the third row is not read.
            var r = m.Multiply(MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(3, 1, new[] { p.X, p.Y, 1.0 }));
            return new DoublePoint(r[0, 0], r[1, 0]);
        }

        public static Rect TransformBy(Rect rect, MathNet.Numerics.LinearAlgebra.Matrix<double> m)
        {
            // Returns the axis-aligned box around all four transformed corners, so a rotation can
            // grow it. Rotating the 4 by 2 rect at the origin by 90 degrees gives corners (0,0),
            // (0,4), (-2,0) and (-2,4), which yields left -2, top 0, width 2 and height 4.
            var ps = new[] { rect.TopLeft, rect.TopRight, rect.BottomLeft, rect.BottomRight }
            .Select(p => TransformBy(p, m));
            var left = ps.Min(p => p.X);
            var right = ps.Max(p => p.X);
            var top = ps.Min(p => p.Y);
            var bottom = ps.Max(p => p.Y);
            return new Rect(left, top, right - left, bottom - top);
        }

        public static RotatedRect TransformBy(RotatedRect rect, MathNet.Numerics.LinearAlgebra.Matrix<double> m)
        {
            // Corners are transformed and passed back in the same order, so each one keeps its
            // role instead of being reduced to a bounding box.
            var ps = new[] { rect.TopLeft, rect.TopRight, rect.BottomLeft, rect.BottomRight }
            .Select(p => TransformBy(p, m)).ToArray();
            return new RotatedRect(ps[0], ps[1], ps[2], ps[3]);
        }
    }

    public class MatrixGroup
    {
        private List<MathNet.Numerics.LinearAlgebra.Matrix<double>> children = new List<MathNet.Numerics.LinearAlgebra.Matrix<double>>();

        public void Add(MathNet.Numerics.LinearAlgebra.Matrix<double> m)
        {
            children.Add(m);
        }

        public MatrixGroup()
        {
        }

        public MatrixGroup(IEnumerable<MathNet.Numerics.LinearAlgebra.Matrix<double>> ms)
        {
            children.AddRange(ms);
        }

        public MathNet.Numerics.LinearAlgebra.Matrix<double> Value
        {
            get
            {
                if (children.Count == 0)
                {
                    return Matrix.Scale(1, 1);
                }
                // With a single child, the stored instance itself is returned, not a copy.
                var r = children.First();
                for (var i = 1; i < children.Count; i++)
                {
                    // Each later matrix is multiplied on the left, so it is applied after the
                    // earlier ones. Adding Translate(5, 0) then Scale(2, 2) maps (1, 0) first to
                    // (6, 0), then to (12, 0).
                    r = children[i] * r;
                }
                return r;
            }
        }
    }
}
