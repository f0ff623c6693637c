/*
 * Shows a grid of mat canvases, one display object per mat, and keeps each display object's data
 * paired with a canvas manager. Once the base class creates the managers, the OnManagerInitialized
 * handlers run in subscription order: settings and viewport, shape deployment, then binding
 * managers to display objects and applying the display flags. The column count drives zoom.
 * Selection, drag and drop, deletion and alignment are coordinated across all managers. The
 * display flags are pushed to every manager and read back as one combined value.
 */
using TORMENEX.Core.Interface;
using TORMENEX.Core.Utils;
using RenveLor.Core.CanvasDrawMessages;
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using ScanCanvas;
using ScanCanvas.Figure;
using ScanCanvas.Messages;
using ScanCanvas.Selection;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TORMENEX.Core.Command;

namespace RenveLor.Core.ViewModels
{
	public class MatCanvasListViewModel : DrawableViewModel
	{
		private readonly bool defaultShowCutLine = true;
		private readonly bool defaultShowDrawLine = true;
		private readonly bool defaultIgnoreCustomColor = false;

		#region init

		/// <summary>
		/// Only the count of mats is used; each display object gets the mat data added at its
		/// index, plus the drop, delete and selection-refresh callbacks.
		/// </summary>
		public MatCanvasListViewModel(IList<IMat> mats) : base(15)
		{
			this.OnManagerInitialized += this.InitializeManager;
			this.OnManagerInitialized += this.DeployShapes;

			this.MatCanvasList = new ObservableCollection<MatDisplayObject>();
			this.MatDataManager = new MatDataManager();

			for (int i = 0; i < mats.Count; i++) {
				this.MatCanvasList.Add(new MatDisplayObject(this.MatDataManager.AddMatData(i), this.DropAction, this.DeleteAction, () => this.RaisePropertyChanged(() => HasSelectedMat)));
			}
			// Subscribed after the list is filled and last of the three handlers, so it runs after
			// settings and deployment; it indexes MatCanvasList by manager position, so there must
			// be at least as many display objects as managers.
			this.OnManagerInitialized += this.InitializeCanvasList;

			// Setting the column count here also refreshes both zoom commands' can-execute state,
			// which creates the commands on first access.
			this.NumberOfColumns = defaultNumberOfColumns;
		}
		
		#endregion init

		#region event
		#endregion event

		#region property

		private List<CanvasDrawMessageReceiver> canvasDrawMessageReceiverList = new List<CanvasDrawMessageReceiver>();

		public ObservableCollection<MatDisplayObject> MatCanvasList { get; set; }
		public MatDataManager MatDataManager { get; set; }

		public bool HasSelectedMat        { get { return this.MatCanvasList.Count(m => m.IsSelected) > 0; } }


		private double actualWidth;		public double ActualWidth        { get { return this.actualWidth; }  set { if (this.actualWidth != value) { this.actualWidth = value; UpdateViewPortSize(); } } }

		/// <summary>
		/// Scale is the integer division of 50 by the column count: 1 column gives 50, 3 give 16, 5
		/// give 10; ActualWidth plays no part in the result.
		/// </summary>
		public void UpdateViewPortSize()
		{
			foreach (var manager in ManagerList) {
				manager.CanvasManager.ScalePercent = 50 / NumberOfColumns;
				manager.CanvasManager.SetViewMargin(0, 0, manager.CanvasManager.GridSizeUnit);
			}
		}

		private double GetMatCanvasWidth()
		{
			return ActualWidth / NumberOfColumns;
		}

		/// <summary>
		/// Columns start at 3, and the zoom commands keep them between 1 and 5.
		/// </summary>
		private static readonly int defaultNumberOfColumns = 3;		private static readonly int maxNumberOfColumns = 5;		private static readonly int minNumberOfColumns = 1;
		private int numberOfColumns;
		public int NumberOfColumns
		{
			get
			{
				return this.numberOfColumns;
			}
			set
			{
				// The setter does not rescale the canvases; the zoom commands call
				// UpdateViewPortSize themselves after changing the count.
				if (numberOfColumns != value)
				{
					this.numberOfColumns = value;
					this.RaisePropertyChanged(() => NumberOfColumns);
					ZoomInCommand.RaiseCanExecuteChanged();	
					ZoomOutCommand.RaiseCanExecuteChanged();
				}
			}
		}

		private PropertyBindableCommand zoomInCommand;
		/// <summary>
		/// Zooming in means fewer, larger columns; it is disabled once one column remains.
		/// </summary>
		public PropertyBindableCommand ZoomInCommand
		{
			get
			{
				return this.zoomInCommand ?? (this.zoomInCommand = new PropertyBindableCommand(
					() => {
						NumberOfColumns--;
						UpdateViewPortSize();
					},
					() => {
						return NumberOfColumns > minNumberOfColumns;
					}));
			}
		}

