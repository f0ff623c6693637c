/*
 * Wraps a WPF `FrameworkElement` as a canvas figure and turns its WPF input into the program's own
 * events. The constructor subscribes to the element's mouse, key and cursor-query events, and
 * `Destroy` removes exactly those handlers. Each handler returns early while `IgnoreEvent` is set.
 * The handlers convert the arguments, raise the matching figure event and copy the subscriber's
 * `Handled` value back to WPF. Button events on a locked figure still send some notifications but
 * are not forwarded. The cursor is resolved through `SCQueryCursor` subscribers and the selection
 * frame state. Size, z-order and visibility setters run their changes inside
 * `Manager.UIContext.Invoke`.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ScanCanvas.Figure;
using ScanCanvas.Messages;
using ScanCanvas.Structures;
using ScanCanvas.Tool;
using Keyboard = System.Windows.Input.Keyboard;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;

namespace ScanCanvas.SCUIElements
{
    public abstract class SCUIElement : 
        BaseFreeFormElement
	{
        /// 
        /// mShape
        /// 
        protected FrameworkElement mShape;

	    /// <summary>
	    /// Set to null in the constructor and not changed here, so the locked branch of `Cursor`
	    /// converts null and gives `Default` unless the user cursor maps null.
	    /// </summary>
	    private System.Windows.Input.Cursor mDefaultCursor;

        protected bool transparency = false;

        ///
        /// Figure type.
        ///
        public override FigureType Type
	    {
	        get
	        {
                // The figure type follows the runtime subclass: `PathElement` gives Path,
                // `ImageElement` gives Image, and any other subclass gives Common.
                if (this is PathElement)
	                return FigureType.Path;
                if (this is ImageElement)
	                return FigureType.Image;
	            return FigureType.Common;
	        }
	    }

        ///
        /// Event SCMouseLeftButtonDown.
        ///
	    public override event SCMouseEventHandler MouseLeftButtonDown;
        ///
        /// Event SCMouseLeftButtonUp.
        ///
        public override event SCMouseEventHandler MouseLeftButtonUp;
        ///
        /// Event SCMouseRightButtonDown.
        ///
        public override event SCMouseEventHandler MouseRightButtonDown;
        ///
        /// Event SCMouseRightButtonUp.
        ///
        public override event SCMouseEventHandler MouseRightButtonUp;
        ///
        /// Event SCMouseMove.
        ///
        public override event SCMouseEventHandler MouseMove;
        ///
        /// Event SCMouseEnter.
        ///
        public override event SCMouseEventHandler MouseEnter;
        ///
        /// Event SCMouseLeave.
        ///
        public override event SCMouseEventHandler MouseLeave;

        public override event SCMouseEventHandler MouseDoubleClick;

        ///
        /// Event SCQueryCursor.
        ///
        public override event SCQueryCursorEventHandler SCQueryCursor;
        
        ///
        /// Event SCKeyDown.
        ///
	    public override event SCKeyEventHandler KeyDown;
        ///
        /// Event SCKeyUp.
        ///
        public override event SCKeyEventHandler KeyUp;

	    ///
	    /// To get native shape.
	    ///
	    public FrameworkElement NativeShape { get { return mShape; } }
        /// <summary>
        /// Returns null when the wrapped element is not a T, or after `Destroy`.
        /// </summary>
        public override T GetNativeShape<T>() { return mShape as T; }

        ///
        /// To raise MouseLeftButtonUp.
        ///
        public override void OnMouseLeftButtonUp(object sender, SCMouseEventArgs e)
        {
            // Raises the event directly, without the `IgnoreEvent` and `Locked` checks that
            // `ShapeMouseLeftButtonUp` applies.
            MouseLeftButtonUp?.Invoke(this, e);
        }

        /// <summary>
        /// Modifier flags are read from the global keyboard state when the arguments are built, not
        /// from the event arguments.
        /// </summary>
        private static SCKeyEventArgs CreateKeyArgs(KeyEventArgs e)
        {
            return new SCKeyEventArgs(e.Key.ToSCKey(), e.IsDown, e.IsUp,
                (Keyboard.Modifiers & ModifierKeys.Shift) != 0,
                (Keyboard.Modifiers & ModifierKeys.Control) != 0,
                (Keyboard.Modifiers & ModifierKeys.Alt) != 0);
        }

        ///
        /// Event ShapeKeyUp.
        ///
        private void ShapeKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // While ignoring events, the WPF event is left unhandled, so it keeps routing to
            // parent elements.
            if (IgnoreEvent)
                return;
            KeyUp?.Invoke(this, CreateKeyArgs(e));
        }

        ///
        /// Event ShapeKeyDown.
        ///
        private void ShapeKeyDown(object sender, KeyEventArgs e)
        {
            if (IgnoreEvent)
                return;
            KeyDown?.Invoke(this, CreateKeyArgs(e));
        }
        
        ///
        /// Event ShapeMouseEnter.
        ///
        private void ShapeMouseEnter(object sender, MouseEventArgs e)
        {
            if (IgnoreEvent)
                return;

            // Copying `Handled` back lets a subscriber stop the WPF event from bubbling further.
            SCMouseEventArgs args = InputDevices.MouseDevice.CreateMouseArgs(Manager, mShape, e);

            MouseEnter?.Invoke(this, args);
            e.Handled = args.Handled;
        }

        ///
        /// Event ShapeMouseMove.
        ///
        private void ShapeMouseMove(object sender, MouseEventArgs e)
        {
            if (IgnoreEvent)
                return;

            SCMouseEventArgs args = InputDevices.MouseDevice.CreateMouseArgs(Manager, mShape, e);
            // The select tool updates the cursor on every move, before any subscriber runs.
            Manager.ToolManager.GetTool<ToolSelect>().CheckCursor(mFreeForm, args);

            MouseMove?.Invoke(this, args);
            // With no subscriber, moves are marked handled so they stop here. With subscribers,
            // their own `Handled` value decides.
            if (MouseMove == null)
            {
                args.Handled = true;
            }
            e.Handled = args.Handled;
        }

        ///
        /// Event ShapeMouseLeftButtonUp.
        ///
        private void ShapeMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (IgnoreEvent)
                return;
            // A locked figure neither forwards nor handles left-button-up, so the event reaches
            // its parents.
            if (mFreeForm.Locked)
                return;
            SCMouseEventArgs args = InputDevices.MouseDevice.CreateMouseArgs(Manager, mShape, e);

            MouseLeftButtonUp?.Invoke(this, args);
            e.Handled = args.Handled;
        }

        ///
        /// Event ShapeMouseRightButtonUp.
        ///
        private void ShapeMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (IgnoreEvent)
                return;

            SCMouseEventArgs args = InputDevices.MouseDevice.CreateMouseArgs(Manager, mShape, e);

            // The message and the cursor check happen even on a locked figure, and the lock
            // suppresses only the figure event.
            Manager.MessageCenter.Send(new SCObjectMessage_MouseRightButtonUp());

            Manager.ToolManager.GetTool<ToolSelect>().CheckCursor(mFreeForm, args);
            if (mFreeForm.Locked)
                return;
            
            MouseRightButtonUp?.Invoke(this, args);
            e.Handled = args.Handled;
        }

        ///
        /// Event ShapeMouseLeftButtonDown.
        ///
        private void ShapeMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (IgnoreEvent)
                return;
            // Sent before the lock check, so clicks on locked figures are still announced.
            Manager.MessageCenter.Send(new SCObjectMessage_MouseLeftButtonDown());

            if (mFreeForm.Locked)
                return;
            SCMouseEventArgs args = InputDevices.MouseDevice.CreateMouseArgs(Manager, mShape, e);

            // Only an exact `ClickCount` of 2 counts as a double click. A third rapid click has
            // count 3 and raises `MouseLeftButtonDown` again.
            if (e.ClickCount == 2)
                MouseDoubleClick?.Invoke(this, args);
            else
                MouseLeftButtonDown?.Invoke(this, args);
            e.Handled = args.Handled;
        }

        ///
        /// Event ShapeMouseRightButtonDown.
        ///
        private void ShapeMouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (IgnoreEvent)
                return;
            Manager.MessageCenter.Send(new SCObjectMessage_MouseRightButtonDown());

            if (mFreeForm.Locked)
                return;
            SCMouseEventArgs args = InputDevices.MouseDevice.CreateMouseArgs(Manager, mShape, e);

            MouseRightButtonDown?.Invoke(this, args);
            e.Handled = args.Handled;
        }

        ///
        /// Event ShapeMouseLeave.
        ///
        private void ShapeMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (IgnoreEvent)
                return;

            SCMouseEventArgs args = InputDevices.MouseDevice.CreateMouseArgs(Manager, mShape, e);

            MouseLeave?.Invoke(this, args);
            e.Handled = args.Handled;
        }

        ///
        /// Event ShapeQueryCursor.
        ///
        private void ShapeQueryCursor(object sender, System.Windows.Input.QueryCursorEventArgs e)
        {
            if (IgnoreEvent)
                return;
            // A locked figure shows the same cursor as the root canvas container.
            if (Locked)
            {
                e.Cursor = (Manager.CanvasManager.CanvasRoot as Canvas.PanelWrapper).Container.Cursor;
            }
            else
            {
                e.Cursor = InputDevices.MouseCursorUtils.CursorTypeToCursor(Cursor);
            }
            // Marking it handled keeps parent elements from replacing the cursor chosen here.
            e.Handled = true;
        }

        ///
        /// To get cursor.
        ///
        public override InputDevices.CursorTypes Cursor
        {
            get
            {
                // While ignoring events, the figure asks for the default cursor.
                if (IgnoreEvent)
                    return InputDevices.CursorTypes.Default;
                // The starting choice depends on `Locked`: when unlocked it is
                // `CursorTypes.Locked`, which `CursorTypeToCursor` turns into `Cursors.SizeAll`.
                SCQueryCursorEventArgs args =
                    new SCQueryCursorEventArgs()
                        {
                            Cursor =
                                Locked
                                    ? InputDevices.MouseCursorUtils.CursorToCursorType(mDefaultCursor)
                                    : InputDevices.CursorTypes.Locked
                        };
                // Subscribers may overwrite `args.Cursor` before it is returned.
                SCQueryCursor?.Invoke(this, args);
                // An active selection frame forces `Default`, overriding any subscriber's choice.
                if (Manager.SelectionManager.FrameOn != Selection.SelectingFrameOn.None)
                    args.Cursor = InputDevices.CursorTypes.Default;
                return args.Cursor;
            }
        }

        ///
        /// Name
        ///
        public string Name { get; set; }

        ///
        /// Width
        ///
        public override double Width
        {
            get { return mShape.Width; }
            set
            {
                // The new size and the SIZE update record are applied together inside
                // `Manager.UIContext.Invoke`, while the getters read the shape directly.
                Manager.UIContext.Invoke(() =>
                {
                    mShape.Width = value;
                    AddElement(UpdateElement.SIZE);
                });
            }
        }

        ///
        /// Height
        ///
        public override double Height
        {
            get { return mShape.Height; }
            set
            {
                Manager.UIContext.Invoke(() =>
                {
                    mShape.Height = value;
                    AddElement(UpdateElement.SIZE);
                });
            }
        }

        /// 
        /// Angle.
        /// 
        public override double Angle { get;  set; }

        ///
        /// Z index. 
        ///
        /// http://msdn.microsoft.com/en-us/library/system.windows.controls.panel.zindex(v=vs.95).aspx
        /// "The default is 0, and you can specify either positive or negative values."
        ///
        public override int ZIndex
        {
            // Reads the attached `Panel.ZIndex`, which is 0 when it was never set.
            get { return (int) mShape.GetValue(Panel.ZIndexProperty); }
            set
            {
                Manager.UIContext.Invoke(() => mShape.SetValue(Panel.ZIndexProperty, value));
            }
        }

        ///
        /// Visible.
        ///
        public override bool Visible
        {
            get { return mShape.IsVisible; }
            set
            {
                // False collapses the element, so it takes no layout space. The getter reads
                // `IsVisible`, which is also false while an ancestor is hidden, so it can differ
                // from the last value set.
                Manager.UIContext.Invoke(() => mShape.Visibility = value ? Visibility.Visible :Visibility.Collapsed);
            }
        }

        ///
        /// Transparency
        ///
        public override bool Transparency
        {
            get { return transparency; }
            set
            {
                // Only a real change acts here. Turning transparency on clears `FillColor`, and
                // turning it off does not restore the old fill.
                if (transparency != value)
                {
                    transparency = value;
                    if (transparency)
                        FillColor = null;
                }
            }
        }

        /// 
        /// From UIElement.
        /// 
        public static SCUIElement FromUIElement(object obj)
        {
            if (obj == null)
                return null;
            // A linear search by reference over all registered elements. It returns null when no
            // element wraps `obj` or the match is not an `SCUIElement`.
            return mUIElements.Find(elem => elem.GetNativeShape<FrameworkElement>() == obj) as SCUIElement;
        }

        public override IFigure Clone(IManager manager, bool  addToCanvas = true)
        {
            // `AddFigure` builds the new figure, and it is added to the canvas before the shared
            // properties below are copied onto it.
            IFigure newFigure = AddFigure(manager);
            if (addToCanvas)
                manager.CanvasManager.Add(newFigure);
            newFigure.OwnerForm = OwnerForm;
            newFigure.Angle = Angle;
            newFigure.ZIndex = ZIndex;
            newFigure.Visible = Visible;
            newFigure.StrokeThickness = StrokeThickness;
            newFigure.StrokeColor = StrokeColor;
            newFigure.FillColor = FillColor;
            return newFigure;
        }

        ///
        /// [UIElement].
        ///
        public SCUIElement(IManager manager, FrameworkElement mShape)
            : base(manager)
        {
            this.mShape = mShape;
            // The field already starts false, so this assignment is a no-op because the setter
            // only acts on a change.
            Transparency = false;
            StrokeMiterLimit = 1;

            // Each handler attached here must be detached in `Destroy`. Otherwise the WPF element
            // keeps calling into this figure.
            this.mShape.MouseLeftButtonDown += ShapeMouseLeftButtonDown;
            this.mShape.MouseLeftButtonUp += ShapeMouseLeftButtonUp;
            this.mShape.MouseRightButtonDown += ShapeMouseRightButtonDown;
            this.mShape.MouseRightButtonUp += ShapeMouseRightButtonUp;
            this.mShape.MouseMove += ShapeMouseMove;
            this.mShape.MouseEnter += ShapeMouseEnter;
            this.mShape.MouseLeave += ShapeMouseLeave;
            this.mShape.KeyDown += ShapeKeyDown;
            this.mShape.KeyUp += ShapeKeyUp;

            this.mShape.QueryCursor += ShapeQueryCursor;
            mDefaultCursor = null;

            Locked = false;
        }

        ///
        /// To release.
        ///
        public override void Destroy()
        {
            // After this, `FromUIElement` no longer finds the figure, and members that read
            // `mShape` must not be used because it is null.
            mUIElements.Remove(this);
            if (mShape != null)
            {
                mShape.MouseLeftButtonDown -= ShapeMouseLeftButtonDown;
                mShape.MouseLeftButtonUp -= ShapeMouseLeftButtonUp;
                mShape.MouseRightButtonDown -= ShapeMouseRightButtonDown;
                mShape.MouseRightButtonUp -= ShapeMouseRightButtonUp;
                mShape.MouseMove -= ShapeMouseMove;
                mShape.MouseEnter -= ShapeMouseEnter;
                mShape.MouseLeave -= ShapeMouseLeave;
                mShape.KeyDown -= ShapeKeyDown;
                mShape.KeyUp -= ShapeKeyUp;
                mShape.QueryCursor -= ShapeQueryCursor;
                mShape = null;
            }
        }

        /// 
        /// [UIElement].
        /// 
		public override void SetSelectable(bool canSelect)
		{
            // Turning off hit testing also stops every mouse handler above from firing for this
            // shape.
            NativeShape.IsHitTestVisible = canSelect;
		}
        public override bool ContainsPoint(DoublePoint pos)                                             
		{                                  
			// `InputHitTest` works in the element's own coordinate space, so `pos` must be
			// relative to `mShape`, not to the canvas.
			return mShape.InputHitTest(Util.ToWinPoint(pos)) != null;
		}
	}
}
