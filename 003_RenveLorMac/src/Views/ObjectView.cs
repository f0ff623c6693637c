/*
 * Shows shape choices grouped by major shape type. Each category in ObjectCategoryCollection gets
 * its own collection view inside its own scroll view in objectContainer, and only the selected
 * category's scroll view is visible. Two dictionaries keyed by the same type are filled by
 * createCollectionView and read by the show, reload and notification handlers. On Sierra, while
 * the view is visible, bounds changes in these scroll views are debounced by a 0.1 s timer before
 * the visible collection reloads. The dock/float button and closing the float window both route
 * back to the view model.
 */
using System;

using RenveLor.Core.ViewModels;
using RenveLor.Mac.DataSource;

using MvvmCross.Binding.BindingContext;

using AppKit;
using Foundation;

using RenveLor.Core.Services;
using RenveLor.Mac.Views.Cell;
using RenveLor.Resources.Strings;
using RenveLor.Mac.Utils;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using RenveLor.Mac.Views.CustomControl;
using RenveLor.Mac.Views.Windows;
using RenveLor.Mac.Views.Base;
using RenveLor.Core;
using RenveLor.Core.MvxMessages;

namespace RenveLor.Mac.Views
{
	[Register ("ObjectView")]
	public class ObjectView : ViewBase
	{
		public ObjectView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public ObjectView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		private void Initialize ()
		{
		}
	}

	[Register ("ObjectViewController")]
	public class ObjectViewController : ViewControllerBase
	{
		/// <summary>
		/// A null value means no reload is pending.
		/// </summary>
		private NSTimer boundTimer;
		/// <summary>
		/// Both dictionaries always share the same keys, because createCollectionView adds to both.
		/// </summary>
		private Dictionary<MajorShapeTypes, NSCollectionView> collectionViews;
		private Dictionary<MajorShapeTypes, NSScrollView> scrollViews;
		private NSObject boundChangeNotification, frameChangedNotification;

		public new ObjectView View
		{
			get { return (ObjectView)base.View; }
		}

		public new ObjectViewModel ViewModel
		{
			get
			{
				return (ObjectViewModel)base.ViewModel;
			}
			set
			{
				base.ViewModel = value;
			}
		}

		public override string Title
		{
			get
			{
				return RenveLor.Resources.Strings.Resources.LABEL_SHAPE;
			}
		}

		public bool IsFloatedView
		{
			get;
			set;
		}

		public ObjectViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public ObjectViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		public ObjectViewController () : base ("ObjectView", NSBundle.MainBundle)
		{
			Initialize ();
		}

		private void Initialize ()
		{
			boundTimer = null;
			collectionViews = new Dictionary<MajorShapeTypes, NSCollectionView>();
			scrollViews = new Dictionary<MajorShapeTypes, NSScrollView>();
		}

		/// <summary>
		/// Wraps a new collection view as the document of a ScrollTrackedView inside
		/// objectContainer and registers both under one key. A category type that appears twice
		/// makes Dictionary.Add throw ArgumentException.
		/// </summary>
		private NSCollectionView createCollectionView (MajorShapeTypes type)
		{
			NSCollectionView targetView = new NSCollectionView ();
			ScrollTrackedView scrollView = new ScrollTrackedView ();
			scrollView.DocumentView = targetView;
			objectContainer.AddSubview (scrollView);
			collectionViews.Add (type, targetView);
			scrollViews.Add (type, scrollView);
			// A clear background lets the container show through behind the items.
			targetView.BackgroundColors = new NSColor[]{ NSColor.Clear };
			return targetView;
		}

		protected override void InitializeViews ()
		{
			View.WantsLayer = true;
			foreach(MajorShapeTypes type in ViewModel.ObjectCategoryCollection.Select((cat) => cat.Type)){
				NSCollectionView targetCollectionView = createCollectionView (type);
				targetCollectionView.DataSource = new SelectedShapeDataSource (ViewModel, type);
				targetCollectionView.CollectionViewLayout = new SelectedShapeDataFlowLayout (type);
				// Only the FREEHAND and IMAGE categories get this delegate; the other categories
				// have none.
				if (type == MajorShapeTypes.FREEHAND || type == MajorShapeTypes.IMAGE) {
					targetCollectionView.Delegate = new AutoSizeCollectionViewDelegateFLowLayout (ViewModel, type);
				}
			}
			// Hides every scroll view except the selected category's one. This requires
			// SelectedCategory to be non-null, otherwise it throws NullReferenceException.
			showSpecifiedCollectionView ();

			collectionSubCategory.RegisterClassForItem (typeof(SubCategoryItemController), "SubCategoryItem");
			collectionSubCategory.DataSource = new SubCategoryDataSource (ViewModel);
			collectionSubCategory.Delegate = new ObjectCategoryDelegate (ViewModel, collectionSubCategory);
			collectionSubCategory.ReloadData ();
			foreach(NSCollectionView collectionView in collectionViews.Values){
				collectionView.ReloadData ();
			}
			ViewModel.ActualWidth = (double)View.Frame.Width;
			ViewModel.ActualHeight = (double)View.Frame.Height;
			// IsFloatedView is read only here, so it must be set before InitializeViews runs for
			// the dock button to hide.
			buttonDock.Hidden = IsFloatedView;
		}

