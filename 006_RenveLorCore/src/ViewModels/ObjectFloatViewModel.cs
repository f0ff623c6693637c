/*
 * Holds an ObjectViewModel for a floating window and asks it to dock again when that window
 * closes.
 */
using MvvmCross.Core.ViewModels;
using TORMENEX.Core.Command;

namespace RenveLor.Core.ViewModels
{
    public class ObjectFloatViewModel : MvxViewModel
    {
        public ObjectViewModel FloatedObjectViewModel { get; set; }

        public ObjectFloatViewModel(ObjectViewModel vm)
        {
            FloatedObjectViewModel = vm;
        }

		private PropertyBindableCommand closingWindowCommand;
		public PropertyBindableCommand ClosingWindowCommand
		{
			get
			{
				// The command is created once and reused. It calls DockWindow on whatever
				// FloatedObjectViewModel holds when it runs, because that property has a public
				// setter.
				closingWindowCommand = closingWindowCommand ?? new PropertyBindableCommand(
					() =>
					{
						FloatedObjectViewModel.DockWindow();
					});
				return closingWindowCommand;
			}
		}
	}
}
