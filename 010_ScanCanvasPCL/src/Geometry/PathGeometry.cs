/*
 * Holds a path as figures of segments and bakes transforms into them. Assigning Transform rewrites
 * every segment through that transform's matrix at once, so the stored segments already carry
 * every transform set so far. Later reads (the explicit conversion, Convert and GetBounds) only
 * clone or measure the segments. Each Transform subclass builds a MathNet matrix on demand, and
 * TransformGroup combines its children's matrices through MatrixGroup.
 */
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Figure;
using ScanCanvas.Structures;

namespace ScanCanvas.Geometry
{
    /// <summary>
    /// 変換(Transform)付きの図形。セグメントは作成時に複製する
    /// </summary>
    public class PathGeometry
    {
        /// <summary>
        /// These figures and their segment lists are live, so edits made here are seen by every
        /// later Transform assignment and conversion.
        /// </summary>
        public List<PathFigure> Figures { get; }
        private Transform mTransform;

        /// <summary>
        /// 設定した変換はその場でセグメントに当たる（続けて設定すると重なる）
        /// </summary>
        public Transform Transform
        {
            get { return mTransform; }
            set
            {
                mTransform = value;
                // Setting null only clears the stored reference. Segments keep any transform
                // applied earlier, because nothing is undone.
                if (value == null)
                {
                    return;
                }
                // The matrix is read once, then each segment is replaced in place by its
                // transformed copy. Setting TranslateTransform(10, 0) twice therefore moves the
                // path by 20, not 10.
                var m = value.Value;
                foreach (var seg in Figures.SelectMany(f => f.Segments))
                {
                    seg.Assign(seg.TransformBy(m));
                }
            }
        }

        /// <summary>
        /// Keeps the given PathFigure objects and their segments as they are; only the outer
        /// sequence is copied into a new list.
        /// </summary>
        public PathGeometry(IEnumerable<PathFigure> figures)
        {
            Figures = figures.ToList();
        }

        /// <summary>
        /// Each segment is cloned, so transforming this geometry leaves the source collections
        /// untouched.
        /// </summary>
        public PathGeometry(IEnumerable<PathSegmentCollection> figures)
            : this(figures.Select(f => new PathFigure(f.Items.Select(s => s.Clone()), f.Closed)))
        {
        }

        /// <summary>
        /// Copies mTransform directly instead of going through the setter. The cloned segments
        /// already carry the transform, so they are not transformed a second time.
        /// </summary>
        public PathGeometry Clone() => new PathGeometry(Figures.Select(f => new PathFigure(f.Segments.Select(s => s.Clone()), f.IsClosed))) { mTransform = mTransform };

        /// <summary>
        /// Transform を当てたパス
        /// </summary>
        public static explicit operator PathSegmentCollections(PathGeometry geometry)
        {
            // The segments already hold the applied transform, so cloning them is enough. The
            // result shares no segment with this geometry.
            return new PathSegmentCollections(geometry.Figures.Select(f => new PathSegmentCollection(f.Segments.Select(s => s.Clone()), f.IsClosed)));
        }

        /// <summary>
        /// Transform を当てた後、各点を func で変換した図形
        /// </summary>
        public PathGeometry Convert(System.Func<DoublePoint, DoublePoint> func) =>
            new PathGeometry(((PathSegmentCollections)this).Figures.Select(f => new PathFigure(f.Items.Select(s => s.Convert(func)), f.Closed)));

        /// <summary>
        /// Bounds are measured on a cloned copy of the segments, which are already transformed.
        /// </summary>
        public Rect GetBounds() => ((PathSegmentCollections)this).GetBounds();
    }

    public class PathFigure
    {
        public List<IFreeFormSegment> Segments { get; }
        public bool IsClosed { get; }

        /// <summary>
        /// The segments are copied into a new list, but the segment objects themselves are shared
        /// with the caller.
        /// </summary>
        public PathFigure(IEnumerable<IFreeFormSegment> segments, bool isClosed)
        {
            Segments = segments.ToList();
            IsClosed = isClosed;
        }
    }

    /// <summary>
    /// PathGeometry に当てる変換
    /// </summary>
    public abstract class Transform
    {
        /// <summary>
        /// Computed on each read; each subclass builds a fresh matrix from its stored parameters.
        /// </summary>
        public abstract MathNet.Numerics.LinearAlgebra.Matrix<double> Value { get; }

        /// <summary>
        /// Sends each polygon vertex through the matrix by way of DoublePoint and back to Point2D;
        /// the input polygon is not changed.
        /// </summary>
        public MathNet.Spatial.Euclidean.Polygon2D Convert(MathNet.Spatial.Euclidean.Polygon2D polygon) =>
            new MathNet.Spatial.Euclidean.Polygon2D(polygon.Vertices.Select(p => Matrix.TransformBy(new DoublePoint(p.X, p.Y), Value)).Select(p => new MathNet.Spatial.Euclidean.Point2D(p.X, p.Y)));
    }

    public class MatrixTransform : Transform
    {
        public MathNet.Numerics.LinearAlgebra.Matrix<double> Matrix { get; }

        public MatrixTransform(MathNet.Numerics.LinearAlgebra.Matrix<double> matrix)
        {
            Matrix = matrix;
        }

        public override MathNet.Numerics.LinearAlgebra.Matrix<double> Value => Matrix;
    }

    public class RotateTransform : Transform
    {
        private readonly double angle, centerX, centerY;

        public RotateTransform(double angle, double centerX = 0, double centerY = 0)
        {
            this.angle = angle;
            this.centerX = centerX;
            this.centerY = centerY;
        }

        /// <summary>
        /// angle is in degrees, and the rotation is about (centerX, centerY), which defaults to the
        /// origin.
        /// </summary>
        public override MathNet.Numerics.LinearAlgebra.Matrix<double> Value => Matrix.Rotate(Angle.FromDegrees(angle), centerX, centerY);
    }

    public class ScaleTransform : Transform
    {
        private readonly double scaleX, scaleY, centerX, centerY;

        public ScaleTransform(double scaleX, double scaleY, double centerX = 0, double centerY = 0)
        {
            this.scaleX = scaleX;
            this.scaleY = scaleY;
            this.centerX = centerX;
            this.centerY = centerY;
        }

        /// <summary>
        /// Scales about (centerX, centerY), so a point at the center stays where it is.
        /// </summary>
        public override MathNet.Numerics.LinearAlgebra.Matrix<double> Value => Matrix.Scale(scaleX, scaleY, centerX, centerY);
    }

    public class TranslateTransform : Transform
    {
        private readonly double x, y;

        public TranslateTransform(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public override MathNet.Numerics.LinearAlgebra.Matrix<double> Value => Matrix.Translate(x, y);
    }

    /// <summary>
    /// 先頭から順に当てる変換の組
    /// </summary>
    public class TransformGroup : Transform
    {
        private readonly List<Transform> children;

        public TransformGroup(IEnumerable<Transform> children)
        {
            this.children = children.ToList();
        }

        /// <summary>
        /// Rebuilds the combined matrix from all children on every read, so it reflects each
        /// child's current Value.
        /// </summary>
        public override MathNet.Numerics.LinearAlgebra.Matrix<double> Value => new MatrixGroup(children.Select(c => c.Value)).Value;
    }
}
