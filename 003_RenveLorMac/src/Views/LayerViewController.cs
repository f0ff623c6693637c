/*
 * Shows the layer tree in an outline view and keeps the outline's expansion and row selection in
 * step with the model objects' IsExpanded and IsSelected flags. It also exposes the group, attach,
 * duplicate and delete commands, their enabled states and their tooltips to Cocoa bindings through
 * exported keys. From ViewWillAppear to ViewDidDisappear it listens to tree changes and to
 * MacTreeKeeper update events. Each update is bracketed by BeginUpdates and EndUpdates, then the
 * data is reloaded and a 0.1 s timer reapplies the selection. The context menu is rebuilt from the
 * view model each time it is requested.
 */
using System;

using AppKit;
using Foundation;
using RenveLor.Core.ViewModels;
using MvvmCross.Binding.BindingContext;


using TORMENEX.Core.Model;
using TORMENEX.Core.Interface;
using RenveLor.Core.DisplayObjects;
using RenveLor.Mac.Services;
using RenveLor.Resources.Strings;
using RenveLor.Mac.Utils;
using RenveLor.Mac.DataSource;
using RenveLor.Mac.Views.CustomControl;
using CoreAnimation;
using CoreGraphics;
using RenveLor.Mac.Views.Cell;
using RenveLor.Core.Services;


namespace RenveLor.Mac.Views
{
	using Resources = RenveLor.Resources.Strings.Resources;
	[Register("LayerViewController")]
	public class LayerViewController : Base.ViewControllerBase, IOutlineViewContextMenuEvent
	{
		public new LayerView View	{ get { return (LayerView)base.View; } }
		public new LayerViewModel ViewModel
		{ 
			get { return (LayerViewModel)base.ViewModel; }
			set { base.ViewModel = (MvvmCross.Core.ViewModels.IMvxViewModel)value; }
		}

		public override string Title { 
			get { return TitleLayer; }
		}

		/// <summary>
		/// Every command, enabled state and menu path goes through here, so
		/// ViewModel.CanvasViewModel must be set before any of them is used.
		/// </summary>
		public LayerTreeViewModel LayerTreeViewModel { 
			get { 
				return ViewModel.CanvasViewModel.LayerTreeViewModel; 
			}
		}

		/// <summary>
		/// One menu instance is reused; getMenuList clears and refills it, so its delegate only has
		/// to be attached once.
		/// </summary>
		private NSMenu _menu = new NSMenu();

		/// <summary>
		/// Token returned by AddObserver, kept so that ViewDidDisappear removes exactly this
		/// observer.
		/// </summary>
		private NSObject itemExpandedNotification;

		#region Constructors
		public LayerViewController (IntPtr handle) : base (handle)
		{
			Initialize();
		}

		[Export ("initWithCoder:")]
		public LayerViewController (NSCoder coder) : base (coder)
		{
			Initialize();
		}

		public LayerViewController () : base("LayerView", NSBundle.MainBundle)
		{
			Initialize();
		}

		private void Initialize() {
		}
		#endregion

		#region Configuring view
		/// <summary>
		/// This method is called one time only when view is loaded
		/// </summary>
		protected override void InitializeViews() {
			View.BackgroundColor = ColorUtil.PanelBackgroundColor;

			outlineViewLayer.RegisterForDraggedTypes(LayerDisplayObject_Mac.LayerDisplayObjectTypes);
			outlineViewLayer.DraggingSourceOperationMaskForLocal(false);

			// The expansion and selection walks below read top-level items from this data source,
			// passing null as the root item.
			outlineViewLayer.Delegate = new LayerDelegate();
			outlineViewLayer.DataSource = new LayerDataSource();
			outlineViewLayer.ReloadData();
			// Lets the outline view call back into getMenuList and selectRow.
			outlineViewLayer.ContextMenuEvent = this;

			buttonGroup.WantsLayer = true;
			buttonDelete.WantsLayer = true;
			buttonDuplicate.WantsLayer = true;
		}

		protected override void SetBindings()
		{
			var set = this.CreateBindingSet<LayerViewController, LayerViewModel>();
			set.Apply();
		}
		#endregion

