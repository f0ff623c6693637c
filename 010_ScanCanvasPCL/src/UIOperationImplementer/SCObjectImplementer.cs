/*
 * Connects mouse input on free-form paths, their selection frames and their element points to
 * selection, drag and editing logic, and offers commands that edit whatever is currently selected.
 * Init builds two nested helpers that share the manager: FrameImplementer handles frame and
 * element-point events, and FreeFormEventImplementer runs the click-selection state machine,
 * carrying two flags from a mouse-down to the matching mouse-up. Handlers are attached when
 * CanvasManager raises AddingFreeForm, when a group CREATE message arrives, and when
 * AddGroupToCanvas walks a group. Most commands push a history step, act on
 * SelectionManager.SelectionGroup, and then call UpdateSCObject to refresh the selection, the
 * element view and per-object update messages.
 */
using ScanCanvas.Geometry;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using FCM.Core;
using ScanCanvas;
using ScanCanvas.Group;
using ScanCanvas.Figure;
using static ScanCanvas.Figure.FreeFormAlignment;
using static ScanCanvas.Figure.LineProperty;
using ScanCanvas.InputDevices;
using ScanCanvas.Messages;
using ScanCanvas.Selection;
using ScanCanvas.Structures;
using static ScanCanvas.Geometry.UnitConverter;

namespace ScanCanvas.UIOperationImplementer
{
    public class SCObjectImplementer : UIOperationImplementerBase
    {
        /// <summary>
        /// The eight handle positions around a frame, with the center left out. They are ordered by
        /// column: left column top to bottom, then the top and bottom centers, then the right
        /// column top to bottom.
        /// </summary>
        public static readonly ReadOnlyCollection<PointPosition> POINT_POSITION = new ReadOnlyCollection<PointPosition>(new PointPosition[]{
            PointPosition.TopLeft,    PointPosition.CenterLeft,   PointPosition.BottomLeft, 
            PointPosition.TopCenter,  PointPosition.BottomCenter, 
            PointPosition.TopRight,   PointPosition.CenterRight,  PointPosition.BottomRight
        });

        /// <summary>
        /// AddGroupToCanvas tells the message center to ignore this message id while it wires or
        /// moves a group's members. Once the work is done it posts one combined change-property
        /// message instead.
        /// </summary>
        private const int ChangePropertyMessageId = 203;

        private bool shouldShowFillColor = false;
        public bool ShouldShowFillColor
        {
            get { return shouldShowFillColor; }
            set { shouldShowFillColor = value; }
        }
        private bool shouldShowCutLine = false;
        public bool ShouldShowCutLine
        {
            get { return shouldShowCutLine; }
            set { shouldShowCutLine = value; }
        }
        private bool shouldShowDrawLine = false;
        public bool ShouldShowDrawLine
        {
            get { return shouldShowDrawLine; }
            set { shouldShowDrawLine = value; }
        }

        /// <summary>
        /// Both helpers are created in Init and stay null until then, so SetFrameEvent,
        /// SetFreeFormFigureMouseEvent and the OnPath* methods must only run after Init.
        /// </summary>
        private FrameImplementer mFrameImpl;
        /// <summary>
        /// A single instance serves every free form. Its flags therefore describe the most recent
        /// click on any path, not a per-object state.
        /// </summary>
        private FreeFormEventImplementer mFreeFormEventImpl;

        /// <summary>
        /// Calls the base first, then builds both helpers with the same manager before subscribing.
        /// This way every handler subscribed below already has a target.
        /// </summary>
        protected override void Init(IManager manager)
        {
            base.Init(manager);

            mFrameImpl = new FrameImplementer { mManager = manager };
            // The back reference lets the free-form handlers call UpdateSCObject on this
            // implementer after they change the selection.
            mFreeFormEventImpl = new FreeFormEventImplementer { mManager = manager, mSCObjectImpl = this };

            // 添加回调用于自由形状的事件
            manager.CanvasManager.AddingFreeForm += CanvasManager_AddingFreeForm;

            // 设置选中对象状态发生变化的事件 
            manager.SelectionManager.SelectionStateChanged += mFreeFormEventImpl.OnSelectionStateChanged;

            // Receives every group and canvas message. The receivers below act only on the ids
            // listed in their switches and ignore the rest.
            manager.MessageCenter.AddReceiver(GroupMessageReceiver, GroupMessage.All);
            manager.MessageCenter.AddReceiver(CanvasMessageReceiver, CanvasMessage.All);
        }

        /// <summary>
        /// On a group CREATE message, wires the frame events of the created object. Because of the
        /// `as` cast and the `?.` access, a message of another type or with a null Param ends up as
        /// SetFrameEvent(null), which returns at once.
        /// </summary>
        private void GroupMessageReceiver(SCMessageBase msg)
        {
            switch (msg.Id)
            {
                case (int)GroupMessageID.CREATE:
                    var param = msg as GroupMessage_Create;
                    this.SetFrameEvent(param?.Param);
                    break;
            }
        }

        /// <summary>
        /// CANCEL_ALL first leaves group editing, then clears the selection unless element editing
        /// is active. Both steps require ToolManager.CanClearSelection(). SELECT_ALL only asks the
        /// selection manager to refresh.
        /// </summary>
        private void CanvasMessageReceiver(SCMessageBase msg)
        {
            switch (msg.Id)
            {
                case (int)CanvasMessageID.CANCEL_ALL:
                    // 取消所有
                    if (this.Manager.EditModeManager.EditMode.Group != null && this.Manager.ToolManager.CanClearSelection())
                    {
                        this.Manager.EditModeManager.EndGroupEditor();
                    }
                    if (!this.Manager.ElementManager.IsActive() && this.Manager.ToolManager.CanClearSelection())
                    {
                        this.SetSelectionState(SelectionState.NoSelection);
                    }
                    break;
                case (int)CanvasMessageID.SELECT_ALL:
                    {
                        // 全选
                        this.Manager.SelectionManager.Update();
                    }
                    break;
            }
        }


        /// <summary>
        /// Passes the segment type straight to the element manager, which applies it to the element
        /// being edited.
        /// </summary>
        public void SetSegmentType(FreeFormSegmentType freeFormSegmentType)
        {
            this.Manager.ElementManager.SetSegmentType(freeFormSegmentType);
        }

