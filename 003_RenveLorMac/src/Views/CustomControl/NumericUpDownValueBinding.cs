using System;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;

namespace RenveLor.Mac.Views.CustomControl
{
    /// <summary>
    /// The target binding "Value" of a NumericUpDownController (Setup.FillTargetFactories registers it): the view
    /// model's value is shown, a value the user applies goes back to the view model.
    /// </summary>
    public class NumericUpDownValueBinding : MvxTargetBinding
    {
        public NumericUpDownValueBinding(NumericUpDownController controller) : base(controller)
        {
        }

        /// <summary>
        /// Target is always the controller given to the constructor.
        /// </summary>
        private NumericUpDownController Controller => (NumericUpDownController)Target;

        public override Type TargetType => typeof(double?);

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        public override void SetValue(object value)
        {
            // Any numeric view model type is converted to double; null shows an empty field.
            Controller.Value = value == null ? (double?)null : Convert.ToDouble(value);
        }

        public override void SubscribeToEvents()
        {
            // Only applied input raises ValueChanged. Values set from the view model don't echo
            // back.
            Controller.ValueChanged += controllerValueChanged;
        }

        private void controllerValueChanged(object sender, EventArgs e)
        {
            // Reports the clamped, rounded value, not the raw text.
            FireValueChanged(Controller.Value);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // Removes the handler added in SubscribeToEvents.
                Controller.ValueChanged -= controllerValueChanged;
            }
            base.Dispose(isDisposing);
        }
    }
}