		private PropertyBindableCommand zoomOutCommand;
		/// <summary>
		/// Zooming out adds a column, up to the maximum of five.
		/// </summary>
		public PropertyBindableCommand ZoomOutCommand
		{
			get
			{
				return this.zoomOutCommand ?? (this.zoomOutCommand = new PropertyBindableCommand(
					() => {
						NumberOfColumns++;
						UpdateViewPortSize();
					},
					() => {
						return NumberOfColumns < maxNumberOfColumns;
					}));
			}
		}

		private void DeployShapes()
		{
			for (int i = 0; i < this.ManagerList.Count; i++) {
				// Each manager's position in ManagerList is passed as its index to the shared
				// arrange implementation.
				ScanCanvas.Global.ArrangeImpl.Deploy(i, this.ManagerList[i]);
			}
		}

		private void InitializeManager()
		{
			foreach (var manager in this.ManagerList) {
				CanvasSettingManager.Instance.SetMatViewDefaultSetting(manager);
			}
			UpdateViewPortSize();
		}

		private void InitializeCanvasList()
		{
			for (int i = 0; i < ManagerList.Count; i++) {
				MatCanvasList[i].MatData.Manager = ManagerList[i];
				MatCanvasList[i].RaisePropertyChanged(() => MatCanvasList[i].Name);
			}

			IgnoreCustomColor = defaultIgnoreCustomColor;
			ShowCutLine = defaultShowCutLine;
			ShowDrawLine = defaultShowDrawLine;
		}

		/// <summary>
		/// Builds one receiver per manager and keeps them in a list so the finalizer can dispose
		/// them.
		/// </summary>
		protected override void SetMessageReceiver()
		{
			foreach (var manager in ManagerList) {
				var msgReceiver = new CanvasDrawMessageReceiver(manager, this);
				msgReceiver.AddReceiverWithValidation<MatMessage_DragLeave>(DragLeaveMessageReceiver, (int)CanvasDrawMessageType.DragLeave);
				msgReceiver.AddReceiverWithValidation<SCObjectMessage_MouseLeftButtonDown>(this.SCObjectMouseLeftDownMessageReceiver, (int)CanvasDrawMessageType.MouseDown);
				msgReceiver.AddReceiverWithValidation<SelectionMessage_Changed>(this.SCObjSelectionChangePropertyMessageReceiver, (int)CanvasDrawMessageType.Selected);
				this.canvasDrawMessageReceiverList.Add(msgReceiver);
			}
		}

		protected override void SetToolModeCursor()
		{
			Mvx.Resolve<ICursorService>().RegisterUserCursor(UISelectionCursorNames.RotateCursor, CursorKind.Rotate);
		}

		/// <summary>
		/// Disposes the receivers built in SetMessageReceiver when the view model is collected.
		/// </summary>
		~MatCanvasListViewModel()
		{
			foreach (var msgReceiver in this.canvasDrawMessageReceiverList) {
				msgReceiver.Dispose();
			}
		}
		#endregion property

		#region messages
		/// <summary>
		/// Clearing selection on every other manager keeps selected objects confined to the mat
		/// that was clicked.
		/// </summary>
		private void SCObjectMouseLeftDownMessageReceiver(SCObjectMessage_MouseLeftButtonDown msg)
		{
			foreach (var manager in ManagerList) {
				if (msg.Manager != manager) {
					manager.ClearSelection();
				}
			}
		}

		/// <summary>
		/// Alignment needs two or more selected objects on one manager, so every selection change
		/// re-evaluates it.
		/// </summary>
		private void SCObjSelectionChangePropertyMessageReceiver(SelectionMessage_Changed msg)
		{
			// 整列ボタンの更新
			RaisePropertyChanged(() => ShouldEnableForAlignment);
		}

		private void DragLeaveMessageReceiver(MatMessage_DragLeave msg)
		{
			IList<IScanCanvasObject> dragObjList = msg.Param;
			// Mat間移動
			Mvx.Resolve<IMoveBetweenMatService>().MoveStart(dragObjList);
		}
		#endregion messages

		public CanvasAreaType SelectedCanvasType()
		{
			return CanvasSettingManager.Instance.GetCanvasAreaType(this.managerList);
		}

		/// <summary>
		/// The area type is converted as portrait, and the resulting mat type is applied to every
		/// manager.
		/// </summary>
		public void UpdateCanvasAreaType(CanvasAreaType type)
		{
			CanvasMatType canvasType = CanvasAreaSizeManager.Instance.ConvertToCanvasMatType(type, CanvasAreaDirection.Portrait);
			foreach (var manager in this.ManagerList) {
				CanvasSettingManager.Instance.SetCanvasType(manager, canvasType);
			}
		}

