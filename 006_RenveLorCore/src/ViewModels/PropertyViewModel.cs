/*
 * Exposes a property source and the canvas view model for binding. It re-raises change
 * notifications for every property whenever the source reports that its properties changed.
 */
using MvvmCross.Core.ViewModels;

namespace RenveLor.Core.ViewModels
{
    /// <summary>
    /// プロパティパネルのViewModel。表示する値はPropertyViewModelBaseが持ちます。
    /// </summary>
    public class PropertyViewModel : MvxViewModel
    {
        public PropertyViewModel(CanvasViewModel canvasViewModel, PropertyViewModelBase propertyViewModelBase)
        {
            this.CanvasViewModel = canvasViewModel;
            this.PropertyViewModelBase = propertyViewModelBase;
            // Subscribed once here; RaiseAllPropertiesChanged makes bindings re-read all
            // properties.
            this.PropertyViewModelBase.OnPropertiesChanged += this.RaiseAllPropertiesChanged;
        }

        public CanvasViewModel CanvasViewModel { get; private set; }

        public PropertyViewModelBase PropertyViewModelBase { get; private set; }
    }
}