        /// <summary>
        /// Every handler is removed before it is added. Removing a delegate that was never
        /// subscribed does nothing in C#, so repeated calls for the same object, for example from
        /// AddingFreeForm and from AddGroupToCanvas, leave exactly one subscription per event.
        /// Objects without a frame are skipped.
        /// </summary>
        public void SetFrameEvent(IScanCanvasObject obj)
        {
            if (obj == null || obj.ObjFrame == null)
            {
                return;
            }

            var frame = obj.ObjFrame;

            // 设置选择事件
            frame.SelectionPointMouseDown -= mFrameImpl.framePointMouseDown;
            frame.SelectionPointMouseLeftButtonUp -= mFrameImpl.framePointMouseLeftButtonUp;
            frame.SelectionPointMouseRightButtonDown -= mFrameImpl.framePointMouseRightButtonDown;
            frame.SelectionPointMouseRightButtonUp -= mFrameImpl.framePointMouseRightButtonUp;

            frame.MoveAreaMouseDown -= mFrameImpl.frameMoveAreaMouseDown;
            frame.MoveAreaMouseLeftButtonUp -= mFrameImpl.frameMoveAreaMouseLeftButtonUp;
            frame.MoveAreaMouseRightButtonDown -= mFrameImpl.frameMoveAreaMouseRightButtonDown;
            frame.MoveAreaMouseRightButtonUp -= mFrameImpl.frameMoveAreaMouseRightButtonUp;

            frame.RotationPointMouseDown -= mFrameImpl.frameRotationPointMouseDown;
            frame.RotationPointMouseLeftButtonUp -= mFrameImpl.frameRotationPointMouseLeftButtonUp;
            frame.RotationPointMouseRightButtonDown -= mFrameImpl.frameRotationPointMouseRightButtonDown;
            frame.RotationPointMouseRightButtonUp -= mFrameImpl.frameRotationPointMouseRightButtonUp;

            frame.PathFittingPointMouseDown -= mFrameImpl.framePathFittingPointMouseDown;
            frame.PathFittingPointMouseLeftButtonUp -= mFrameImpl.framePathFittingPointMouseLeftButtonUp;
            frame.PathFittingPointMouseRightButtonDown -= mFrameImpl.framePathFittingPointMouseRightButtonDown;
            frame.PathFittingPointMouseRightButtonUp -= mFrameImpl.framePathFittingPointMouseRightButtonUp;

            // The handlers are added back in the same four groups: selection point, move area,
            // rotation point and path-fitting point. Each group covers left down, left up, right
            // down and right up.
            frame.SelectionPointMouseDown += mFrameImpl.framePointMouseDown;
            frame.SelectionPointMouseLeftButtonUp += mFrameImpl.framePointMouseLeftButtonUp;
            frame.SelectionPointMouseRightButtonDown += mFrameImpl.framePointMouseRightButtonDown;
            frame.SelectionPointMouseRightButtonUp += mFrameImpl.framePointMouseRightButtonUp;

            frame.MoveAreaMouseDown += mFrameImpl.frameMoveAreaMouseDown;
            frame.MoveAreaMouseLeftButtonUp += mFrameImpl.frameMoveAreaMouseLeftButtonUp;
            frame.MoveAreaMouseRightButtonDown += mFrameImpl.frameMoveAreaMouseRightButtonDown;
            frame.MoveAreaMouseRightButtonUp += mFrameImpl.frameMoveAreaMouseRightButtonUp;

            frame.RotationPointMouseDown += mFrameImpl.frameRotationPointMouseDown;
            frame.RotationPointMouseLeftButtonUp += mFrameImpl.frameRotationPointMouseLeftButtonUp;
            frame.RotationPointMouseRightButtonDown += mFrameImpl.frameRotationPointMouseRightButtonDown;
            frame.RotationPointMouseRightButtonUp += mFrameImpl.frameRotationPointMouseRightButtonUp;

            frame.PathFittingPointMouseDown += mFrameImpl.framePathFittingPointMouseDown;
            frame.PathFittingPointMouseLeftButtonUp += mFrameImpl.framePathFittingPointMouseLeftButtonUp;
            frame.PathFittingPointMouseRightButtonDown += mFrameImpl.framePathFittingPointMouseRightButtonDown;
            frame.PathFittingPointMouseRightButtonUp += mFrameImpl.framePathFittingPointMouseRightButtonUp;
        }

        /// <summary>
        /// Uses the same remove-then-add pattern so that calling it again never doubles a handler.
        /// Figure may be null and is then skipped, but Element is used without a check, so the
        /// caller must pass a free form whose Element is set.
        /// </summary>
        public void SetFreeFormFigureMouseEvent(IFreeForm freeForm)
        {
            // 设置自由形状的基础特征
            if (freeForm.Figure != null)
            {
                freeForm.Figure.MouseLeftButtonDown -= mFreeFormEventImpl.OnPathMouseLeftButtonDown;
                freeForm.Figure.MouseLeftButtonUp -= mFreeFormEventImpl.OnPathMouseLeftButtonUp;
                freeForm.Figure.MouseRightButtonDown -= mFreeFormEventImpl.OnPathMouseRightButtonDown;
                freeForm.Figure.MouseRightButtonUp -= mFreeFormEventImpl.OnPathMouseRightButtonUp;
                freeForm.Figure.MouseEnter -= mFreeFormEventImpl.onPathMouseEnter;
                freeForm.Figure.MouseLeave -= mFreeFormEventImpl.onPathMouseLeave;
                freeForm.Figure.MouseDoubleClick -= mFreeFormEventImpl.onPathMouseDoubleClick;

                freeForm.Figure.MouseLeftButtonDown += mFreeFormEventImpl.OnPathMouseLeftButtonDown;
                freeForm.Figure.MouseLeftButtonUp += mFreeFormEventImpl.OnPathMouseLeftButtonUp;
                freeForm.Figure.MouseRightButtonDown += mFreeFormEventImpl.OnPathMouseRightButtonDown;
                freeForm.Figure.MouseRightButtonUp += mFreeFormEventImpl.OnPathMouseRightButtonUp;
                freeForm.Figure.MouseEnter += mFreeFormEventImpl.onPathMouseEnter;
                freeForm.Figure.MouseLeave += mFreeFormEventImpl.onPathMouseLeave;
                freeForm.Figure.MouseDoubleClick += mFreeFormEventImpl.onPathMouseDoubleClick;
            }

            // Element points get left down, right down and right up, while element lines get only
            // mouse down. A left-up on an element point is therefore not routed here.
            freeForm.Element.ElementPointMouseDown -= mFrameImpl.elementPointMouseDown;
            freeForm.Element.ElementPointMouseRightButtonDown -= mFrameImpl.elementPointMouseRightButtonDown;
            freeForm.Element.ElementPointMouseRightButtonUp -= mFrameImpl.elementPointMouseRightButtonUp;

            freeForm.Element.ElementLineMouseDown -= mFrameImpl.elementLineMouseDown;

            freeForm.Element.ElementPointMouseDown += mFrameImpl.elementPointMouseDown;
            freeForm.Element.ElementPointMouseRightButtonDown += mFrameImpl.elementPointMouseRightButtonDown;
            freeForm.Element.ElementPointMouseRightButtonUp += mFrameImpl.elementPointMouseRightButtonUp;

            freeForm.Element.ElementLineMouseDown += mFrameImpl.elementLineMouseDown;
        }

        #region frameEvent

        /// <summary>
        /// Holds no state besides the manager. Mouse-down events start a drag on DragDropManager,
        /// and the up and right-button events only send selection messages to whichever receivers
        /// are registered.
        /// </summary>
        internal class FrameImplementer
        {
            internal IManager mManager;

            public void framePointMouseDown(object sender, SCSelectionFramePointMouseEventArgs e)
            {
                // Passes the clicked handle's position along so that the drag knows which edge or
                // corner of the object to resize from.
                mManager.DragDropManager.BeginDragSelectionPoint(e.CanvasPosition.X, e.CanvasPosition.Y, e.SCObject, e.PointPosition);
            }

            public void framePointMouseLeftButtonUp(object sender, SCSelectionFramePointMouseEventArgs e)
            {
                mManager.MessageCenter.Send(new SelectionMessage_MouseLeftButtonUp());
            }

            public void framePointMouseRightButtonDown(object sender, SCSelectionFramePointMouseEventArgs e)
            {
                mManager.MessageCenter.Send(new SelectionMessage_MouseRightButtonDown());
            }

