/*
 * Wraps a MatData record as a bindable list item that can be selected, renamed, deleted and
 * dragged to a new place. Name and IsSelected read and write straight through to MatData, so the
 * record stays the single store of state. Delete, drop and selection updates are handed to
 * callbacks given to the constructor, and the owner supplies what they do. Equality and hashing
 * both come from MatData, and that lets drag-and-drop tell whether an item is being dropped onto
 * itself.
 */
using TORMENEX.Core.Interface;
using System;
using System.ComponentModel;
using MvvmCross;
using MvvmCross.Core.ViewModels;
using RenveLor.Core.ViewModels;
using RenveLor.Core.Models;
using TORMENEX.Core.Services;
using RenveLor.Core.Services;
using PCLStorage;
using Newtonsoft.Json;
using TORMENEX.Core.Command;

namespace RenveLor.Core.DisplayObjects
{
    static class MatSizeExtension
    {
        public static string GetMatSizeLabel(MatSize size)
        {
            // Uses the enum's integer value as an index, so MatSize 0 gives "12 x 12" and 1 gives
            // "12 x 24". Any other value throws an index exception.
            return new[] { "12 x 12", "12 x 24" }[(int)size];
        }
    }

    public class MatDisplayObject : MvxViewModel, IListBoxItemContext, IEquatable<IListBoxItemContext>, IInsertableItemContext, INotifyPropertyChanged
    {
        #region コンストラクタ
        public MatDisplayObject(MatData matData, Action<IListBoxItemContext, IListBoxItemContext> dropAction, Action <MatDisplayObject> deleteAction, Action selectedUpdater)
        {
            this.MatData = matData;
            DropAction = dropAction;

            DeleteAction = deleteAction;
            SelectedUpdater = selectedUpdater;

            // Starts with no insertion guide until a drag sets a position.
            this.InsertionPosition = InsertionPosition.Null;
        }
        #endregion

        #region データ

        public MatData MatData { get; set; }

        public int MatNo { get { return this.MatData.MatNo; } }

        public string Name
        {
            get { return this.MatData.Name; }
            set
            {
                if (this.MatData.Name != value)
                {
                    this.MatData.Name = value;
                    // MatData may refuse the new name. If the stored name still differs after
                    // assigning, a warning dialog is shown and no change is raised.
                    if (this.MatData.Name == value)
                    {
                        RaisePropertyChanged(() => Name);
                    }
                    else
                    {
                        var messageDialogService = CDI.Resolve<IMessageDialogService>();
                        messageDialogService.Show(new MessageData(
                            MessageDialogType.Warning,
                            "同じ名前のマットがあります",
                            "別の名前に変更してください"
                        ));
                    }
                }
            }
        }

        public string Thumbnail { get; set; }

        public MatSize Size { get; set; }
        public string MatSizeLabel { get { return MatSizeExtension.GetMatSizeLabel(this.Size); } }

        #endregion

        #region ローカル変数

        private bool isEditing;

        private PropertyBindableCommand deleteCommand;

        private Action<MatDisplayObject> DeleteAction;

        private Action SelectedUpdater;

        #endregion

        #region プロパティ

        public PropertyBindableCommand DeleteCommand
        {
            get
            {
                // Built on first access and cached, so bindings always get the same command
                // instance.
                return deleteCommand ??
                       (deleteCommand = new PropertyBindableCommand(
                           () =>
                           {
                               DeleteAction.Invoke(this);
                           }));
            }
        }

        public bool IsEditing
        {
            get { return isEditing; }
            set
            {
                if (isEditing != value)
                {
                    isEditing = value;
                    RaisePropertyChanged(() => IsEditing);
                }
            }
        }

        public bool IsSelected
        {
            get { return this.MatData.IsSelected; }
            set
            {
                if (this.MatData.IsSelected != value)
                {
                    this.MatData.IsSelected = value;
                    // The callback runs after MatData is updated and before the notification, so
                    // it already sees the new selection.
                    SelectedUpdater.Invoke();
                    RaisePropertyChanged(() => IsSelected);
                }
            }
        }

        public Action<IListBoxItemContext, IListBoxItemContext> DropAction { get; set; }

        public InsertionPosition InsertionPosition { get; set; }

        #endregion

        #region メソッド

        public bool ShouldShowInsertionGuide(IInsertableItemContext orgContext)
        {
            return CanDrop(orgContext);
        }

        public bool CanDrop(IInsertableItemContext orgContext)
        {
            // Blocks dropping an item onto itself. A context that is not an IListBoxItemContext
            // reaches Equals as null.
            return !this.Equals(orgContext as IListBoxItemContext);
        }

        public bool Equals(IListBoxItemContext other)
        {
            var other_mat = other as MatDisplayObject;

            // Anything that is not a MatDisplayObject passes null to MatData.Equals.
            return this.MatData.Equals(other_mat?.MatData);
        }

        public override int GetHashCode()
        {
            // Matches Equals, so two wrappers around equal MatData hash alike.
            return this.MatData.GetHashCode();
        }
        #endregion
    }
}
