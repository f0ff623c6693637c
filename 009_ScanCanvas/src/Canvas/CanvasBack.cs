/*
 * Builds and maintains the background layer of a drawing canvas. It draws a paper rectangle sized
 * from the current CanvasSizeInfo, a dashed work-area outline on a separate align-mark panel, and
 * a grid, align marks, an optional mat, rulers, background images and an ink layer. Most setters
 * store a value and call CreateBackFactors, which clears the container except InkCanvas children,
 * recomputes margins so every object fits, rebuilds the paper and outline, then redraws grid,
 * marks, rulers and stored images. Init must run before anything that touches the grid, align-mark
 * or mat helpers, and SetCanvasAlignMark before any rebuild or scale change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Ink;

using ScanCanvas.Geometry;
using ScanCanvas.ImageTrace;
using ScanCanvas.Structures;
using System.IO;
using Rect = ScanCanvas.Structures.Rect;
using Point = System.Windows.Point;
using Unit = ScanCanvas.Geometry.UnitConverter.Unit;

namespace ScanCanvas.Canvas {
    public class CanvasBack : PanelWrapper, ICanvasBack {
        //--------- privates ---------
        private Rectangle mBack;
        /// <summary>
        /// Replaced on every CreateBackFactors and added to the align-mark panel rather than to
        /// this container; it stays null until the first rebuild with size info.
        /// </summary>
        private System.Windows.Controls.Canvas mWorkArea;   // 切り抜き範囲安全枠用
        private Color mLineColor;
        /// <summary>
        /// Paper fill as a packed colour value turned into a brush by ToBrush; kept so each rebuild
        /// can fill the new rectangle.
        /// </summary>
        private long mBackColor = 0xffffffff;
        private GridBack mGridBack = null;
        private AlignMark mAlignMark = null;
        private PanelWrapper mCanvasAlignMark = null;
        private CanvasMat mMat = null;
        private Ruler mRulerH = null;
        private Ruler mRulerV = null;
        private Ruler.RulerCross mRulerCross = null;
        private CanvasSizeInfo mCurrentSizeInfo = null;
        /// <summary>
        /// Held apart from mWorkArea so a visibility chosen before the outline exists is applied
        /// when CreateBackFactors creates it.
        /// </summary>
        private Visibility mCutAreaVisibility;
        /// <summary>
        /// When null, StrokeThickness falls back to Owner.OnePixel.
        /// </summary>
        private double? customStrokeThickness = null;
        private bool mBorderVisible = false;
        private long mBorderColor;
        private CanvasBackLineType mBorderType;
        private CanvasBackLineType mGridType;
        private Unit mRulerUnit = Unit.MM;
        private RulerIndicaterPosition mRulerIndicaterPosition;
        private int mRulerScale = 1;
        /// <summary>
        /// Every image drawn so far; CreateBackFactors removes their elements with the rest of the
        /// container and then replays this list.
        /// </summary>
        private List<BackgroundImageData> imageList = new List<BackgroundImageData>();
        public InkCanvasDraw InkCanvasData = null;

        //--------- publics ---------
        public Rectangle Back {
            get { return mBack; }
        }

        /// <summary>
        /// Gives CanvasSizeInfo.None instead of null before any size has been set.
        /// </summary>
        public CanvasSizeInfo CurrentSizeInfo {
            get {
                if( mCurrentSizeInfo == null ) {
                    return CanvasSizeInfo.None;
                }
                return mCurrentSizeInfo;
            }
        }
        /// <summary>
        /// Space added on each side of the paper, computed by CreateBackFactors so objects outside
        /// the paper stay on the panel.
        /// </summary>
        protected DoublePoint CanvasMargin { get; private set; }
        public Rect WorkArea { get; private set; }
        /// <summary>
        /// Identical to WorkArea, since DistanceFromOrigin is always zero.
        /// </summary>
        public Rect WorkAreaFromCanvasOrigin {
            get { return this.WorkArea; }
        }
        public Figure.PathSegmentCollection WorkAreaGeometry {
            get { return Owner.WorkAreaGeometry; }
        }
        /// <summary>
        /// The cast gives null when the canvas is not a PanelWrapper; mAlignMark must already
        /// exist, so Init has to run first.
        /// </summary>
        public void SetCanvasAlignMark( IShapeOperatorCanvas canvas ) {
            this.mCanvasAlignMark = canvas as PanelWrapper;
            this.mAlignMark.SetCanvas( this.mCanvasAlignMark );
        }
        public Rect CanvasArea { get; private set; }
        public DoubleSize Margin { get; private set; }
        public bool GridVisible {
            get { return this.mGridBack.Visible; }
            set { this.mGridBack.Visible = value; }
        }
        /// <summary>
        /// Reports false until the outline has been built, even after the setter asked for it to be
        /// shown.
        /// </summary>
        public bool CutAreaVisible {
            get {
                if( this.mWorkArea == null ) {
                    return false;
                }
                return this.mCutAreaVisibility == Visibility.Visible;
            }
            // The choice is stored for the next rebuild and also pushed straight onto an existing
            // outline, so no rebuild is needed.
            set {
                if( value ) {
                    this.mCutAreaVisibility = Visibility.Visible;
                } else {
                    this.mCutAreaVisibility = Visibility.Hidden;
                }
                if( this.mWorkArea != null ) {
                    this.mWorkArea.Visibility = this.mCutAreaVisibility;
                }
            }
        }
        /// <summary>
        /// Assigning any value, null included, triggers a full rebuild because the thickness is
        /// baked into the paper border and the outline paths.
        /// </summary>
        public double? CustomStrokeThickness {
            set {
                this.customStrokeThickness = value;
                CreateBackFactors();
            }
        }
        /// <summary>
        /// For example, with no custom value the width is Owner.OnePixel; with 2.0 set, both border
        /// and outline use 2.0.
        /// </summary>
        public double StrokeThickness {
            get {
                return this.customStrokeThickness ?? Owner.OnePixel;
            }
        }
        public bool AlignMarkVisible {
            get { return this.mAlignMark.Visible; }
            set {
                this.mAlignMark.Visible = value;
                CreateBackFactors();
            }
        }
        public bool AlignMarkActuallyVisible {
            get { return this.mAlignMark.ActuallyVisible; }
        }
        /// <summary>
        /// This and the next three setters rebuild only when the value actually changes, so
        /// repeated assignments cost nothing.
        /// </summary>
        public bool BorderVisible {
            get { return this.mBorderVisible; }
            set {
                if( this.mBorderVisible != value ) {
                    this.mBorderVisible = value;
                    CreateBackFactors();
                }
            }
        }
        public long BorderColor {
            get { return this.mBorderColor; }
            set {
                if( this.mBorderColor != value ) {
                    this.mBorderColor = value;
                    CreateBackFactors();
                }
            }
        }
        public CanvasBackLineType BorderType {
            get { return this.mBorderType; }
            set {
                if( this.mBorderType != value ) {
                    this.mBorderType = value;
                    CreateBackFactors();
                }
            }
        }
        public CanvasBackLineType GridType {
            get { return this.mGridType; }
            set {
                if( this.mGridType != value ) {
                    this.mGridType = value;
                    CreateBackFactors();
                }
            }
        }
        /// <summary>
        /// Converts the full paper size from millimetres to SC units; returns a zero size before
        /// any size info is set.
        /// </summary>
        public DoubleSize BackSize {
            get {
                if( this.mCurrentSizeInfo == null ) {
                    return new DoubleSize( 0, 0 );
                }
                var w = ToSC( mCurrentSizeInfo.AllWidth );
                var h = ToSC( mCurrentSizeInfo.AllHeight );

                return new DoubleSize( w, h );
            }
        }
        /// <summary>
        /// Rebuilds only on a real change, since the mat is recreated inside CreateBackFactors.
        /// </summary>
        public bool MatVisible {
            get {
                return this.mMat.Visible;
            }
            set {
                if( this.mMat.Visible != value ) {
                    this.mMat.Visible = value;
                    CreateBackFactors();
                }
            }
        }
        /// <summary>
        /// True only when the mat is shown and a concrete mat type is selected.
        /// </summary>
        public bool MatEnabled {
            get { return this.MatVisible && this.Type != CanvasMatType.None; }
        }
        /// <summary>
        /// Written to the grid helper without calling CreateBackFactors.
        /// </summary>
        public double GridSize {
            get { return this.mGridBack.Size; }
            set { this.mGridBack.Size = value; }
        }
        public Unit GridSizeUnit {
            get;
            set;
        }
        /// <summary>
        /// Converts the given size to SC units before storing it, while GridSizeUnit keeps the unit
        /// the caller used.
        /// </summary>
        public void SetGridSize( double size, Unit unit ) {
            this.GridSize = UnitConverter.ToSC( size, unit );
            this.GridSizeUnit = unit;
        }
        public long GridColor {
            get { return this.mGridBack.Color; }
            set { this.mGridBack.Color = value; }
        }
        /// <summary>
        /// The existing rectangle is refilled immediately, so mBack must already exist; later
        /// rebuilds read mBackColor.
        /// </summary>
        public long BackColor {
            get { return this.mBackColor; }
            set {
                this.mBackColor = value;
                this.mBack.Fill = value.ToBrush();
            }
        }
        public CanvasMatType Type {
            get;
            set;
        }
        public CanvasMatType TypeForFCM {
            get { return CanvasMat.GetMatTypeForFCM( Type, this ); }
        }
        /// <summary>
        /// Gives the paper's top-left corner in ScrollViewer coordinates, or a zero point while
        /// there is no paper or the container is not in a presentation source.
        /// </summary>
        public DoublePoint OriginOfPixel {
            get {
                if( mBack == null || PresentationSource.FromVisual( Container ) == null ) {
                    return new DoublePoint();
                }

                var scrollView = Owner.ScrollView as ScrollViewerWrapper;
                double left = System.Windows.Controls.Canvas.GetLeft( this.mBack );
                double top = System.Windows.Controls.Canvas.GetTop( this.mBack );

                return Container.TranslatePoint( new Point( left, top ), scrollView.ScrollViewer ).ToDoublePoint();
            }
        }
        /// <summary>
        /// Rulers exist only while shown. Hiding removes and discards all three parts, so showing
        /// again builds fresh ones carrying the stored unit, scale and indicator position.
        /// </summary>
        public bool RulerVisible {
            get {
                return mRulerH != null;
            }
            set {
                if( value ) {
                    if( mRulerH == null ) {
                        CreateRuler();
                    }
                } else {
                    mRulerH?.Remove();
                    mRulerV?.Remove();
                    mRulerCross?.Remove();
                    mRulerH = null;
                    mRulerV = null;
                    mRulerCross = null;
                    return;
                }
            }
        }
        /// <summary>
        /// The unit is stored even with no rulers so CreateRuler can apply it later; the same
        /// pattern holds for the indicator position and scale below.
        /// </summary>
        public Unit RulerUnit {
            get {
                return this.mRulerUnit;
            }
            set {
                mRulerUnit = value;
                if( this.mRulerH != null ) {
                    this.mRulerH.Unit = value;
                    this.mRulerV.Unit = value;
                }
            }
        }
        /// <summary>
        /// Reads from the live vertical ruler when one exists, otherwise from the stored value.
        /// </summary>
        public RulerIndicaterPosition RulerIndicaterPositionForVertical {
            get {
                if( mRulerV == null ) {
                    return mRulerIndicaterPosition;
                }
                return mRulerV.IndicaterPositionForVertical;
            }
            set {
                this.mRulerIndicaterPosition = value;
                if( this.mRulerV != null ) {
                    this.mRulerV.IndicaterPositionForVertical = this.mRulerIndicaterPosition;
                }
            }
        }
        public int RulerScale {
            get {
                return mRulerScale;
            }
            set {
                this.mRulerScale = value;
                if( mRulerH != null ) {
                    mRulerH.Scale = value;
                    mRulerV.Scale = value;
                }
            }
        }
        /// <summary>
        /// Uses the mat canvas position while the mat is shown, since the mat then sits outside the
        /// paper.
        /// </summary>
        public DoublePoint TopLeft {
            get {
                if( this.mMat != null && this.mMat.Visible ) {
                    return this.mMat.Canvas.ScreenPos;
                }
                return this.ScreenPos;
            }
        }
        public DoublePoint DistanceFromOrigin {
            get {
                return new DoublePoint( 0, 0 );
            }
        }

        public CanvasBack( System.Windows.Controls.Canvas canvas ) : base( canvas ) { }
        public CanvasBack() { }

        protected override bool NeedEvent() {
            return false;
        }

        /// <summary>
        /// Sets defaults and creates the grid, align-mark and mat helpers. Border fields are
        /// written directly, so no rebuild runs here; the CutAreaVisible setter only records the
        /// visibility because mWorkArea is still null.
        /// </summary>
        public void Init() {
            this.CutAreaVisible = true;
            this.mLineColor = 0xffff0000L.ToWinColor();
            this.mBorderVisible = true;
            this.mBorderColor = 0xff0000ffL;
            this.mGridType = CanvasBackLineType.Dotted;
            this.mGridBack = new GridBack( this );
            this.mAlignMark = new AlignMark( this );
            this.mMat = new CanvasMat( this );
            this.mRulerUnit = Unit.MM;
            this.mRulerScale = 1;
        }

        /// <summary>
        /// Copies the stored unit, indicator position and scale into the new rulers so they match
        /// earlier settings.
        /// </summary>
        private void CreateRuler() {
            this.mRulerH = new Ruler( this.Owner.CanvasRuler, this, Ruler.RulerType.horizontal );
            this.mRulerV = new Ruler( this.Owner.CanvasRuler, this, Ruler.RulerType.vertical );
            this.mRulerCross = new Ruler.RulerCross( this.Owner.CanvasRuler );
            this.mRulerH.Unit = this.mRulerUnit;
            this.mRulerV.Unit = this.mRulerUnit;
            this.mRulerV.IndicaterPositionForVertical = mRulerIndicaterPosition;
            this.mRulerH.Scale = mRulerScale;
            this.mRulerV.Scale = mRulerScale;
        }

        /// <summary>
        /// Passes the new scale to the mat and align-mark panel and clears the grid and marks
        /// before the rebuild redraws them at the new scale.
        /// </summary>
        protected override void ScaleChanged() {
            this.mMat.Scale = this.Scale;
            this.mCanvasAlignMark.Scale = this.Scale;
            this.mGridBack.Clear();
            this.mAlignMark.Clear();

            CreateBackFactors();
        }

        /// <summary>
        /// Treats the value as millimetres and converts it to SC units.
        /// </summary>
        private static double ToSC( double value ) {
            return UnitConverter.ToSC( value, Unit.MM );
        }

        public void AddMat( CanvasMatType type, string filename, string resourceName ) {
            this.mMat.AddMat( type, filename, resourceName );
        }
        public void AddMat( CanvasMatType type, string filename, string resourceName, double marginX, double marginY, Unit unit ) {
            this.mMat.AddMat( type, filename, resourceName, marginX, marginY, unit, UriKind.Relative );
        }

        /// <summary>
        /// Reads the Canvas.Left and Canvas.Top attached values with ActualWidth and ActualHeight,
        /// so it is called only after Update has run.
        /// </summary>
        private static Rect GetBoundsRect( Shape shape ) {
            var left = System.Windows.Controls.Canvas.GetLeft( shape );
            var top = System.Windows.Controls.Canvas.GetTop( shape );

            return new Rect( left, top, shape.ActualWidth, shape.ActualHeight );
        }

        /// <summary>
        /// Rebuilds the whole background. The order matters: margins fix this panel's size, size
        /// and offset fix where the paper goes, and the grid, marks, rulers, images and ink layer
        /// all depend on the new paper position.
        /// </summary>
        private void CreateBackFactors() {
            // The list is copied first because Children cannot change while being enumerated;
            // InkCanvas children are kept so strokes survive rebuilds, while old paper, images and
            // grid elements go.
            foreach( var child in this.Container.Children.OfType<UIElement>().Where( i => !( i is InkCanvas ) ).ToList() ) {
                this.Container.Children.Remove( child );
            }

            this.mAlignMark.Clear();

            this.Color = 0x00ffffff;
            // Without size info the rebuild stops after clearing, leaving an empty panel.
            if( this.mCurrentSizeInfo == null ) {
                return;
            }

            mMat.CreateMat( this.Type );

            // 紙の外径
            var father = ToSC( this.mCurrentSizeInfo.AllWidth );
            var fatherh = ToSC( this.mCurrentSizeInfo.AllHeight );

            // 外径と原点からのマージン計算する
            double minX = 0;
            // The bounds start at the paper edges and grow to cover every object's rotated bounds
            // returned by GetAllObjects.
            double minY = 0;
            double maxX = father;
            double maxY = fatherh;
            // Each axis gets a default 16 mm extra margin that drops to zero when every object
            // lies inside the paper on that axis; rounding keeps tiny floating-point overshoots
            // from counting.
            var marginX = ToSC( 16 );
            var marginY = marginX;

            this.Owner.Owner.GetAllObjects( obj => {
                var r = obj.ObjFrame.RotatedBounds.Rect;
                if( r.Left < minX ) minX = r.Left;
                if( r.Top < minY ) minY = r.Top;
                if( r.Right > maxX ) maxX = r.Right;
                if( r.Bottom > maxY ) maxY = r.Bottom;
            } );
            if( minX >= 0 && Math.Round( maxX ) <= Math.Round( father ) ) {
                marginX = 0;
            }
            if( minY >= 0 && Math.Round( maxY ) <= Math.Round( fatherh ) ) {
                marginY = 0;
            }

            // The larger overshoot on either side is used for both sides, keeping the paper
            // centred. For example, paper 210 mm wide with an object reaching 215 mm gives max(0,
            // 5)+16 = 21 mm each side, so Width is 252 mm in SC units.
            this.CanvasMargin = new DoublePoint(
                Math.Max( Math.Abs( minX ), maxX - father ) + marginX,
                Math.Max( Math.Abs( minY ), maxY - fatherh ) + marginY );

            this.Width = father + this.CanvasMargin.X * 2;
            this.Height = fatherh + this.CanvasMargin.Y * 2;
            Update();

            // Align Mark
            this.mCanvasAlignMark.Width = this.Width;
            this.mCanvasAlignMark.Height = this.Height;

            var pos = this.Pos;
            // The paper offset is this panel's position negated plus the CanvasView origin; with a
            // mat manager it also shifts back by the paper's left and top margins. Margin records
            // the result.
            var x = -pos.X + Owner.CanvasView.X;
            var y = -pos.Y + Owner.CanvasView.Y;
            if( Owner.Owner.IsMatManager ) {
                x -= ToSC( this.mCurrentSizeInfo.MarginLeft );
                y -= ToSC( this.mCurrentSizeInfo.MarginTop );
            }
            this.Margin = new DoubleSize( x, y );

            var factor = this.StrokeThickness;
            // A new rectangle is created each time; the old one was removed with the other
            // children at the start.
            this.mBack = new Rectangle {
                Width = father,
                Height = fatherh,
                Fill = this.mBackColor.ToBrush(),
                Visibility = Visibility.Visible
            };

            if( this.mBorderVisible ) {
                this.mBack.Stroke = mBorderColor.ToBrush();
                this.mBack.StrokeThickness = factor;
                // Dotted borders use a 2-on, 2-off dash; the solid case clears any dash pattern.
                if( mBorderType == CanvasBackLineType.Dotted ) {
                    this.mBack.StrokeDashArray = 2.0.CreateDashArray( 2.0 );
                } else {
                    this.mBack.StrokeDashArray = null;
                }
            }

            this.AddShape( this.mBack, x, y );

            // 裁ち落とし範囲
            var pg = new Geometry.PathGeometry( new Figure.PathSegmentCollection[] { this.WorkAreaGeometry } );
            this.mWorkArea = new System.Windows.Controls.Canvas {
                Visibility = mCutAreaVisibility
            };
            this.mWorkArea.Children.Add( new System.Windows.Shapes.Path {
                Data = pg.ToNativePathGeometry(),
                Stroke = new SolidColorBrush( Colors.White ),
                StrokeThickness = factor,
            } );
            this.mWorkArea.Children.Add( new System.Windows.Shapes.Path {
                Data = pg.ToNativePathGeometry(),
                Stroke = new SolidColorBrush( mLineColor ),
                StrokeDashArray = 2.0.CreateDashArray( 2.0 ),
                StrokeThickness = factor,
            } );
            // Update runs before CanvasArea reads the rectangle's placement and actual size.
            this.Update();

            // Graph
            this.CanvasArea = GetBoundsRect( this.mBack );
            // WorkArea comes from the work-area geometry bounds, not from the paper rectangle.
            this.WorkArea = this.WorkAreaGeometry.GetBounds();

            this.mGridBack.GridType = this.mGridType;
            this.mGridBack.Draw();
            this.mAlignMark.Draw();

            // The outline is placed on the align-mark panel at the same offset as the paper.
            this.mCanvasAlignMark.AddShape( mWorkArea, x, y );
            this.mCanvasAlignMark.Update();

            ChangedForRuler();

            // Stored images are redrawn relative to the new paper position; their ids stay as
            // first assigned.
            foreach( var data in imageList ) {
                DrawImage( data );
            }

            // The ink layer survived the clearing step and is moved to follow the new paper.
            this.InkCanvasData?.UpdateInkCanvasPosition( mBack );
        }

        /// <summary>
        /// Public entry point: records the mat type, derives the size info, then rebuilds.
        /// </summary>
        public void CreateBackFactors( CanvasMatType type, DoubleSize freeSize ) {
            this.Type = type;
            SetCurrentSizeInfo( Type, freeSize );
            CreateBackFactors();
        }

        public void ChangedForRuler() {
            this.mRulerH?.Draw();
            this.mRulerV?.Draw();
        }

        /// <summary>
        /// Free and ImageTrace use the whole free size, portrait roll feeder only its height and
        /// landscape only its width; every other type goes to GetInfo.
        /// </summary>
        private void SetCurrentSizeInfo( CanvasMatType type, DoubleSize freeSize ) {
            switch( type ) {
            case CanvasMatType.Free: mCurrentSizeInfo = CanvasSizeInfo.GetFreeInfo( freeSize ); break;
            case CanvasMatType.ImageTrace: mCurrentSizeInfo = CanvasSizeInfo.GetImageTraceMatInfo( freeSize ); break;
            case CanvasMatType.RollFeederP: mCurrentSizeInfo = CanvasSizeInfo.GetRollFeederPInfo( freeSize.H ); break;
            case CanvasMatType.RollFeederL: mCurrentSizeInfo = CanvasSizeInfo.GetRollFeederLInfo( freeSize.W ); break;
            default: mCurrentSizeInfo = CanvasSizeInfo.GetInfo( type, freeSize ); break;
            }
        }

        public DoubleSize GetMatSize( CanvasMatType type ) {
            return CanvasMat.GetMatSize( type, this );
        }

        public DoubleSize GetMatBackSize( CanvasMatType type ) {
            return this.mMat.GetMatBackSize( type, this );
        }

        public bool ContainsMatConfig( CanvasMatType type ) {
            return this.mMat.ContainsMatConfig( type );
        }

        public void SetRulerUnit( Unit unit ) {
            this.RulerUnit = unit;
        }

        /// <summary>
        /// Rulers are a fixed 16 pixels thick, converted to SC units unless needSC is false; the
        /// size is zero while rulers are hidden unless force is set.
        /// </summary>
        public DoubleSize GetRulerSize( bool needSC = true, bool force = false ) {
            if( this.RulerVisible || force ) {
                if( needSC ) {
                    var w = UnitConverter.PixelToSC( 16 );
                    return new DoubleSize( w, w );
                }
                return new DoubleSize( 16, 16 );
            }
            return new DoubleSize( 0, 0 );
        }

        /// <summary>
        /// Drawing before storing gives the data its id, which the caller uses to remove just this
        /// image through ClearImage.
        /// </summary>
        public int DrawImage( IBackgroundImage backgroundImage, double left, double top, double width, double height ) {
            BackgroundImageData data = new BackgroundImageData( backgroundImage, left, top, width, height );
            DrawImage( data );

            this.imageList.Add( data );

            return data.Id;
        }
        private void DrawImage( BackgroundImageData data ) {
            data.DrawImage( this.Container, this.mBack );
        }

        /// <summary>
        /// Removes the image elements and forgets them so later rebuilds do not bring them back.
        /// </summary>
        public void ClearImage() {
            foreach( var data in this.imageList ) {
                this.Container.Children.Remove( data.Image );
            }
            this.imageList.Clear();
        }

        /// <summary>
        /// Removes the first entry with the id; the break is required because a List cannot be
        /// changed while foreach walks it.
        /// </summary>
        public void ClearImage( int id ) {
            foreach( var data in this.imageList ) {
                if( data.Id == id ) {
                    this.Container.Children.Remove( data.Image );
                    this.imageList.Remove( data );
                    break;
                }
            }
        }

        public event SCMouseEventHandler InkCanvasMouseLeftButtonUp;
        /// <summary>
        /// Any existing ink layer is removed before the new one is created and attached to the
        /// paper.
        /// </summary>
        public void CreateInkCanvas( double left, double top, double width, double height ) {

            if( this.InkCanvasData != null ) {
                ClearInkCanvas();
            }

            this.InkCanvasData = new InkCanvasDraw( left, top, width, height, Owner.Owner );
            this.InkCanvasData.MouseLeftButtonUp += Data_MouseLeftButtonUp;

            AddInkCanvasData();
        }


        /// <summary>
        /// InkCanvas用。フレームを追加する
        /// </summary>
        private void AddInkCanvasData() {
            this.InkCanvasData.AddInkCanvasData( this.Container, mBack );
        }

        /// <summary>
        /// InkCanvasの種類を変更する
        /// </summary>
        /// <param name="InkCanvasMode">InkCanvasのモード</param>
        /// <param name="drawWidth">線の太さ</param>
        /// <param name="drawHeight">線の高さ</param>
        /// <param name="drawColor">線の色</param>
        public void ChangeInkCanvasMode( ImageTraceUtils.InkCanvasMode InkCanvasMode, int drawWidth, int drawHeight, string drawColor ) {
            this.InkCanvasData.ChangeMode( InkCanvasMode, drawWidth, drawHeight, drawColor );
        }


        /// <summary>
        /// InkCanvasをクリアする
        /// </summary>
        public void ClearInkCanvas() {
            // Removes every InkCanvas child, the only kind CreateBackFactors leaves in place, and
            // drops the data.
            foreach( UIElement child in this.Container.Children.OfType<InkCanvas>().ToList() ) {
                this.Container.Children.Remove( child );
            }
            InkCanvasData = null;
        }

        /// <summary>
        /// Passes the ink layer's button-up event on to subscribers of InkCanvasMouseLeftButtonUp.
        /// </summary>
        private void Data_MouseLeftButtonUp( object sender, SCMouseEventArgs e ) {
            this.InkCanvasMouseLeftButtonUp( sender, e );
        }

        /// <summary>
        /// Needs an ink layer created by CreateInkCanvas.
        /// </summary>
        public byte[] GetDrawData( int width, int height, float xdpi, float ydpi ) {
            return this.InkCanvasData.GetDrawData( width, height, xdpi, ydpi );
        }
    }
    /// <summary>
    /// Holds one image element with its offset from the paper's top-left corner and its display
    /// size.
    /// </summary>
    class BackgroundImageData {
        public Image Image { get; }

        /// <summary>
        /// The constructors chain from raw bytes to a MemoryStream to a BitmapFrame; OnLoad caching
        /// decodes the whole image when the frame is created.
        /// </summary>
        public BackgroundImageData( IBackgroundImage backgroundImage, double left, double top, double width, double height ) : this( new MemoryStream( backgroundImage.Source ), left, top, width, height ) {

        }
        private BackgroundImageData( MemoryStream source, double left, double top, double width, double height ) : this( System.Windows.Media.Imaging.BitmapFrame.Create( source, System.Windows.Media.Imaging.BitmapCreateOptions.None, System.Windows.Media.Imaging.BitmapCacheOption.OnLoad ), left, top, width, height ) {

        }
        /// <summary>
        /// Stays -1 until the first draw, then takes the next number from a static counter shared
        /// by all instances.
        /// </summary>
        public int Id { get; private set; } = -1;
        private static int mId = 0;
        /// <summary>
        /// Stretch.Fill scales the picture to exactly the given width and height, whatever its
        /// aspect ratio.
        /// </summary>
        private BackgroundImageData( System.Windows.Media.Imaging.BitmapFrame source, double left, double top, double width, double height ) {
            this.Image = new Image();
            this.Image.Stretch = Stretch.Fill;
            this.Image.Source = source;

            this.left = left;
            this.top = top;
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Places the image at its offset plus the paper's Canvas position, for example paper at
        /// (50, 30) with offset (10, 5) gives (60, 35); the id is assigned only once, so redraws
        /// keep it.
        /// </summary>
        public void DrawImage( Panel panel, Rectangle back ) {
            panel.Children.Add( Image );
            System.Windows.Controls.Canvas.SetLeft( Image, this.left + System.Windows.Controls.Canvas.GetLeft( back ) );
            System.Windows.Controls.Canvas.SetTop( Image, this.top + System.Windows.Controls.Canvas.GetTop( back ) );

            this.Image.Width = this.width;
            this.Image.Height = this.height;

            if( Id == -1 ) {
                Id = mId++;
            }
        }

        /// <summary>
        /// Offset relative to the paper and display size, fixed when the object is built.
        /// </summary>
        double left;
        double top;
        double width;
        double height;
    }
}