            public void framePointMouseRightButtonUp(object sender, SCSelectionFramePointMouseEventArgs e)
            {
                mManager.MessageCenter.Send(new SelectionMessage_MouseRightButtonUp());
            }

            /// <summary>
            /// A press inside a free form's frame goes through the same path-click logic as a press
            /// on its outline, so selection rules and dragging match. Any other object is dragged
            /// directly.
            /// </summary>
            public void frameMoveAreaMouseDown(object sender, SCSelectionFrameMoveAreaMouseEventArgs e)
            {
                if (e.SCObject.IsFreeForm())
                {
                    mManager.SCObjectImpl.OnPathMouseLeftButtonDown(e.SCObject.AsFreeForm(), e.CanvasPosition.X, e.CanvasPosition.Y);
                }
                else
                {
                    mManager.DragDropManager.BeginDragMoveArea(e.CanvasPosition.X, e.CanvasPosition.Y, e.SCObject);
                }
            }

            public void frameMoveAreaMouseLeftButtonUp(object sender, SCSelectionFrameMoveAreaMouseEventArgs e)
            {
                mManager.MessageCenter.Send(new SelectionMessage_MouseLeftButtonUp());
            }

            public void frameMoveAreaMouseRightButtonDown(object sender, SCSelectionFrameMoveAreaMouseEventArgs e)
            {
                mManager.MessageCenter.Send(new SelectionMessage_MouseRightButtonDown());
            }

            public void frameMoveAreaMouseRightButtonUp(object sender, SCSelectionFrameMoveAreaMouseEventArgs e)
            {
                mManager.MessageCenter.Send(new SelectionMessage_MouseRightButtonUp());
            }

            public void frameRotationPointMouseDown(object sender, SCSelectionFrameBaseMouseEventArgs e)
            {
                mManager.DragDropManager.BeginDragRotationPoint(e.CanvasPosition.X, e.CanvasPosition.Y, e.SCObject);
            }

            public void frameRotationPointMouseLeftButtonUp(object sender, SCSelectionFrameBaseMouseEventArgs e)
            {
                mManager.MessageCenter.Send(new SelectionMessage_MouseLeftButtonUp());
            }

            public void frameRotationPointMouseRightButtonDown(object sender, SCSelectionFrameBaseMouseEventArgs e)
            {
                mManager.MessageCenter.Send(new SelectionMessage_MouseRightButtonDown());
            }

            public void frameRotationPointMouseRightButtonUp(object sender, SCSelectionFrameBaseMouseEventArgs e)
            {
                mManager.MessageCenter.Send(new SelectionMessage_MouseRightButtonUp());
            }

            public void framePathFittingPointMouseDown(object sender, SCSelectionFrameBaseMouseEventArgs e)
            {
                mManager.DragDropManager.BeginDragPathFittingPoint(e.CanvasPosition.X, e.CanvasPosition.Y, e.SCObject);
            }

            public void framePathFittingPointMouseLeftButtonUp(object sender, SCSelectionFrameBaseMouseEventArgs e)
            {
                mManager.MessageCenter.Send(new SelectionMessage_MouseLeftButtonUp());
            }

            public void framePathFittingPointMouseRightButtonDown(object sender, SCSelectionFrameBaseMouseEventArgs e)
            {
                mManager.MessageCenter.Send(new SelectionMessage_MouseRightButtonDown());
            }

            public void framePathFittingPointMouseRightButtonUp(object sender, SCSelectionFrameBaseMouseEventArgs e)
            {
                mManager.MessageCenter.Send(new SelectionMessage_MouseRightButtonUp());
            }

            /// <summary>
            /// When the multiple-selection key is held and the press lands on an anchor that is
            /// already selected (not a control point), the anchor is deselected. Otherwise it is
            /// selected. A drag only starts if the element manager reports a dragging point
            /// afterwards.
            /// </summary>
            public void elementPointMouseDown(object sender, SCElementPointMouseEventArgs e)
            {
                if (!e.ElementPoint.IsControlPoint && e.ElementPoint.IsSelected && mManager.ElementManager.ElementPointMultipleSelectionConfig.IsKeyPushed(Global.InputDevices.Keyboard))
                {
                    // 取消节点选取
                    mManager.ElementManager.ChangeSelection(e.ElementPoint, false);
                }
                else
                {
                    // 必要元素
                    mManager.ElementManager.Select(e.ElementPoint);
                }

                if (mManager.ElementManager.DraggingPoint != null)
                {
                    var point = e.ElementPoint.Coordinate;
                    // The drag starts from the point's own coordinate rather than from the mouse
                    // position, so the anchor does not jump by the small offset between cursor and
                    // point.
                    mManager.DragDropManager.BeginDragElementPoint(point.X, point.Y);
                }
            }

            /// <summary>
            /// Acts only when the manager is an ImageTraceManager. A press on a segment inserts a
            /// new point at the clicked position, clamped to RangeOfMaxSize, re-selects the form
            /// for element editing and refreshes it. It then replays elementPointMouseDown for the
            /// new point so that the point is selected and can be dragged in the same press.
            /// </summary>
            public void elementLineMouseDown(object sender, SCElementLineMouseEventArgs e)
            {
                if (!(mManager is ImageTraceManager))
                {
                    return;
                }

                var freeForm = e.SCObject.AsFreeForm();
                var addPoint = mManager.ElementManager.RangeOfMaxSize.GetPointWithinRange(e.CanvasPosition);
                // The new point always goes into the first sub-figure of the path.
                freeForm.Figure.Figures.Figures[0].InsertPoint(addPoint);

                mManager.ElementManager.Select(freeForm, false);
                mManager.ElementManager.Update();

                freeForm.UpdateFigurePoint();

                // First needs an element point whose coordinate exactly equals addPoint. If none
                // matches, it throws InvalidOperationException.
                var ePoint = mManager.ElementManager.Frame.GetElementPointList().First(p => p.Coordinate == addPoint);

                var captureArgs = new SCElementPointMouseEventArgs(freeForm, ePoint);
                elementPointMouseDown(sender, captureArgs);
            }

            public void elementPointMouseRightButtonDown(object sender, SCElementPointMouseEventArgs e)
            {
                mManager.MessageCenter.Send(new SelectionMessage_MouseRightButtonDown());
            }

            public void elementPointMouseRightButtonUp(object sender, SCElementPointMouseEventArgs e)
            {
                mManager.MessageCenter.Send(new SelectionMessage_MouseRightButtonUp());
            }
        }
        #endregion

        #region FreeFormEvent

        /// <summary>
        /// Runs click selection as a state machine over SelectionState. A mouse-down picks, adds or
        /// replaces the selection, and the matching mouse-up decides whether that click was a
        /// second click on an already selected object. A second click opens text, element or group
        /// editing.
        /// </summary>
        internal class FreeFormEventImplementer
        {
            internal IManager mManager;
            internal SCObjectImplementer mSCObjectImpl;

            /// <summary>
            /// Marks the next left-up on the single selected object as a second click. It is set by
            /// a press on the object that was already selected, or by a first release that did
            /// nothing else. It is consumed or cleared on the following release.
            /// </summary>
            private bool mIsSingleSelectionMouseUp = false;

            /// <summary>
            /// Set when a shift or ctrl press has just added an object to a multi-selection. The
            /// matching release then leaves that object selected instead of toggling it straight
            /// back out.
            /// </summary>
            private bool mIsNewSelectionMouseDown = false;

