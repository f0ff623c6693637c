// Stands in for MvvmCross (not served here): a view's bindings and their data context (the view model).
using System.Collections.Generic;

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }

    /// <summary>
    /// This stub keeps only a data context and a binding list; MvvmCross's binding context also
    /// offers DelayBind and a DataContextChanged event.
    /// </summary>
    public interface IMvxBindingContext
    {
        object DataContext { get; set; }
        void RegisterBinding(MvxFullBinding binding);
        void ClearAllBindings();
    }

    public class MvxBindingContext : IMvxBindingContext
    {
        private readonly List<MvxFullBinding> bindings = new List<MvxFullBinding>();
        private object dataContext;

        public object DataContext
        {
            get { return dataContext; }
            set
            {
                dataContext = value;
                foreach (var binding in bindings)
                {
                    binding.DataContext = value;
                }
            }
        }

        public void RegisterBinding(MvxFullBinding binding)
        {
            bindings.Add(binding);
        }

        public void ClearAllBindings()
        {
            bindings.ForEach(b => b.Dispose());
            bindings.Clear();
        }
    }
}
