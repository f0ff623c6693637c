/*
 * Wraps a native macOS shape view as a canvas figure. The abstract base turns the view's mouse
 * events into figure events, engine messages and cursor checks, and keeps size, z-order,
 * visibility and transparency in step with the view. Path figures push stroke, fill, dash and
 * geometry to the view. Image figures decode a base64 bitmap once, keep a four-cornered outline in
 * the figure data, and map the bitmap onto that outline both for on-screen drawing and for PNG
 * export. Most setters apply view changes through Manager.UIContext.Invoke, and Destroy ends an
 * element's use by unhooking the handler, detaching the view and clearing mShape, which most
 * members dereference.
 */
using System;
using System.IO;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using ScanCanvas.Canvas;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.InputDevices;
using ScanCanvas.Messages;
using ScanCanvas.Structures;
using ScanCanvas.Tool;
using SkiaSharp;

namespace ScanCanvas.SCUIElements
{
    /// <summary>
    /// キャンバスに置く図形（IFigure）。形は図形の層の SCLShapeView が描き、マウスイベントをエンジンに渡す
    /// </summary>
    public abstract class SCUIElement : BaseFreeFormElement
    {
        /// <summary>
        /// The native view this figure draws through; set by the constructor and cleared to null by
        /// Destroy.
        /// </summary>
        protected SCLShapeView mShape;

        /// <summary>
        /// Backing field of Transparency. PathElement.FillColor also writes it directly when the
        /// fill becomes null, which avoids going back through the Transparency setter.
        /// </summary>
        protected bool transparency = false;

        /// <summary>
        /// ImageElement reports Image; every other subclass, PathElement included, reports path.
        /// </summary>
        public override FigureType Type => this is ImageElement ? FigureType.Image : FigureType.path;

        /// <summary>
        /// ShapeMouse raises the button, double-click and move events with arguments built from the
        /// native event. SCQueryCursor lets subscribers replace the cursor that Cursor proposes.
        /// </summary>
        public override event SCMouseEventHandler MouseLeftButtonDown;
        public override event SCMouseEventHandler MouseLeftButtonUp;
        public override event SCMouseEventHandler MouseRightButtonDown;
        public override event SCMouseEventHandler MouseRightButtonUp;
        public override event SCMouseEventHandler MouseMove;
        public override event SCMouseEventHandler MouseEnter;
        public override event SCMouseEventHandler MouseLeave;
        public override event SCMouseEventHandler MouseDoubleClick;
        public override event SCQueryCursorEventHandler SCQueryCursor;
        public override event SCKeyEventHandler KeyDown;
        public override event SCKeyEventHandler KeyUp;

        public SCLShapeView NativeShape => mShape;

        /// <summary>
        /// The as cast gives null when the view is not a T; FromUIElement relies on this with
        /// NSView.
        /// </summary>
        public override T GetNativeShape<T>() { return mShape as T; }

        protected SCUIElement(IManager manager, SCLShapeView shape)
            : base(manager)
        {
            mShape = shape;
            mShape.HitWidth = 6;
            // From here on the view's mouse events reach ShapeMouse. SetSelectable swaps this
            // handler in and out, and Destroy clears it.
            mShape.MouseHandler = ShapeMouse;
            Transparency = false;
            StrokeMiterLimit = 1;
            Locked = false;
        }

        /// <summary>
        /// Lets the engine raise MouseLeftButtonUp with arguments it already has, without a native
        /// event.
        /// </summary>
        public override void OnMouseLeftButtonUp(object sender, SCMouseEventArgs e)
        {
            MouseLeftButtonUp?.Invoke(this, e);
        }

