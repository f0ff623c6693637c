/*
 * Provides the shared base for a selection frame drawn on a canvas: a border line plus handles for
 * resizing, moving, rotating and path fitting, which are stored in properties and shown or hidden
 * as groups. The constructor creates only the border line and an empty handle dictionary, so a
 * subclass must add the handles and assign the rotation, move and path fitting objects before any
 * visibility property, Hide or Show is used. Geometry, redrawing at a zoom scale and every mouse
 * reaction are left to subclasses through the abstract members.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.Canvas;
using ScanCanvas.Vm;
using ScanCanvas.Structures;
using ScanCanvas.InputDevices;

namespace ScanCanvas.Selection {
    /// <summary>
    /// 선택프레임 추상 클래스
    /// </summary>
    public abstract class BaseSelectionFrame : IUISelectionFrame {

        /// <summary>
        /// 선
        /// </summary>
        public UISelectionLine Line { get; private set; }
        /// <summary>
        /// 꼭지점
        /// </summary>
        public Dictionary<PointPosition, UISelectionPoint> Points { get; private set; }
        /// <summary>
        /// 회전포인트 
        /// </summary>
        public UISelectionRotationPoint RotationPoint { get; protected set; }
        /// <summary>
        /// 회전 벡터
        /// </summary>
        public UISelectionRotationLine RotationLine { get; protected set; }

        /// <summary>
        /// 객체이동 포인트
        /// </summary>
        public UISelectionMovePoint MovePoint { get; protected set; }
        /// <summary>
        /// 객체이동 라인(테두리)
        /// </summary>
        public UISelectionMoveBorder MoveBorder { get; protected set; }
        /// <summary>
        /// 경로 피팅 포인트
        /// </summary>
        public UISelectionPathFittingPoint PathFittingPoint { get; protected set; }
        /// <summary>
        /// 프레임이 위치하는 캔버스 인터페이스
        /// </summary>
        public ISelectionCanvasContainer Canvas { get; private set; }

        /// <summary>
        /// Calls GetRotatedRect on every read, so the rectangle always reflects the subclass's
        /// current geometry rather than a stored copy.
        /// </summary>
        public RotatedRect RotatedRect { get => GetRotatedRect(); }
        /// <summary>
        /// 사이즈 제한
        /// </summary>
        public bool IsLimitedSize { get; set; }

        #region 점

        /// <summary>
        /// The getter reports only the LeftTop handle, while the setter applies the value to every
        /// entry in Points, including any extra positions a subclass added.
        /// </summary>
        public bool PointIsVisible {
            get => Points[PointPosition.LeftTop].IsVisible;
            set {
                foreach (var item in Points.Values) {
                    item.IsVisible = value;
                }
            }
        }
        /// <summary>
        /// Groups the top and bottom middle handles; the getter reads CenterTop alone.
        /// </summary>
        public bool XPointIsVisible {
            get => Points[PointPosition.CenterTop].IsVisible;
            set {
                Points[PointPosition.CenterTop].IsVisible = value;
                Points[PointPosition.CenterBottom].IsVisible = value;
            }
        }
        /// <summary>
        /// Groups the left and right middle handles; the getter reads LeftCenter alone.
        /// </summary>
        public bool YPointIsVisible {
            get => Points[PointPosition.LeftCenter].IsVisible;
            set {
                Points[PointPosition.LeftCenter].IsVisible = value;
                Points[PointPosition.RightCenter].IsVisible = value;
            }
        }
        /// <summary>
        /// Groups the four corner handles and reads the same LeftTop handle as PointIsVisible, so
        /// both getters return the same value.
        /// </summary>
        public bool XYPointIsVisible {
            get => Points[PointPosition.LeftTop].IsVisible;
            set {
                Points[PointPosition.LeftTop].IsVisible = value;
                Points[PointPosition.LeftBottom].IsVisible = value;
                Points[PointPosition.RightTop].IsVisible = value;
                Points[PointPosition.RightBottom].IsVisible = value;
            }
        }
        #endregion 점

        /// <summary>
        /// The move point and the move border are switched together, but the getter reads only the
        /// move point.
        /// </summary>
        public bool MoveAreaIsVisible {
            get => MovePoint.IsVisible;
            set {
                MovePoint.IsVisible = value;
                MoveBorder.IsVisible = value;
            }
        }

        /// <summary>
        /// Keeps the rotation handle and its connecting line in step.
        /// </summary>
        public bool RotationPointIsVisible {
            get => this.RotationPoint.IsVisible;
            set {
                this.RotationPoint.IsVisible = value;
                this.RotationLine.IsVisible = value;
            }
        }

        public bool PathFittingPointIsVisible {
            get => this.PathFittingPoint.IsVisible;
            set {
                this.PathFittingPoint.IsVisible = value;
            }
        }
        
        /// <summary>
        /// Starts at 1 and only a subclass can change it.
        /// </summary>
        public double Scale { get; protected set; } = 1;

        /// <summary>
        /// The default bounds use the largest double magnitudes on both axes, so size is
        /// effectively unlimited until a caller sets narrower bounds.
        /// </summary>
        public DoubleRange RangeOfMaxSize { get; set; } = new DoubleRange(-Double.MaxValue, -Double.MaxValue, Double.MaxValue, Double.MaxValue);
        /// <summary>
        /// A new frame uses a minimum size of 1 by 1 unless a caller sets another value.
        /// </summary>
        public DoubleSize RangeOfMinSize { get; set; } = new DoubleSize(1, 1);


        protected BaseSelectionFrame(ISelectionCanvasContainer canvas) : base() {
            this.Canvas = canvas;

            // The dictionary starts empty, so indexing a position here before a subclass adds it
            // throws KeyNotFoundException.
            this.Points = new Dictionary<PointPosition, UISelectionPoint>();

            this.Line = new UISelectionLine(new System.Windows.Shapes.Path());
        }

        protected abstract RotatedRect GetRotatedRect();

        /// <summary>
        /// Detaching is delegated to the canvas that holds this frame.
        /// </summary>
        public void Remove() {
            this.Canvas.Remove(this);
        }

        /// <summary>
        /// Unlike Show, this also hides the border line.
        /// </summary>
        public void Hide() {
            this.PointIsVisible = false;
            MoveAreaIsVisible = false;
            this.RotationPointIsVisible = false;
            this.PathFittingPointIsVisible = false;
            this.Line.IsVisible = false;
        }

        /// <summary>
        /// The border line is always shown, and the handles appear only when lineOnly is false:
        /// Show(true) leaves just the outline visible, while Show(false) shows the outline and
        /// every handle.
        /// </summary>
        public void Show(bool lineOnly) {
            this.PointIsVisible = !lineOnly;
            MoveAreaIsVisible = !lineOnly;
            this.RotationPointIsVisible = !lineOnly;
            this.PathFittingPointIsVisible = !lineOnly;
            this.Line.IsVisible = true;
        }

        public abstract void Update(double scale);

        /// <summary>
        /// Redraws at the current zoom of the canvas owner by passing its Scale to the subclass's
        /// Update(double).
        /// </summary>
        public void Update() { Update(Canvas.Owner.Scale); }

        /// <summary>
        /// Each handle type has three abstract handlers: mouse down, right button down and right
        /// button up.
        /// </summary>
        public abstract void OnPointMouseDown(object sender, SCSelectionFramePointMouseEventArgs e);
        public abstract void OnPointMouseRightButtonDown(object sender, SCSelectionFramePointMouseEventArgs e);
        public abstract void OnPointMouseRightButtonUp(object sender, SCSelectionFramePointMouseEventArgs e);

        public abstract void OnMoveAreaMouseDown(object sender, SCSelectionFrameMoveAreaMouseEventArgs e);
        public abstract void OnMoveAreaMouseRightButtonDown(object sender, SCSelectionFrameMoveAreaMouseEventArgs e);
        public abstract void OnMoveAreaMouseRightButtonUp(object sender, SCSelectionFrameMoveAreaMouseEventArgs e);

        public abstract void OnRotationPointMouseDown(object sender, SCSelectionFrameRotationPointMouseEventArgs e);
        public abstract void OnRotationPointMouseRightButtonDown(object sender, SCSelectionFrameRotationPointMouseEventArgs e);
        public abstract void OnRotationPointMouseRightButtonUp(object sender, SCSelectionFrameRotationPointMouseEventArgs e);

        public abstract void OnPathFittingPointMouseDown(object sender, SCSelectionFramePathFittingPointMouseEventArgs e);
        public abstract void OnPathFittingPointMouseRightButtonDown(object sender, SCSelectionFramePathFittingPointMouseEventArgs e);
        public abstract void OnPathFittingPointMouseRightButtonUp(object sender, SCSelectionFramePathFittingPointMouseEventArgs e);
        
    }
}
