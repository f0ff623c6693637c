/*
 * Fills an NSTableView from the view model's rhinestone count collection, turning each entry into
 * a name or a count string depending on which column asks for it.
 */
using System;
using System.Web;

using Foundation;
using AppKit;
using WebKit;
using MvvmCross.Core.ViewModels;

using RenveLor.Mac.Views.Base;
using RenveLor.Core.ViewModels;
using RenveLor.Resources.Strings;


namespace RenveLor.Mac.Views
{
    #region TableViewDataSource

    public class RhinestoneCountDataSource : NSTableViewDataSource
    {
        private RhinestoneCountDialogViewModel ViewModel;

        public RhinestoneCountDataSource(RhinestoneCountDialogViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        public override nint GetRowCount(NSTableView tableView)
        {
            return ViewModel.RhinestoneCountCollection.Count;
        }

        public override NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            // The column's position in the table's column array picks the value: 0 gives the name,
            // 1 gives the count as text.
            int columnIndex = Array.IndexOf(tableView.TableColumns(), tableColumn);

            switch (columnIndex)
            {
                //  名前
                case 0:
                    return new NSString(ViewModel.RhinestoneCountCollection[(int)row].Name);

                //  個数
                case 1:
                    return new NSString(ViewModel.RhinestoneCountCollection[(int)row].Count.ToString());

                // Any other column, or one not found (index -1), shows no value.
                default:
                    return null;
            }
        }

    }

    #endregion
}
