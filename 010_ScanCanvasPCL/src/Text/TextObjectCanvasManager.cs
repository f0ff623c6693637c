/*
 * Runs on-canvas text entry as a two-state machine. A WaitingState turns a canvas mouse-up into an
 * EditingState that opens a text box at the click point, using the manager's current font, size,
 * spacing and shared pen. An EditingState ends on the next mouse-up, on loss of focus or on
 * EndTextEdit. It then builds a new free-form object or updates the one being edited, and hands
 * back a WaitingState. Edit jumps straight into editing an existing object, with history blocked
 * until the edit ends. Edit mode itself is a separate flag toggled by Begin/EndTextEditMode.
 */
using System;
using ScanCanvas.Canvas;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.Group;
using ScanCanvas.Messages;
using ScanCanvas.Selection;
using ScanCanvas.Structures;
using System.Collections.Generic;
using ScanCanvas.Text;
using Unit = ScanCanvas.Geometry.UnitConverter.Unit;

namespace ScanCanvas.Text
{
    public class TextObjectCanvasManager : ITextObjectCanvasManager
    {
        private ITextObjectCanvasContainer canvasTextObject;
        private Manager manager;
        /// <summary>
        /// Current state. Each handler replaces it with whatever state the old one returns, so
        /// transitions live only inside the state classes.
        /// </summary>
        private TextObjectEditState editState;
        public const double DefaultFontSize = 72;
        /// <summary>
        /// Copied into the text box only when a click creates new text, so later changes affect
        /// only new text.
        /// </summary>
        public double FontSize { get; set; } = DefaultFontSize;
        public bool IsEditMode { get { return this.canvasTextObject.IsEditMode; } }
        public FontInfo FontInfo { get; set; }
        /// <summary>
        /// Also null while editing new text, because the click-created EditingState never sets
        /// FreeForm.
        /// </summary>
        public IFreeForm FreeForm
        {
            get
            {
                if (this.IsWaitingState)
                    return null;

                return ((EditingState)this.editState).FreeForm;
            }
        }
        public double LetterSpacing { get; set; }
        public Unit LetterSpacingUnit { get; set; }
        public bool IsWaitingState { get { return this.editState is WaitingState; } }


        /// <summary>
        /// Starts in WaitingState and wires focus loss to EndTextEdit, so leaving the text box
        /// commits the edit.
        /// </summary>
        public TextObjectCanvasManager(ITextObjectCanvasContainer canvasTextObject, Manager manager)
        {
            this.canvasTextObject = canvasTextObject;
            this.manager = manager;
            this.editState = new WaitingState(manager, canvasTextObject, this);
            this.canvasTextObject.LostFocus += (this.TextBoxLostFocus);
        }

        /// <summary>
        /// TextBoxからフォーカスが外れたら編集終了して通常のオブジェクトにする
        /// </summary>
        private void TextBoxLostFocus(object sender, EventArgs e)
        {
            this.EndTextEdit();
        }

        private void SCObjectMouseDownReceiver(SCMessageBase msg)
        {
        }

        /// <summary>
        /// Writes the glyphs onto the given path as well as returning them. FittingToPath relies on
        /// that when it checks TextPath.Glyphs afterwards.
        /// </summary>
        public GlyphCollection GetGeometryString(TextPath textPath, bool excludeOverlap = false)
        {
            var glyphs = this.canvasTextObject.GetGeometryString(textPath, excludeOverlap);
            textPath.Glyphs = glyphs;
            return glyphs;
        }

        /// <summary>
        /// The path takes the font name that the container reports, which may differ from the one
        /// it asked for.
        /// </summary>
        public SVGText GetGeometryStringAndFontName(TextPath textPath)
        {
            var svgText = this.canvasTextObject.GetGeometryStringAndFontName(textPath);

            if (textPath.FontName != svgText.FontName)
                textPath.FontName = svgText.FontName;

            textPath.Glyphs = svgText.Glyphs;
            return svgText;
        }

        /// <summary>
        /// Calling this again while already in edit mode does nothing. An EditingState for an
        /// existing object survives. A click-created one (FreeForm null) is replaced by a
        /// WaitingState without EndEdit running, so its text box is not committed.
        /// </summary>
        public void BeginTextEditMode()
        {
            if (this.canvasTextObject.IsEditMode) { return; }

            this.canvasTextObject.IsEditMode = true;
            this.manager.MessageCenter.Send(new TextMessage_BeginEditMode());

            if (!(this.editState is EditingState) || ((EditingState)this.editState).FreeForm == null)
            {
                this.editState = new WaitingState(this.manager, this.canvasTextObject, this);
            }
        }