        /// <summary>
        /// 図形のビューのマウスイベント（処理済みなら true）
        /// </summary>
        private bool ShapeMouse(NSEvent e)
        {
            // Ignored events, or a figure with no mFreeForm, are reported as unhandled and raise
            // nothing.
            if (IgnoreEvent || mFreeForm == null)
                return false;
            var args = MouseDevice.CreateMouseArgs(Manager, mShape, e);
            switch (e.Type)
            {
                case NSEventType.LeftMouseDown:
                    // The message is sent before the lock check, so clicks on a locked figure
                    // still reach the engine while the figure's own events stay silent.
                    Manager.MessageCenter.Send(new SCObjectMessage_MouseLeftButtonDown());
                    if (mFreeForm.Locked)
                        return false;
                    // The second click of a double click raises MouseDoubleClick instead of
                    // MouseLeftButtonDown; a first or third click (ClickCount 1 or 3) raises
                    // MouseLeftButtonDown.
                    if (e.ClickCount == 2)
                        MouseDoubleClick?.Invoke(this, args);
                    else
                        MouseLeftButtonDown?.Invoke(this, args);
                    break;
                case NSEventType.LeftMouseUp:
                    // A left release sends no message, and on a locked figure it raises nothing.
                    if (mFreeForm.Locked)
                        return false;
                    MouseLeftButtonUp?.Invoke(this, args);
                    break;
                case NSEventType.RightMouseDown:
                    Manager.MessageCenter.Send(new SCObjectMessage_MouseRightButtonDown());
                    if (mFreeForm.Locked)
                        return false;
                    MouseRightButtonDown?.Invoke(this, args);
                    break;
                case NSEventType.RightMouseUp:
                    Manager.MessageCenter.Send(new SCObjectMessage_MouseRightButtonUp());
                    // The cursor is rechecked before the lock test, so a locked figure still gets
                    // its cursor updated after a right click.
                    Manager.ToolManager.GetTool<ToolSelect>().CheckCursor(mFreeForm, args);
                    if (mFreeForm.Locked)
                        return false;
                    MouseRightButtonUp?.Invoke(this, args);
                    break;
                // Moves and drags have no lock check: the cursor is rechecked and MouseMove raised
                // even on a locked figure.
                case NSEventType.LeftMouseDragged:
                case NSEventType.MouseMoved:
                    Manager.ToolManager.GetTool<ToolSelect>().CheckCursor(mFreeForm, args);
                    MouseMove?.Invoke(this, args);
                    // With no MouseMove subscriber the move is reported handled; with subscribers
                    // the result is whatever they set on args.Handled.
                    if (MouseMove == null)
                        args.Handled = true;
                    break;
            }
            // Other event types raise nothing and return args.Handled as CreateMouseArgs left it;
            // for button events the subscribers decide.
            return args.Handled;
        }

        public override CursorTypes Cursor
        {
            get
            {
                // Ignored elements ask for no cursor and skip the query.
                if (IgnoreEvent)
                    return CursorTypes.None;
                // The default proposal is Arrow for a locked figure and Size otherwise;
                // SCQueryCursor subscribers may change it.
                var args = new SCQueryCursorEventArgs { Cursor = Locked ? CursorTypes.Arrow : CursorTypes.Size };
                SCQueryCursor?.Invoke(this, args);
                // While the selection manager has any frame on, Arrow overrides the subscribers'
                // choice. For example, an unlocked figure with no subscribers gives Size normally
                // but Arrow during frame selection.
                if (Manager.SelectionManager.FrameOn != Selection.SelectingFrameOn.None)
                    args.Cursor = CursorTypes.Arrow;
                return args.Cursor;
            }
        }

        public string Name { get; set; }

        private double mWidth, mHeight;

        public override double Width
        {
            get { return mWidth; }
            // Width and Height are only stored here and are not passed to the view. The setter
            // writes through the UI context, while the getter reads the field directly.
            set { Manager.UIContext.Invoke(() => { mWidth = value; }); }
        }

        public override double Height
        {
            get { return mHeight; }
            set { Manager.UIContext.Invoke(() => { mHeight = value; }); }
        }

        public override double Angle { get; set; }

        private int mZIndex;

        /// <summary>
        /// 重なり順：層の中のビューの順に反映する
        /// </summary>
        public override int ZIndex
        {
            get { return mZIndex; }
            set
            {
                // The field is set before the reorder runs, so the sort below already sees the new
                // value.
                mZIndex = value;
                Manager.UIContext.Invoke(() =>
                {
                    var parent = mShape.Superview;
                    // A view not yet in a layer keeps only the number. It takes effect when any
                    // element in its layer later sets ZIndex, since that sort covers every
                    // sibling.
                    if (parent == null)
                        return;
                    // Sorts every subview of the layer by its element's mZIndex. Views with no
                    // SCUIElement sort as int.MinValue, so they go to the back, and OrderBy is
                    // stable, so equal values keep their present order. Example: [A(3), foreign,
                    // B(1)] becomes [foreign, B, A].
                    var ordered = parent.Subviews.OrderBy(v => (FromUIElement(v) as SCUIElement)?.mZIndex ?? int.MinValue).ToArray();
                    // The subviews are reassigned only when the order actually changes.
                    if (!ordered.SequenceEqual(parent.Subviews))
                        parent.Subviews = ordered;
                });
            }
        }

