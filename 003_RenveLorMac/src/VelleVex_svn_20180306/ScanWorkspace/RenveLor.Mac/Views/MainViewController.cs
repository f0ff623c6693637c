/*
 * Sets up and runs the main window: it swaps the object, control and toolbar placeholder views for
 * view-model-backed controllers and hosts the canvas between the two side panels in one split
 * view. It forwards menu actions, key presses and canvas mouse messages to the MainViewModel or
 * MainMenuUtils, and it mirrors view-model property changes back into panel visibility, toggle
 * buttons and menus. The side panels share state with the split-view delegate: the last panel
 * widths and two collapse flags that are only true while a panel is being hidden in code. Key
 * monitors and view-model subscriptions are added in ViewWillAppear and removed in
 * ViewWillDisappear, so the two calls must stay paired.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Collections.Generic;

using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using RenveLor.Mac.Views.Base;
using RenveLor.Mac.Views.Cell;
using RenveLor.Mac.Utils;
using RenveLor.Core.ViewModels;
using RenveLor.Mac.DataSource;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Core.MvxMessages;
using RenveLor.Core.DisplayObjects;
using AppResources = RenveLor.Resources.Strings.Resources;
using CoreGraphics;

using ScanCanvas;
using ScanCanvas.Canvas;
using ScanCanvas.Messages;

namespace RenveLor.Mac.Views
{
    /// <summary>
    /// Registered under the Objective-C name MainViewController so that an archived view can create
    /// it, which is why it needs the handle and coder constructors below.
    /// </summary>
    [Register("MainViewController")]
    public class MainViewController : ViewControllerBase
    {
        #region UI Events

        /// <summary>
        /// Child controllers built in InitializeViews; their views take the place of the
        /// toolbarView, objectView and controlView placeholders.
        /// </summary>
        private NSViewController vcToolBar;
        private NSViewController vcObject;
        private NSViewController vcControl;
        /// <summary>
        /// Tokens returned by NSEvent.AddLocalMonitorForEventsMatchingMask, kept so that
        /// ViewWillDisappear can remove exactly these monitors.
        /// </summary>
        private NSObject keyDownObj = null;
        private NSObject keyUpObj = null;
        /// <summary>
        /// Panel widths saved just before a panel is hidden in code and used again to restore it;
        /// both stay 0 until a panel has been hidden once.
        /// </summary>
        private nfloat latestObjectPanelWidth = 0;
        private nfloat latestControlPanelWidth = 0;
        /// <summary>
        /// One menu object reused for every canvas popup; its items are cleared and rebuilt each
        /// time it is shown.
        /// </summary>
        private NSMenu canvasContextMenu = new NSMenu();

        /// <summary>
        /// Held in a field for the controller's lifetime; it calls UpdateFloatableViews whenever a
        /// DockFloatMessage arrives.
        /// </summary>
        MvxMessageReceiver<DockFloatMessage> messageReceiver;

        #endregion

        #region IBOutlets

        /// <summary>
        /// Outlets wired from the nib; objectView, controlView and toolbarView are only
        /// placeholders and are taken out of the layout in InitializeViews.
        /// </summary>
        [Outlet]
        private ToggleButton buttonCatalog { get; set; }

        [Outlet]
        private ToggleButton buttonShape { get; set; }

        [Outlet]
        private CanvasBaseView canvasView { get; set; }

        [Outlet]
        private NSCollectionView controlModeCollection { get; set; }

        [Outlet]
        private NSView controlView { get; set; }

        [Outlet]
        private NSCollectionView objectModeCollection { get; set; }

        [Outlet]
        private NSView objectView { get; set; }

        [Outlet]
        private NSSplitView splitView { get; set; }

        [Outlet]
        private NSView toolbarView { get; set; }

        /// <summary>
        /// Disposes each outlet and clears the field; the null checks let a second call skip
        /// outlets that were already released.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (buttonCatalog != null)
            {
                buttonCatalog.Dispose();
                buttonCatalog = null;
            }

            if (buttonShape != null)
            {
                buttonShape.Dispose();
                buttonShape = null;
            }

            if (canvasView != null)
            {
                canvasView.Dispose();
                canvasView = null;
            }

            if (controlModeCollection != null)
            {
                controlModeCollection.Dispose();
                controlModeCollection = null;
            }

            if (controlView != null)
            {
                controlView.Dispose();
                controlView = null;
            }

            if (objectModeCollection != null)
            {
                objectModeCollection.Dispose();
                objectModeCollection = null;
            }

            if (objectView != null)
            {
                objectView.Dispose();
                objectView = null;
            }

            if (splitView != null)
            {
                splitView.Dispose();
                splitView = null;
            }

            if (toolbarView != null)
            {
                toolbarView.Dispose();
                toolbarView = null;
            }
        }

        #endregion

        #region Action

        /// <summary>
        /// Menu items send this action; it passes the key window's first responder (null when there
        /// is no key window) and whether a modal session is running, so MainMenuUtils can route the
        /// command. Senders that are not NSMenuItem are ignored.
        /// </summary>
        [Action("MainMenuItemClicked:")]
        public void MainMenuItemClicked(NSObject sender)
        {
            if (sender is NSMenuItem item)
            {
                var firstResponder = NSApplication.SharedApplication.KeyWindow?.FirstResponder;
                var modalWindowExist = NSApplication.SharedApplication.ModalWindow != null;
                MainMenuUtils.Execute(ViewModel, item, firstResponder, modalWindowExist);
            }
        }

        /// <summary>
        /// AppKit calls this before showing each item; the label is refreshed first, then the
        /// returned value decides whether the item is enabled, using the same responder and modal
        /// inputs as MainMenuItemClicked.
        /// </summary>
        [Export("validateMenuItem:")]
        public bool ValidateMenuItem(NSMenuItem item)
        {
            var firstResponder = NSApplication.SharedApplication.KeyWindow?.FirstResponder;
            var modalWindowExist = NSApplication.SharedApplication.ModalWindow != null;
            MainMenuUtils.UpdateLabelText(ViewModel, item);
            return MainMenuUtils.GetEnabled(ViewModel, item, firstResponder, modalWindowExist);
        }

        /// <summary>
        /// Returning true lets AppKit deliver this target's menu actions while a modal window is
        /// running; GetEnabled still receives the modal flag and can refuse.
        /// </summary>
        [Export("worksWhenModal"), Preserve]
        public bool WorksWhenModal
        {
          get { return true; }
        }

        /// <summary>
        /// Closing the main window quits the whole application.
        /// </summary>
        protected override void OnWindowClose()
        {
            base.OnWindowClose();
            NSApplication.SharedApplication.Terminate(this);
        }

        #endregion

        #region Constructor
        public MainViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public MainViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the "MainView" nib from the main bundle.
        /// </summary>
        public MainViewController() : base("MainView", NSBundle.MainBundle)
        {
            Initialize();
        }

        private void Initialize()
        {
        }
        #endregion


        /// <summary>
        /// Runs the whole view setup in order: object panel, canvas, control panel and toolbar;
        /// then the split-view delegate, the two collections, toggle buttons, menus, splash and
        /// canvas message receivers.
        /// </summary>
        protected override void InitializeViews()
        {
            View.BackgroundColor = ColorUtil.PanelBackgroundColor;

            #region Initialize Object View

            // Fills the shape list on the object view model before its view controller is created
            // from it.
            DataSource.ShapeImageDatas.CreateAllShapeList(this.ViewModel.ObjectViewModelInstance);

            // The new view takes over the placeholder's frame and resizing mask, so it starts
            // where the placeholder was.
            vcObject = ViewUtil.CreateViewController<ObjectViewModel>(this.ViewModel.ObjectViewModelInstance);
            vcObject.View.Frame = objectView.Frame;
            vcObject.View.AutoresizingMask = objectView.AutoresizingMask;

            // RenveLor.Mac.Views.Base.ViewBase 上のオリジナルの制約（横幅の制約）を干渉しないように親へ登録
            foreach (var constraint in objectView.Constraints)
            {
                // Only width constraints are copied; each one is rebuilt as a constant-only
                // constraint on the new view and added to the split view, because removing the
                // placeholder takes its own constraints with it.
                if (constraint.FirstAttribute == NSLayoutAttribute.Width)
                {
                    splitView.AddConstraint(NSLayoutConstraint.Create(vcObject.View, constraint.FirstAttribute, constraint.Relation, constraint.Multiplier, constraint.Constant));
                }
            }

            // Inserting before removing keeps the order stable: with [objectView, canvas,
            // controlView] this gives [vcObject, objectView, canvas, controlView] and then
            // [vcObject, canvas, controlView]. Index 0 is later read as the object panel.
            splitView.InsertArrangedSubview(vcObject.View, 0);
            splitView.RemoveArrangedSubview(objectView);

            #endregion

            #region Initialize Canvas View

            // The canvas receives the whole MainViewModel, not only the canvas view model.
            this.canvasView.Initialize(this.ViewModel);

            #endregion

            #region Initialize Control View

            vcControl = ViewUtil.CreateViewController<ControlViewModel>(ViewModel.ControlViewModelInstance);
            vcControl.View.Frame = controlView.Frame;
            vcControl.View.AutoresizingMask = controlView.AutoresizingMask;

            // RenveLor.Mac.Views.Base.ViewBase 上のオリジナルの制約（横幅の制約）を干渉しないように親へ登録
            foreach (var constraint in controlView.Constraints)
            {
                if (constraint.FirstAttribute == NSLayoutAttribute.Width)
                {
                    splitView.AddConstraint(NSLayoutConstraint.Create(vcControl.View, constraint.FirstAttribute, constraint.Relation, constraint.Multiplier, constraint.Constant));
                }
            }

            // Same as for the object panel, so the arranged order ends as [vcObject, canvas,
            // vcControl] and Subviews[2] is the control panel.
            splitView.InsertArrangedSubview(vcControl.View, 2);
            splitView.RemoveArrangedSubview(controlView);

            #endregion

            #region Initialize Toolbar View
            // May return null, in which case the toolbar is not pinned below.
            vcToolBar = this.ReplacePlaceHolderViewAndConstraintsWithViewModel<ToolBarViewModel>(toolbarView, ViewModel.ToolBarViewModelInstance);
            if (vcToolBar != null)
            {
                NSView superView = vcToolBar.View.Superview;
                // Turning off the autoresizing translation lets the top, right and left pins to
                // the superview control the toolbar's position and width.
                vcToolBar.View.TranslatesAutoresizingMaskIntoConstraints = false;
                ViewUtil.addConstraint(vcToolBar.View, superView, NSLayoutAttribute.Top, NSLayoutAttribute.Top);
                ViewUtil.addConstraint(vcToolBar.View, superView, NSLayoutAttribute.Right, NSLayoutAttribute.Right);
                ViewUtil.addConstraint(vcToolBar.View, superView, NSLayoutAttribute.Left, NSLayoutAttribute.Left);
            }
            #endregion

            // The delegate keeps a reference back to this controller so it can read the collapse
            // flags.
            splitView.Delegate = new MainSplitViewDelegate(this);

            // Both collections register the same item class under the identifier "ControlItem".
            controlModeCollection.RegisterClassForItem(typeof(ControlItemController), "ControlItem");
            controlModeCollection.DataSource = new ControlDataSource(this.ViewModel.ControlViewModelInstance);
            controlModeCollection.Delegate = new ControlModeDelegate(this.ViewModel.ControlViewModelInstance, controlModeCollection);

            objectModeCollection.RegisterClassForItem(typeof(ControlItemController), "ControlItem");
            objectModeCollection.DataSource = new ObjectDataSource(this.ViewModel);
            objectModeCollection.Delegate = new ObjectModeDelegate(this.ViewModel, objectModeCollection);

            // カタログボタンのトグル状態を初期化する
            buttonCatalog.ToggledState = ViewModel.ContentsCatalogSelected;
            // カタログボタンのツールチップを設定する
            buttonCatalog.ToolTip = AppResources.TOOLTIP_CONTENTS;

            // フローティングウィンドウのドッキング状態の通知を受け取る
            messageReceiver = new MvxMessageReceiver<DockFloatMessage>(UpdateFloatableViews);

            // 図形ボタンのトグル状態を初期化する
            buttonShape.ToggledState = ViewModel.ObjectShapeSelected;
            // 図形ボタンのツールチップを設定する
            buttonShape.ToolTip = AppResources.TOOLTIP_SHAPES;

            // メインメニューを設定する
            MainMenuUtils.SetMainMenuTarget(this);
            // 各メニューの表示非表示を更新する
            MainMenuUtils.SetHiddenForMainMenu(this.ViewModel);

            // スプラッシュを閉じる
            CDI.Resolve<ILoginService>().CloseSplash();

            // The main menus are enabled only after the splash has been closed.
            MainMenuUtils.SetEnableForAllMainMenu(true);

            // Each receiver is registered for the three message types listed with it; the
            // right-mouse-up handler, for example, also fires on mouse-move and zoom-move finish
            // messages.
            Manager.MessageCenter.AddReceiver(localRightMouseDown, (int)SCMessageType.MSGTYPE_RIGHT_MOUSE_DOWN,
                                              (int)SCMessageType.MSGTYPE_MAIN_OPERATION_MOUSE_MOVE_PREPARE, (int)SCMessageType.MSGTYPE_MAIN_OPERATION_ZOOM_MOVE_PREPARE);
            Manager.MessageCenter.AddReceiver(localRightMouseUp, (int)SCMessageType.MSGTYPE_RIGHT_MOUSE_UP,
                                              (int)SCMessageType.MSGTYPE_MAIN_OPERATION_MOUSE_MOVE_FINISH, (int)SCMessageType.MSGTYPE_MAIN_OPERATION_ZOOM_MOVE_FINISH);
            Manager.MessageCenter.AddReceiver(localLeftMouseUp, (int)SCMessageType.MSGTYPE_LEFT_MOUSE_UP,
                                              (int)SCMessageType.MSGTYPE_LEFT_MOUSE_DOWN, (int)SCMessageType.MSGTYPE_MAIN_OPERATION_MOUSE_SELECT);

            // The context menu uses the canvas scroll view's menu delegate; if ScrollView is not a
            // ScrollViewerWrapper, the as cast gives null and the member access throws.
            canvasContextMenu.Delegate = (INSMenuDelegate)((Manager.CanvasManager.ScrollView as ScrollViewerWrapper).MenuDelegate);
        }

        protected override void SetBindings()
        {
            // One-way binding: buttonShape.Enabled follows ObjectShapeEnabled, and Apply is what
            // activates it.
            BindingContext.CreateBindingSet<MainViewController, MainViewModel>()
                          .Bind<ToggleButton>(buttonShape).For(v => v.Enabled).To(vm => vm.ObjectShapeEnabled)
                          .Apply();
        }

        #region Override Method
        public override void ViewWillAppear()
        {
            // The panels are synced to the view model before the PropertyChanged subscription, so
            // their starting state does not depend on a change event.
            base.ViewWillAppear();

            updateObjectPanelVisible();
            updateControlPanelVisible();

            ViewModel.PropertyChanged += ViewModel_PropertyChanged;

            // ツールモードの変更イベントを登録する
            ViewModel.CanvasViewModelInstance.ToolModeChanged += CanvasViewModel_ToolModeChanged;

            // Local monitors see this app's key events before normal dispatch; a handler that
            // returns null swallows the event.
            keyDownObj = NSEvent.AddLocalMonitorForEventsMatchingMask(NSEventMask.KeyDown, localKeyDown);
            keyUpObj = NSEvent.AddLocalMonitorForEventsMatchingMask(NSEventMask.KeyUp, localKeyUp);

            updateObjectList();
            updateRecentFilesSubmenu(RecentFileMenuItem, ViewModel.RecentFilesCollection);
        }

        public override void ViewWillDisappear()
        {
            // Undoes ViewWillAppear's monitors and subscriptions; without this, a second
            // appearance would add duplicate handlers.
            NSEvent.RemoveMonitor(keyDownObj);
            NSEvent.RemoveMonitor(keyUpObj);

            // ツールモードの変更イベントを解除する
            ViewModel.CanvasViewModelInstance.ToolModeChanged -= CanvasViewModel_ToolModeChanged;

            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;

            base.ViewWillDisappear();
        }

        public override void ViewWillLayout()
        {
            base.ViewWillLayout();

            // On every layout pass, any first responder that is not a MainWindow is replaced by
            // the window itself.
            if (!(this.View.Window.FirstResponder is MainWindow))
            {
                this.View.Window.MakeFirstResponder(this.View.Window);
            }
        }

        #endregion

        #region For Drag divider
        /// <summary>
        /// Lets a panel collapse only while the matching flag on the parent is set, and always
        /// hides the dividers.
        /// </summary>
        private class MainSplitViewDelegate : NSSplitViewDelegate
        {
            private MainViewController parent;

            public MainSplitViewDelegate(MainViewController vc)
            {
                this.parent = vc;
            }

            public override bool CanCollapse(NSSplitView splitView, NSView subview)
            {
                // Subviews[0] is the object panel and Subviews[2] is the control panel, following
                // the arranged order built in InitializeViews. The flags are true only during a
                // programmatic hide, so a user drag cannot collapse a panel.
                if (subview.IsEqual(splitView.Subviews[0]) && parent.CanCollapseObjectDivider)
                {
                    return true;
                }

                if (subview.IsEqual(splitView.Subviews[2]) && parent.CanCollapseControlDivider)
                {
                    return true;
                }
                return false;
            }

            public override bool ShouldHideDivider(NSSplitView splitView, nint dividerIndex)
            {
                return true;
            }
        }

        private bool CanCollapseObjectDivider { get; set; }
        private bool CanCollapseControlDivider { get; set; }
        #endregion

        #region Properties
        /// <summary>
        /// The cast throws InvalidCastException if the loaded root view is not a MainView.
        /// </summary>
        public new MainView View
        {
            // base.View は NSView なので、そのまま使うと、戻り値の型が異なる
            // なので、new で 新しいViewにして、NSView のポインタのビューではなく、実際のビューに見せたいので、再実装する
            get { return (MainView)base.View; }
        }

        public new MainViewModel ViewModel
        {
            // base.ViewModel は IMvxViewModel なので、そのまま使うと、戻り値の型が異なる
            // なので、new で 新しいViewModelにして、IMvxViewModel のポインタの ViewModel ではなく、実際の ViewModel に見せたいので、再実装する
            get { return (MainViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        /// <summary>
        /// Shortcut to the canvas manager that owns MessageCenter, ElementManager and
        /// CanvasManager.
        /// </summary>
        private ScanCanvas.Manager Manager
        {
            get { return this.ViewModel.CanvasViewModelInstance.CanvasManager; }
        }

        private NSMenuItem RecentFileMenuItem
        {
            // Looks up a submenu item by tag through two levels; if either tag is missing, the
            // Submenu access throws.
            get { return NSApplication.SharedApplication.MainMenu.ItemWithTag(10001).Submenu.ItemWithTag(10002) ; }
        }
        #endregion

        #region Property Changed
        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Property names not listed here are ignored.
            switch (e.PropertyName)
            {
                case nameof(MainViewModel.ObjectSplitterIsVisible):
                    this.updateObjectPanelVisible();
                    break;
                case nameof(MainViewModel.ControlSplitterIsVisible):
                    this.updateControlPanelVisible();
                    break;
                case nameof(MainViewModel.SelectedObjectMode):
                    updateObjectList();
                    break;
                case nameof(MainViewModel.RecentFilesCollection):

                    updateRecentFilesSubmenu(RecentFileMenuItem, ViewModel.RecentFilesCollection);
                    break;
                case nameof(MainViewModel.ContentsCatalogSelected): // カタログボタンのトグル状態を更新する
                    {
                        this.buttonCatalog.ToggledState = ViewModel.ContentsCatalogSelected;
                        break;
                    }
                // Both flags lead to the same visibility update of the main menu.
                case nameof(MainViewModel.ActivatedPremiumMenu):
                case nameof(MainViewModel.ActivatedExportPDF):
                    MainMenuUtils.SetHiddenForMainMenu(this.ViewModel);
                    break;
            }
        }
        #endregion

        #region Private Method

        private void updateObjectList()
        {
            // The shape button is synced only when a mode is selected; the collection is reloaded
            // either way.
            if (this.ViewModel.SelectedObjectMode != null)
            {
                this.buttonShape.ToggledState = this.ViewModel.SelectedObjectMode.Type == ObjectTypes.Shape;
            }
            this.objectModeCollection.ReloadData();
        }

        private void CanvasViewModel_ToolModeChanged()
        {
            // The object collection's contents depend on the current tool mode, so it is rebuilt
            // on every change.
            this.objectModeCollection.ReloadData();
        }

        /// <summary>
        /// Shows or hides the object panel by moving divider 0. Example: a 240-wide panel is
        /// hidden, so 240 is saved and the divider moves to 0; showing it moves the divider back to
        /// 240.
        /// </summary>
        private void updateObjectPanelVisible()
        {
            if (this.ViewModel.ObjectSplitterIsVisible)
            {
                this.splitView.SetPositionOfDivider(latestObjectPanelWidth, 0);
                this.buttonShape.ToggledState = true;
            }
            else
            {
                // Returning early when the panel is already collapsed keeps the saved width from
                // being overwritten by the collapsed width.
                if (splitView.IsSubviewCollapsed(splitView.Subviews[0]))
                {
                    return;
                }

                // The flag is raised only around SetPositionOfDivider, so CanCollapse returns true
                // just for this move.
                this.CanCollapseObjectDivider = true;
                this.latestObjectPanelWidth = splitView.Subviews[0].Bounds.Width;
                this.splitView.SetPositionOfDivider(0, 0);
                this.CanCollapseObjectDivider = false;
                this.buttonShape.ToggledState = false;
            }
        }

        /// <summary>
        /// Divider 1 is measured from the left edge, so the control panel's width is subtracted
        /// from the split width. Example: split 1200, panel 300; hiding saves 300 and moves the
        /// divider to 1200, and showing moves it to 900.
        /// </summary>
        private void updateControlPanelVisible()
        {
            if (this.ViewModel.ControlSplitterIsVisible)
            {
                this.splitView.SetPositionOfDivider(splitView.Bounds.Width - latestControlPanelWidth, 1);
            }
            else
            {
                if (splitView.IsSubviewCollapsed(splitView.Subviews[2]))
                {
                    return;
                }

                this.CanCollapseControlDivider = true;
                this.latestControlPanelWidth = splitView.Subviews[2].Bounds.Width;
                this.splitView.SetPositionOfDivider(splitView.Bounds.Width, 1);
                this.CanCollapseControlDivider = false;
            }
        }

        private NSEvent localKeyDown(NSEvent theEvent)
        {
            // A Backspace or Delete that removes points is forwarded and then swallowed by
            // returning null. Other special keys are forwarded and still passed on, and nothing is
            // forwarded while a text view, web view or modal window has focus.
            var isRemovePoint = this.isRemovePoint(theEvent) && !this.shouldIgnoreKeyEvent();
            if (!this.shouldIgnoreKeyEvent())
            {
                if (isRemovePoint || KeyCodeUtil.IsSpecialKey(theEvent))
                {
                    if (this.shouldSendKeyEvent(theEvent))
                    {
                        this.ViewModel.ViewPreviewKeyDownHandler(this, KeyCodeUtil.CreateSCKeyEventArgs(theEvent, isFlash: true));
                    }
                }
            }
            return isRemovePoint ? null : theEvent;
        }

        private NSEvent localKeyUp(NSEvent theEvent)
        {
            // Key-up only forwards special keys and always passes the event on, since no removal
            // is tied to key-up.
            if (!this.shouldIgnoreKeyEvent() && KeyCodeUtil.IsSpecialKey(theEvent) && this.shouldSendKeyEvent(theEvent))
            {
                this.ViewModel.ViewPreviewKeyUpHandler(this, KeyCodeUtil.CreateSCKeyEventArgs(theEvent));
            }
            return theEvent;
        }

        private bool shouldIgnoreKeyEvent()
        {
            // Keys are left to the focused text view or web view, and are also ignored while any
            // modal window is open.
            return NSApplication.SharedApplication.KeyWindow?.FirstResponder is NSTextView || NSApplication.SharedApplication.KeyWindow?.FirstResponder is WebKit.WKWebView || NSApplication.SharedApplication.ModalWindow != null;
        }

        private bool isRemovePoint(NSEvent theEvent)
        {
            // True only when an element is active, point control is allowed, and the key is
            // Backspace or Delete.
            return this.Manager.ElementManager.IsActive() && this.ViewModel.ToolBarViewModelInstance.CanExecutePointControl && (theEvent.KeyCode == (int) KeyCode.BackSpace || theEvent.KeyCode == (int) KeyCode.Delete);
        }

        private bool shouldSendKeyEvent(NSEvent theEvent)
        {
            // Space is not forwarded while the left or right mouse button is held; bits 0 and 1 of
            // CurrentPressedMouseButtons are those two buttons.
            return !(theEvent.KeyCode == (int) KeyCode.Space && (NSEvent.CurrentPressedMouseButtons & (nuint)3) != (nuint)0);
        }

        /// <summary>
        /// ドラッグ・移動・回転の操作終了自体はここで検知できない
        /// </summary>
        /// <param name="msg"></param>
        private void localLeftMouseUp(SCMessageBase msg)
        {
            // Ctrlキーとクリックでメニューを表示する
            if (ScanCanvas.Global.InputDevices.Keyboard.RawControl)
            {
                // Control plus left click opens the same menu as a right click; the Control state
                // is read when the button is released.
                this.showCanvasContextMenuIfNeeded(NSEvent.CurrentMouseLocation);
            }
        }

        private void localRightMouseUp(SCMessageBase msg)
        {
            // The location is taken in screen coordinates at the moment the message arrives,
            // before the delay.
            this.showCanvasContextMenuIfNeeded(NSEvent.CurrentMouseLocation);
        }

        private void localRightMouseDown(SCMessageBase msg)
        {
        }

        /// <summary>
        /// Waits 100 ms on a pool thread, then on the main thread rebuilds the menu from
        /// ContextMenuItemCollection as it stands at that moment. A null view makes PopUpMenu treat
        /// the point as screen coordinates.
        /// </summary>
        private void showCanvasContextMenuIfNeeded(CGPoint point)
        {
            Task.Run(async () =>
            {
                await Task.Delay(100);
                InvokeOnMainThread(() =>
                {
                    this.canvasContextMenu.RemoveAllItems();
                    CommonUtil.MakeMenuListFromList(this.ViewModel.CanvasViewModelInstance.ContextMenuItemCollection, this.canvasContextMenu);
                    this.canvasContextMenu.PopUpMenu(null, point, null);
                });
            });
        }

        #endregion

        #region FloatableViewObserver

        /// <summary>
        /// DockFloatMessageを受け取った場合に、Collection上の説明文を書き換える
        /// </summary>
        /// <param name="message">受け取ったMessage</param>
        private void UpdateFloatableViews(DockFloatMessage message)
        {
            // Docking or floating a window changes the text shown in the control collection, so it
            // is reloaded.
            this.controlModeCollection.ReloadData();
        }
        #endregion

        #region Mac Extensions
        /// <summary>
        /// An empty list removes the submenu and disables the item; otherwise the submenu is
        /// rebuilt from scratch, one entry per file in list order. A null list throws on Count.
        /// </summary>
        private static void updateRecentFilesSubmenu(NSMenuItem item, List<RecentFilesMenuItem> RecentFilesMenuItems)
        {
            if (RecentFilesMenuItems.Count > 0)
            {
                if (item.HasSubmenu)
                {
                    item.Submenu.RemoveAllItems();
                }
                else
                {
                    item.Submenu = new NSMenu();
                }
                foreach (var RecentFilesMenuItem in RecentFilesMenuItems)
                {
                    // The foreach variable is new on each pass, so each closure runs its own
                    // file's command; the key equivalent is empty.
                    var menuItem = new NSMenuItem(
                        RecentFilesMenuItem.DisplayName,
                        "",
                        (o, e) => RecentFilesMenuItem.Command.Execute(null)
                        ) { ToolTip = RecentFilesMenuItem.ToolTip };
                    item.Submenu.AddItem(menuItem);
                }
                item.Enabled = true;
            }
            else
            {
                item.Submenu = null;
                item.Enabled = false;
            }
        }
        #endregion

        #region IBAction
        [Action("buttonCatalogPushed:")]
        private void buttonCatalogPushed(NSObject sender)
        {
            // The event is tracked before the toggle, on every press.
            CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_CanvasProject, "", 1);
            // Flips the button first and then pushes the state to the view model; the
            // PropertyChanged handler then sets the button again to the same value.
            this.buttonCatalog.ToggledState = !this.buttonCatalog.ToggledState;
            this.ViewModel.ContentsCatalogSelected = this.buttonCatalog.ToggledState;
        }

        [Action("buttonShapePushed:")]
        private void buttonShapePushed(NSObject sender)
        {
            // Mirrors buttonCatalogPushed, but the object collection is reloaded only when the
            // shape mode is switched on.
            this.buttonShape.ToggledState = !this.buttonShape.ToggledState;
            this.ViewModel.ObjectShapeSelected = this.buttonShape.ToggledState;

            if (this.buttonShape.ToggledState)
            {
                this.objectModeCollection.ReloadData();
            }
        }

        #endregion
    }
}