        /// <summary>
        /// Calling this again while edit mode is off does nothing. The current state is left alone,
        /// and EndEdit later reads IsEditMode to decide whether to disable the canvas.
        /// </summary>
        public void EndTextEditMode()
        {
            if (!this.canvasTextObject.IsEditMode) { return; }

            this.canvasTextObject.IsEditMode = false;

            this.manager.MessageCenter.Post(new TextMessage_EndEditMode());
            this.manager.MessageCenter.RemoveReceiver(this.SCObjectMouseDownReceiver);
        }

        //キャンバスに対するマウス動作で呼ばれる
        public void CanvasMouseUp(object sender, SCMouseEventArgs e)
        {
            this.editState = this.editState.CanvasMouseUp(e);
        }

        /// <summary>
        /// オブジェクト閲覧（ユーザが編集ボタンを押した）直後、編集対象のFreeFormを指定して呼び出される
        /// </summary>
        /// <param name="freeForm"></param>
        public void Edit(IFreeForm freeForm)
        {
            // The current state is replaced directly, without calling EndEdit on it.
            this.canvasTextObject.IsCanvasEnable = true;
            this.editState = new EditingState(this.manager, this.canvasTextObject, this, freeForm);
        }

        /// <summary>
        /// In WaitingState this changes nothing. In EditingState it commits the text and returns to
        /// waiting.
        /// </summary>
        public void EndTextEdit()
        {
            this.editState = this.editState.EndEdit();
        }

        /// <summary>
        /// Returns true only when a layer is selected, the event exists, and the text object hit at
        /// the canvas position is unlocked and visible.
        /// </summary>
        public bool ExistTextObject(object sender, SCMouseEventArgs e)
        {
            if(this.manager?.LayerManager?.Selected == null || e == null)
                return false;
            IFreeForm obj = this.manager.LayerManager.Selected.FindTextObject(e.CanvasPosition, null);
            if (obj == null || obj.Locked || !obj.Visible)
                return false;
            return true;
        }

        /// <summary>
        /// Computes glyphs only when the path has none yet. It stops if they are still missing or
        /// the target path is blank. Otherwise it replaces the text figures with the glyphs fitted
        /// to the path, and only then refreshes the figure points.
        /// </summary>
        public void FittingToPath(PathFittingGroup group)
        {
            var textFreeForm = group.TextFreeForm;
            if (textFreeForm.TextPath.Glyphs == null)
                this.GetGeometryString(textFreeForm.TextPath);

            if (textFreeForm.TextPath.Glyphs == null )
            {
                return;
            }
            if (group.PathFreeForm.IsBlank())
            {
                return;
            }

            var newFig = textFreeForm.TextPath.Glyphs.FitGeometryOnPath();
            textFreeForm.Figure.Figures.Assign(newFig.Figures);
            textFreeForm.UpdateFigurePoint();
        }

        /// <summary>
        /// Every handler returns the next state instead of mutating the manager. Shared references
        /// are passed down from the owning manager.
        /// </summary>
        public abstract class TextObjectEditState
        {
            public IManager Manager { get; }
            public ITextObjectCanvasContainer CanvasTextObject { get; }
            public TextObjectCanvasManager TextObjectCanvasManager { get; }


            protected TextObjectEditState(IManager manager, ITextObjectCanvasContainer canvasTextObject, TextObjectCanvasManager textObjectCanvasManager)
            {
                this.Manager = manager;
                this.CanvasTextObject = canvasTextObject;
                this.TextObjectCanvasManager = textObjectCanvasManager;
            }

            public abstract TextObjectEditState CanvasMouseUp(SCMouseEventArgs e);
            public abstract TextObjectEditState EndEdit();
        }

        public class WaitingState : TextObjectEditState
        {
            public WaitingState(IManager manager, ITextObjectCanvasContainer canvasTextObject, TextObjectCanvasManager textObjectCanvasManager)
                : base(manager, canvasTextObject, textObjectCanvasManager)
            {
            }


            /// <summary>
            /// Uses the local position rather than the canvas position for where the text box
            /// appears.
            /// </summary>
            public override TextObjectEditState CanvasMouseUp(SCMouseEventArgs e)
            {
                return new EditingState(
                    this.Manager,
                    this.CanvasTextObject,
                    this.TextObjectCanvasManager,
                    e.LocalPosition.X,
                    e.LocalPosition.Y
                    );
            }

            /// <summary>
            /// Nothing is being edited, so the state stays as it is.
            /// </summary>
            public override TextObjectCanvasManager.TextObjectEditState EndEdit()
            {
                return this;
            }
        }