            private IScanCanvasObject GetSelectedObject()
            {
                return mManager.SelectionManager.Items.SingleValue();
            }

            private void SetSelectionState(SelectionState value)
            {
                mManager.SelectionManager.SelectionState = value;
            }

            /// <summary>
            /// When the selection state becomes NoSelection, clears the manager's selection and
            /// drops the second-click flag. A later click on a formerly selected object then starts
            /// over as a first click.
            /// </summary>
            public void OnSelectionStateChanged(object sender, EventArgs e)
            {
                if (mManager.SelectionManager.SelectionState == SelectionState.NoSelection)
                {
                    mManager.ClearSelection();
                    this.mIsSingleSelectionMouseUp = false;
                }
            }

            /// <summary>
            /// Reads the modifier keys and checks whether the form is selected either itself or
            /// through its group. During group editing, a click outside the edited group ends group
            /// editing, clears the selection and returns without selecting anything. Otherwise the
            /// current state decides what the press does. Finally the selection and element views
            /// are refreshed.
            /// </summary>
            private void OnPathMouseDown(IFreeForm freeForm)
            {
                var shift = Global.InputDevices.Keyboard.Shift;
                var ctrl = Global.InputDevices.Keyboard.Control;

                var contains = mManager.SelectionManager.IsSelected(freeForm) || mManager.SelectionManager.IsSelectedGroup(freeForm);

                if (mManager.EditModeManager.EditMode.Group != null)
                {
                    if (!mManager.EditModeManager.EditMode.Group.Contains(freeForm))
                    {
                        mManager.EditModeManager.EndGroupEditor();
                        this.SetSelectionState(SelectionState.NoSelection);
                        return;
                    }
                }

                switch (mManager.SelectionManager.SelectionState)
                {
                    // With nothing selected, the clicked form becomes the only selection. The
                    // state moves to SingleSelection only if SelectAndClear reports success.
                    case SelectionState.NoSelection:
                        if (mManager.SelectionManager.SelectAndClear(freeForm))
                        {
                            this.SetSelectionState(SelectionState.SingleSelection);
                            break;
                        }
                        break;
                    case SelectionState.SingleSelection:
                        // With shift or ctrl, an unselected form is added and the state becomes
                        // MultiSelection. A form that is already selected only arms the
                        // second-click flag.
                        if (shift || ctrl)
                        {
                            if (!contains)
                            {
                                // 此增加的对象实际并不是父容器
                                if (mManager.SelectionManager.Select(freeForm))
                                {
                                    this.SetSelectionState(SelectionState.MultiSelection);
                                    this.mIsNewSelectionMouseDown = true;
                                }
                            }
                            else
                            {
                                this.mIsSingleSelectionMouseUp = true;
                            }
                        }
                        else
                        {
                            // Prohibit and Unprohibit run under the same NeedSelection condition,
                            // and the try/finally makes sure history recording resumes even if
                            // selecting throws.
                            if (mManager.HistoryManager.NeedSelection) mManager.HistoryManager.Prohibit(true);
                            try
                            {
                                var selectedObject = this.GetSelectedObject();
                                if (mManager.SelectionManager.SelectAndClear(freeForm))
                                {
                                    var currSelectedObject = this.GetSelectedObject();

                                    // Forms marked AlwaysSelected never arm the flag, so they
                                    // never reach the second-click editing path.
                                    if (!freeForm.AlwaysSelected)
                                    {
                                        // The flag is true only when the press re-selected the
                                        // same object. For example, with A selected, pressing A
                                        // gives A == A, so the flag is true; pressing B gives A !=
                                        // B, so it is false.
                                        this.mIsSingleSelectionMouseUp = (selectedObject == currSelectedObject);
                                    }

                                    this.SetSelectionState(SelectionState.SingleSelection);
                                }
                                else
                                {
                                    this.SetSelectionState(SelectionState.NoSelection);
                                }
                            }
                            finally
                            {
                                if (mManager.HistoryManager.NeedSelection) mManager.HistoryManager.Unprohibit(false);
                            }
                        }
                        break;
                    case SelectionState.MultiSelection:
                        // With shift or ctrl, an unselected form is added. A form that is already
                        // selected is left alone here and is deselected on release instead.
                        this.mIsSingleSelectionMouseUp = false;
                        if (shift || ctrl)
                        {
                            if (!contains)
                            {
                                mManager.SCObjectImpl.Select(freeForm);
                                this.mIsNewSelectionMouseDown = true;
                            }
                        }
                        else
                        {
                            // Without modifiers, pressing a member keeps the whole multi-selection
                            // so the drag that follows moves every member. Pressing an outside
                            // form replaces the selection with that form alone.
                            if (!contains)
                            {
                                if (mManager.SelectionManager.SelectAndClear(freeForm))
                                {
                                    this.SetSelectionState(SelectionState.SingleSelection);
                                }
                            }
                        }

                        break;

                    // In element editing a press changes nothing here. The release decides whether
                    // to leave element mode.
                    case SelectionState.ElementSelection:
                        break;
                }

                mManager.SelectionManager.Update();
                mManager.ElementManager.Update();
            }

            /// <summary>
            /// The sender must be an IFigure, otherwise the cast throws. If a text object in the
            /// selected layer lies under the cursor, the click is redirected to that text object
            /// instead of the figure that raised the event.
            /// </summary>
            internal void OnPathMouseLeftButtonDown(object sender, SCMouseEventArgs e)
            {
                IFreeForm freeForm = ((IFigure)sender).OwnerForm;

                // 如果鼠标选中了文本框内的元素图形，则利用鼠标位置重新设定freeForm
                var textObj = mManager.LayerManager.Selected.FindTextObject(e.CanvasPosition, freeForm);

                if (textObj != null)
                {
                    this.FreeFormOnPathMouseLeftButtonDown(textObj, e);
                }
                else
                {
                    this.FreeFormOnPathMouseLeftButtonDown(freeForm, e);
                }
            }

            /// <summary>
            /// Runs the selection logic, then starts a drag as long as anything is selected. A
            /// path-fitted text object that is the single selection drags its path-fitting point.
            /// Every other case drags the form itself.
            /// </summary>
            internal void FreeFormOnPathMouseLeftButtonDown(IFreeForm freeForm, SCMouseEventArgs e)
            {
                this.OnPathMouseDown(freeForm);

                e.Handled = true;

                if (mManager.SelectionManager.Items.Count > 0)
                {
                    if (freeForm.IsTextObject && freeForm.IsPathFitting && mManager.SelectionManager.Items.SingleValue() == freeForm)
                    {
                        mManager.DragDropManager.BeginDragPathFittingPoint(e.CanvasPosition.X, e.CanvasPosition.Y, freeForm);
                    }
                    else
                    {
                        mManager.DragDropManager.BeginDragFreeForm(e.CanvasPosition.X, e.CanvasPosition.Y, freeForm);
                    }
                }
            }

            /// <summary>
            /// Applies the same selection logic as a left press but starts no drag, so a right
            /// click can select a form before any menu receives the later selection messages.
            /// </summary>
            internal void OnPathMouseRightButtonDown(object sender, SCMouseEventArgs e)
            {
                this.FreeFormOnPathMouseRightButtonDown(((IFigure)sender).OwnerForm, e);

                e.Handled = true;
            }