		/// <summary>
		/// After DoDrop reorders the data list, display objects are moved to match it slot by slot;
		/// slots before i already match, so each move fixes one slot. Example: data [2,0,1],
		/// display [0,1,2]: at i=0 mat 2 moves from index 2 to 0, giving [2,0,1], and the rest then
		/// match. First throws if a MatNo has no display object.
		/// </summary>
		private void DropAction(IListBoxItemContext orgItem, IListBoxItemContext dstItem)
		{
			int dstIndex = this.MatCanvasList.IndexOf(dstItem as MatDisplayObject);
			this.MatDataManager.DoDrop(dstIndex);

			for (int i = 0; i < MatDataManager.MatDataList.Count; i++) {
				if (MatDataManager.MatDataList[i].MatNo != MatCanvasList[i].MatNo) {
					var displayObject = MatCanvasList.First(m => m.MatNo == MatDataManager.MatDataList[i].MatNo);
					MatCanvasList.Move(MatCanvasList.IndexOf(displayObject), i);
				}
			}
		}

		/// <summary>
		/// Both lists are trimmed so that display objects and mat data stay paired; HasSelectedMat
		/// is re-raised because the removed item may have been the selected one.
		/// </summary>
		private void DeleteAction(MatDisplayObject obj)
		{
			this.MatCanvasList.Remove(obj);
			this.MatDataManager.MatDataList.Remove(obj.MatData);
			this.RaisePropertyChanged(() => HasSelectedMat);
		}

		/// <summary>
		/// True when any single manager has two or more selected objects.
		/// </summary>
		public bool ShouldEnableForAlignment
		{
			get
			{
				return ManagerList.Any(m => 2 <= m.SelectionManager.Count);
			}
		}

		#region SCObject

		/// <summary>
		/// Reads and writes ShouldShowFillColor on each manager. When all managers agree, their
		/// shared value is returned; when they differ, or there are none, the default false is
		/// reported, so setting false in that state changes nothing.
		/// </summary>
		public bool IgnoreCustomColor
		{
			get
			{
				IEnumerable<bool> distinct = ManagerList.Select(m => m.SCObjectImpl.ShouldShowFillColor).Distinct();
				if (distinct.Count() == 1) {
					return distinct.First();
				} else {
					return defaultIgnoreCustomColor;
				}
			}
			set
			{
				if (this.IgnoreCustomColor != value) {
					foreach (var manager in ManagerList) {
						manager.SCObjectImpl.ShouldShowFillColor = value;
					}
					RaisePropertyChanged(() => IgnoreCustomColor);
				}
			}
		}
		/// <summary>
		/// Combined the same way as IgnoreCustomColor, over ShouldShowCutLine, with true as the
		/// fallback.
		/// </summary>
		public bool ShowCutLine
		{
			get
			{
				IEnumerable<bool> distinct = ManagerList.Select(m => m.SCObjectImpl.ShouldShowCutLine).Distinct();
				if (distinct.Count() == 1) {
					return distinct.First();
				} else {
					return defaultShowCutLine;
				}
			}
			set
			{
				if (ShowCutLine != value) {
					foreach (var manager in ManagerList) {
						manager.SCObjectImpl.ShouldShowCutLine = value;
					}
					RaisePropertyChanged(() => ShowCutLine);
				}
			}
		}
		/// <summary>
		/// Combined the same way over ShouldShowDrawLine, falling back to true.
		/// </summary>
		public bool ShowDrawLine
		{
			get
			{
				IEnumerable<bool> distinct = ManagerList.Select(m => m.SCObjectImpl.ShouldShowDrawLine).Distinct();
				if (distinct.Count() == 1) {
					return distinct.First();
				} else {
					return defaultShowDrawLine;
				}
			}
			set
			{
				if (ShowDrawLine != value) {
					foreach (var manager in ManagerList) {
						manager.SCObjectImpl.ShouldShowDrawLine = value;
					}
					RaisePropertyChanged(() => ShowDrawLine);
				}
			}
		}

		private PropertyBindableCommand<AlignmentPosition> alignCommand;
		public PropertyBindableCommand<AlignmentPosition> AlignCommand
		{
			get
			{
				// The position is converted to the free-form enum, and only managers with at least
				// two selected objects are aligned; the loop variable holds a manager.
				return this.alignCommand ?? (this.alignCommand = new PropertyBindableCommand<AlignmentPosition>(pos => {
					var alignPos = pos.ToEnum(default(FreeFormAlignment.Position));
					foreach (var scObject in ManagerList) {
						if (2 <= scObject.SelectionManager.Count) {
							scObject.SCObjectImpl.AlignFreeForm(alignPos);
						}
					}
				}));
			}
		}
		#endregion
	}
}
