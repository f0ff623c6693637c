/*
 * Base for free-form canvas objects (plain paths, rhinestone shapes, text and images). The point
 * lists are kept unrotated in Figure.Figures, and the rotation lives only in Angle. Every edit
 * follows the same order: change the figure or a field, mark the cached bounds stale with
 * ClearCache or ForceClearCache, then call UpdateFigure, which posts change messages when asked.
 * Interactive moves, rotates and stretches are bracketed by Begin/End calls. Between them, flags
 * (mMoving, mRotating, mStretching) and temporary bounds stand in for the real state, and those
 * flags are handed to every Figure call so it can draw the in-progress state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Geometry;
using ScanCanvas.Group;
using ScanCanvas.Messages;
using ScanCanvas.Rhinestone;
using ScanCanvas.Structures;
using ScanCanvas.Text;

namespace ScanCanvas.Figure
{
    /// <summary>
    /// FreeForm / RhinestoneFreeForm の基底。
    /// 図形(点列)は回転前の座標で Figure(IFigure).Figures に持ち、回転は Angle で持つ。
    /// </summary>
    public abstract class BaseFreeForm : BaseScanCanvasObject, IFreeForm
    {
        /// <summary>
        /// Owns the point lists and the drawing; it is null until SetFigure is called, so members
        /// that use it without a check need a figure to have been set.
        /// </summary>
        private IFigure mFigure;
        private string mName;
        private bool mVisible = true;
        private bool mLocked;
        private bool mIsPierce;
        private bool mIsGuideLine;
        private long mStrokeColor;
        private long mFillColor;
        private int mStrokeThickness;
        private TextPath mTextPath;
        private readonly Frame mFrame;

        /// <summary>
        /// Unrotated bounds cache for GetBounds; it is rebuilt when mBoundsChanged is set or it has
        /// been nulled by ForceClearCache.
        /// </summary>
        private Rect mCachedBounds;
        private bool mBoundsChanged = true;
        private bool mBoundsForGroupingChanged = true;

        /// <summary>
        /// Nesting counter for BeginUpdate/EndUpdate; IsUpdating is true while it is above zero.
        /// </summary>
        private int mUpdating;
        /// <summary>
        /// Counts nested BeginStretch calls; only the first one starts the figure stretch, and
        /// EndStretch resets it straight to zero.
        /// </summary>
        private int mStretching;
        private bool mMoving;
        private bool mRotating;
        /// <summary>
        /// Snapshots taken in BeginMoving and shifted by MoveBy while a move is under way, so
        /// bounds and group values are not recomputed on every drag step.
        /// </summary>
        private Rect mTempBounds;
        private Rect mTempBoundsWithGroup;
        private double mTempAngleWithGroup;

        protected BaseFreeForm(IManager manager, bool needMessage)
        {
            Manager = manager;
            NeedMessage = needMessage;
            mFrame = new Frame(this);
            Element = new FreeFormElement();

            // New objects take their colours, thickness and pierce spacing from the shared pen
            // setting.
            var pen = FreeFormCommonSetting.Instance.Pen;
            mStrokeColor = pen.StrokeColor;
            mFillColor = pen.FillColor;
            mStrokeThickness = pen.StrokeThickness;
            PierceSpacing = pen.PierceSize;

            LineProp = new LineProperty();
            // Any line-type or cut/draw change redraws the look and posts an Other change message.
            LineProp.LineChanged += (s, e) => UpdateFigure(UpdateElement.look, true, ChangePropOperation.Other);
        }

        #region 図形

        public IFigure Figure => mFigure;

        public virtual IFigure GetFigure()
        {
            return null;
        }

        public virtual void SetFigure(IFigure figure)
        {
            mFigure = figure;
            ClearCache();
        }

        /// <summary>
        /// 点列で初期化
        /// </summary>
        protected void Initialize(PathSegmentCollections figures)
        {
            // A null collection keeps the current points; the caches are still reset and both look
            // and points are refreshed, with no message, because this is creation.
            if (figures != null)
            {
                Figure.Figures.Assign(figures.Figures);
            }
            ForceClearCache();
            UpdateFigure(UpdateElement.look, false, ChangePropOperation.Create);
            UpdateFigure(UpdateElement.point, false, ChangePropOperation.Create);
        }

        /// <summary>
        /// 画像で初期化
        /// </summary>
        protected void InitializeImage()
        {
            ForceClearCache();
            UpdateFigure(UpdateElement.point, false, ChangePropOperation.Create);
        }

        public PathSegmentCollections Figures => Figure?.Figures;

        public bool IsBlank()
        {
            return Figure == null || Figure.IsBlank();
        }

        public PathGeometry GetActualPathGeometry()
        {
            // Passes the live interaction flags and the frame centre, so the geometry reflects any
            // move, rotate or stretch still in progress.
            return Figure.GetActualPathGeometry(mRotating, mStretching > 0, mMoving, Frame.GetCenterPoint(), this);
        }

        public PathGeometry GetPathData()
        {
            return GetActualPathGeometry();
        }

        /// <summary>
        /// 回転・グループの回転を当てた点列
        /// </summary>
        public PathSegmentCollections GetFlatten(bool excludeOverlap)
        {
            // The cast relies on the actual geometry being a PathSegmentCollections.
            var flatten = (PathSegmentCollections)GetActualPathGeometry();
            // Only text objects that already have glyphs go through OverlapPath.Exclude; the
            // figures of all its results are joined back into one collection.
            if (excludeOverlap && IsTextObject && TextPath.Glyphs != null)
            {
                var glyphs = OverlapPath.Exclude(new List<PathSegmentCollections> { flatten });
                flatten = new PathSegmentCollections(glyphs.SelectMany(g => g.Figures));
            }
            return flatten;
        }

        /// <summary>
        /// 回転を点列に焼き込んだ使い捨ての複製（角度0）、マシンの座標（FcmxPieceHeaderSection のオフセット）に置く
        /// </summary>
        public BaseFreeForm GetFlattenWithCanvasDirection()
        {
            var flatten = GetFlatten(false);
            // Cloned without messages so the throwaway copy does not notify the canvas.
            var clone = (BaseFreeForm)Clone(Manager, false);
            // Angle is zeroed because the flattened points already carry the rotation; keeping it
            // would rotate the shape twice.
            clone.Angle = 0;
            clone.Figure.Figures.Assign(flatten.Figures);
            clone.ForceClearCache();
            // Both roll-feeder mat types use the roll-feeder offsets; every other mat type uses
            // the normal header offsets, given in sc units.
            var isRollFeeder = Manager.CanvasManager.Type == CanvasMatType.RollFeederP || Manager.CanvasManager.Type == CanvasMatType.RollFeederL;
            clone.MoveBy(isRollFeeder ? Fcmx.FcmxPieceHeaderSection.RollFeederOffsetX : Fcmx.FcmxPieceHeaderSection.OffsetX, isRollFeeder ? Fcmx.FcmxPieceHeaderSection.RollFeederOffsetY : Fcmx.FcmxPieceHeaderSection.OffsetY, UnitConverter.Unit.sc);
            return clone;
        }

        public void InsertSegment(IEnumerable<IFreeFormSegment> segments)
        {
            Figure.InsertSegment(segments);
            ClearCache();
            UpdateFigure(UpdateElement.point, true, ChangePropOperation.Other);
        }

        public void ChangeAngleAndFigures(double angle, IRestoreData restoreData)
        {
            Angle = angle;
            Figure.ChangeAngleAndFigures(angle, restoreData);
            ForceClearCache();
            UpdateFigure(UpdateElement.point, true, ChangePropOperation.Other);
        }

        public void MovePointBy(double dx, double dy, IEnumerable<FreeFormPointRelation> points, IEnumerable<FreeFormPointRelation> oppositePoints)
        {
            // The screen delta is rotated by -Angle into the unrotated point space; for a
            // 90-degree object a horizontal drag becomes a vertical move of the stored points.
            var delta = new DoublePoint(dx, dy).RotateAround(-Angle, new DoublePoint(0, 0));
            // Distinct keeps a point that appears twice from being moved twice.
            foreach (var p in points.Distinct())
            {
                p.MoveTo(p.GetPoint().AddXY(delta.X, delta.Y));
            }
            // Opposite points move by the negated delta, mirroring the drag.
            foreach (var p in oppositePoints.Distinct())
            {
                p.MoveTo(p.GetPoint().SubXY(delta.X, delta.Y));
            }
            ClearCache();
            UpdateFigure(UpdateElement.point, true, ChangePropOperation.Other);
        }

        #endregion

        #region 枠・範囲

        public Frame Frame => mFrame;

        public SCObjectFrame ObjFrame => mFrame;

        public PathGeometry FramePathGeometry => ObjFrame.PathGeometry;

        public double Width => Frame.Bounds.Width;
        public double Height => Frame.Bounds.Height;

        public bool IsBoundsChanged => mBoundsChanged || mMoving;

        public bool IsBoundsForGroupingChanged => mBoundsForGroupingChanged || mMoving;

        /// <summary>
        /// 回転前の範囲
        /// </summary>
        public Rect GetBounds()
        {
            // During a move, the snapshot shifted by MoveBy is returned instead of the figure's
            // bounds.
            if (mMoving && mTempBounds != null)
            {
                return mTempBounds;
            }
            if (mBoundsChanged || mCachedBounds == null)
            {
                mCachedBounds = Figure == null ? new Rect() : Figure.GetBounds();
                mBoundsChanged = false;
            }
            return mCachedBounds;
        }

        /// <summary>
        /// グループの範囲計算に使う、回転を当てた範囲
        /// </summary>
        public Rect BoundsForGrouping()
        {
            // Reading resets the grouping flag; IsBoundsForGroupingChanged stays true while moving
            // regardless.
            mBoundsForGroupingChanged = false;
            return ObjFrame.RotatedBounds.Rect;
        }

        /// <summary>
        /// Marks both bound caches stale, drops the frame cache and also invalidates the containing
        /// group, because the group's bounds depend on this object. The cached rectangle itself is
        /// kept until GetBounds recomputes it.
        /// </summary>
        public bool ClearCache()
        {
            mBoundsChanged = true;
            mBoundsForGroupingChanged = true;
            mFrame.ClearCache();
            Manager?.GroupManager?.FindGroup(this)?.ClearCache();
            return true;
        }

        public void ForceClearCache()
        {
            // Nulls the cached rectangle as well, so GetBounds rebuilds it even if the flag was
            // already reset.
            mCachedBounds = null;
            ClearCache();
        }

        protected override void SetAngle(double value)
        {
            base.SetAngle(value);
            ClearCache();
        }

        public double GetAngleWithGroup()
        {
            // While moving, the group angle and bounds captured in BeginMoving are used.
            return mMoving ? mTempAngleWithGroup : GetAngleWithGroup(this, Manager.GroupManager, Angle);
        }

        public Rect GetBoundsWithGroup()
        {
            return mMoving ? mTempBoundsWithGroup : GetBoundsWithGroup(this, Frame.Bounds, Manager.GroupManager);
        }

        #endregion

        #region 属性

        public string Name
        {
            get { return mName; }
            set
            {
                mName = value;
                PostChangeMessage(ChangePropOperation.Other);
            }
        }

        public bool NeedMessage { get; set; }

        public abstract bool Selected { get; }

        public bool AlwaysSelected { get; set; }

        public bool IsSelectable { get; private set; } = true;

        public void SetSelectable(bool canSelect)
        {
            IsSelectable = canSelect;
            Figure?.SetSelectable(canSelect);
        }

        public bool Visible
        {
            get { return mVisible; }
            set
            {
                // Setting the current value again does nothing and posts no message.
                if (mVisible == value)
                {
                    return;
                }
                mVisible = value;
                UpdateFigure(UpdateElement.visible, true, ChangePropOperation.Other);
                ChangeParentVisible(Manager, this, value);
            }
        }

        /// <summary>
        /// Unlike the Visible setter, this always refreshes visibility, look and points, and posts
        /// no message.
        /// </summary>
        public void Show()
        {
            mVisible = true;
            UpdateFigure(UpdateElement.visible, false, ChangePropOperation.Other);
            ChangeParentVisible(Manager, this, true);
            UpdateFigure(UpdateElement.look, false, ChangePropOperation.Other);
            UpdateFigure(UpdateElement.point, false, ChangePropOperation.Other);
        }

        public bool Locked
        {
            get { return mLocked; }
            set { SetLocked(value); }
        }

        protected virtual void SetLocked(bool locked)
        {
            mLocked = locked;
            // The lock is passed to the parent group before the object redraws with a Locked
            // message.
            ChangeParentLocked(Manager.GroupManager, this, locked);
            UpdateFigure(UpdateElement.locked, true, ChangePropOperation.Other);
        }

        public IBaseSCObjectContainer Parent => Manager.FindContainer(this);

        public bool IsPathFitting => Parent is PathFittingGroup;

        public LineProperty LineProp { get; private set; }

        public FreeFormElement Element { get; private set; }

        public long StrokeColor
        {
            get { return mStrokeColor; }
            set
            {
                mStrokeColor = value;
                UpdateFigure(UpdateElement.look, true, ChangePropOperation.Other);
            }
        }

        public long FillColor
        {
            get { return mFillColor; }
            set
            {
                mFillColor = value;
                UpdateFigure(UpdateElement.look, true, ChangePropOperation.Other);
            }
        }

        public long OriginalStrokeColor => mStrokeColor;
        public long OriginalFillColor => mFillColor;

        public int StrokeThickness
        {
            get { return mStrokeThickness; }
            set
            {
                mStrokeThickness = value;
                UpdateFigure(UpdateElement.look, true, ChangePropOperation.Other);
            }
        }

        public double PierceSpacing { get; private set; }

        public virtual bool IsPierce
        {
            get { return mIsPierce; }
            set { mIsPierce = value; }
        }

        public TextPath TextPath
        {
            get { return mTextPath; }
            set
            {
                mTextPath = value;
                if (mTextPath != null)
                {
                    mTextPath.Owner = this;
                }
                UpdateFigure(UpdateElement.point, true, ChangePropOperation.Other);
            }
        }

        public bool IsTextObject => TextPath != null;
        public double TextScaleX => IsTextObject ? TextPath.ScaleX : 1d;
        public double TextScaleY => IsTextObject ? TextPath.ScaleY : 1d;

        public bool IsRhinestone => this is RhinestoneFreeForm;
        public bool IsImage => Figure != null && Figure.IsImage;
        /// <summary>
        /// ガイド線（文字の配置パス・ラインストーンの下絵など、カットしない補助線）
        /// </summary>
        public bool IsGuideLine
        {
            get { return mIsGuideLine; }
            set
            {
                mIsGuideLine = value;
                UpdateFigure(UpdateElement.look, true, ChangePropOperation.Other);
            }
        }
        /// <summary>
        /// A normal object is one that is not a rhinestone, image, guide line or text object.
        /// </summary>
        public bool IsNormalObject => !IsRhinestone && !IsImage && !IsGuideLine && !IsTextObject;
        /// <summary>
        /// Text and images are hit-tested by their bounding box rather than by their path.
        /// </summary>
        public bool HitTestByBounds => IsTextObject || IsImage;

        public bool IsGroup() => false;
        public bool IsRhinestoneGroup() => false;
        public bool IsReadyMadeRhinestoneGroup() => false;
        public bool IsOrderMadeRhinestoneGroup() => false;

        public virtual bool IsFreeForm()
        {
            return false;
        }

        public virtual IFreeForm AsFreeForm()
        {
            return null;
        }

        public IGroup AsGroup()
        {
            return null;
        }

        public IScanCanvasObject FindScanCanvasObjectByName(string name)
        {
            return Name == name ? this : null;
        }

        public void SetFillColor(long color)
        {
            FillColor = color;
        }

        public void SetStrokeColor(long color)
        {
            StrokeColor = color;
        }

        public virtual void SetLineCutDraw(LineProperty.CutDrawType cutDraw)
        {
            LineProp.CutDraw = cutDraw;
        }

        public void SetLineType(LineProperty.LineType line)
        {
            LineProp.Line = line;
        }

        public void SetStrokeThickness(double thickness, UnitConverter.Unit unit)
        {
            // The thickness is converted to sc units and rounded to an integer, for example 2.6 sc
            // becomes 3.
            StrokeThickness = (int)Math.Round(UnitConverter.ToSC(thickness, unit));
        }

        public void SetPierceSpacing(double spacing, UnitConverter.Unit unit)
        {
            PierceSpacing = UnitConverter.ToSC(spacing, unit);
            UpdateFigure(UpdateElement.look, true, ChangePropOperation.Other);
        }

        public void ChangeFontInfo(FontInfo fontInfo)
        {
            if (!IsTextObject)
            {
                return;
            }
            // Non-text objects ignore font changes; text ones rebuild their glyphs from the new
            // font.
            TextPath.FontName = fontInfo.FontName;
            TextPath.FontStyle = fontInfo.FontStyle;
            TextPath.FontWeight = fontInfo.FontWeight;
            TextPath.FontFaceName = fontInfo.FontFaceName;
            UpdateTextFigures();
        }

        public void ChangeLetterSpacing(double letterSpacing, UnitConverter.Unit unit)
        {
            if (!IsTextObject)
            {
                return;
            }
            TextPath.LetterSpacing = letterSpacing;
            TextPath.LetterSpacingUnit = unit;
            UpdateTextFigures();
        }

        /// <summary>
        /// 文字オブジェクトの形を作り直す（パスへの配置をやめた時は配置情報も外す）
        /// </summary>
        public void UpdateTextObject(bool isPathFitting)
        {
            if (!IsTextObject)
            {
                return;
            }
            // When the text is no longer fitted to a path, its fitting info is dropped before the
            // glyphs are rebuilt.
            if (!isPathFitting)
            {
                TextPath.FittingInfo = null;
            }
            UpdateTextFigures();
        }

        /// <summary>
        /// TextPath から字形を作り直して点列に反映
        /// </summary>
        private void UpdateTextFigures()
        {
            var group = Parent as PathFittingGroup;
            // Glyphs are always regenerated from TextPath, using the default text box font as the
            // fallback font argument.
            TextPath.Glyphs = Manager.TextGeometryCreator.CreateGeometryString(TextPath, Global.WindowsDefaultTextBoxFont);
            // Inside a path-fitting group the group places the glyphs, so this object's points are
            // left to that fitting step.
            if (group != null)
            {
                Manager.TextObjectCanvasManager.FittingToPath(group);
                return;
            }
            if (TextPath.Glyphs == null)
            {
                return;
            }
            // The new glyphs are placed at the current top-left, so a text edit keeps the object
            // where it was.
            var topLeft = Frame.Bounds.TopLeft;
            Figure.Figures.Assign(TextPath.Glyphs.AdjustGeometryPosition(topLeft.X, topLeft.Y).Figures);
            ForceClearCache();
            UpdateFigurePoint();
        }

        #endregion

        #region 更新・通知

        public event SCObjectEventHandler PropertyChanged;

        protected bool IsUpdating => mUpdating > 0;

        public void BeginUpdate()
        {
            mUpdating++;
        }

        public void EndUpdate()
        {
            // Extra EndUpdate calls are ignored, so the counter never goes negative.
            if (mUpdating > 0)
            {
                mUpdating--;
            }
        }

        protected void PreUpdateFigure()
        {
            ClearCache();
        }

        /// <summary>
        /// The base implementation only posts the message; subclasses override this to redraw the
        /// given element.
        /// </summary>
        protected virtual void UpdateFigure(UpdateElement element, bool postMessage, ChangePropOperation op)
        {
            if (postMessage)
            {
                PostChangeMessage(op);
            }
        }

        protected virtual void PostChangeMessage(ChangePropOperation op)
        {
            // The message-centre post is skipped for objects created without messages, but
            // PropertyChanged listeners are still raised.
            if (NeedMessage)
            {
                Manager.MessageCenter.Post(new SCObjectMessage_ChangeProperty(this, op));
            }
            PropertyChanged?.Invoke(this, new SCObjectArgs(this));
        }

        public void Update(ChangePropOperation op)
        {
            ClearCache();
            UpdateFigure(UpdateElement.point, true, op);
        }

        public void UpdateFigurePoint()
        {
            UpdateFigure(UpdateElement.point, true, ChangePropOperation.Other);
        }

        /// <summary>
        /// 穴あけ(ミシン目)表示の更新
        /// </summary>
        protected void UpdatePerforating()
        {
            // Without a figure there is nothing to update; the flattened path is passed only for
            // the perforating cut/draw type, and null otherwise.
            if (Figure == null)
            {
                return;
            }
            Figure.UpdatePerforating(LineProp.CutDraw == LineProperty.CutDrawType.Perforating ? GetFlatten(false) : null);
        }

        #endregion

        #region 移動

        public void Move(double x, double y, UnitConverter.Unit unit)
        {
            // Converts an absolute target into a delta from the current top-left; for example,
            // top-left (100, 50) and target (120, 50) in sc becomes MoveBy(20, 0).
            var pt = Frame.Bounds.TopLeft;
            MoveBy(UnitConverter.ToSC(x, unit) - pt.X, UnitConverter.ToSC(y, unit) - pt.Y, UnitConverter.Unit.sc);
        }

        public void MoveToTopLeft(DoublePoint topLeft)
        {
            Move(topLeft.X, topLeft.Y, UnitConverter.Unit.sc);
        }

        public void MoveToTopRight(DoublePoint topRight)
        {
            // The right edge is turned into a left edge by subtracting the current width.
            Move(topRight.X - Width, topRight.Y, UnitConverter.Unit.sc);
        }

        public void MoveBy(double dx, double dy, UnitConverter.Unit unit)
        {
            // Locked objects and objects without a figure ignore moves.
            if (Locked || Figure == null)
            {
                return;
            }
            // During an interactive move, the snapshots and the figure are shifted in sc units and
            // only the frame cache is cleared; no change message is posted until the move ends.
            if (mMoving)
            {
                var x = UnitConverter.ToSC(dx, unit);
                var y = UnitConverter.ToSC(dy, unit);
                mTempBounds = mTempBounds.Move(x, y);
                mTempBoundsWithGroup = mTempBoundsWithGroup.Move(x, y);
                Figure.InnerMoveBy(x, y, UnitConverter.Unit.sc, mStretching > 0, true);
                mFrame.ClearCache();
                return;
            }
            Figure.InnerMoveBy(dx, dy, unit, mStretching > 0, false);
            ClearCache();
            UpdateFigure(UpdateElement.point, true, ChangePropOperation.Move);
        }

        public void MoveByCentralCoordinate(double x, double y, UnitConverter.Unit unit)
        {
            MoveByCentralCoordinate(this, Frame.Bounds, x, y, unit);
        }

        public void BeginMoving()
        {
            // A second BeginMoving while already moving is ignored, so the snapshots from the
            // first call are kept.
            if (mMoving)
            {
                return;
            }
            mTempBounds = GetBounds();
            mTempBoundsWithGroup = GetBoundsWithGroup();
            mTempAngleWithGroup = GetAngleWithGroup();
            Figure.BeginMoving(mRotating, mStretching > 0, false, Frame.GetCenterPoint(), this);
            mMoving = true;
        }

        public void EndMoving()
        {
            if (!mMoving)
            {
                return;
            }
            mMoving = false;
            // EndMoving posts no change message of its own; the cached bounds are rebuilt from the
            // moved figure.
            mTempBounds = null;
            mTempBoundsWithGroup = null;
            Figure.EndMoving();
            ForceClearCache();
        }

        #endregion

        #region 回転

        public void Rotate(double angle)
        {
            if (Locked)
            {
                return;
            }
            // The new angle is stored, and the display is rotated by the difference only while a
            // rotation is in progress; for example, going from 30 to 45 rotates by 15.
            var diff = angle - Angle;
            Angle = angle;
            if (mRotating)
            {
                Figure.RotateBy(true, diff, Frame.GetCenterPoint());
            }
            UpdateFigure(UpdateElement.angle, true, ChangePropOperation.Rotate);
        }

        /// <summary>
        /// 親(グループ)の回転に合わせた表示の回転。グループ内の点列と角度はグループの角度に対して持つので変えない
        /// </summary>
        public void RotateBy(double angle, DoublePoint? centerPoint = null)
        {
            // The stored angle and points are left unchanged, and the frame centre is used when no
            // centre is given.
            Figure.RotateBy(mRotating, angle, centerPoint ?? Frame.GetCenterPoint());
        }

        public void BeginRotate()
        {
            Figure.BeginRotate(false, mStretching > 0, mMoving, Frame.GetCenterPoint(), this);
            mRotating = true;
        }

        public void EndRotate()
        {
            mRotating = false;
            Figure.EndRotate();
            ClearCache();
        }

        #endregion

        #region 変形

        public void BeginStretch()
        {
            if (mStretching == 0)
            {
                // Only the outermost BeginStretch starts the figure stretch.
                Figure.BeginStretch(mRotating, false, mMoving, Frame.GetCenterPoint(), this);
            }
            mStretching++;
        }

        public void EndStretch()
        {
            EndStretch(Angle, Frame.GetCenterPoint());
        }

        public virtual void EndStretch(double rotationAngle, DoublePoint center)
        {
            // EndStretch without a matching BeginStretch does nothing, and one call ends all
            // nested begins.
            if (mStretching == 0)
            {
                return;
            }
            mStretching = 0;
            Figure.EndStretch(rotationAngle, center);
            ForceClearCache();
            UpdateFigure(UpdateElement.point, true, ChangePropOperation.Stretch);
        }

        /// <summary>
        /// 伸縮中（グループの伸縮）: 固定点と回転角を指定した倍率変形
        /// </summary>
        public void StretchByRate(double scaleX, double scaleY, DoublePoint fixPoint, double rotationAngle)
        {
            if (Locked)
            {
                return;
            }
            Figure.StretchByRate(scaleX, scaleY, fixPoint, rotationAngle);
            ForceClearCache();
        }

        /// <summary>
        /// pos の反対側を固定して倍率変形（回転していても固定点は画面上で動かない）
        /// </summary>
        public void StretchByRate(double scaleX, double scaleY, PointPosition pos)
        {
            if (Locked || Figure == null)
            {
                return;
            }
            // The fixed point is taken on the unrotated bounds, and its screen position is found
            // by rotating it about the bounds centre.
            var bounds = Frame.Bounds;
            var fix = bounds.GetPoint(pos);
            var oldFix = fix.RotateAround(Angle, bounds.CenterPoint);

            Figure.StretchByRate(scaleX, scaleY, false, pos, fix);
            ForceClearCache();

            // Stretching moves the bounds centre, which moves the rotated fix point; the figure is
            // shifted back by the difference. At Angle 0 both points are equal and no shift
            // happens.
            var newFix = fix.RotateAround(Angle, Frame.Bounds.CenterPoint);
            if (newFix != oldFix)
            {
                Figure.InnerMoveBy(oldFix.X - newFix.X, oldFix.Y - newFix.Y, UnitConverter.Unit.sc, false, false);
                ForceClearCache();
            }
            UpdateFigure(UpdateElement.point, true, ChangePropOperation.Stretch);
        }

        public void StretchBySize(double width, double height, PointPosition pos, UnitConverter.Unit unit)
        {
            var bounds = Frame.Bounds;
            var w = UnitConverter.ToSC(width, unit);
            var h = UnitConverter.ToSC(height, unit);
            // A zero width or height keeps that axis at scale 1 instead of dividing by zero; a
            // width of 200 sc resized to 300 sc gives a scale of 1.5.
            var scaleX = bounds.Width == 0 ? 1 : w / bounds.Width;
            var scaleY = bounds.Height == 0 ? 1 : h / bounds.Height;
            StretchByRate(scaleX, scaleY, pos);
        }

        public void StretchByRateFromOrigin(double scaleX, double scaleY)
        {
            if (Locked || Figure == null)
            {
                return;
            }
            // Scales about the canvas origin (0, 0), so positions scale along with the size.
            Figure.StretchByRate(scaleX, scaleY, false, PointPosition.TopLeft, new DoublePoint(0, 0));
            ForceClearCache();
            UpdateFigure(UpdateElement.point, true, ChangePropOperation.Stretch);
        }

        public DoubleSize StretchSizeByMoveSelectionPoint(double x, double y, PointPosition position)
        {
            var fixPosition = position.OppositeSide();
            var fixPoint = ObjFrame.GetPoint(fixPosition);
            var bounds = Frame.Bounds;
            // The dragged handle is rotated back into unrotated space; the opposite handle stays
            // fixed, and zero-sized axes are flagged so they are not scaled.
            var moved = new DoublePoint(x, y).RotateAround(-Angle, bounds.CenterPoint);
            return CalcSizeWhenMoveSelectionPointTo(fixPoint.X, fixPoint.Y, moved.X, moved.Y, fixPosition, bounds, bounds.Width != 0, bounds.Height != 0);
        }

        public void FlipHorizontal()
        {
            Flip(-1, 1);
            TextPath?.ChangeFlipHorizontal();
        }

        public void FlipVertical()
        {
            Flip(1, -1);
            TextPath?.ChangeFlipVertical();
        }

        private void Flip(double scaleX, double scaleY)
        {
            if (Locked || Figure == null)
            {
                return;
            }
            var center = Frame.Bounds.CenterPoint;
            // Mirrors about the bounds centre with a -1 scale on one axis.
            Figure.StretchByRate(scaleX, scaleY, false, PointPosition.TopLeft, center);
            // Mirroring reverses the rotation direction; for example, 30 becomes 330, and 0 stays
            // 0.
            Angle = (360 - Angle) % 360;
            ForceClearCache();
            UpdateFigure(UpdateElement.point, true, ChangePropOperation.Stretch);
        }

        #endregion

        #region 複製・削除

        public abstract IScanCanvasObject Clone(IManager manager, bool needMessage);

        /// <summary>
        /// 指定したFreeFormの内容を写す（図形がなければ複製して持つ）
        /// </summary>
        public virtual void Assign(BaseFreeForm freeForm)
        {
            // A form without a figure gets its own clone of the source figure; otherwise the
            // source points are cloned and copied into the existing figure.
            if (Figure == null)
            {
                var figure = freeForm.Figure.Clone(Manager, NeedMessage);
                SetFigure(figure);
            }
            else
            {
                Figure.Figures.Assign(freeForm.Figure.Figures.Clone().Figures);
            }
            // Fields are written directly rather than through the setters, so no per-property
            // update or message runs. base.SetAngle skips the override's ClearCache, and a single
            // ForceClearCache plus the create updates follow at the end.
            mName = freeForm.Name;
            base.SetAngle(freeForm.Angle);
            mStrokeColor = freeForm.mStrokeColor;
            mFillColor = freeForm.mFillColor;
            mStrokeThickness = freeForm.mStrokeThickness;
            PierceSpacing = freeForm.PierceSpacing;
            mIsPierce = freeForm.mIsPierce;
            mIsGuideLine = freeForm.mIsGuideLine;
            mVisible = freeForm.Visible;
            LineProp.CutDraw = freeForm.LineProp.CutDraw;
            LineProp.Line = freeForm.LineProp.Line;
            AlwaysSelected = freeForm.AlwaysSelected;
            IsSelectable = freeForm.IsSelectable;
            // The text path is cloned with this object as its new owner.
            mTextPath = freeForm.TextPath?.Clone(this);
            ForceClearCache();
            UpdateFigure(UpdateElement.look, false, ChangePropOperation.Create);
            UpdateFigure(UpdateElement.point, false, ChangePropOperation.Create);
        }

        public void BeforeRemoveByContainer()
        {
        }

        public virtual void Remove()
        {
            Manager.CanvasManager.Remove(Figure);
        }

        public virtual void FastRemove()
        {
            Manager.CanvasManager.Remove(Figure);
        }

        #endregion
    }
}
