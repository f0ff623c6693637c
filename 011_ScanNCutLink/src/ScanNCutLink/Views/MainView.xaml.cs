/*
 * Code-behind for the main editing window whose handlers only report usage. When the view loads,
 * it calls CloseSplash on the resolved login service and resolves the analytics service. After
 * that, each menu item or toggle handler sends one event with the PC main category, an action, a
 * label that may be empty, and a value of 1. Related commands share one action and differ by
 * label, such as the six alignment directions, while single commands send an empty label. The
 * handlers shown do not run the commands themselves; they only record that the item was clicked.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using RenveLor.Core.Services;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Wpf.Views;
using RenveLor.Core.ViewModels;
using RenveLor.Core;
using RenveLor.Core.Models;

namespace RenveLor.Plugin.Wpf.Views
{
    /// <summary>
    /// View of MainViewModel
    /// </summary>
    public partial class MainView : MvxWpfView
    {
        #region Constructor, Destructor

        /// <summary>
        /// Builds the XAML-defined content only; services are resolved later, on Loaded.
        /// </summary>
        public MainView()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Members

        protected MainViewModel mainViewModel;
        /// <summary>
        /// Assigned only in MainView_Loaded and dereferenced by every tracking handler, so those
        /// handlers rely on the view having loaded first.
        /// </summary>
        private IGoogleAnalyticsService gaService;

        #endregion

        #region Event handlers

        private void MainView_Loaded(object sender, RoutedEventArgs e)
        {
            // The splash is closed once the main view has loaded, before the analytics service is
            // looked up.
            CDI.Resolve<ILoginService>().CloseSplash();

            this.gaService = CDI.Resolve<IGoogleAnalyticsService>();
        }

        #endregion

        #region GoogleAnalysisTracker

        /// <summary>
        /// Undo sends an empty label and a value of 1, the same shape every single-command item
        /// below uses.
        /// </summary>
        private void MenuItemUndo_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Undo,
                "",
                1
            );
        }

        /// <summary>
        /// Redo has its own action constant, so undo and redo are counted separately.
        /// </summary>
        private void MenuItemRedo_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Redo,
                "",
                1
            );
        }

        /// <summary>
        /// Clipboard commands each get a distinct action rather than one shared action told apart
        /// by labels.
        /// </summary>
        private void MenuItemCut_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Cut,
                "",
                1
            );
        }

        private void MenuItemCopy_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Copy,
                "",
                1
            );
        }

        /// <summary>
        /// Paste is the last of the three clipboard actions, after cut and copy.
        /// </summary>
        private void MenuItemPaste_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Paste,
                "",
                1
            );
        }

        /// <summary>
        /// Select all and clear selection are separate actions with empty labels.
        /// </summary>
        private void MenuItemSelectAll_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_SelectAll,
                "",
                1
            );
        }

        private void MenuItemClearSelection_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_ClearSelection,
                "",
                1
            );
        }

        /// <summary>
        /// Resize reports only that the item was used; no size values are sent.
        /// </summary>
        private void MenuItemResize_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Resize,
                "",
                1
            );
        }

        /// <summary>
        /// Both flip directions share the Flip action; the Horizontal label separates this item
        /// from the vertical one.
        /// </summary>
        private void MenuItemFlipHorizontal_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Flip,
                GoogleAnalyticsConsts.GALabel_Horizontal,
                1
            );
        }

        /// <summary>
        /// Same Flip action as the horizontal item, with the Vertical label.
        /// </summary>
        private void MenuItemFlipVertical_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Flip,
                GoogleAnalyticsConsts.GALabel_Vertical,
                1
            );
        }

        /// <summary>
        /// The six alignment items share the Align action and differ only by label: Top, Middle and
        /// Bottom, then Left, Center and Right.
        /// </summary>
        private void MenuItemAlignTop_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Align,
                GoogleAnalyticsConsts.GALabel_Top,
                1
            );
        }

        private void MenuItemAlignMiddle_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Align,
                GoogleAnalyticsConsts.GALabel_Middle,
                1
            );
        }

        private void MenuItemAlignBottom_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Align,
                GoogleAnalyticsConsts.GALabel_Bottom,
                1
            );
        }

        /// <summary>
        /// The horizontal-position labels follow the same Align action as the vertical-position
        /// items above.
        /// </summary>
        private void MenuItemAlignLeft_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Align,
                GoogleAnalyticsConsts.GALabel_Left,
                1
            );
        }

        /// <summary>
        /// Center is the horizontal counterpart of Middle; both are sent under Align.
        /// </summary>
        private void MenuItemAlignCenter_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Align,
                GoogleAnalyticsConsts.GALabel_Center,
                1
            );
        }

        private void MenuItemAlignRight_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Align,
                GoogleAnalyticsConsts.GALabel_Right,
                1
            );
        }

        /// <summary>
        /// Both distribute items share one action and are labelled by axis.
        /// </summary>
        private void MenuItemDistributeHorizontal_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Distribute_Objects,
                GoogleAnalyticsConsts.GALabel_Distribute_Horizontal,
                1
            );
        }

        /// <summary>
        /// Uses the same action as horizontal distribution, with the Vertical label.
        /// </summary>
        private void MenuItemDistributeVertical_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Distribute_Objects,
                GoogleAnalyticsConsts.GALabel_Distribute_Vertical,
                1
            );
        }

        /// <summary>
        /// The four overlap operations (weld, divide, remove overlapped, subtract) share the
        /// Overlap action and are told apart by label.
        /// </summary>
        private void MenuItemOverlapWeld_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Overlap,
                GoogleAnalyticsConsts.GALabel_Weld,
                1
            );
        }

        private void MenuItemOverlapDivide_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Overlap,
                GoogleAnalyticsConsts.GALabel_Divide,
                1
            );
        }

        private void MenuItemOverlapRemove_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Overlap,
                GoogleAnalyticsConsts.GALabel_RemoveOverlapped,
                1
            );
        }

        /// <summary>
        /// Subtract is the fourth label under the Overlap action.
        /// </summary>
        private void MenuItemOverlapSubtract_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Overlap,
                GoogleAnalyticsConsts.GALabel_Subtract,
                1
            );
        }

        /// <summary>
        /// Offset line and weeding box are single commands with empty labels.
        /// </summary>
        private void MenuItemOffsetLine_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_OffsetLine,
                "",
                1
            );
        }

        private void MenuItemWeedingBox_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_WeedingBox,
                "",
                1
            );
        }

        /// <summary>
        /// Duplicate and delete report separate actions with empty labels.
        /// </summary>
        private void MenuItemDuplicate_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Duplicate,
                "",
                1
            );
        }

        private void MenuItemDelete_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Delete,
                "",
                1
            );
        }

        /// <summary>
        /// Show and hide share the Eye action, labelled Show or Hide.
        /// </summary>
        private void MenuItemShow_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Eye,
                GoogleAnalyticsConsts.GALabel_Show,
                1
            );
        }

        private void MenuItemHide_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Eye,
                GoogleAnalyticsConsts.GALabel_Hide,
                1
            );
        }

        /// <summary>
        /// Lock and Unlock All share the Lock action, labelled Lock or Unlock.
        /// </summary>
        private void MenuItemLock_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Lock,
                GoogleAnalyticsConsts.GALabel_Lock,
                1
            );
        }

        private void MenuItemUnlockAll_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Lock,
                GoogleAnalyticsConsts.GALabel_Unlock,
                1
            );
        }

        /// <summary>
        /// Group and ungroup share one action and are told apart by label.
        /// </summary>
        private void MenuItemGroup_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Group_Ungroup,
                GoogleAnalyticsConsts.GALabel_Group,
                1
            );
        }

        /// <summary>
        /// Ungroup is reported under the same action as Group.
        /// </summary>
        private void MenuItemUngroup_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Group_Ungroup,
                GoogleAnalyticsConsts.GALabel_Ungroup,
                1
            );
        }

        /// <summary>
        /// The four stacking-order items share the Arrange action; the label names the move, from
        /// BringToFront through SendToBack.
        /// </summary>
        private void MenuItemBringToFront_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Arrange,
                GoogleAnalyticsConsts.GALabel_BringToFront,
                1
            );
        }

        private void MenuItemBringForward_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Arrange,
                GoogleAnalyticsConsts.GALabel_BringForward,
                1
            );
        }

        private void MenuItemSendBackward_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Arrange,
                GoogleAnalyticsConsts.GALabel_SendBackward,
                1
            );
        }

        /// <summary>
        /// Send to back is the last of the four Arrange labels.
        /// </summary>
        private void MenuItemSendToBack_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Arrange,
                GoogleAnalyticsConsts.GALabel_SendToBack,
                1
            );
        }

        /// <summary>
        /// Each zoom command, including the fixed percentages, has its own action and an empty
        /// label, unlike the labelled groups above.
        /// </summary>
        private void MenuItemZoomFit_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_ZoomFit,
                "",
                1
            );
        }

        /// <summary>
        /// Fit to selection and fit to all content have their own actions, separate from plain
        /// ZoomFit.
        /// </summary>
        private void MenuItemZoomFitToSelection_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_ZoomFitSelection,
                "",
                1
            );
        }

        private void MenuItemZoomFitToAllContent_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_ZoomFitAll,
                "",
                1
            );
        }

        /// <summary>
        /// The fixed zoom levels of 25, 50, 100, 200 and 400 percent each map to a separate action
        /// constant rather than a shared action with a percent label.
        /// </summary>
        private void MenuItemZoom25Percent_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Zoom25Percent,
                "",
                1
            );
        }

        private void MenuItemZoom50Percent_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Zoom50Percent,
                "",
                1
            );
        }

        private void MenuItemZoom100Percent_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Zoom100Percent,
                "",
                1
            );
        }

        private void MenuItemZoom200Percent_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Zoom200Percent,
                "",
                1
            );
        }

        private void MenuItemZoom400Percent_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Zoom400Percent,
                "",
                1
            );
        }

        /// <summary>
        /// Zoom in and zoom out are separate actions, and the resulting zoom level is not reported.
        /// </summary>
        private void MenuItemZoomIn_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_ZoomIn,
                "",
                1
            );
        }

        private void MenuItemZoomOut_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_ZoomOut,
                "",
                1
            );
        }

        /// <summary>
        /// Unit changes share the Unit action, labelled mm or inch.
        /// </summary>
        private void MenuItemUnitMM_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Unit,
                GoogleAnalyticsConsts.GALabel_mm,
                1
            );
        }

        /// <summary>
        /// Both unit items send an event on every click, whichever unit was active before.
        /// </summary>
        private void MenuItemUnitInch_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_Unit,
                GoogleAnalyticsConsts.GALabel_inch,
                1
            );
        }

        /// <summary>
        /// The label is read from the sender's IsChecked when Click fires: a checked item sends the
        /// OFF label and an unchecked one sends ON. The sender is cast to MenuItem, so this handler
        /// works only when wired to a MenuItem.
        /// </summary>
        private void MenuItemSnapToGrid_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_SnapToGrid,
                (((System.Windows.Controls.MenuItem)sender).IsChecked) ? GoogleAnalyticsConsts.GALabel_OFF : GoogleAnalyticsConsts.GALabel_ON,
                1
            );
        }

        /// <summary>
        /// The contents catalog toggle sends the CanvasProject action with an empty label, whatever
        /// its toggle state.
        /// </summary>
        private void ContentsCatalogToggleButton_Click(object sender, RoutedEventArgs e)
        {
            this.gaService.TrackEvent(
                GoogleAnalyticsConsts.GACategory_PC_Main,
                GoogleAnalyticsConsts.GAAction_CanvasProject,
                "",
                1
            );
        }

        #endregion
    }
}
