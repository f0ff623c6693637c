/*
 * Wraps a bitmap, received as a base64 string, as a canvas element whose placement is held in one
 * matrix, TransformGroupBeforeRotate, to which moves, stretches and restored matrices are appended
 * through SetTransform. The on-screen transform is built on demand by GetActualTransform, which
 * adds the owner form's rotation and then the rotation of every enclosing group. During a stretch
 * a preview transform is kept in tempTransform from BeginStretch until EndStretch, which bakes it
 * into the matrix. Clipping and cropping replace the bitmap itself, then refresh the stored base64
 * data and the 256-pixel thumbnail.
 */
using System;
using System.Linq;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.Structures;
using System.Windows.Media;
using System.Windows;
using System.Windows.Media.Imaging;
using System.IO;
using Rect = System.Windows.Rect;
using PathSegmentCollection = ScanCanvas.Figure.PathSegmentCollection;
using Image = System.Drawing.Image;
using Matrix = System.Windows.Media.Matrix;
using Transform = System.Windows.Media.Transform;
using MatrixTransform = System.Windows.Media.MatrixTransform;
using TransformGroup = System.Windows.Media.TransformGroup;
using RotateTransform = System.Windows.Media.RotateTransform;
using ScaleTransform = System.Windows.Media.ScaleTransform;
using TranslateTransform = System.Windows.Media.TranslateTransform;

namespace ScanCanvas.SCUIElements
{
    public class ImageElement : SCUIElement
    {
        private string base64Image;
        private string base64ThumbnailImage;
        public override string Base64Image => base64Image;
        public override string Base64ThumbnailImage => base64ThumbnailImage;
        /// <summary>
        /// Renders the bitmap through the full on-screen transform, then through a scale of 1 /
        /// PixelToSC(1, 96) so the output is in 96-DPI pixels. GetActualTransform returns a new
        /// TransformGroup on each call, so adding the scale to it leaves the element's own matrix
        /// unchanged. If anything throws, the untransformed original data is returned instead.
        /// </summary>
        public override string Base64ImageTransformed
        {
            get
            {
                try
                {
                    var bitmap = (BitmapSource)image.Source;
                    var transform = GetActualTransform(OwnerForm.Angle, GetBounds().CenterPoint, OwnerForm);
                    var ratio = UnitConverter.PixelToSC(1, 96);
                    var scaleRatio = 1.0 / ratio;
                    (transform as TransformGroup).Children.Add(new ScaleTransform(scaleRatio, scaleRatio));
                    var drawRect = new Rect(0, 0, Width, Height);
                    return ImageUtil.BitmapSourceToBase64(GetTransformedBitmap(bitmap, transform, drawRect));
                }
                catch
                {
                    return base64Image;
                }
            }
        }