        public class EditingState : TextObjectEditState
        {
            public IFreeForm FreeForm { get; }
            /// <summary>
            /// Set only by the constructor for an existing object. EndEdit compares it with the
            /// final text to choose the argument for Unprohibit.
            /// </summary>
            private string oldText;

            /// <summary>
            /// FreeForm stays null here, and EndEdit uses that to create a new object instead of
            /// updating one.
            /// </summary>
            public EditingState(IManager manager, ITextObjectCanvasContainer canvasTextObject, TextObjectCanvasManager textObjectCanvasManager, double x, double y)
                : base(manager, canvasTextObject, textObjectCanvasManager)
            {
                this.CreateTextBox(x, y);

                this.Manager.MessageCenter.Post(new TextMessage_BeginTextEdit());
            }

            /// <summary>
            /// All three pen getters read the shared text setting, so the text box and the created
            /// object get the same colours and width.
            /// </summary>
            private long GetFillColor()
            {
                return TextCommonSetting.Instance.Pen.FillColor;
            }

            private long GetStrokeColor()
            {
                return TextCommonSetting.Instance.Pen.StrokeColor;
            }

            private int GetStrokeWidth()
            {
                return TextCommonSetting.Instance.Pen.StrokeThickness;
            }

            /// <summary>
            /// FontInfo must already be set on the manager, because its fields are read without a
            /// null check. Every property is filled before CreateTextBox so the box opens with
            /// them.
            /// </summary>
            private void CreateTextBox(double x, double y)
            {
                this.CanvasTextObject.TextBoxProperty.FontName = this.TextObjectCanvasManager.FontInfo.FontName;
                this.CanvasTextObject.TextBoxProperty.FontStyle = this.TextObjectCanvasManager.FontInfo.FontStyle;
                this.CanvasTextObject.TextBoxProperty.FontWeight = this.TextObjectCanvasManager.FontInfo.FontWeight;
                this.CanvasTextObject.TextBoxProperty.FontSize = this.TextObjectCanvasManager.FontSize;
                this.CanvasTextObject.TextBoxProperty.LetterSpacing = this.TextObjectCanvasManager.LetterSpacing;
                this.CanvasTextObject.TextBoxProperty.LetterSpacingUnit = this.TextObjectCanvasManager.LetterSpacingUnit;

                this.CanvasTextObject.TextBoxProperty.FillColor = this.GetFillColor();
                this.CanvasTextObject.TextBoxProperty.StrokeColor = this.GetStrokeColor();
                this.CanvasTextObject.TextBoxProperty.StrokeThickness = this.GetStrokeWidth();
                this.CanvasTextObject.TextBoxProperty.FontFaceName = this.TextObjectCanvasManager.FontInfo.FontFaceName;

                this.CanvasTextObject.CreateTextBox(x, y);
            }
            
            public EditingState(IManager manager, ITextObjectCanvasContainer canvasTextObject, TextObjectCanvasManager textObjectCanvasManager, IFreeForm freeForm)
                : base(manager, canvasTextObject, textObjectCanvasManager)
            {
                this.FreeForm = freeForm;

					//初期値を保存しておく。CreateFreeForm時に初期値と比較して文字が変更になったか比較
					this.oldText = freeForm.TextPath.Text;

					//文字入力中はHistoryを禁止状態にしておく。文字確定ボタンで記録を取る
					this.Manager.HistoryManager.Prohibit(true);

                // The container builds the box from the existing object's own text path instead of
                // from the manager's defaults.
                canvasTextObject.CreateTextBox(freeForm);

                this.Manager.MessageCenter.Post(new TextMessage_BeginTextEdit());
            }

            public override TextObjectEditState CanvasMouseUp(SCMouseEventArgs e)
            {
                return this.EndEdit();
            }

            /// <summary>
            /// With no FreeForm, history is blocked only around creation and then restored with
            /// true. With a FreeForm, history was blocked in the constructor and is restored with a
            /// flag telling whether the text changed. For example, "abc" edited back to "abc"
            /// passes false.
            /// </summary>
            public override TextObjectCanvasManager.TextObjectEditState EndEdit()
            {
                if (this.FreeForm == null)
                {
						this.Manager.HistoryManager.Prohibit(true);

						try
						{
							this.CreateFreeForm();

						}
						finally
						{
							//Historyを復活
							this.Manager.HistoryManager.Unprohibit(true);
						}
                }
                else
                {
						try
						{
							this.UpdateFreeForm(this.FreeForm);
						}
						finally
						{
							//Historyを復活。Textが変更になったかどうかの前に、HistoryManagerのロックが外れたかどうか
							this.Manager.HistoryManager.Unprohibit(this.FreeForm.TextPath.Text != this.oldText);
						}
                }

                this.CanvasTextObject.HideTextBox();

                this.Manager.MessageCenter.Post(new TextMessage_EndTextEdit());

                // While edit mode is still on, the canvas stays enabled so the next click can
                // start another text.
                if (!this.CanvasTextObject.IsEditMode)
                {
                    this.CanvasTextObject.IsCanvasEnable = false;
                }

                return new WaitingState(this.Manager, this.CanvasTextObject, this.TextObjectCanvasManager);
            }