            internal void FreeFormOnPathMouseRightButtonDown(IFreeForm freeForm, SCMouseEventArgs e)
            {
                this.OnPathMouseDown(freeForm);
            }

            internal void onPathMouseLeave(object sender, SCMouseEventArgs e)
            {

            }

            /// <summary>
            /// Only marks double clicks as handled. Editing is instead entered through the
            /// second-click flag on mouse-up.
            /// </summary>
            internal void onPathMouseDoubleClick(object sender, SCMouseEventArgs e)
            {
                e.Handled = true;
            }

            internal void onPathMouseEnter(object sender, SCMouseEventArgs e)
            {

            }

            /// <summary>
            /// Resolves the click on release, depending on the state that the matching press left
            /// behind.
            /// </summary>
            internal void OnPathMouseLeftButtonUp(object sender, SCMouseEventArgs e)
            {
                IFreeForm freeform = ((IFigure)sender).OwnerForm;

                switch (mManager.SelectionManager.SelectionState)
                {
                    case SelectionState.ElementSelection:
                        // Releasing on the form being edited returns to single selection of that
                        // form, with history recording prohibited. Releasing anywhere else clears
                        // the selection.
                        if (this.GetSelectedObject() == freeform)
                        {
                            if (mManager.HistoryManager.NeedSelection) mManager.HistoryManager.Prohibit(true);
                            try
                            {
                                mManager.SelectionManager.SelectAndClear(freeform);

                                mSCObjectImpl.UpdateSCObject();

                                this.SetSelectionState(SelectionState.SingleSelection);
                            }
                            finally
                            {
                                if (mManager.HistoryManager.NeedSelection) mManager.HistoryManager.Unprohibit(true);
                            }
                            
                        }
                        else
                        {
                            this.SetSelectionState(SelectionState.NoSelection);
                        }

                        break;
                    case SelectionState.SingleSelection:
                        // Example: the first click on A from NoSelection selects A on press, and
                        // the release finds the flag false and arms it. The second click on A
                        // keeps the flag true on press, so this release opens editing. If the
                        // check just below fails, the flag stays set.
                        if (this.mIsSingleSelectionMouseUp)
                        {
                            var selObj = this.GetSelectedObject();

                            // Editing opens only if the selected object is visible, the manager is
                            // not a mat manager, and the released form is either the selected free
                            // form or a member of the selected group.
                            if (selObj != null && selObj.Visible && mManager.IsNotMatManager && (selObj.IsFreeForm() && freeform == selObj || selObj.IsGroup() && selObj.AsGroup().Contains(freeform)))
                            {
                                var shift = Global.InputDevices.Keyboard.Shift;
                                var ctrl = Global.InputDevices.Keyboard.Control;

                                if (!shift && !ctrl)
                                {
                                    if (selObj.IsFreeForm())
                                    {
                                        if (freeform.TextPath != null)
                                        {
                                            // The selection is cleared before text editing starts
                                            // on a form that has a text path.
                                            this.SetSelectionState(SelectionState.NoSelection);
                                            mManager.TextObjectImpl.Edit(freeform);
                                        }
                                        else
                                        {
                                            if (mManager.HistoryManager.NeedSelection) mManager.HistoryManager.Prohibit(true);
                                            try
                                            {
                                                // Images and rhinestone forms never enter element
                                                // editing. For them the second click only passes
                                                // through the history guard.
                                                if (!freeform.IsImage && !freeform.IsRhinestone)
                                                {
                                                    mManager.SelectionManager.Clear();
                                                    mManager.ElementManager.Select(freeform);

                                                    mManager.MessageCenter.Post(new ElementModeMessage_BeginMode());

                                                    mSCObjectImpl.UpdateSCObject();

                                                    this.SetSelectionState(SelectionState.ElementSelection);
                                                }
                                            }
                                            finally
                                            {
                                                if (mManager.HistoryManager.NeedSelection) mManager.HistoryManager.Unprohibit(true);
                                            }
                                        }
                                    }
                                    else if (selObj.IsGroup())
                                    {
                                        // For a group, the selection is cleared, the group editor
                                        // starts with the selected group, passing along the group
                                        // currently being edited, and the clicked member is then
                                        // selected inside it.
                                        mManager.SelectionManager.Clear();
                                        mManager.EditModeManager.StartGroupEditor(selObj, mManager.EditModeManager.EditMode.Group);
                                        mManager.SelectionImpl.Select(freeform);
                                    }
                                }
                                else
                                {
                                    // A second click with shift or ctrl held drops the selection
                                    // entirely.
                                    mManager.SelectionManager.Clear();
                                    this.SetSelectionState(SelectionState.NoSelection);
                                }

                                this.mIsSingleSelectionMouseUp = false;
                                break;
                            }
                        }
                        else
                        {
                            if (!freeform.AlwaysSelected)
                            {
                                this.mIsSingleSelectionMouseUp = true;
                            }
                        }

                        break;
                    case SelectionState.MultiSelection:
                        // Example: with A and B selected, a ctrl-click on C adds C on press, so
                        // this release skips deselection. A ctrl-click on B changes nothing on
                        // press, so this release deselects B. The object deselected is the one
                        // EditMode.GetSelectionObject returns for the form.
                        if (!this.mIsNewSelectionMouseDown)
                        {
                            if (mManager.IsNotMatManager)
                            {
                                var shiftKeyPress = Global.InputDevices.Keyboard.Shift;
                                var ctrlKeyPress = Global.InputDevices.Keyboard.Control;

                                if ((shiftKeyPress || ctrlKeyPress))
                                {
                                    var selObj = mManager.EditModeManager.EditMode.GetSelectionObject(mManager, freeform);
                                    mManager.SCObjectImpl.Deselect(selObj);

                                    mManager.SelectionManager.Update();
                                }
                            }
                        }

                        // Reset on every multi-selection release, so only the release that
                        // directly follows an adding press is protected.
                        this.mIsNewSelectionMouseDown = false;
                        break;
                }
            }

            internal void OnPathMouseRightButtonUp(object sender, SCMouseEventArgs e)
            {
                // Only marks the event handled, and skips that when the args are null.
                if (e != null) e.Handled = true;
            }
        }

        #endregion

        #region function

        /// <summary>
        /// Runs for each free form CanvasManager adds, with history recording prohibited for the
        /// whole handler. It wires figure, element and frame handlers. When UpdateState is set, it
        /// derives the state from the item count, 0 giving NoSelection, 1 SingleSelection and more
        /// MultiSelection, and then refreshes.
        /// </summary>
        private void CanvasManager_AddingFreeForm(object sender, AddingFreeFormArgs e)
        {
            Manager.HistoryManager.Prohibit(true);
            try
            {
                SetFreeFormFigureMouseEvent(e.FreeForm);
                SetFrameEvent(e.FreeForm);
                if (e.UpdateState)
                {
                    switch (Manager.SelectionManager.Items.Count)
                    {
                        case 0:
                            SetSelectionState(SelectionState.NoSelection);
                            break;
                        case 1:
                            SetSelectionState(SelectionState.SingleSelection);
                            break;
                        default:
                            SetSelectionState(SelectionState.MultiSelection);
                            break;
                    }
                    UpdateSCObject();
                }
            }
            finally
            {
                Manager.HistoryManager.Unprohibit(true);
            }
        }

