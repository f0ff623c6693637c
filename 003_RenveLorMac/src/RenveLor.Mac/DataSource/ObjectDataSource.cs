/*
 * Table delegate for object-mode rows. It keeps its own selected index, which drives the
 * "_clicked" icon highlight. A click on an enabled row records that row, reloads the table and
 * passes the index to the callback. Any other selection change restores the recorded row. Each row
 * shows either a plain string tooltip or a custom tooltip window, as the display object chooses.
 * RefreshSelectedIndex resyncs the index from the view model's SelectedObjectMode; after the view
 * model changes, it must be called before a reload for the highlight to match.
 */
using AppKit;
using RenveLor.Core.DisplayObjects;
using RenveLor.Mac.Utils;
using Foundation;
using System;
using RenveLor.Core.ViewModels;
using RenveLor.Mac.Views.CustomTooltip;
using RenveLor.Mac.Views.Cell;

namespace RenveLor.Mac.DataSource
{
    public class ObjectDelegate : NSTableViewDelegate
    {
        MainViewModel viewModel;
        Action<int> onSelectAction;
        /// <summary>
        /// Index of the highlighted row, or -1 when there is none; only clicks and
        /// RefreshSelectedIndex change it.
        /// </summary>
        private int selectedRowIndex = -1;

        public ObjectDelegate(MainViewModel vm, Action<int> action) : base()
        {
            viewModel = vm;
            onSelectAction = action;
        }
        public override nfloat GetRowHeight(NSTableView tableView, nint row)
        {
            return 32;
        }

        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            var cell = tableView.MakeView("objectcell", this) as ControlCellVIew;
            var str = viewModel.ObjectModeCollection[(int)row].Icon;
            // Unlike the control list, the highlight here comes from this delegate's field and not
            // from the view model.
            cell.ItemImage = NSImage.ImageNamed(selectedRowIndex == row ? str + "_clicked" : str);
            if (viewModel.ObjectModeCollection[(int)row].IsStandardToolTip)
            {
                cell.ToolTip = viewModel.ObjectModeCollection[(int)row].ToolTip;
                // Clears any custom tooltip left over when this cell view is reused for a row with
                // a standard tooltip.
                cell.SetCustomTooltip(null);
            }
            else
            {
                // The standard tooltip is emptied so it does not show on top of the custom tooltip
                // window.
                cell.ToolTip = "";
                // Every call for a non-standard row builds a new tooltip controller with that
                // row's title and text.
                var cwc = new ImageTraceWindowController();
                cwc.TooltipTitle = viewModel.ObjectModeCollection[(int)row].ToolTipTitle;
                cwc.TooltipComment = viewModel.ObjectModeCollection[(int)row].ToolTip;
                cell.SetCustomTooltip(cwc);
            }
            return cell;
        }
        public override void SelectionDidChange(NSNotification notification)
        {
            var tabl = notification.Object as NSTableView;
            var monitorToWindowBaseFrame = NSApplication.SharedApplication.MainWindow.ConvertRectToScreen(tabl.ConvertRectToView(tabl.Bounds, null));
            var point = new CoreGraphics.CGPoint((NSEvent.CurrentMouseLocation.X - monitorToWindowBaseFrame.Left), tabl.Bounds.Height - NSEvent.CurrentMouseLocation.Y + monitorToWindowBaseFrame.Top);
            // クリック時にも SelectionDidChange は通るのでそのときの処理 
            if (tabl.SelectedRow >= 0 && tabl.GetRow(point) == tabl.SelectedRow) 
            {
                // A click on a disabled item changes nothing here, and the table keeps the row it
                // selected.
                if (viewModel.ObjectModeCollection[(int)tabl.SelectedRow].IsItemEnabled)
                {
                    selectedRowIndex = (int)tabl.SelectedRow;
                    tabl.ReloadData();
                    onSelectAction(selectedRowIndex);
                }
            }
            else
            {
                // This branch also covers SelectedRow −1 and a selection made away from the
                // pointer, and it restores the recorded row.
                tabl.SelectRow(selectedRowIndex, false);
                tabl.ReloadData();
            }
        }

        public void RefreshSelectedIndex()
        {
            // If SelectedObjectMode is null or not in the collection, the index becomes -1 and no
            // row is highlighted.
            selectedRowIndex = getIndexFromObjecttMode(viewModel.SelectedObjectMode);
        }

        int getIndexFromObjecttMode(ObjectModeDisplayObject obj)
        {
            if (obj == null)
                return -1;
            return viewModel.ObjectModeCollection.IndexOf(obj);
        }
    }
}
