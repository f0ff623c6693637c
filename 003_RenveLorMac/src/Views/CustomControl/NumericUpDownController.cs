/*
 * Parses, clamps and rounds what the user types in the field or steps with the buttons, then
 * announces it through ValueChanged. Both paths end in setValue, which stores the result through
 * Value and so re-formats the field. pushValue then raises the event: at once for typed text, and
 * after the view's Delay for button clicks. Range, steps, decimals, delay and enabled state are
 * read from the view on every use, so changes there apply to the next edit.
 */
using System;
using AppKit;
using Foundation;

namespace RenveLor.Mac.Views.CustomControl
{
    /// <summary>
    /// Shows the value of a NumericUpDownView, takes what is typed and the up/down clicks, keeps them in the
    /// view's range and decimals and reports the new value by ValueChanged (the binding "Value").
    /// </summary>
    public class NumericUpDownController : NSObject
    {
        private readonly NumericUpDownView view;
        private readonly NSTextField textField;
        private double? value;
        /// <summary>
        /// Holds the text last written by UpdateText. applyText compares against it, so a field
        /// left unchanged raises no event.
        /// </summary>
        private string shownText = "";
        private bool shouldShowValueInDisable;
        private NSTimer delayTimer;

        public NumericUpDownController(NumericUpDownView view, NSTextField textField, NSButton upButton, NSButton downButton)
        {
            this.view = view;
            this.textField = textField;
            // Return applies the typed value, kept in range; leaving the field applies it if ShouldUpdateOnLostFocus allows
            textField.Activated += (o, e) => applyText(true);
            textField.EditingEnded += (o, e) => applyText(false);
            upButton.Activated += (o, e) => step(view.IncrementStep);
            downButton.Activated += (o, e) => step(-view.DecrementStep);
        }

        public event EventHandler ValueChanged;

        /// <summary>
        /// Called with the parsed number when editing ends without Return; false restores the shown
        /// value. When this is null, every parsed value is applied.
        /// </summary>
        public Func<double, bool> ShouldUpdateOnLostFocus { get; set; }

        public bool ShouldShowValueInDisable
        {
            get { return shouldShowValueInDisable; }
            set
            {
                shouldShowValueInDisable = value;
                UpdateText();
            }
        }

        public double? Value
        {
            get { return value; }
            set
            {
                this.value = value;
                UpdateText();
            }
        }

        /// <summary>
        /// Applies the field's text as Return would, without asking ShouldUpdateOnLostFocus.
        /// </summary>
        public void SetValidateValueToTextField()
        {
            applyText(true);
        }

        public void EndEditing()
        {
            var window = textField.Window;
            if (window != null && window.FirstResponder == textField)
            {
                window.EndEditingFor(textField);
            }
        }

        internal void UpdateText()
        {
            // The field is blank when there is no value, or when the view is disabled and not told
            // to show it. Otherwise the value gets fixed decimals, e.g. 2.5 with Decimal 2 shows
            // "2.50".
            shownText = value == null || (!view.Enabled && !ShouldShowValueInDisable) ? "" : value.Value.ToString("F" + decimals);
            textField.StringValue = shownText;
            textField.Enabled = view.Enabled;
        }

        /// <summary>
        /// Math.Round accepts only 0 to 15 digits, so Decimal is cut to that range: 2.7 gives 2, 20
        /// gives 15 and -1 gives 0.
        /// </summary>
        private int decimals => Math.Max(0, Math.Min(15, (int)view.Decimal));

        private void applyText(bool keepInRange)
        {
            var text = textField.StringValue.Trim();
            if (text == shownText)
            {
                return;
            }
            double typed;
            // Return passes keepInRange true and never asks ShouldUpdateOnLostFocus. Text that
            // does not parse is replaced by the current value.
            if (!double.TryParse(text, out typed) || (!keepInRange && ShouldUpdateOnLostFocus != null && !ShouldUpdateOnLostFocus(typed)))
            {
                UpdateText();
                return;
            }
            setValue(typed);
            pushValue();
        }

        private void step(double delta)
        {
            double current;
            // Steps from the text on screen, so a number typed but not yet applied is the base.
            // Unreadable text falls back to the value, or to 0.
            if (!double.TryParse(textField.StringValue, out current))
            {
                current = value ?? 0;
            }
            setValue(current + delta);
            // Each click restarts the wait. With Delay 300, three quick clicks update the field
            // three times but raise ValueChanged once, 300 ms after the last click.
            delayTimer?.Invalidate();
            if (view.Delay == 0)
            {
                pushValue();
                return;
            }
            delayTimer = NSTimer.CreateScheduledTimer(view.Delay / 1000.0, timer => pushValue());
        }

        private void setValue(double newValue)
        {
            // Clamps before rounding. With range 0 to 10 and one decimal, 12.34 becomes 10 and
            // 2.25 becomes 2.3, because halves round away from zero.
            Value = Math.Round(Math.Min(Math.Max(newValue, view.MinValue), view.MaxValue), decimals, MidpointRounding.AwayFromZero);
        }

        private void pushValue()
        {
            // Cancels any pending delayed push, so an older stepped value cannot follow a typed
            // one.
            delayTimer?.Invalidate();
            delayTimer = null;
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