        public void AddFreeFormToCanvas(IFreeForm freeForm, IGroup group, bool autoSelect)
        {
            Manager.CanvasManager.AddFreeForm(freeForm, group, autoSelect);
        }

        /// <summary>
        /// Adds the forms one at a time with the same group and autoSelect flag. An empty sequence
        /// adds nothing.
        /// </summary>
        public void AddFreeFormToCanvas(IEnumerable<IFreeForm> freeForms, IGroup group, bool autoSelect)
        {
            foreach (var freeForm in freeForms)
            {
                Manager.CanvasManager.AddFreeForm(freeForm, group, autoSelect);
            }
        }

        /// <summary>
        /// Places the forms by the left and top of their combined bounds including stroke, so the
        /// outer edge of the stroke, not the geometric outline, lines up with the work area.
        /// </summary>
        public void AddFreeFormToCanvasWorkArea(IFreeForm[] freeForms, IGroup group, bool autoSelect)
        {
            var bounds = GetFreeFormsBoundsWithThickness(freeForms);
            AddFreeFormToCanvasWorkArea(freeForms, group, autoSelect, bounds.Left, bounds.Top);
        }

        /// <summary>
        /// The forms are added without selecting them. With autoSelect, the selection is then
        /// replaced by exactly these forms.
        /// </summary>
        public void AddFreeFormToCanvasWorkArea(IFreeForm[] freeForms, IGroup group, bool autoSelect, double minX, double minY)
        {
            Manager.CanvasManager.AddFreeFormToWorkArea(freeForms, group, minX, minY);

            if (autoSelect)
            {
                Manager.SelectionManager.Clear();
                Manager.SelectionImpl.Selects(freeForms);
            }
        }

        public void AddFreeFormToCanvas(IFreeForm freeForm, double x, double y, Unit unit, IGroup group, bool autoSelect, bool autoShow = true, bool updateState = true)
        {
            // The form's center is moved to (x, y) in the given unit before the canvas adds it.
            // The remaining flags are passed on unchanged.
            freeForm.MoveByCentralCoordinate(x, y, unit);
            Manager.CanvasManager.AddFreeForm(freeForm, group, autoSelect, autoShow, updateState);
        }

        /// <summary>
        /// Each frame is grown by half the stroke thickness, because a stroke extends half its
        /// width on each side of the outline. Seeding Aggregate with Rect.Empty() makes an empty
        /// array return Rect.Empty() instead of throwing.
        /// </summary>
        public Rect GetFreeFormsBoundsWithThickness(IFreeForm[] freeForms)
        {
            return freeForms.Select(f => f.ObjFrame.Bounds.Inflate(f.StrokeThickness / 2))
                .Aggregate(Rect.Empty(), Rect.Union);
        }

        public bool ShrinkToFitWithinRange(IFreeForm[] freeForms, double width, double height)
        {
            // Aggregate without a seed and Max both throw on an empty sequence, so freeForms must
            // contain at least one form.
            var bounds = freeForms.Select(f => f.ObjFrame.Bounds).Aggregate(Rect.Union);

            // Half of the thickest stroke is taken off the available width and height before the
            // comparison.
            var thickness = freeForms.Max(f => f.StrokeThickness) / 2;
            width -= thickness;
            height -= thickness;

            // 水平垂直都放得下
            if (width >= bounds.Width && height >= bounds.Height)
            {
                return false;
            }

            // The scale is uniform and is set by the tighter axis. For bounds of 200 x 100 and a
            // range of 100 x 100 with no stroke, scale = min(0.5, 1.0) = 0.5.
            var scale = Math.Min(width / bounds.Width, height / bounds.Height);

            foreach (var freeForm in freeForms)
            {
                // Each form is stretched about its own top-left, which keeps that corner fixed. It
                // is then moved so that corner is scaled toward the origin too: a form at (40, 20)
                // ends up at (20, 10) when scale is 0.5.
                freeForm.StretchByRate(scale, scale, PointPosition.TopLeft);
                var point = freeForm.ObjFrame.Bounds.TopLeft;
                var x = point.X * scale;
                var y = point.Y * scale;
                freeForm.Move(x, y, Unit.sc);
            }

            return true;
        }

        /// <summary>
        /// Turns a position relative to the view into a canvas position by subtracting the canvas
        /// view offset, converted from sc into the given unit. For example, if that offset converts
        /// to 5 and x is 30, the form is added at 25.
        /// </summary>
        public void AddFreeFormToRoot(IFreeForm freeForm, double x, double y, Unit unit, IGroup group, bool autoSelect)
        {
            var canvasPos = Manager.CanvasManager.CanvasView.Pos;
            x -= UnitConverter.FromSC(canvasPos.X, unit);
            y -= UnitConverter.FromSC(canvasPos.Y, unit);
            Manager.CanvasManager.AddFreeForm(freeForm, x, y, unit, group, autoSelect);
        }

        /// <summary>
        /// Refreshes the selection frame and then the element view. It then posts an update message
        /// for each object that CheckNestedObject passes to the callback from the current
        /// selection, so listeners such as property panels see the new state.
        /// </summary>
        public void UpdateSCObject(IScanCanvasObject scObj = null)
        {
            Manager.SelectionManager.Update();

            Manager.ElementManager.Update();
            GroupManager.CheckNestedObject(Manager.SelectionManager.Items, (obj) =>
            {
                Manager.MessageCenter.Post(new SCObjectImplementerMessage_Update(obj));
                return true;
            });
        }
        #endregion

        #region 跟group有关的操作

        public void FlipHorizontal()
        {
            // Each command below pushes the history step before changing anything, so that undo
            // goes back to the state before the command. It refreshes afterwards.
            Manager.HistoryManager.PushDo();
            Manager.SelectionManager.SelectionGroup.FlipHorizontalAll();
            UpdateSCObject();
        }

        public void FlipVertical()
        {
            Manager.HistoryManager.PushDo();
            Manager.SelectionManager.SelectionGroup.FlipVerticalAll();
            UpdateSCObject();
        }

        public void AlignFreeForm(Position pos)
        {
            Manager.HistoryManager.PushDo();
            Manager.SelectionManager.SelectionGroup.AlignFreeForm(pos);
            UpdateSCObject();
        }

        public void DistributeFreeForm(Position pos, double? spacing = null)
        {
            Manager.HistoryManager.PushDo();
            Manager.SelectionManager.SelectionGroup.DistributeFreeForm(pos, spacing);
            UpdateSCObject();
        }

        public void RotateForGroup(double angle)
        {
            Manager.HistoryManager.PushDo();
            Manager.SelectionManager.SelectionGroup.Rotate(angle);
            UpdateSCObject();
        }

        public void MoveBy(double x, double y, Unit unit)
        {
            Manager.HistoryManager.PushDo();
            Manager.SelectionManager.SelectionGroup.MoveBy(x, y, unit);
            UpdateSCObject();
        }

        public void MoveToNearestGrid(MovingDir dir)
        {
            MoveToNearestGrid(Manager.SelectionManager.SelectionGroup, dir);
        }

        /// <summary>
        /// The offset to the nearest grid line is computed from obj in sc units but applied through
        /// MoveBy, which moves the current selection group. MoveBy already pushes history and
        /// refreshes before the extra refresh here.
        /// </summary>
        public void MoveToNearestGrid(IScanCanvasObject obj, MovingDir dir)
        {
            double moveX, moveY;
            Manager.CanvasManager.CalcToNearestGrid(obj, dir, out moveX, out moveY);
            MoveBy(moveX, moveY, Unit.sc);
            UpdateSCObject(obj);
        }