            /// <summary>
            /// With no glyphs, the object is selected and then removed. Inside a path-fitting
            /// group, only the font name and the trimmed text are updated, and the group's angle
            /// reset rebuilds the shape. Any other object gets new figures, a cloned text path and
            /// the container's scale. It is then moved so that its previous rotated corner, shifted
            /// by the computed offset, stays in place.
            /// </summary>
            private void UpdateFreeForm(IFreeForm freeForm)
            {
                var svgText = this.CanvasTextObject.GetGeometryString();
                var newFontName = svgText.FontName;


                if (svgText.Glyphs == null)
                {
                    this.Manager.SelectionManager.SelectAndEdit(freeForm);
                    freeForm.Remove();

                    return;
                }
                var group = freeForm.Parent;
                if (group is PathFittingGroup)
                {
                    freeForm.TextPath.FontName = newFontName;
                    freeForm.TextPath.Text = this.CanvasTextObject.TextPath.Text.Trim();

                    // 調整前のunitAngle分だけ回転していた場合、その分だけ足して調整後のfigureを生成する
                    (group as PathFittingGroup).ResetAngle();
                }
                else
                {
                    var figures = svgText.GetFigure();

                    // Both bounds are captured before the figures and text path are replaced
                    // below, because those steps change them.
                    var originalStrBounds = freeForm.TextPath.Clone(freeForm);
                    var rotatedBounds = freeForm.ObjFrame.RotatedBounds;
                    freeForm.Figure.Figures.Assign(figures.Figures);
                    freeForm.TextPath = this.CanvasTextObject.TextPath.Clone(freeForm);
                    freeForm.TextPath.FontName = newFontName;
                    freeForm.TextPath.Text = freeForm.TextPath.Text.Trim();
                    freeForm.StretchByRate(this.CanvasTextObject.ScaleX, this.CanvasTextObject.ScaleY, PointPosition.TopLeft);
                    freeForm.TextPath.ScaleX = this.CanvasTextObject.ScaleX;
                    freeForm.TextPath.ScaleY = this.CanvasTextObject.ScaleY;

                    DoublePoint offset = this.CanvasTextObject.CalcTextObjectOffset(originalStrBounds, freeForm.TextPath, freeForm.Angle, freeForm.TextScaleX, freeForm.TextScaleY);

                    // A negative horizontal text scale anchors the top-right corner, and a
                    // non-negative one anchors the top-left.
                    if (freeForm.TextScaleX >= 0)
                        freeForm.MoveToTopLeft(new DoublePoint(rotatedBounds.TopLeft.X - offset.X, rotatedBounds.TopLeft.Y - offset.Y));
                    else
                        freeForm.MoveToTopRight(new DoublePoint(rotatedBounds.TopRight.X - offset.X, rotatedBounds.TopRight.Y - offset.Y));
                }

                freeForm.Visible = true;
                this.Manager.SelectionImpl.SelectAndEdit(freeForm);
            }

            /// <summary>
            /// Nothing is added when GetFigure returns null. Otherwise the new object gets the
            /// shared pen, and a text path cloned for it with the reported font name and trimmed
            /// text, so "  Hi " becomes "Hi". It gets an empty name and is added to the canvas with
            /// no group.
            /// </summary>
            private void CreateFreeForm()
            {
                var svgText = this.CanvasTextObject.GetGeometryString();

                var figures = svgText.GetFigure();
                if (figures != null)
                {

                    var fillColor = this.GetFillColor();
                    var strokeColor = this.GetStrokeColor();
                    var strokeWidth = this.GetStrokeWidth();
                    var freeform = FreeFormBuilder.Create(this.Manager, true, figures);
                    freeform.FillColor = fillColor;
                    freeform.StrokeColor = strokeColor;
                    freeform.SetStrokeThickness(strokeWidth, Unit.sc);

                    var tp = this.CanvasTextObject.TextPath.Clone(freeform);
                    tp.FontName = svgText.FontName;
                    tp.Text = tp.Text.Trim();

                    freeform.TextPath = tp;
                    freeform.Name = "";
                    this.Manager.SCObjectImpl.AddFreeFormToCanvas(freeform, (IGroup)null, true);
                }
            }
        }
    }
}