        /// <summary>
        /// Records the image into a drawing under the given transform, then draws that DrawingImage
        /// into a rect of its own size, which places the transformed content's bounding box at the
        /// origin. The result is rasterised at 96 DPI in Pbgra32, with width and height truncated
        /// to whole pixels.
        /// </summary>
        private BitmapSource GetTransformedBitmap(BitmapSource source, Transform transform, Rect rect)
        {
            DrawingGroup group = new DrawingGroup();
            using (var context = group.Open())
            {
                context.PushTransform(transform);
                context.DrawImage(source, rect);
            }
            DrawingImage DImage = new DrawingImage(group);
            DrawingVisual DrawVisual = new DrawingVisual();

            using (DrawingContext context = DrawVisual.RenderOpen())
            {
                context.DrawImage(DImage,
                    new Rect(0, 0, DImage.Width, DImage.Height));
            }
            RenderTargetBitmap BitmapRTB = new System.Windows.Media.Imaging.RenderTargetBitmap(
                 (int)DImage.Width, (int)DImage.Height, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
            BitmapRTB.Render(DrawVisual);
            return BitmapRTB;
        }

        /// <summary>
        /// Reads the true pixel size with System.Drawing first, then decodes with WPF, asking for
        /// exactly that size. If WPF returns a different size, the stream is released and
        /// OutOfMemoryException is thrown, so callers see a size mismatch as a failed load.
        /// </summary>
        public System.Windows.Media.Imaging.BitmapImage ByteArrayToBitmapImage(byte[] byteDate)
        {
            var converter = new System.Drawing.ImageConverter();
            var original = (Image)converter.ConvertFrom(byteDate);
            var originalWidth = original.Width;
            var originalHeight = original.Height;
            original.Dispose();

            var img = new System.Windows.Media.Imaging.BitmapImage();
            // uses using here to close MemoryStream in case of exceptions are thrown
            using (var stream = new MemoryStream(byteDate))
            {
                stream.Seek(0, SeekOrigin.Begin);
                img.BeginInit();
                // OnLoad reads the whole stream during EndInit, so the MemoryStream can be
                // disposed when the using block ends without losing the pixels.
                img.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                img.DecodePixelWidth = originalWidth;
                img.DecodePixelHeight = originalHeight;
                img.StreamSource = stream;
                img.EndInit();
                if (img.DecodePixelWidth != img.PixelWidth
                    || img.DecodePixelHeight != img.PixelHeight)
                {
                    img.StreamSource.Dispose();
                    img = null;
                    throw new OutOfMemoryException();
                }
                img.Freeze(); // very important!

                return img;
            }
        }

        /// <summary>
        /// The element's placement matrix in canvas units, without the owner form's or any group's
        /// rotation. Bounds, Figures and the stored matrix value are all derived from it.
        /// </summary>
        public System.Windows.Media.MatrixTransform TransformGroupBeforeRotate { get; set; }

        /// <summary>
        /// Keeps the original base64 data, sizes the element to the decoded pixel dimensions, and
        /// starts from an identity placement.
        /// </summary>
        public ImageElement(IManager manager, string base64Image)
            : base(manager, new System.Windows.Controls.Image())
        {
            this.base64Image = base64Image;
            var bitmapImage = ByteArrayToBitmapImage(System.Convert.FromBase64String(base64Image));
            image.Source = bitmapImage;
            Width = bitmapImage.PixelWidth;
            Height = bitmapImage.PixelHeight;
            UpdateThumbnail();
            image.Stretch = Stretch.Fill;
            TransformGroupBeforeRotate = new MatrixTransform();
        }

        /// <summary>
        /// Scales the longer side to 256. For example, a 1024×512 source uses a ratio of 0.25 and
        /// gives a 256×128 thumbnail.
        /// </summary>
        private void UpdateThumbnail()
        {
            var sourceImage = (BitmapSource)image.Source;
            var longerSideLength = sourceImage.Height < sourceImage.Width ? sourceImage.Width : sourceImage.Height;
            var scaleRatio = 256 / longerSideLength;
            var transformedBitmap = new System.Windows.Media.Imaging.TransformedBitmap(sourceImage,
                new ScaleTransform(scaleRatio, scaleRatio));
            base64ThumbnailImage = ImageUtil.BitmapSourceToBase64(transformedBitmap);
        }

        /// <summary>
        /// Replaces the placement instead of composing with it: the matrix is reset to identity
        /// first. When dpiAware is false, a scale of 96/DPI is applied before the given matrix. For
        /// example, a 300-DPI bitmap is first scaled by 0.32 on each axis.
        /// </summary>
        public override void SetMatrixTransform(double m11, double m12, double m21, double m22, double offsetX, double offsetY, bool dpiAware = true)
        {
            TransformGroupBeforeRotate = new MatrixTransform();
            if (!dpiAware)
            {
                var bitmapImage = image.Source as System.Windows.Media.Imaging.BitmapSource;
                StretchImage((96.0 / bitmapImage.DpiX), (96.0 / bitmapImage.DpiY), 0, 0);
            }
            ApplyMatrixTransform(m11, m12, m21, m22, offsetX, offsetY);
        }

        public override void ApplyMatrixTransform(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
        {
            SetTransform(new MatrixTransform(new Matrix(m11, m12, m21, m22, offsetX, offsetY)));
        }

        /// <summary>
        /// Returns the six entries in the same order the Matrix constructor takes them, so
        /// ChangeAngleAndFigures can feed a saved tuple straight back through SetMatrixTransform.
        /// </summary>
        public override Tuple<double, double, double, double, double, double> GetMatrixValue()
        {
            return Tuple.Create(TransformGroupBeforeRotate.Matrix.M11, TransformGroupBeforeRotate.Matrix.M12, TransformGroupBeforeRotate.Matrix.M21, TransformGroupBeforeRotate.Matrix.M22, TransformGroupBeforeRotate.Matrix.OffsetX, TransformGroupBeforeRotate.Matrix.OffsetY);
        }

        /// <summary>
        /// A TransformGroup applies its children in order, so the new transform acts after the
        /// existing placement. For example, an existing translate of (10, 0) followed by a scale of
        /// 2 about the origin maps (0, 0) to (20, 0). The product is read before it is assigned, so
        /// the matrix may safely appear inside its own group.
        /// </summary>
        private void SetTransform(Transform transform)
        {
            var transGroup = new TransformGroup();
            transGroup.Children.Add(TransformGroupBeforeRotate);
            transGroup.Children.Add(transform);
            TransformGroupBeforeRotate.Matrix = transGroup.Value;
        }

        private void TranslateImage(double x, double y)
        {
            SetTransform(new TranslateTransform(x, y));
        }

        private void StretchImage(double scaleX, double scaleY, double centerX, double centerY)
        {
            SetTransform(new ScaleTransform(scaleX, scaleY, centerX, centerY));
        }

        /// <summary>
        /// Uses the bounds under the placement matrix only, paired with the form's angle, so group
        /// rotations are not included here.
        /// </summary>
        public override PathSegmentCollections Figures
        {
            get
            {
                var rotatedRect = new RotatedRect(GetBounds(), mFreeForm.Angle);
                return new PathSegmentCollections(new PathSegmentCollection[] { PathSegmentCollection.FromRect(rotatedRect.Rect, false) });
            }
        }

        /// <summary>
        /// Transforms the four image corners by the full on-screen matrix, so the outline follows
        /// the form rotation and every enclosing group rotation.
        /// </summary>
        public override PathSegmentCollections ActualFigures
        {
            get
            {
                var rect = new ScanCanvas.Structures.Rect(0, 0, image.Width, image.Height);
                var matrix = (GetActualTransform().ToTransform() as ScanCanvas.Geometry.MatrixTransform).Matrix;
                return new PathSegmentCollections(new PathSegmentCollection[] { PathSegmentCollection.FromRect(rect, false) }).TransformBy(matrix);
            }
        }

        public override bool IsImage => true;

        public override void ChangeAngleAndFigures(double angle, IRestoreData restoreData)
        {
            SetMatrixTransform(restoreData.Matrix.Item1, restoreData.Matrix.Item2, restoreData.Matrix.Item3, restoreData.Matrix.Item4, restoreData.Matrix.Item5, restoreData.Matrix.Item6, true);
        }

        /// <summary>
        /// Gives the clone its own copy of the placement matrix, so later moves of one element do
        /// not shift the other.
        /// </summary>
        public override IFigure Clone(IManager manager, bool addToCanvas = true)
        {
            var info = (ImageElement)base.Clone(manager, addToCanvas);
            info.TransformGroupBeforeRotate = TransformGroupBeforeRotate.Clone();
            return info;
        }

        public override ScanCanvas.Structures.Rect GetBounds()
        {
            return GetBounds(TransformGroupBeforeRotate);
        }

        public override ScanCanvas.Structures.Rect GetActualBounds()
        {
            return GetBounds(GetActualTransform());
        }

        /// <summary>
        /// Returns the axis-aligned box around the transformed image rect; a rotated transform
        /// therefore gives a box larger than the image. Returns an empty rect when there is no
        /// image.
        /// </summary>
        private ScanCanvas.Structures.Rect GetBounds(Transform transform)
        {
            if (image == null)
            {
                return new ScanCanvas.Structures.Rect();
            }
            var rect = new Rect(0, 0, image.Width, image.Height);
            var bounds = transform.TransformBounds(rect);
            return bounds.ToRect();
        }

        public override void RotateBy(bool isRotating, double angle, DoublePoint centerPoint)
        {
        }

        private DoublePoint GetRelationalPoint(double absolutePointX, double absolutePointY, PointPosition cardinalPoint)
        {
            var bounds = GetBounds();
            switch (cardinalPoint)
            {
                case PointPosition.UpperLeft:
                    {
                        return new DoublePoint(absolutePointX - bounds.Left, absolutePointY - bounds.Top);
                    }
                case PointPosition.UpperCenter:
                    {
                        return new DoublePoint(absolutePointX - bounds.CenterPoint.X, absolutePointY - bounds.Top);
                    }
                case PointPosition.UpperRight:
                    {
                        return new DoublePoint(absolutePointX - bounds.Right, absolutePointY - bounds.Top);
                    }
                case PointPosition.MiddleLeft:
                    {
                        return new DoublePoint(absolutePointX - bounds.Left, absolutePointY - bounds.CenterPoint.Y);
                    }
                case PointPosition.MiddleRight:
                    {
                        return new DoublePoint(absolutePointX - bounds.Right, absolutePointY - bounds.CenterPoint.Y);
                    }
                case PointPosition.DownLeft:
                    {
                        return new DoublePoint(absolutePointX - bounds.Left, absolutePointY - bounds.Bottom);
                    }
                case PointPosition.DownCenter:
                    {
                        return new DoublePoint(absolutePointX - bounds.Left, absolutePointY - bounds.Bottom);
                    }
                case PointPosition.DownRight:
                    {
                        return new DoublePoint(absolutePointX - bounds.Left, absolutePointY - bounds.Bottom);
                    }
                default:
                    {
                        throw new ArgumentException();
                    }
            }
        }

        private RotateTransform GetRotateTransform(double angle, double centerPointX, double centerPointY)
        {
            var bounds = GetBounds();
            var relativePoint = GetRelationalPoint(centerPointX, centerPointY, PointPosition.UpperLeft);
            return new RotateTransform
            {
                CenterX = relativePoint.X,
                CenterY = relativePoint.Y,
                Angle = angle
            };
        }

        private Transform GetActualTransform()
        {
            return GetActualTransform(OwnerForm.Angle, GetBounds().CenterPoint, OwnerForm);
        }

        /// <summary>
        /// Order matters: placement first, then the form's own rotation about centerPoint, then
        /// each enclosing group found by FindMultipleObjects, walking outward until it returns
        /// null. Each group with a non-zero angle rotates about that group's centre. Zero angles
        /// add no child.
        /// </summary>
        private Transform GetActualTransform(double angle, DoublePoint centerPoint, IScanCanvasObject scanCanvasObject)
        {
            var transGroup = new TransformGroup();
            transGroup.Children.Add(TransformGroupBeforeRotate);
            if (angle != 0)
            {
                transGroup.Children.Add(new RotateTransform(angle, centerPoint.X, centerPoint.Y));
            }
            var obj = Manager.GroupManager.FindMultipleObjects(scanCanvasObject);
            while (obj != null)
            {
                if (obj.Angle != 0)
                {
                    centerPoint = obj.CenterPoint;
                    transGroup.Children.Add(new RotateTransform(((IScanCanvasObject)obj).Angle, centerPoint.X, centerPoint.Y));
                }
                obj = Manager.GroupManager.FindMultipleObjects(obj);
            }

            return transGroup;
        }

        /// <summary>
        /// While a stretch is in progress, the preview transform from BeginStretch and
        /// StretchByRate is shown instead of the computed one.
        /// </summary>
        public override void UpdateToActualFigure(double angle, DoublePoint centerPoint, IScanCanvasObject scanCanvasObject)
        {
            Transform transform;
            if (tempTransform != null)
            {
                transform = tempTransform;
            }
            else
            {
                transform = GetActualTransform(angle, centerPoint, scanCanvasObject);
            }
            image.RenderTransform = transform;
            image.UpdateLayout();
        }

        /// <summary>
        /// Converts the deltas to canvas units and appends a translation to the placement matrix.
        /// </summary>
        public override void InnerMoveBy(double dx, double dy, UnitConverter.Unit unit, bool isStretching, bool isMoving)
        {
            var bounds = GetBounds();
            TranslateImage(UnitConverter.ToSC(dx, unit), UnitConverter.ToSC(dy, unit));
        }

        /// <summary>
        /// Scales about the origin of the placement. When isStretching is set, any pending preview
        /// is dropped first, so the display falls back to the computed transform.
        /// </summary>
        public override void StretchByRate(double scaleX, double scaleY, bool isStretching, PointPosition pos, DoublePoint oldPoint)
        {
            if (isStretching)
            {
                tempTransform = null;
            }
            StretchImage(scaleX, scaleY, 0, 0);
        }

        /// <summary>
        /// Accumulates onto the preview started by BeginStretch. It rotates back by the element's
        /// angle about its centre, scales about the fixed point mapped into that unrotated frame,
        /// then rotates forward again. This makes the scale follow the element's own axes rather
        /// than the canvas axes.
        /// </summary>
        public override void StretchByRate(double scaleX, double scaleY, DoublePoint fixPoint, double rotationAngle)
        {
            var transGroup = new TransformGroup();
            transGroup.Children.Add(tempTransform);
            var center = GetBounds().CenterPoint;
            var stretFixPoint = (rotationAngle == 0) ? fixPoint : fixPoint.RotateAround(-rotationAngle, center);
            if (rotationAngle != 0)
            {
                transGroup.Children.Add(new RotateTransform(-rotationAngle, center.X, center.Y));
            }
            transGroup.Children.Add(new ScaleTransform(scaleX, scaleY, stretFixPoint.X, stretFixPoint.Y));
            if (rotationAngle != 0)
            {
                transGroup.Children.Add(new RotateTransform(rotationAngle, center.X, center.Y));
            }
            tempTransform = transGroup;
        }

        public override ScanCanvas.Geometry.PathGeometry GetActualPathGeometry(bool isRotating, bool isStretching, bool isMoving, DoublePoint centerPoint, IScanCanvasObject scanCanvasObject)
        {
            return new ScanCanvas.Geometry.PathGeometry(Figures.Figures);
        }

        public override void BeginRotate(bool isRotating, bool isStretching, bool isMoving, DoublePoint centerPoint, IScanCanvasObject scanCanvasObject)
        {
        }

        public override void EndRotate()
        {
        }

        public override void BeginMoving(bool isRotating, bool isStretching, bool isMoving, DoublePoint centerPoint, IScanCanvasObject scanCanvasObject)
        {
        }

        public override void EndMoving()
        {
        }

        /// <summary>
        /// Seeds the preview with the current full transform, so the StretchByRate overload with a
        /// fixed point has a base to compose onto.
        /// </summary>
        public override void BeginStretch(bool isRotating, bool isStretching, bool isMoving, DoublePoint centerPoint, IScanCanvasObject scanCanvasObject)
        {
            tempTransform = GetActualTransform(OwnerForm.Angle, centerPoint, scanCanvasObject);
        }

        public override void EndStretch()
        {
            tempTransform = null;
        }

        /// <summary>
        /// Bakes the preview plus a final rotation into the placement matrix and clears the
        /// preview, so later transforms start from the committed result.
        /// </summary>
        public override void EndStretch(double rotationAngle, DoublePoint center)
        {
            var group = new TransformGroup();
            group.Children.Add(tempTransform);
            group.Children.Add(new RotateTransform(rotationAngle, center.X, center.Y));
            TransformGroupBeforeRotate.Matrix = group.Value;
            tempTransform = null;
        }
        /// <summary>
        /// Non-null only between BeginStretch and an EndStretch, or until StretchByRate with
        /// isStretching clears it.
        /// </summary>
        Transform tempTransform;

        /// <summary>
        /// Rebuilds from Base64Image, which after a clip or crop holds the cut bitmap rather than
        /// the original data.
        /// </summary>
        protected override IFigure AddFigure(IManager manager)
        {
            return manager.FigureBuilder.Build(FigureType.Image, Base64Image);
        }

        private System.Windows.Controls.Image image
        {
            get
            {
                return mShape as System.Windows.Controls.Image;
            }
            set
            {
                mShape = image;
            }
        }

        /// <summary>
        /// Arguments are in the owner form's coordinates and are mapped proportionally onto the
        /// source bitmap. For example, a form width of 200 and a source width of 1000 turn x = 50
        /// into 250. Results are truncated to whole pixels before cropping.
        /// </summary>
        public override void ClipImage(double x, double y, double w, double h)
        {
            double oriX = (x / base.OwnerForm.Width) * image.Source.Width;
            double oriY = (y / base.OwnerForm.Height) * image.Source.Height;
            double oriW = (w / base.OwnerForm.Width) * image.Source.Width;
            double oriH = (h / base.OwnerForm.Height) * image.Source.Height;
            var croppedBitmap = new CroppedBitmap(image.Source as BitmapSource, new Int32Rect((int)oriX, (int)oriY, (int)oriW, (int)oriH));
            base64Image = ImageUtil.BitmapSourceToBase64(croppedBitmap);
            image.Source = croppedBitmap;
            image.Width = oriW;
            image.Height = oriH;
            UpdateThumbnail();
        }

        /// <summary>
        /// The full on-screen transform is baked into the placement matrix with the form angle set
        /// to zero. That transform, with a DPI scale in front, is then inverted to bring the crop
        /// geometry into bitmap pixel space. The geometry is intersected with the image and snapped
        /// to device pixels, and the path filled with the bitmap is rendered into a new source. The
        /// element is moved by the canvas-space offset of the cut's top-left corner so the cut part
        /// stays in place.
        /// </summary>
        public override void CropImage(ScanCanvas.Geometry.PathGeometry geo)
        {
            var tempAngle = OwnerForm.Angle;
            var transform = GetActualTransform().CloneCurrentValue();
            OwnerForm.Angle = 0;

            TransformGroupBeforeRotate.Matrix = transform.Value; // 回転、中心移動変換をTransformGroupBeforeRotateに保存する。
            var dpiX = (image.Source as System.Windows.Media.Imaging.BitmapSource).DpiX;
            (transform as TransformGroup).Children.Insert(0, new ScaleTransform(dpiX / 96, dpiX / 96));// ビットマップをUIElementとして見なすので、これだとDPIが反映されたままになるので、削除し、あとで反映させる。
            geo.Transform = transform.Inverse.ToTransform();
            var geoBounds = geo.GetBounds(); // geoは図形のビットマップに使われるので。領域がビットマップより大きいとDrawImageされないので、あらかじめ交差判定し、交差領域を切り抜く
            var imgRect = new ScanCanvas.Structures.Rect(0, 0, image.Source.Width, image.Source.Height);
            var intersectRect = ScanCanvas.Structures.Rect.Intersect(geoBounds, imgRect);
            intersectRect.Left = RoundByDpi(intersectRect.Left, dpiX);
            intersectRect.Top = RoundByDpi(intersectRect.Top, dpiX);
            geo.Transform = new ScanCanvas.Geometry.TranslateTransform(-intersectRect.Left, -intersectRect.Top);
            imgRect = imgRect.Move(-intersectRect.Left, -intersectRect.Top);// 切り出す領域を中心に移動
            // An empty intersection means the crop area misses the image, so the crop is rejected
            // before any bitmap is rendered.
            if (intersectRect.Width <= 0 || intersectRect.Height <= 0)
            {
                throw new ArgumentException();
            }
            var brush = new ImageBrush()
            {
                ImageSource = image.Source,
                Stretch = Stretch.None,
                Viewport = imgRect.ToWinRect(),// VisualBrushだと座標が20%くらいしか移せなかったので。。
                ViewportUnits = BrushMappingMode.Absolute,
                TileMode = TileMode.None,
            };
            // Maps both the origin and the cut's top-left corner through the transform and takes
            // their difference, giving the shift in canvas space that includes rotation and scale.
            var movePointSrc = new MathNet.Spatial.Euclidean.Polygon2D(new MathNet.Spatial.Euclidean.Point2D[] { new MathNet.Spatial.Euclidean.Point2D(0, 0), intersectRect.TopLeft.ToPoint2D() });
            movePointSrc = transform.ToTransform().Convert(movePointSrc);
            var bvector = movePointSrc.Vertices.ElementAt(1) - movePointSrc.Vertices.ElementAt(0);
            InnerMoveBy(bvector.X, bvector.Y, UnitConverter.Unit.SC, false, false); // 逆変換行列から構築した行列で移動しているので。実寸値で移動させる。
            var path = new System.Windows.Shapes.Path()
            {
                Data = new ScanCanvas.Geometry.PathGeometry(geo.Figures).ToNativePathGeometry(),
                Fill = brush,
            };
            var source = ImageUtil.CreateImage(path, dpiX);
            base64Image = ImageUtil.BitmapSourceToBase64(source);
            image.Source = source;
            Width = source.PixelWidth;
            Height = source.PixelHeight;
            image.Stretch = Stretch.Fill;

            // Re-baking with the angle negated adds a counter-rotation about the new centre. Once
            // the angle is restored, the form's rotation is then not counted a second time in the
            // placement matrix.
            OwnerForm.Angle = -tempAngle;
            transform = GetActualTransform().CloneCurrentValue(); // IsPixcelBasedがtrueで、RasterizeがRotate(90).RotateAtだと本体と描画座標がずれる現象に対する対策             
            TransformGroupBeforeRotate.Matrix = transform.Value;
            OwnerForm.Angle = tempAngle;
            UpdateThumbnail();
        }

        /// <summary>
        /// Snaps a 96-DPI coordinate to the nearest device pixel at the given DPI. For example,
        /// 10.3 at 300 DPI becomes 32.1875 pixels, rounds to 32, and returns 10.24.
        /// </summary>
        private double RoundByDpi(double value, double dpi)
        {
            return Math.Round(value * dpi / 96) * 96 / dpi;
        }
    }
}