        /// <summary>
        /// Applies the action to each selected item and then refreshes only once. It does not push
        /// history, so callers must push it first.
        /// </summary>
        private void InnerMove(Action<IScanCanvasObject> proc)
        {
            foreach (var scObj in Manager.SelectionManager.Items)
            {
                proc(scObj);
            }
            UpdateSCObject();
        }

        public void Move(double x, double y, Unit unit)
        {
            Manager.HistoryManager.PushDo();
            Manager.SelectionManager.Move(x, y, unit);
            UpdateSCObject();
        }

        public void MoveForGroup(double x, double y, Unit unit)
        {
            Manager.HistoryManager.PushDo();
            Manager.SelectionManager.MoveWithFixedDistance(x, y, unit);
            UpdateSCObject();
        }

        public void MoveXForGroup(double x, Unit unit)
        {
            Manager.HistoryManager.PushDo();
            Manager.SelectionManager.SelectionGroup.MoveX(x, unit);
            UpdateSCObject();
        }

        public void MoveYForGroup(double y, Unit unit)
        {
            Manager.HistoryManager.PushDo();
            Manager.SelectionManager.SelectionGroup.MoveY(y, unit);
            UpdateSCObject();
        }

        /// <summary>
        /// Sets each selected object's left edge to x while keeping that object's own top value, so
        /// the objects line up on x individually. MoveXForGroup instead moves the selection group
        /// as a whole.
        /// </summary>
        public void MoveX(double x, Unit unit)
        {
            Manager.HistoryManager.PushDo();
            InnerMove(f => f.Move(x, f.ObjFrame.Bounds.Top, unit));
        }

        /// <summary>
        /// Works like MoveX on the y axis: each object's top becomes y while its own left value is
        /// kept.
        /// </summary>
        public void MoveY(double y, Unit unit)
        {
            Manager.HistoryManager.PushDo();
            InnerMove(f => f.Move(f.ObjFrame.Bounds.Left, y, unit));
        }

        public void MoveByCentralCoordinate(double x, double y, Unit unit)
        {
            Manager.HistoryManager.PushDo();
            Manager.SelectionManager.SelectionGroup.MoveAllByCentralCoordinate(x, y, unit);
            UpdateSCObject();
        }

        // group 不等比缩放
        public void StretchByRateForGroup(double width, double height, PointPosition pos)
        {
            Manager.HistoryManager.PushDo();
            Manager.SelectionManager.SelectionGroup.StretchByRate(width, height, pos);
            UpdateSCObject();
        }

        //group等比缩放
        public void StretchBySizeForGroup(double width, double height, PointPosition pos, Unit unit)
        {
            Manager.HistoryManager.PushDo();
            ((IScanCanvasObject)Manager.SelectionManager.SelectionGroup).StretchBySize(width, height, pos, unit);
            UpdateSCObject();
        }

        public void StretchBySizeXForGroup(double width, PointPosition pos, Unit unit)
        {
            Manager.HistoryManager.PushDo();
            Manager.SelectionManager.SelectionGroup.StretchBySizeX(width, pos, unit);
            UpdateSCObject();
        }

        public void StretchBySizeYForGroup(double height, PointPosition pos, Unit unit)
        {
            Manager.HistoryManager.PushDo();
            Manager.SelectionManager.SelectionGroup.StretchBySizeY(height, pos, unit);
            UpdateSCObject();
        }

        public void SetBrushColor(long color)
        {
            Manager.HistoryManager.PushDo();
            Manager.SelectionManager.SelectionGroup.SetFillColor(color);
            UpdateSCObject();
        }

        public void SetStrokeColor(long color)
        {
            Manager.HistoryManager.PushDo();
            Manager.SelectionManager.SelectionGroup.SetStrokeColor(color);
            UpdateSCObject();
        }

        public void SetStrokeThickness(double thickness, Unit unit)
        {
            Manager.HistoryManager.PushDo();
            Manager.SelectionManager.SelectionGroup.SetStrokeThickness(thickness, unit);
            UpdateSCObject();
        }

        public void SetPierceSpacing(double spacing, Unit unit)
        {
            Manager.HistoryManager.PushDo();
            Manager.SelectionManager.SelectionGroup.SetPierceSpacing(spacing, unit);
            UpdateSCObject();
        }

        #endregion

        #region 跟选择有关的操作

        /// <summary>
        /// Removes the selected objects and then clears the manager's selection, so no frame stays
        /// behind on deleted objects.
        /// </summary>
        public void Remove()
        {
            Manager.SelectionManager.Remove();
            Manager.ClearSelection();
        }

        #endregion

        #region 跟element有关的操作

        public void SetControlPointVisibility(bool visibility)
        {
            Manager.ElementManager.ControlPointVisibility = visibility;
        }

        public bool GetControlPointVisibility()
        {
            return Manager.ElementManager.ControlPointVisibility;
        }

        private void SetSelectionState(SelectionState value)
        {
            Manager.SelectionManager.SelectionState = value;
        }
        #endregion

        #region 线条处理
        /// <summary>
        /// Unlike most commands in this class, these two line setters neither push a history step
        /// nor call UpdateSCObject.
        /// </summary>
        public void SetLineProp(CutDrawType cutDraw)
        {
            Manager.SelectionManager.SelectionGroup.SetLineCutDraw(cutDraw);
        }

        public void SetLineType(LineType line)
        {
            Manager.SelectionManager.SelectionGroup.SetLineType(line);
        }
        #endregion

        /// <summary>
        /// Reads and writes the name only when the selection yields a single value. Otherwise the
        /// getter returns an empty string and the setter does nothing. Renaming pushes no history
        /// step.
        /// </summary>
        public string Name
        {
            get { return Manager.SelectionManager.Items.SingleValue()?.Name ?? ""; }
            set
            {
                var obj = Manager.SelectionManager.Items.SingleValue();
                if(obj != null)
                {
                    obj.Name = value;
                }
            }
        }

        /// <summary>
        /// The getter reports the single selected object and returns false otherwise. The setter
        /// locks or unlocks every selected item with history recording prohibited, and history
        /// resumes even if SetLock throws.
        /// </summary>
        public bool Locked
        {
            get { return Manager.SelectionManager.Items.SingleValue()?.Locked ?? false; }
            set
            {
                Manager.HistoryManager.Prohibit(true);
                try
                {
                    SetLock(Manager.SelectionManager.Items, value);
                }
                finally
                {
                    Manager.HistoryManager.Unprohibit(true);
                }
            }
        }

        /// <summary>
        /// Each object is locked or unlocked only if the can-lock query approves it. Locked objects
        /// then leave the selection, and group editing ends if the edited group became locked.
        /// After a refresh, the state is recomputed for 0 or 1 remaining items. With two or more
        /// items the state is left unchanged.
        /// </summary>
        public void SetLock(IEnumerable<IScanCanvasObject> objects, bool isLock)
        {
            foreach (var obj in objects)
            {
                // 判断这个Object是否可以被锁定
                // 发送canLock消息
                if (this.SendCanLockMessage(obj, isLock))
                {
                    obj.Locked = isLock;
                }
            }

            Manager.SelectionManager.DeselectLockedObject();

            // 判断当前时，是否在进入group里面进行编辑，如果是，则退出编辑模式
            if (Manager.EditModeManager.EditMode.Group != null && Manager.EditModeManager.EditMode.Group.Locked)
            {
                Manager.EditModeManager.EndGroupEditor();
            }

            this.UpdateSCObject();

            switch (Manager.SelectionManager.Items.Count)
            {
                case 0:
                    SetSelectionState(SelectionState.NoSelection);
                    break;
                case 1:
                    SetSelectionState(SelectionState.SingleSelection);
                    break;
            }
        }