        public override bool Visible
        {
            get { return !mShape.Hidden; }
            // Visible is the inverse of the view's Hidden flag.
            set { Manager.UIContext.Invoke(() => mShape.Hidden = !value); }
        }

        public override bool Transparency
        {
            get { return transparency; }
            set
            {
                // Turning transparency on clears the fill. Turning it off does not touch the fill.
                if (transparency != value)
                {
                    transparency = value;
                    if (transparency)
                        FillColor = null;
                }
            }
        }

        public static SCUIElement FromUIElement(object obj)
        {
            if (obj == null)
                return null;
            // Linear search through mUIElements by reference to the native view. A null input, no
            // match, or a match that is not an SCUIElement all give null.
            return mUIElements.Find(elem => elem.GetNativeShape<NSView>() == obj) as SCUIElement;
        }

        public override IFigure Clone(IManager manager, bool addToCanvas = true)
        {
            // AddFigure builds a figure of the subclass's kind. Outline and crop data are copied
            // by the subclass overrides after this returns.
            IFigure newFigure = AddFigure(manager);
            if (addToCanvas)
                manager.CanvasManager.Add(newFigure);
            newFigure.OwnerForm = OwnerForm;
            newFigure.Angle = Angle;
            newFigure.ZIndex = ZIndex;
            newFigure.Visible = Visible;
            newFigure.StrokeThickness = StrokeThickness;
            newFigure.StrokeColor = StrokeColor;
            // For a path clone, a null FillColor here also marks the clone transparent.
            newFigure.FillColor = FillColor;
            return newFigure;
        }

        public override void Destroy()
        {
            // Removing the element first means FromUIElement stops finding it. The null check lets
            // Destroy run more than once.
            mUIElements.Remove(this);
            if (mShape != null)
            {
                mShape.MouseHandler = null;
                mShape.RemoveFromSuperview();
                mShape = null;
            }
        }

        public override void SetSelectable(bool canSelect)
        {
            // Without a handler, clicks and moves on the view no longer reach ShapeMouse; passing
            // true reinstates it.
            mShape.MouseHandler = canSelect ? ShapeMouse : (Func<NSEvent, bool>)null;
        }

        public override bool ContainsPoint(DoublePoint pos)
        {
            // pos is taken in the shape's own coordinates and converted to the superview's, where
            // NSView.HitTest expects its point. The result is true only if the shape view itself
            // is hit, not a subview or nothing.
            return mShape.HitTest(mShape.ConvertPointToView(pos.ToCGPoint(), mShape.Superview)) == mShape;
        }
    }

    /// <summary>
    /// パス図形
    /// </summary>
    public class PathElement : SCUIElement
    {
        public PathElement(IManager manager)
            : base(manager, new SCLShapeView())
        {
        }

        /// <summary>
        /// Path figures have no bitmap, so all three image strings are empty.
        /// </summary>
        public override string Base64Image => string.Empty;

        public override string Base64ImageTransformed => string.Empty;

        public override string Base64ThumbnailImage => string.Empty;

        private long strokeThickness;
        public override long StrokeThickness
        {
            get { return strokeThickness; }
            set
            {
                strokeThickness = value;
                // The field changes at once; the view gets the value when the UI context runs the
                // action.
                Manager.UIContext.Invoke(() => mShape.StrokeThickness = value);
            }
        }

        private long? fillColor;
        public override long? FillColor
        {
            get { return fillColor; }
            set
            {
                // Unlike the stroke setters, this setter assigns the field inside the UI action,
                // so the getter shows the new fill only after that action runs. A null fill marks
                // the figure transparent by writing the field rather than the setter. A non-null
                // fill leaves transparency as it was.
                Manager.UIContext.Invoke(() =>
                {
                    fillColor = value;
                    mShape.Fill = value?.ToNSColor();
                    if (value == null)
                        transparency = true;
                });
            }
        }

        private double[] strokeDashArray;
        public override double[] StrokeDashArray
        {
            get { return strokeDashArray; }
            set
            {
                // Lengths are multiplied by 100 and divided by mFreeForm's stroke thickness at the
                // time of setting. For example, [200, 100] with thickness 400 gives [50, 25]. With
                // a null value or no mFreeForm, the view gets no dash.
                Manager.UIContext.Invoke(() =>
                {
                    strokeDashArray = value;
                    // 線の太さ 100 あたりの長さ → 線の太さあたり
                    mShape.StrokeDashArray = value == null || mFreeForm == null ? null : value.Select(v => v * 100.0 / mFreeForm.StrokeThickness).ToArray();
                });
            }
        }

