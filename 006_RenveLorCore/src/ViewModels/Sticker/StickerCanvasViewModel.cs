/*
 * Drives a sticker editing canvas through the first ScanCanvas manager. When the base class
 * reports the manager initialized, this class registers five mat types, styles the canvas, hooks
 * history changes and applies the A4 page size, which sets the canvas type and the artboard scale.
 * It then exposes selection state, keyboard nudging, clipboard, delete and undo/redo as bindable
 * commands, and adds sticker images to the canvas. Canvas messages arrive through a receiver
 * created in SetMessageReceiver and are turned into the SelectionChanged event. Most members use
 * Manager without a null check; only SelectedObject, the finalizer and the undo/redo enable checks
 * tolerate its absence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Platform;
using ScanCanvas;
using ScanCanvas.Structures;
using ScanCanvas.Messages;
using ScanCanvas.Misc;
using static ScanCanvas.Geometry.UnitConverter;
using ScanCanvas.Selection;
using ScanCanvas.InputDevices;

using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Core.ViewModels.Sticker;
using RenveLor.Core.CanvasDrawMessages;
using RenveLor.Core.DisplayObjects.Sticker;
using RenveLor.Resources.Controls;
using TORMENEX.Core.Command;

namespace RenveLor.Core.ViewModels.Sticker
{
    public class StickerCanvasViewModel : DrawableViewModel
    {
        public Manager Manager
        {
            get
            {
                // Only the first entry of ManagerList is used, and the property is null until the
                // list has an entry.
                return ManagerList.Count < 1 ? null : this.ManagerList[0];
            }
        }
        CanvasDrawMessageReceiver canvasDrawMessageReceiver = null;
        /// <summary>
        /// Serves both as the initial x and y pixel position for added stickers and as the divisor
        /// applied to mat sizes before they are passed on in millimetres.
        /// </summary>
        public const int DEFAULT_POSITION_PIXEL = 40;

        public StickerCanvasViewModel() : base(15)
        {
            // Setup waits for this event because the handler uses Manager and its sub-managers
            // without any checks.
            OnManagerInitialized += StickerCanvasViewModel_OnManagerInitialized;
        }

        ~StickerCanvasViewModel()
        {
            // The finalizer detaches the handlers and disposes the message receiver. The null
            // checks cover a view model whose manager was never initialized or whose receiver was
            // never created.
            this.OnManagerInitialized -= StickerCanvasViewModel_OnManagerInitialized;
            canvasDrawMessageReceiver?.Dispose();
            if (Manager?.HistoryManager != null)
            {
                Manager.HistoryManager.Changed -= HistoryManager_Changed;
            }
        }

        void AddMatToManager(CanvasMatType matType)
        {
            // Each mat is registered with its size divided by DEFAULT_POSITION_PIXEL and tagged as
            // millimetres, so a size of 400 by 800 becomes 10 by 20.
            var matSize = Manager.CanvasManager.CanvasBack.GetMatSize(matType);
            Manager.CanvasManager.AddMat(matType, Mvx.Resolve<ICanvasAreaService>().GetCanvasMatImageName(matType), "Mat2", matSize.W / DEFAULT_POSITION_PIXEL, matSize.H / DEFAULT_POSITION_PIXEL, Unit.MM);
        }

        void StickerCanvasViewModel_OnManagerInitialized()
        {
            // Subscribed here so that history changes refresh whether the undo and redo commands
            // are enabled.
            Manager.HistoryManager.Changed += HistoryManager_Changed;

            AddMatToManager(CanvasMatType.PlainPaper_210_297mm);
            AddMatToManager(CanvasMatType.PlainPaper_216_279mm);
            AddMatToManager(CanvasMatType.BlindTouch_216_279mm);
            AddMatToManager(CanvasMatType.Cut_216_279mm);
            AddMatToManager(CanvasMatType.PlainPaper_4inch);

            // The colours come from HTML colour strings in the shared resources and are stored as
            // ARGB integers.
            Manager.CanvasManager.BackColor = ColorTranslator.FromHtml(Colors.CanvasBackgroundColor).ToArgb();
            Manager.CanvasManager.BorderType = CanvasBackLineType.Solid;
            Manager.CanvasManager.BorderColor = ColorTranslator.FromHtml(Colors.CanvasPageBorderColor).ToArgb();
            Manager.CanvasManager.BorderVisible = true;
            Manager.CanvasManager.GridVisible = false;
            Manager.CanvasManager.RulerVisible = false;
            Manager.CanvasManager.IsGridSnap = false;

            Manager.CanvasManager.CutAreaVisible = false;
            Manager.CanvasManager.MatVisible = false;
            Manager.CanvasManager.ScrollEnabled = false;

            Manager.ModifierKeyDragConfig.Register(DragCondition.CTRL_KEY, false, false, true);
            Manager.ModifierKeyDragConfig.Register(DragCondition.SHIFT_KEY, true, false, false);

            // 初期値がA4なので処理を走らせます。
            this.PageSize = Models.CanvasAreaType.A4;
        }

        public IScanCanvasObject SelectedObject
        {
            get
            {
                // Returns null when there is no manager or nothing is selected. With exactly one
                // item selected it returns that item, and with two or more it returns the
                // selection group, so callers always get a single object.
                var selectionManager = Manager?.SelectionManager;

                if (selectionManager == null || selectionManager.Items.Count == 0)
                {
                    return null;
                }

                return selectionManager.Items.Count == 1 ? selectionManager.Items[0] : (IScanCanvasObject)selectionManager.SelectionGroup;
            }
        }

        public bool ShouldEnableForCommon
        {
            get
            {
                return SelectedObject != null;
            }
        }

        protected override void SetMessageReceiver()
        {
            // Both selection-change messages share one handler through their common base type, and
            // group property changes are forwarded only for resizes. As a result, SelectionChanged
            // fires on either selection message and on group resizes.
            canvasDrawMessageReceiver = new CanvasDrawMessageReceiver(this.Manager, this);
            canvasDrawMessageReceiver.AddReceiverWithValidation<SelectionGroupMessage_ChangeProperty>(
                SelectionGroupChangePropertyMessageReceiver, ScanCanvasMessageConst.SelectionGroup_ChangeProperty);
            canvasDrawMessageReceiver.AddReceiverWithValidation<SelectionMessage_Changed>(SelectionChangedReceiver, 
                ScanCanvasMessageConst.Selection_Changed);
            canvasDrawMessageReceiver.AddReceiverWithValidation<SelectionMessage_ChangedByLibray>(SelectionChangedReceiver, 
                ScanCanvasMessageConst.Selection_ChangedByLibray);
        }

        public event Action SelectionChanged;

        private void SelectionChangedReceiver(SelectionMessage_ChangedBase msg)
        {
            if (SelectionChanged != null)
            {
                SelectionChanged();
            }
        }

        private void SelectionGroupChangePropertyMessageReceiver(SelectionGroupMessage_ChangeProperty msg)
        {
            // Any other property operation on the selection group is ignored here.
            if (msg.Operation == ChangePropOperation.Resize)
            {
                if (SelectionChanged != null)
                {
                    SelectionChanged();
                }
            }
        }

        public void MoveByDirection(MovingDir dir, bool shiftMove)
        {
            double x = 0;
            double y = 0;

            // Each direction sets one axis to a unit step. Any other value leaves both axes at
            // zero, and MoveBy is still called with (0, 0).
            switch (dir)
            {
                case MovingDir.Left:
                    {
                        x = -1;
                        break;
                    }
                case MovingDir.Top:
                    {
                        y = -1;
                        break;
                    }
                case MovingDir.Right:
                    {
                        x = 1;
                        break;
                    }
                case MovingDir.Bottom:
                    {
                        y = 1;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            // Shift multiplies the step by ten, so Left with Shift gives (-10, 0) in
            // CanvasViewModel.BaseUnit.
            x = shiftMove ? (x * 10) : x;
            y = shiftMove ? (y * 10) : y;

            Manager.SCObjectImpl.MoveBy(x, y, CanvasViewModel.BaseUnit);
        }

        PropertyBindableCommand cutCommand = null;
        public PropertyBindableCommand CutCommand
        {
            get
            {
                return cutCommand ?? (cutCommand = new PropertyBindableCommand(() =>
                {
                    // Cut runs inside the scope of a HistoryProhibitManager built over the history
                    // manager. That object is disposed when the block exits, even if Cut throws.
                    using (new HistoryProhibitManager(Manager.HistoryManager))
                    {
                        Manager.Clipboard.Cut();
                    }
                }, () => 
                {
                    return CanActivateMenuCut();
                }));
            }
        }

        PropertyBindableCommand pasteCommand = null;
        public PropertyBindableCommand PasteCommand
        {
            get
            {
                return pasteCommand ?? (pasteCommand = new PropertyBindableCommand(() =>
                {
                    // Paste checks the clipboard again here, so running the command with an empty
                    // clipboard does nothing, even if CanExecute was not consulted first.
                    if (CanActivateMenuPaste())
                    {
                        Manager.Clipboard.Paste();
                    }
                }, () =>
                {
                    return CanActivateMenuPaste();
                }));
            }
        }

        PropertyBindableCommand selectAllCommand = null;
        public PropertyBindableCommand SelectAllCommand
        {
            get
            {
                return selectAllCommand ?? (selectAllCommand = new PropertyBindableCommand(() =>
                {
                    Manager.SelectionImpl.SelectAll();
                }, () =>
                {
                    return true;
                }));
            }
        }

        PropertyBindableCommand selectionClearCommand = null;
        public PropertyBindableCommand SelectionClearCommand
        {
            get
            {
                return selectionClearCommand ?? (selectionClearCommand = new PropertyBindableCommand(() =>
                {
                    Manager.SelectionImpl.ClearSelection();
                }, () =>
                {
                    return ShouldEnableForCommon;
                }));
            }
        }

        PropertyBindableCommand copyCommand = null;
        public PropertyBindableCommand CopyCommand
        {
            get
            {
                return copyCommand ?? (copyCommand = new PropertyBindableCommand(() =>
                {
                    Manager.Clipboard.Copy();
                }, () =>
                {
                    return CanActivateMenuCopy();
                }));
            }
        }

        PropertyBindableCommand deleteCommand = null;
        public PropertyBindableCommand DeleteCommand
        {
            get
            {
                return deleteCommand ?? (deleteCommand = new PropertyBindableCommand(() =>
                {
                    // Remove runs under the same kind of history scope as Cut.
                    using (new HistoryProhibitManager(Manager.HistoryManager))
                    {
                        Manager.SCObjectImpl.Remove();
                    }
                }, () =>
                {
                    return CanActivateMenuDelete();
                }));
            }
        }

        /// <summary>
        /// Delete, cut, copy and clear-selection are enabled exactly when something is selected,
        /// while paste depends only on the clipboard.
        /// </summary>
        private bool CanActivateMenuDelete()
        {
            return ShouldEnableForCommon;
        }

        private bool CanActivateMenuCut()
        {
            return ShouldEnableForCommon;
        }

        private bool CanActivateMenuPaste()
        {
            // Manager is used without a null check here, so evaluating CanExecute on PasteCommand
            // requires an initialized manager.
            return !Manager.Clipboard.IsEmpty;
        }

        private bool CanActivateMenuCopy()
        {
            return ShouldEnableForCommon;
        }

        void HistoryManager_Changed(object sender, HistoryChangedEventArgs e)
        {
            // Reading these properties creates the commands if they do not exist yet, so the
            // notification always has a target.
            UndoCommand.RaiseCanExecuteChanged();
            RedoCommand.RaiseCanExecuteChanged();
        }

        PropertyBindableCommand undoCommand = null;
        PropertyBindableCommand redoCommand = null;

        public PropertyBindableCommand UndoCommand
        {
            get
            {
                return undoCommand ?? (undoCommand = new PropertyBindableCommand(() =>
                    {
                        Manager.HistoryManager.Undo();
                    }, () =>
                    {
                        // Comparing with true keeps the command disabled, rather than throwing,
                        // while the manager or its history is missing.
                        return Manager?.HistoryManager?.CanUndo == true;
                    }));
            }
        }

        public PropertyBindableCommand RedoCommand
        {
            get
            {
                return redoCommand ?? (redoCommand = new PropertyBindableCommand(() =>
                    {
                        Manager.HistoryManager.Redo();
                    }, () =>
                    {
                        return Manager?.HistoryManager?.CanRedo == true;
                    }));
            }
        }

        public void AddSticker(StickerTemplateDisplayObject sticker)
        {
            // The sticker is placed at (40, 40) pixels and sized at a quarter of its image, so an
            // 800 by 600 image is added as 200 by 150 pixels.
            Manager.AddImageElement(sticker.OutputData, DEFAULT_POSITION_PIXEL, DEFAULT_POSITION_PIXEL, sticker.ImageWidth / 4d, sticker.ImageHeight / 4d,　Unit.Pixel);
        }

        private CanvasAreaType pageSize;
        public CanvasAreaType PageSize {
            get{
                return pageSize;
            }
            set{
                // Only a changed value triggers the work, so assigning the current size again
                // leaves the canvas untouched.
                if(pageSize != value){
                    pageSize = value;
                    // The area type is always converted using portrait orientation.
                    var canvasType = CanvasAreaSizeManager.Instance.ConvertToCanvasMatType(pageSize, Models.CanvasAreaDirection.Portrait);

                    // キャンパスの未定型をセットする
                    CanvasSettingManager.Instance.SetCanvasType(Manager, canvasType);

                    // 横縦をあわせる
                    var matSize = Manager.CanvasManager.CanvasBack.GetMatSize(canvasType);
                    // The artboard scale uses the same conversion as AddMatToManager: the mat size
                    // divided by DEFAULT_POSITION_PIXEL, in millimetres.
                    CanvasSettingManager.Instance.CalcScaleForArtboard(Manager, matSize.W / DEFAULT_POSITION_PIXEL, matSize.H / DEFAULT_POSITION_PIXEL, Unit.MM);

                }
            }
        }
    }
}