		#region OutlineView updates
		public override void ViewWillAppear() {
			base.ViewWillAppear();

			// Each subscription here has a matching removal in ViewDidDisappear; subscribing again
			// without that removal would run every handler twice.
			ViewModel.CanvasViewModel.LayerTreeCollection.TreeChanged += treeChangedHandler;
			MacTreeKeeper.Instance.WillStartUpdate += beforeUpdateList;
			MacTreeKeeper.Instance.DidFinishUpdate += afterUpdateList;
			MacTreeKeeper.Instance.OnPropertyChanged += onItemPropetyChanged;

			// Reloads first so rows exist, then restores expansion before selection, because
			// RowForItem gives -1 for items under collapsed parents and those items could not be
			// selected. The final call refreshes the enabled states and runs the expansion walk
			// again.
			outlineViewLayer.ReloadData();
			updateExpansion();
			updateSelection();
			treeChangedHandler();

			// Expanding a node creates rows for its children, whose selection could not be applied
			// while they were hidden, so the selection is reapplied after every expansion.
			itemExpandedNotification = NSNotificationCenter.DefaultCenter.AddObserver (NSOutlineView.ItemDidExpandNotification, (_) => {
				updateSelection();
			});
		}

		public override void ViewDidAppear() {
			base.ViewDidAppear();

			// Gives the layer list keyboard focus; nothing happens if the view is not in a window.
			View.Window?.MakeFirstResponder(outlineViewLayer);
		}

		public override void ViewDidDisappear() {
			NSNotificationCenter.DefaultCenter.RemoveObserver(itemExpandedNotification);

			MacTreeKeeper.Instance.OnPropertyChanged -= onItemPropetyChanged;
			MacTreeKeeper.Instance.WillStartUpdate -= beforeUpdateList;
			MacTreeKeeper.Instance.DidFinishUpdate -= afterUpdateList;
			ViewModel.CanvasViewModel.LayerTreeCollection.TreeChanged -= treeChangedHandler;

			base.ViewDidDisappear ();
		}

		/// <summary>
		/// When exactly one row is selected, forces its column-0 cell to end editing before rows
		/// change, so the edit does not outlive the row it belongs to.
		/// </summary>
		private void beforeUpdateList() {
			if (outlineViewLayer.SelectedRowCount == 1) {
				NSView cell = outlineViewLayer.GetRowView(outlineViewLayer.SelectedRow, false)?.ViewAtColumn(0);
				if (cell != null && cell is LayerTableCellView) {
					((LayerTableCellView)cell).ForceEndEditing();
				}
			}

			// Pairs with EndUpdates in afterUpdateList, so each WillStartUpdate must be followed
			// by a DidFinishUpdate.
			outlineViewLayer.BeginUpdates();
		}

		private void afterUpdateList() {
			outlineViewLayer.EndUpdates();
			outlineViewLayer.ReloadData();

			// Restarting the one-shot timer merges bursts of updates: three updates 30 ms apart
			// produce a single selection pass about 100 ms after the third.
			if (updateTimer != null) {
				updateTimer.Invalidate();
				updateTimer = null;
			}
			updateTimer = NSTimer.CreateScheduledTimer(0.1, onSelectedItemAdded);
		}

		private NSTimer updateTimer;

		/// <summary>
		/// Each Will/DidChangeValue pair raises a KVO change for one exported enabled key, so bound
		/// controls re-read the getters, which call CanExecute.
		/// </summary>
		private void treeChangedHandler() {
			this.WillChangeValue("IsGroupCommandEnabled");
			this.DidChangeValue("IsGroupCommandEnabled");
			this.WillChangeValue("IsAttachCommandEnabled");
			this.DidChangeValue("IsAttachCommandEnabled");
			this.WillChangeValue("IsDuplicateCommandEnabled");
			this.DidChangeValue("IsDuplicateCommandEnabled");
			this.WillChangeValue("IsDeleteCommandEnabled");
			this.DidChangeValue("IsDeleteCommandEnabled");
			updateExpansion();
		}
		#endregion



		#region Expand & Selection
		private void updateExpansion() {
			// Null stands for the root, and the child count is re-read on every pass of the loop.
			for (nint i = 0; i < outlineViewLayer.DataSource.GetChildrenCount(outlineViewLayer, null); i++) {
				LayerDisplayObject_Mac item = (LayerDisplayObject_Mac)outlineViewLayer.DataSource.GetChild(outlineViewLayer, i, null);
				updateChildExpansion(item);
			}
		}