        private long strokeColor;
        public override long StrokeColor
        {
            get { return strokeColor; }
            set
            {
                strokeColor = value;
                Manager.UIContext.Invoke(() => mShape.Stroke = value.ToNSColor());
            }
        }

        public override double StrokeMiterLimit { get; set; }

        public override bool IsImage => false;

        public override void SetGeometryData(PathGeometry pathGeometry, FillRule fillRule)
        {
            // The fill rule is built into the SKPath the view draws.
            Manager.UIContext.Invoke(() => mShape.Path = pathGeometry.ToSKPath(fillRule));
        }

        public override IFigure Clone(IManager manager, bool addToCanvas = true)
        {
            var info = (PathElement)base.Clone(manager, addToCanvas);
            // The clone's outline data comes from Figures.Clone(), set after the shared
            // properties; the view's path is not rebuilt here.
            info.figures = Figures.Clone();
            return info;
        }

        protected override IFigure AddFigure(IManager manager)
        {
            // Path figures are built with an empty data string.
            return manager.FigureBuilder.Build(FigureType.path, "");
        }

        /// <summary>
        /// Clipping and cropping do nothing for path figures.
        /// </summary>
        public override void ClipImage(double x, double y, double w, double h)
        {
        }

        public override void CropImage(PathGeometry geo)
        {
        }
    }

    /// <summary>
    /// 画像図形：ビットマップ（SkiaSharp で読む）を、図形の外形（はじめは画素数の矩形）に合わせて描く
    /// </summary>
    public class ImageElement : SCUIElement
    {
        /// <summary>
        /// Kept as given so Base64Image can return it and clones can be built from the same data.
        /// </summary>
        private readonly string base64Image;
        /// <summary>
        /// Decoded once; it gives the pixel size and is what Encode draws.
        /// </summary>
        private readonly SKBitmap bitmap;

        /// <summary>
        /// 切り抜きの形（null: 切り抜きなし）
        /// </summary>
        public PathGeometry Clip { get; private set; }

        public ImageElement(IManager manager, string base64Image)
            : base(manager, new ImageShapeView())
        {
            this.base64Image = base64Image;
            // Invalid base64 throws FormatException from Convert. Data that SkiaSharp cannot
            // decode gives a null bitmap and the ArgumentException below.
            bitmap = SKBitmap.Decode(System.Convert.FromBase64String(base64Image));
            if (bitmap == null)
                throw new ArgumentException("not an image", nameof(base64Image));
            ((ImageShapeView)mShape).Image = new NSImage(NSData.FromArray(System.Convert.FromBase64String(base64Image)));
            // The figure starts at one unit per pixel: both its size and its outline are the
            // bitmap's pixel rectangle.
            Width = bitmap.Width;
            Height = bitmap.Height;
            figures.Figures.Add(PathSegmentCollection.FromRect(new Rect(0, 0, bitmap.Width, bitmap.Height), false));
            mShape.Fill = NSColor.Clear;
        }

        public override bool IsImage => true;

        public override string Base64Image => base64Image;

        /// <summary>
        /// Thumbnail with its longest side at most 256 pixels, never enlarged.
        /// </summary>
        public override string Base64ThumbnailImage => Encode(256);

        /// <summary>
        /// Full-size rendering of the image as it sits in its outline, with the crop applied.
        /// </summary>
        public override string Base64ImageTransformed => Encode(0);

        /// <summary>
        /// 外形に合わせた（maxSize が 0 でなければその大きさに縮めた）画像の PNG
        /// </summary>
        private string Encode(int maxSize)
        {
            // Corners come from ActualFigures once mFreeForm is set, otherwise from Figures.
            var corners = Corners();
            var bounds = GetActualBounds();
            // Example: bounds of 1024×512 with maxSize 256 give 256/1024 = 0.25. Bounds of 100×50
            // give 2.56, which is capped to 1 so small images are not enlarged. A maxSize of 0
            // means scale 1.
            var scale = maxSize == 0 ? 1 : Math.Min(1, maxSize / Math.Max(bounds.Width, bounds.Height));
            // The surface is the scaled bounds rounded up, at least 1×1; 1024×512 at 0.25 gives
            // 256×128.
            var info = new SKImageInfo(Math.Max(1, (int)Math.Ceiling(bounds.Width * scale)), Math.Max(1, (int)Math.Ceiling(bounds.Height * scale)));
            using (var surface = SKSurface.Create(info))
            {
                // Skia applies the later Translate to points first, so the bounds' top-left lands
                // at the origin before scaling.
                surface.Canvas.Scale((float)scale);
                surface.Canvas.Translate((float)-bounds.Left, (float)-bounds.Top);
                Draw(surface.Canvas, corners);
                using (var image = surface.Snapshot())
                using (var data = image.Encode(SKEncodedImageFormat.Png, 100))
                {
                    return System.Convert.ToBase64String(data.ToArray());
                }
            }
        }

