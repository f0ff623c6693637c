/*
 * Groups a text free form with a path free form and lays the text along the path. Init creates the
 * fitting info, turns the path into a guide line and subscribes to its property changes. After
 * that, path edits, position changes and angle resets go through Update, which asks the text
 * canvas manager to refit and then refreshes the selection. Ungrouping restores the path's
 * ordinary styling, while ConvertToShape detaches the text and removes the path.
 */
using System.Linq;
using ScanCanvas.Figure;
using ScanCanvas.Messages;
using ScanCanvas.Structures;
using ScanCanvas.Text;

namespace ScanCanvas.Group
{
    /// <summary>
    /// 曲線適合グループ
    /// </summary>
    public class PathFittingGroup : SpecialGroup
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="name"></param>
        /// <param name="needMessage"></param>
        public PathFittingGroup(
            IGroupManager owner,
            string name,
            bool needMessage)
            : base(
                  owner,
                  name,
                  true,
                  needMessage)
        {
        }

        /// <summary>
        /// オブジェクトの複製を行なう
        /// </summary>
        /// <returns></returns>
        public override IScanCanvasObject Clone(IManager manager, bool needMessage)
        {
            // The clone's text path has its glyphs cleared, and the clone subscribes to its own
            // path's changes.
            var pfg = GroupClone(manager, needMessage, GroupType.PathFitting, null) as PathFittingGroup;
            pfg.TextFreeForm.TextPath.Glyphs = null;
            pfg.WatchPathChanged();
            return pfg;
        }

        public BaseFreeForm TextFreeForm
        {
            get
            {
                return Items.Items.OfType<BaseFreeForm>().SingleValue(f => f.IsTextObject);
            }
        }

        public BaseFreeForm PathFreeForm
        {
            get
            {
                return Items.Items.OfType<BaseFreeForm>().SingleValue(f => !f.IsTextObject);
            }
        }

        public DoublePoint FittingPosition
        {
            set
            {
                // The fitting info turns the point into an origin, and the text is refitted at
                // once.
                FittingInfo.Origin = FittingInfo.GetPosition(value);
                Update();
            }
        }

        public FittingInfo FittingInfo
        {
            get
            {
                // Null when the group holds no text free form.
                return TextFreeForm?.TextPath.FittingInfo;
            }
        }

        public override void ResetAngle()
        {
            if (Locked)
            {
                return;
            }
            base.ResetAngle();
            Update();
        }

        public void Update()
        {
            // Fitting needs both members, so nothing happens if either one is missing.
            if (TextFreeForm == null || PathFreeForm == null)
            {
                return;
            }
            // The text's angle is cleared before fitting, so the fit starts from unrotated text.
            TextFreeForm.Angle = 0;
            this.Manager.TextObjectCanvasManager.FittingToPath(this);
            this.Manager.SelectionManager.Update();
            this.Owner.Owner.MessageCenter.Send(new SelectionGroupMessage_ChangeProperty(ChangePropOperation.Move));
        }

        public void WatchPathChanged()
        {
            PathFreeForm.PropertyChanged += PathFreeForm_PropertyChanged;
        }

        public void Init()
        {
            // The fitting info is created here, so FittingPosition cannot be used before Init.
            TextFreeForm.TextPath.FittingInfo = new FittingInfo(TextFreeForm);
            FittingInfo.SetXPosition(AlignPosition.Left);
            PathFreeForm.StrokeThickness = Pen.CreateByDefaultSetting().StrokeThickness;
            PathFreeForm.SetStrokeColor(0xff_ff_00_ff); // 紫
            PathFreeForm.SetFillColor(0);
            PathFreeForm.SetLineType(LineProperty.LineType.Line);
            PathFreeForm.IsGuideLine = true;
            WatchPathChanged();
            Update();
            this.Manager.SelectionImpl.ClearAndSelect(this);
        }

        public override void Ungrouping()
        {
            // Before the group dissolves, the path is unrotated and turned from a guide line back
            // into an ordinary black line.
            if (PathFreeForm != null)
            {
                ResetAngle();
                PathFreeForm.IsGuideLine = false;
                PathFreeForm.SetStrokeColor(0xff_00_00_00); // 黒
                PathFreeForm.SetLineType(LineProperty.LineType.Line);
            }
            // Captured before base.Ungrouping because the property searches this group's items.
            var textFreeForm = TextFreeForm;

            base.Ungrouping();

            if (textFreeForm == null)
            {
                return;
            }
            textFreeForm.UpdateTextObject(false);
        }

        void PathFreeForm_PropertyChanged(object sender, SCObjectArgs e)
        {
            // PathFreeForm is same instance of TextPath.Path
            if (TextFreeForm != null && PathFreeForm != null)
            {
                // A blank path stops being watched, although this call still finishes its update.
                if (PathFreeForm.IsBlank())
                {
                    // the form of path may be erased
                    PathFreeForm.PropertyChanged -= PathFreeForm_PropertyChanged;
                }
                // The text is refitted only while the path itself is the single selection or the
                // free form being edited.
                if (this.Manager.SelectionManager.Items.SingleValue() == PathFreeForm ||
                    this.Manager.ElementManager.FreeForm == PathFreeForm)
                {
                    Update(); // update text & selection
                }
                if (this.Manager.SelectionManager.Items.SingleValue() == this)
                {
                    this.Manager.SelectionManager.Update();
                }
                return;
            }
            // When either member is gone, the handler detaches from whichever object raised the
            // event.
            e.SCObject.AsFreeForm().PropertyChanged -= PathFreeForm_PropertyChanged;
        }

        public IFreeForm ConvertToShape()
        {
            var textFreeForm = TextFreeForm;
            var pathFreeForm = PathFreeForm;
            // Clearing the text path detaches the text from the path first. The group is then
            // ungrouped and the path removed, leaving the text free form as the result.
            textFreeForm.TextPath = null;
            this.Manager.SelectionImpl.SelectAndEdit(this);
            this.Manager.GroupImpl.Ungrouping();
            pathFreeForm.Remove();
            return textFreeForm;
        }
    }
}