		protected override void SetBindings ()
		{
			var set = this.CreateBindingSet<ObjectViewController, ObjectViewModel> ();
			// The label follows the name of the selected category.
			set.Bind (labelCategory)
				.For (v => v.StringValue).To (vm => vm.SelectedCategory.Name);
			set.Apply ();
		}

		public override void ViewWillAppear ()
		{
			base.ViewWillAppear ();
			ViewModel.PropertyChanged += ViewModel_PropertyChanged;
			showSpecifiedCollectionView ();
			if (CommonUtil.IsSierra) {
				// Without an object filter, these observers receive the notification from every
				// view in the app, which is why each handler checks notification.Object.
				boundChangeNotification = NSNotificationCenter.DefaultCenter.AddObserver (NSView.BoundsChangedNotification, objectBoundChanged);
				frameChangedNotification = NSNotificationCenter.DefaultCenter.AddObserver (NSView.FrameChangedNotification, objectFrameChanged);
			}
			collectionSubCategory.ReloadData ();
		}

		public override void ViewDidDisappear ()
		{
			ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
			// Uses the same Sierra check as in ViewWillAppear, so observers are removed only when
			// they were added.
			if (CommonUtil.IsSierra) {
				NSNotificationCenter.DefaultCenter.RemoveObserver (boundChangeNotification);
				NSNotificationCenter.DefaultCenter.RemoveObserver (frameChangedNotification);
			}
			base.ViewDidDisappear ();
		}

		private void objectBoundChanged (NSNotification notification)
		{
			// Only bounds changes of these scroll views' clip views count. Each new change cancels
			// the pending timer, so a burst of changes less than 0.1 s apart gives one reload 0.1
			// s after the last change.
			if (scrollViews.Values.Any (view => notification.Object == view.ContentView)) {
				if (boundTimer != null) {
					boundTimer.Invalidate ();
					boundTimer = null;
				}
				boundTimer = NSTimer.CreateScheduledTimer (0.1, boundChanged);
			}
		}

		private void boundChanged (NSTimer timer)
		{
			// The identity check ignores a timer that has since been replaced. Only the first
			// non-hidden collection view is reloaded.
			if (timer == boundTimer) {
				foreach (NSCollectionView view in collectionViews.Values) {
					if (!view.Hidden) {
						view.ReloadData ();
						break;
					}
				}
				boundTimer = null;
			}
		}

		private void objectFrameChanged(NSNotification notification){
			// For a frame change of one of these collection views, the first visible scroll view
			// is hidden and then shown again, so it ends up visible.
			if (collectionViews.Values.Any (view => notification.Object == view)) {
				foreach (NSScrollView scrollView in scrollViews.Values) {
					if (!scrollView.Hidden) {
						scrollView.Hidden = true;
						scrollView.Hidden = false;
						break;
					}
				}
			}
		}

		private void showSpecifiedCollectionView ()
		{
			foreach (KeyValuePair<MajorShapeTypes, NSScrollView> pair in scrollViews) {
				// For example, with FREEHAND selected, only the FREEHAND scroll view stays
				// visible.
				pair.Value.Hidden = !(ViewModel.SelectedCategory.Type == pair.Key);
			}
			// Every collection view is scrolled back to (0,0), so switching categories does not
			// keep an old scroll offset.
			foreach(NSCollectionView collectionView in collectionViews.Values){
				collectionView.ScrollPoint (CoreGraphics.CGPoint.Empty);
			}
		}

		void ViewModel_PropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "SelectedCategory") {
				showSpecifiedCollectionView ();
			}
		}

		[Export ("FloatButtonTooltip")]
		public string FloatButtonTooltip {
			get {
				return RenveLor.Resources.Strings.Resources.LABEL_FLOAT;
			}
		}

		protected override void OnWindowClose ()
		{
			base.OnWindowClose ();
			// Closing the panel's float window docks the panel back instead of losing it.
			if (View.Window is FloatDialog) {
				ViewModel.DockWindow ();
			}
		}

		#pragma warning disable 0169, 0414, 0649
		[Outlet]
		NSButton buttonDock { get; set; }

		[Outlet]
		NSCollectionView collectionSubCategory { get; set; }

		[Outlet]
		NSTextField labelCategory { get; set; }

		[Outlet]
		NSView objectContainer { get; set; }

		#pragma warning restore 0169, 0414, 0649

		[Action ("btnFloatDockClick:")]
		void btnFloatDockClick(NSObject sender) {
			// use floated view's size instead of initial view's size
			if (!ViewModel.IsFloating) {
				ViewModel.ActualWidth = (double)View.Frame.Size.Width;
				ViewModel.ActualHeight = (double)View.Frame.Size.Height;
			}
			ViewModel.DockFloatCommand.Execute();
		}

		void ReleaseDesignerOutlets ()
		{
			if (buttonDock != null) {
				buttonDock.Dispose ();
				buttonDock = null;
			}
			if (collectionSubCategory != null) {
				collectionSubCategory.Dispose ();
				collectionSubCategory = null;
			}
			if (labelCategory != null) {
				labelCategory.Dispose ();
				labelCategory = null;
			}
			if (objectContainer != null) {
				objectContainer.Dispose ();
				objectContainer = null;
			}
		}
	}
}