        /// <summary>
        /// Result is read straight after Send, so any receiver that wants to veto locking must set
        /// it during Send.
        /// </summary>
        private bool SendCanLockMessage(IScanCanvasObject obj, bool isLock)
        {
            var canLockMessage = new SCObjectMessage_CanLock(obj);
            canLockMessage.IsLock = isLock;
            Manager.MessageCenter.Send(canLockMessage);

            return canLockMessage.Result;
        }

        /// <summary>
        /// Applies only when the selection yields a single group. Setting the flag pushes history
        /// and refreshes, and does nothing for other selections.
        /// </summary>
        public bool IsAsset
        {
            get { return Manager.SelectionManager.Items.SingleValue()?.AsGroup()?.IsAsset ?? false; }
            set
            {
                var obj = Manager.SelectionManager.Items.SingleValue()?.AsGroup();
                if (obj != null)
                {
                    Manager.HistoryManager.PushDo();
                    obj.IsAsset = value;
                    UpdateSCObject();
                }
            }
        }

        public bool IsControlPointLink
        {
            get
            {
                return Manager.ElementManager.IsControlPointLink;
            }
            set
            {
                Manager.ElementManager.IsControlPointLink = value;
            }
        }

        /// <summary>
        /// Attaches the group to parent if one is given, then wires every member. Free forms get
        /// their handlers and their figure points are refreshed. Nested groups are handled by
        /// recursion with a null parent, because they already sit inside newGroup. A null group
        /// returns at once.
        /// </summary>
        public void AddGroupToCanvas(IBaseSCObjectContainer parent, IGroup newGroup)
        {
            if (newGroup == null)
                return;

            // 变换的时候，由于group的包围盒发生了变化，所以不能通过此group的包围盒访问树
            // 这个时候需要新的访问
            if (parent != null)
            {
                parent.Add(newGroup);
            }

            // Per-member change-property messages are ignored while the members are wired. They
            // are replaced by the single message posted below.
            Manager.MessageCenter.AddIgnore(ChangePropertyMessageId);
            foreach (var scObj in newGroup.Items.Items)
            {
                var freeForm = scObj.AsFreeForm();
                if (freeForm == null)
                {
                    this.AddGroupToCanvas(null, scObj.AsGroup());
                }
                else
                {
                    this.SetFreeFormFigureMouseEvent(freeForm);
                    this.SetFrameEvent(freeForm);
                    freeForm.UpdateFigurePoint();
                }
            }
            Manager.MessageCenter.RemoveIgnore(ChangePropertyMessageId);
            // Only the direct free-form children of newGroup are listed. Forms inside nested
            // groups are covered by the message that each recursive call posts.
            Manager.MessageCenter.Post(new SCObjectsInSameGroupMessage_ChangeProperty(
                newGroup.Items.Items.OfType<IFreeForm>().ToList<IScanCanvasObject>(),
                ChangePropOperation.Move));
        }

        /// <summary>
        /// Moves the group so that (minX, minY) lands on the canvas's add origin, then adds it.
        /// With the origin at (100, 50) and min at (20, 10), the group moves by (80, 40).
        /// Change-property messages are ignored while it moves.
        /// </summary>
        public void AddGroupToCanvas(IBaseSCObjectContainer parent, IGroup newGroup, double minX, double minY)
        {
            Manager.MessageCenter.AddIgnore(ChangePropertyMessageId);

            var offsetX = Manager.CanvasManager.OriginForAdd.X - minX;
            var offsetY = Manager.CanvasManager.OriginForAdd.Y - minY;

            newGroup.MoveBy(offsetX, offsetY, Unit.sc);
            Manager.MessageCenter.RemoveIgnore(ChangePropertyMessageId);

            this.AddGroupToCanvas(parent, newGroup);
        }

        public void DeleteFreeFormPoint()
        {
            Manager.ElementManager.DeleteSegment();
        }

        public void MoveTo(int index, int targetId)
        {
            // The target id is looked up among layers first and then among groups. A snapshot of
            // the selection is moved to the given index in that container.
            var newParent = (IBaseSCObjectContainer)Manager.LayerManager.Find(targetId) ?? Manager.GroupManager.Find(targetId);
            Manager.MoveTo(Manager.SelectionManager.Items.ToList(), newParent, index);
        }

        public void MoveTo(IList<IScanCanvasObject> objects, IManager target)
        {
            Manager.MoveTo(objects, target);
            // The drag is ended after the move, so an ongoing canvas drag does not continue with
            // objects that are now under a different parent.
            Manager.CanvasManager.EndDrag();
        }

        public void OnPathMouseLeftButtonDown(IFreeForm freeForm, double x, double y)
        {
            // Builds left-button args with the given canvas position, so any drag the handler
            // starts begins at (x, y). The frame move-area handler routes free-form presses
            // through this method.
            var e = new SCMouseEventArgs(MouseButton.Left) { CanvasPosition = new ScanCanvas.Structures.DoublePoint(x, y) };
            mFreeFormEventImpl.FreeFormOnPathMouseLeftButtonDown(freeForm, e);
        }

        public void OnPathMouseRightButtonDown(IFreeForm freeForm, double x, double y)
        {
            // Sets LocalPosition and marks the button as left, but the right-down path reads
            // neither field and only runs the selection logic.
            var e = new SCMouseEventArgs(MouseButton.Left) { LocalPosition = new ScanCanvas.Structures.DoublePoint(x, y) };
            mFreeFormEventImpl.FreeFormOnPathMouseRightButtonDown(freeForm, e);
        }

        /// <summary>
        /// Selects the object, refreshes the frames and then recomputes the selection state from
        /// the new contents.
        /// </summary>
        public void Select(IScanCanvasObject obj)
        {
            Manager.SelectionManager.Select(obj);

            Manager.SelectionManager.Update();

            Manager.SelectionManager.UpdateSelectionState();
        }

        public void Deselect(IScanCanvasObject obj)
        {
            Manager.SelectionManager.Deselect(new IScanCanvasObject[] { obj });
            Manager.SelectionManager.UpdateSelectionState();
        }

        /// <summary>
        /// Both sequences are turned into arrays so the emptiness checks and the calls use the same
        /// items. Empty arrays skip their call. The refresh receives the original selectObjects,
        /// and then the state is recomputed once for both changes.
        /// </summary>
        public void DeselectAndSelect(IEnumerable<IScanCanvasObject> deselectObjects, IEnumerable<IScanCanvasObject> selectObjects)
        {
            var desObj = deselectObjects.ToArray();
            if (desObj.Length > 0)
            {
                Manager.SelectionManager.Deselect(desObj);
            }            

            var selObj = selectObjects.ToArray();
            if (selObj.Length > 0)
            {
                Manager.SelectionManager.Select(selObj);
            }
            
            Manager.SelectionManager.Update(selectObjects);
            Manager.SelectionManager.UpdateSelectionState();
        }
    }
}
