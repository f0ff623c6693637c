/*
 * Draws each control-mode row of a table from the view model and turns a real click into a
 * selection callback. Row views come from the table's "cotrolcell" template, and each takes its
 * icon, tooltip and opacity from ControlModeCollection. When the selection changes, the delegate
 * checks whether the mouse is over the newly selected row. If it is, and the item is enabled, the
 * row is recorded, the table reloads and the action runs. Otherwise the last recorded row is
 * selected again.
 */
using AppKit;
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.ViewModels;
using RenveLor.Mac.Services;
using RenveLor.Mac.Views.Cell;
using RenveLor.Resources;
using Foundation;
using System;

namespace RenveLor.Mac.DataSource
{
    public class ControlDelegate : NSTableViewDelegate
    {
        private ControlViewModel viewModel;
        private Action<int> onSelectAction;
        /// <summary>
        /// Last row accepted by a click, or -1 before any click; the other branch puts the table
        /// back to this row.
        /// </summary>
        private int SelectedRowIndex = -1;
        public ControlDelegate(ControlViewModel vm, Action<int> action)
            : base()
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
           
            var cell = tableView.MakeView("cotrolcell", this) as ControlCellVIew;
           
            var str = viewModel.ControlModeCollection[(int)row].Icon;
            // The highlight follows the view model's SelectedControlModeIndex, not
            // SelectedRowIndex. For example, Icon "X" loads the image named "X_clicked" on the
            // selected row.
            cell.ItemImage = NSImage.ImageNamed(viewModel.SelectedControlModeIndex == row ?  str + "_clicked" :  str);
            cell.ToolTip = viewModel.ControlModeCollection[(int)row].ToolTip;
            // Disabled items are drawn at half opacity, but they still appear in the list.
            cell.AlphaValue = viewModel.ControlModeCollection[(int)row].IsItemEnabled ? 1.0f : 0.5f;
            return cell;
        }
  
        public override void SelectionDidChange(NSNotification notification)
        {
            var tabl = notification.Object as NSTableView;
            var monitorToWindowBaseFrame = NSApplication.SharedApplication.MainWindow.ConvertRectToScreen(tabl.ConvertRectToView(tabl.Bounds, null));
            // Turns the screen mouse position into table coordinates and flips Y, because table
            // rows grow downward. For example, with a bounds height of 320 at screen bottom 100
            // and the mouse at Y 380, the result is 320 − 380 + 100 = 40, which is the second
            // 32-point row.
            var point = new CoreGraphics.CGPoint((NSEvent.CurrentMouseLocation.X - monitorToWindowBaseFrame.Left), tabl.Bounds.Height - NSEvent.CurrentMouseLocation.Y + monitorToWindowBaseFrame.Top);

            // クリック時にも SelectionDidChange は通るのでそのときの処理 
            if (tabl.GetRow(point) == tabl.SelectedRow)
            {
                // A disabled item is not recorded and fires no action, and its selection is left
                // as it is.
                if (tabl.SelectedRow >= 0 && viewModel.ControlModeCollection[(int)tabl.SelectedRow].IsItemEnabled)
                {
                    SelectedRowIndex = (int)tabl.SelectedRow;
                    tabl.ReloadData();
                    onSelectAction(SelectedRowIndex);
                }
            }
            else
            {
                // The selection moved without the pointer on that row, for example by keys, so the
                // last accepted row is restored and the table redrawn.
                tabl.SelectRow(SelectedRowIndex, false);
                tabl.ReloadData();
            }  
        }
    }
}