		/// <summary>
		/// The model's IsExpanded flag is applied first, and recursion then enters only nodes that
		/// are actually expanded, so children of collapsed nodes are not visited.
		/// </summary>
		private void updateChildExpansion(LayerDisplayObject_Mac obj) {
			changeExpanded(obj, obj.OriginalObject.IsExpanded);

			if (obj.HasChildren && outlineViewLayer.IsItemExpanded(obj)) {
				for (uint i = 0; i < obj.Children.Count; i++) {
					updateChildExpansion(obj.Children.GetItem<LayerDisplayObject_Mac>(i));
				}
			}
		}

		/// <summary>
		/// Items that cannot expand are skipped, and nothing is called when the state already
		/// matches, which avoids firing ItemDidExpandNotification and its selection pass without
		/// need.
		/// </summary>
		private void changeExpanded(LayerDisplayObject_Mac obj, bool isExpanded) {
			if (!outlineViewLayer.IsExpandable(obj))
				return;
			if (isExpanded == outlineViewLayer.IsItemExpanded(obj))
				return;
			if (isExpanded) {
				outlineViewLayer.ExpandItem(obj);
			} else {
				outlineViewLayer.CollapseItem(obj);
			}
		}
		#endregion

		#region OutlineViewSelection
		private void updateSelection() {
			// Batches all the select and deselect calls into one outline update.
			outlineViewLayer.BeginUpdates();

			for (nint i = 0; i < outlineViewLayer.DataSource.GetChildrenCount(outlineViewLayer, null); i++) {
				LayerDisplayObject_Mac item = (LayerDisplayObject_Mac)outlineViewLayer.DataSource.GetChild(outlineViewLayer, i, null);
				updateChildSelection(item);
			}

			outlineViewLayer.EndUpdates();
		}

		private void updateChildSelection(LayerDisplayObject_Mac obj) {
			// An item without a visible row (-1) is skipped together with its whole subtree.
			nint index = outlineViewLayer.RowForItem(obj);
			if (index > -1) {
				// SelectRow extends the existing selection, so every model-selected item can stay
				// selected at once.
				changeSelection(index, obj.IsSelected);

				if (obj.HasChildren && outlineViewLayer.IsItemExpanded(obj)) {
					for (uint i = 0; i < obj.Children.Count; i++) {
						updateChildSelection(obj.Children.GetItem<LayerDisplayObject_Mac>(i));
					}
				}
			}
		}

		private void changeSelection(nint index, bool isSelected) {
			// Only onItemPropetyChanged can pass -1 here; in that case a full selection walk
			// replaces the single-row change.
			if (index == -1) {
				updateSelection();
				return;
			}

			if (isSelected) {
				outlineViewLayer.SelectRow(index, true);
			} else {
				outlineViewLayer.DeselectRow(index);
			}
		}
		#endregion

		/// <summary>
		/// Reflects one item's IsSelected flag on its own row.
		/// </summary>
		private void onItemPropetyChanged(LayerDisplayObject_Mac obj) {
			changeSelection(outlineViewLayer.RowForItem(obj), obj.IsSelected);
		}

		private void onSelectedItemAdded(NSTimer timer) {
			updateSelection();
		}

		#region ContextMenu Commands
		[Export("GroupCommand")]
		public void GroupCommand() {
			LayerTreeViewModel.GroupCommand.Execute();
		}

		[Export("AttachCommand")]
		public void AttachCommand() {
			LayerTreeViewModel.AttachCommand.Execute();
		}

		[Export("DuplicateCommand")]
		public void DuplicateCommand() {
			LayerTreeViewModel.DuplicateCommand.Execute();
		}

		[Export("DeleteCommand")]
		public void DeleteCommand() {
			LayerTreeViewModel.DeleteCommand.Execute();
		}

		[Export("IsGroupCommandEnabled")]
		public bool IsGroupCommandEnabled {
			get {
				return LayerTreeViewModel.GroupCommand.CanExecute();
			}
		}

		[Export("IsAttachCommandEnabled")]
		public bool IsAttachCommandEnabled {
			get {
				return LayerTreeViewModel.AttachCommand.CanExecute();
			}
		}

		[Export("IsDuplicateCommandEnabled")]
		public bool IsDuplicateCommandEnabled {
			get {
				return LayerTreeViewModel.DuplicateCommand.CanExecute();
			}
		}

		[Export("IsDeleteCommandEnabled")]
		public bool IsDeleteCommandEnabled {
			get {
				return LayerTreeViewModel.DeleteCommand.CanExecute();
			}
		}

		/// <summary>
		/// Gets the tool tip group.
		/// </summary>
		/// <value>The tool tip group.</value>
		[Export("ToolTipGroup")]
		public string ToolTipGroup {
			get { return Resources.TOOLTIP_GROUP; }
		}