        private void Draw(SKCanvas canvas, DoublePoint[] corners)
        {
            // Save and Restore keep the clip and image matrix from outlasting this call.
            canvas.Save();
            // The clip is applied before the image matrix, so Clip is in outline coordinates, not
            // bitmap pixels.
            if (Clip != null)
                canvas.ClipPath(Clip.ToSKPath());
            var m = ImageMatrix(corners);
            canvas.Concat(in m);
            canvas.DrawBitmap(bitmap, 0, 0);
            canvas.Restore();
        }

        /// <summary>
        /// 画素の矩形を外形の左上・右上・左下に移す変換
        /// </summary>
        private SKMatrix ImageMatrix(DoublePoint[] c)
        {
            // SKMatrix takes (scaleX, skewX, transX, skewY, scaleY, transY, perspective), so pixel
            // (W, 0) lands on corner 1 and (0, H) on corner 3. Example: a 100×50 bitmap with
            // corners (10,20), (210,20), _, (10,120) gives scale 2 on both axes and offset
            // (10,20), so (100,50) maps to (210,120). Because the map is affine, it reaches corner
            // 2 only when the outline is a parallelogram.
            return new SKMatrix(
                (float)((c[1].X - c[0].X) / bitmap.Width), (float)((c[3].X - c[0].X) / bitmap.Height), (float)c[0].X,
                (float)((c[1].Y - c[0].Y) / bitmap.Width), (float)((c[3].Y - c[0].Y) / bitmap.Height), (float)c[0].Y,
                0, 0, 1);
        }

        /// <summary>
        /// 外形の四隅（左上・右上・右下・左下。外形は左上・左下・右下・右上と回る）
        /// </summary>
        private DoublePoint[] Corners(PathSegmentCollections source = null)
        {
            // Without mFreeForm the stored Figures are used, otherwise ActualFigures.
            source = source ?? (mFreeForm == null ? Figures : ActualFigures);
            var outline = source.Figures.FirstOrDefault();
            // With no outline, or one with fewer than 3 items, the bare pixel rectangle is
            // returned.
            if (outline == null || outline.Items.Count < 3)
                return new[] { new DoublePoint(0, 0), new DoublePoint(bitmap.Width, 0), new DoublePoint(bitmap.Width, bitmap.Height), new DoublePoint(0, bitmap.Height) };
            // The start points of items 0, 3, 2 and 1 turn the outline's order (top-left,
            // bottom-left, bottom-right, top-right) into top-left, top-right, bottom-right,
            // bottom-left.
            return new[] { 0, 3, 2, 1 }.Select(i => outline.Items.ElementAt(i).StartPoint).ToArray();
        }

        /// <summary>
        /// 画素の矩形 (0, 0, 幅, 高さ) を回転前の外形に移す変換（ファイルに保存する）
        /// </summary>
        public override Tuple<double, double, double, double, double, double> GetMatrixValue()
        {
            // Read from Figures, not ActualFigures. The tuple is (m11, m12, m21, m22, offsetX,
            // offsetY), with m11 and m12 the change in x and y per pixel along the width. The
            // ImageMatrix example gives (2, 0, 0, 2, 10, 20).
            var c = Corners(Figures);
            return Tuple.Create((c[1].X - c[0].X) / bitmap.Width, (c[1].Y - c[0].Y) / bitmap.Width,
                (c[3].X - c[0].X) / bitmap.Height, (c[3].Y - c[0].Y) / bitmap.Height, c[0].X, c[0].Y);
        }

