/*
 * Builds the field, unit label and arrow buttons in code and hands them to a
 * NumericUpDownController, which does all parsing and stepping. The controller reads MinValue,
 * MaxValue, the steps, Decimal, Delay and Enabled back from this view when it needs them; Value
 * only passes through to the controller. Setting Decimal or Enabled makes the controller re-format
 * at once. Bind and NumericUpDownBindingDescription let a binding set address this view's
 * properties, sending Value to the controller's two-way "Value" target instead of the view.
 */
using System;
using System.Linq.Expressions;
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Binding.BindingContext;

namespace RenveLor.Mac.Views.CustomControl
{
    /// <summary>
    /// Numeric field with up/down buttons and a unit label. What is typed or stepped goes through Controller.
    /// </summary>
    [Register("NumericUpDownView")]
    public class NumericUpDownView : NSView
    {
        private NSTextField unitLabel;
        private NSButton[] buttons;
        private double decimalPlaces;
        private bool enabled = true;

        public NumericUpDownView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public NumericUpDownView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Uses a fixed layout in a 100 by 22 area: the field spans 0 to 56, the unit label 58 to
        /// 84, and the arrows sit at 86 with the up button on the upper half (y 11) because the
        /// view is not flipped. The controller is created last because it hooks the finished
        /// subviews; until then Controller is null.
        /// </summary>
        void Initialize()
        {
            var textField = new NSTextField(new CGRect(0, 0, 56, 22)) { Alignment = NSTextAlignment.Right };
            unitLabel = new NSTextField(new CGRect(58, 0, 26, 22)) { Editable = false, Selectable = false, Bezeled = false };
            var upButton = new NSButton(new CGRect(86, 11, 14, 11)) { Title = "▲", Bordered = false };
            var downButton = new NSButton(new CGRect(86, 0, 14, 11)) { Title = "▼", Bordered = false };
            // The buttons are kept for Enabled. The text field's enabled state is set by the
            // controller's UpdateText.
            buttons = new[] { upButton, downButton };
            foreach (var view in new NSView[] { textField, unitLabel, upButton, downButton })
            {
                AddSubview(view);
            }
            Controller = new NumericUpDownController(this, textField, upButton, downButton);
        }

        public NumericUpDownController Controller { get; private set; }

        public double? Value
        {
            get { return Controller.Value; }
            set { Controller.Value = value; }
        }

        /// <summary>
        /// The controller clamps with Min first and then Max, so if MinValue exceeds MaxValue every
        /// value becomes MaxValue.
        /// </summary>
        public double MinValue { get; set; }

        public double MaxValue { get; set; } = 100;

        public double IncrementStep { get; set; } = 1;

        public double DecrementStep { get; set; } = 1;

        /// <summary>
        /// Setting Step overwrites both steps; reading it returns only IncrementStep.
        /// </summary>
        public double Step
        {
            get { return IncrementStep; }
            set { IncrementStep = DecrementStep = value; }
        }

        // digits after the decimal point
        public double Decimal
        {
            get { return decimalPlaces; }
            set
            {
                decimalPlaces = value;
                Controller.UpdateText();
            }
        }

        public string Unit
        {
            get { return unitLabel.StringValue; }
            set { unitLabel.StringValue = value; }
        }

        // milliseconds the up/down buttons wait for the next click before the value goes to the view model
        public ulong Delay { get; set; }

        /// <summary>
        /// Besides the buttons, UpdateText enables the field and may blank it while the view is
        /// disabled.
        /// </summary>
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                foreach (var button in buttons)
                {
                    button.Enabled = value;
                }
                Controller.UpdateText();
            }
        }

        public bool Visible
        {
            get { return !Hidden; }
            set { Hidden = !value; }
        }

        /// <summary>
        /// The tooltip is copied to the subviews present at the time it is set, because each
        /// subview shows its own tooltip over its area.
        /// </summary>
        public override string ToolTip
        {
            get { return base.ToolTip; }
            set
            {
                base.ToolTip = value;
                foreach (var view in Subviews)
                {
                    view.ToolTip = value;
                }
            }
        }

        public NumericUpDownBindingDescription<TView, TViewModel> Bind<TView, TViewModel>(MvxFluentBindingDescriptionSet<TView, TViewModel> set)
            where TView : class, IMvxBindingContextOwner
        {
            return new NumericUpDownBindingDescription<TView, TViewModel>(this, set);
        }

        /// <summary>
        /// Gives the same result as Bind(set).
        /// </summary>
        public NumericUpDownBindingDescription<TView, TViewModel> Bind<TView, TViewModel>(TView owner, MvxFluentBindingDescriptionSet<TView, TViewModel> set)
            where TView : class, IMvxBindingContextOwner
        {
            return Bind(set);
        }
    }

    /// <summary>
    /// Binds properties of a NumericUpDownView in a binding set; Value goes through the controller's "Value" binding.
    /// </summary>
    public class NumericUpDownBindingDescription<TView, TViewModel>
        where TView : class, IMvxBindingContextOwner
    {
        private readonly NumericUpDownView view;
        private readonly MvxFluentBindingDescriptionSet<TView, TViewModel> set;

        public NumericUpDownBindingDescription(NumericUpDownView view, MvxFluentBindingDescriptionSet<TView, TViewModel> set)
        {
            this.view = view;
            this.set = set;
        }

        /// <summary>
        /// Each call adds one binding to the set and returns this description for chaining.
        /// </summary>
        public NumericUpDownBindingDescription<TView, TViewModel> With(Expression<Func<NumericUpDownView, object>> viewProperty, Expression<Func<TViewModel, object>> viewModelProperty)
        {
            // Casting a value-type property such as Value to object wraps it in a Convert node, so
            // that wrapper is removed to reach the member access. A body that is not a member
            // access fails the cast.
            var body = viewProperty.Body is UnaryExpression convert ? convert.Operand : viewProperty.Body;
            if (((MemberExpression)body).Member.Name == nameof(NumericUpDownView.Value))
            {
                // Value binds to the controller by name, so typed and stepped values reach the
                // view model through ValueChanged.
                set.Bind(view.Controller).For(nameof(NumericUpDownController.Value)).To(viewModelProperty);
            }
            else
            {
                set.Bind(view).For(viewProperty).To(viewModelProperty);
            }
            return this;
        }
    }
}