		/// <summary>
		/// Gets the tool tip attach.
		/// </summary>
		/// <value>The tool tip attach.</value>
		[Export("ToolTipAttach")]
		public string ToolTipAttach {
			get { return Resources.TOOLTIP_ATTACH; }
		}

		/// <summary>
		/// Gets the tool tip duplicate.
		/// </summary>
		/// <value>The tool tip duplicate.</value>
		[Export("ToolTipDuplicate")]
		public string ToolTipDuplicate {
			get { return Resources.TOOLTIP_DUPLICATE; }
		}

		/// <summary>
		/// Gets the tool tip show.
		/// </summary>
		/// <value>The tool tip show.</value>
		[Export("ToolTipDelete")]
		public string ToolTipShow { 
			get { return Resources.TOOLTIP_DELETE; }
		}

		/// <summary>
		/// Gets the title layer.
		/// </summary>
		/// <value>The title layer.</value>
		[Export("TitleLayer")]
		public string TitleLayer {
			get { return Resources.TITLE_LAYER; }
		}
		#endregion

		#region IOutlineViewContextMenu
		/// <summary>
		/// The menu is rebuilt on every request, so its items follow the current view model state.
		/// </summary>
		public NSMenu getMenuList() {
			_menu.RemoveAllItems();

			CommonUtil.MakeMenuListFromList(LayerTreeViewModel.GetContextMenuItemCollection(), _menu);
			// While the menu is open, the open and close callbacks flag the single selected cell.
			if (_menu.Delegate == null) {
				_menu.Delegate = new LayerMenuDelegate(
					() => { setContextMenuAppearing(true); },
					() => { setContextMenuAppearing(false); }
				);
			}

			return _menu;
		}

		/// <summary>
		/// Acts only when exactly one row is selected; with no selection or several selected rows,
		/// no cell is changed.
		/// </summary>
		private void setContextMenuAppearing(bool isAppeared) {
			if (outlineViewLayer.SelectedRowCount == 1) {
				NSView cell = outlineViewLayer.GetRowView(outlineViewLayer.SelectedRow, false)?.ViewAtColumn(0);
				if (cell != null && cell is LayerTableCellView) {
					((LayerTableCellView)cell).IsContextMenuAppearing = isAppeared;
				}
			}
		}

		/// <summary>
		/// Selects through the model by clearing the selection and selecting the row's original
		/// object; the outline's own selection is not touched here, and a row without a
		/// LayerDisplayObject_Mac item is ignored.
		/// </summary>
		public void selectRow(nint index) {
			var item = outlineViewLayer.ItemAtRow(index) as LayerDisplayObject_Mac;
			if (item != null) {
				ViewModel.CanvasViewModel.LayerTreeCollection.ClearAndSelectItems(new ITreeViewItemContext[] { item.OriginalObject });
			}
		}
		#endregion

		#region Outlets
		[Outlet]
		private NSButton buttonDelete { get; set; }

		[Outlet]
		private NSButton buttonDuplicate { get; set; }

		[Outlet]
		private NSButton buttonGroup { get; set; }

		[Outlet]
		private WithContextMenuOutlineView outlineViewLayer { get; set; }

		private void ReleaseDesignerOutlets() {
			if (outlineViewLayer != null) {
				outlineViewLayer.Dispose();
				outlineViewLayer = null;
			}

			if (buttonGroup != null) {
				buttonGroup.Dispose();
				buttonGroup = null;
			}

			if (buttonDuplicate != null) {
				buttonDuplicate.Dispose();
				buttonDuplicate = null;
			}

			if (buttonDelete != null) {
				buttonDelete.Dispose();
				buttonDelete = null;
			}
		}
		#endregion
	}

	/// <summary>
	/// Forwards the menu's open and close events to the given actions; a null action is tolerated.
	/// </summary>
	public class LayerMenuDelegate : NSMenuDelegate {
		Action onOpen;
		Action onClose;
		public LayerMenuDelegate(Action open, Action close) {
			onOpen = open;
			onClose = close;
		}

		public override void MenuWillHighlightItem(NSMenu menu, NSMenuItem item) {
		}

		public override void MenuDidClose(NSMenu menu) {
			onClose?.Invoke();
		}

		public override void MenuWillOpen(NSMenu menu) {
			onOpen?.Invoke();
		}
	}
}