        /// <summary>
        /// 回転前の外形を、画素の矩形（dpiAware でなければ 96 dpi の大きさに縮めたもの）を変換して作る
        /// </summary>
        public override void SetMatrixTransform(double m11, double m12, double m21, double m22, double offsetX, double offsetY, bool dpiAware = true)
        {
            // With dpiAware, the outline starts from the bitmap's pixel rectangle. Otherwise it
            // starts from NSImage.Size scaled by 96/72, so 720×360 gives 960×480.
            var size = dpiAware ? new CGSize(bitmap.Width, bitmap.Height) : ((ImageShapeView)mShape).Image.Size;
            var scale = dpiAware ? 1 : 96 / 72.0;
            figures.Assign(new[] { PathSegmentCollection.FromRect(new Rect(0, 0, size.Width * scale, size.Height * scale), false) });
            // The outline is reset before ApplyMatrixTransform, so the matrix acts on the plain
            // rectangle, not on any earlier outline.
            ApplyMatrixTransform(m11, m12, m21, m22, offsetX, offsetY);
        }

        public override void UpdateToActualFigure(double angle, DoublePoint centerPoint, IScanCanvasObject scanCanvasObject)
        {
            // Corners are computed on the calling thread. The path and image transform are then
            // set in one UI action, so the outline and the drawn image change together.
            var corners = Corners();
            var path = new SKPath();
            path.AddPoly(corners.Select(p => new SKPoint((float)p.X, (float)p.Y)).ToArray(), true);
            Manager.UIContext.Invoke(() =>
            {
                mShape.Path = path;
                ((ImageShapeView)mShape).Transform = ImageMatrix(corners);
            });
        }

        public override void ClipImage(double x, double y, double w, double h)
        {
            // A rectangular clip is handled as a crop with that rectangle.
            CropImage(new PathGeometry(new[] { PathSegmentCollection.FromRect(new Rect(x, y, w, h), true) }));
        }

        public override void CropImage(PathGeometry geo)
        {
            // Clip keeps the geometry for Encode, and the view gets an SKPath of it; null removes
            // cropping on both.
            Clip = geo;
            ((ImageShapeView)mShape).Clip = geo?.ToSKPath();
        }

        public override IFigure Clone(IManager manager, bool addToCanvas = true)
        {
            // base.Clone goes through AddFigure, so the clone is a new ImageElement decoded from
            // the same base64 with a pixel-rectangle outline. That outline is replaced next with
            // Figures.Clone().
            var info = (ImageElement)base.Clone(manager, addToCanvas);
            info.figures.Assign(Figures.Clone().Figures);
            // A null Clip stays null on the clone.
            info.CropImage(Clip?.Clone());
            return info;
        }

        protected override IFigure AddFigure(IManager manager)
        {
            return manager.FigureBuilder.Build(FigureType.Image, base64Image);
        }

        /// <summary>
        /// 画像を外形に合わせて描くビュー
        /// </summary>
        class ImageShapeView : SCLShapeView
        {
            public NSImage Image { get; set; }

            /// <summary>
            /// Stays identity until UpdateToActualFigure sets the outline mapping.
            /// </summary>
            public SKMatrix Transform { get; set; } = SKMatrix.Identity;

            public SKPath Clip { get; set; }

            /// <summary>
            /// Replaces the base drawing (base.DrawRect is not called); nothing is drawn without an
            /// Image.
            /// </summary>
            public override void DrawRect(CGRect dirtyRect)
            {
                if (Image == null)
                    return;
                // The saved state is restored at the end, so this clip and transform do not carry
                // into later drawing.
                NSGraphicsContext.GlobalSaveGraphicsState();
                // The clip is added before the transform, so it is in view coordinates, like the
                // outline.
                Clip?.ToNSBezierPath().AddClip();
                // SKMatrix maps x' = ScaleX·x + SkewX·y + TransX, while CGAffineTransform(a, b, c,
                // d, tx, ty) maps x' = a·x + c·y + tx. That is why SkewY goes second and SkewX
                // third.
                var t = new NSAffineTransform { TransformStruct = new CGAffineTransform(Transform.ScaleX, Transform.SkewY, Transform.SkewX, Transform.ScaleY, Transform.TransX, Transform.TransY) };
                t.Concat();
                var pixels = Image.Representations()[0];
                // The image is drawn at one unit per pixel of its first representation, the scale
                // Transform assumes. CGRect.Empty as the source rectangle draws the whole image.
                Image.DrawInRect(new CGRect(0, 0, pixels.PixelsWide, pixels.PixelsHigh), CGRect.Empty, NSCompositingOperation.SourceOver, 1);
                NSGraphicsContext.GlobalRestoreGraphicsState();
            }
        }
    }
}
