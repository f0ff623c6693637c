// Stands in for MvvmCross (not served here): finds the view type of a view model, by the view's
// "ViewModel" property type, else by name (XxxView / XxxViewController for XxxViewModel).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Platform.IoC;
using MvvmCross.Views;

namespace MvvmCross.Core.Views
{
    public class MvxViewsContainer
    {
        private readonly IEnumerable<Assembly> viewAssemblies;
        private readonly Dictionary<Type, Type> viewTypes = new Dictionary<Type, Type>();

        public MvxViewsContainer(IEnumerable<Assembly> viewAssemblies)
        {
            this.viewAssemblies = viewAssemblies;
        }

        public Type GetViewType(Type viewModelType)
        {
            lock (viewTypes)
            {
                Type viewType;
                if (!viewTypes.TryGetValue(viewModelType, out viewType))
                {
                    // Views are searched only on the first request for each view model and then
                    // cached, while MvvmCross fills its view map from the view assemblies during
                    // Setup.
                    var candidates = viewAssemblies.SelectMany(a => a.CreatableTypes()).Where(t => typeof(IMvxView).IsAssignableFrom(t)).ToList();
                    viewType = candidates.FirstOrDefault(t => ViewModelPropertyType(t) == viewModelType)
                        ?? candidates.FirstOrDefault(t => ViewModelNameOf(t) == viewModelType.Name);
                    if (viewType == null)
                    {
                        // An unmatched view model throws InvalidOperationException here, while
                        // MvvmCross's container throws KeyNotFoundException.
                        throw new InvalidOperationException("No view found for " + viewModelType.FullName);
                    }
                    viewTypes[viewModelType] = viewType;
                }
                return viewType;
            }
        }

        private static Type ViewModelPropertyType(Type viewType)
        {
            for (var type = viewType; type != null; type = type.BaseType)
            {
                var property = type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(p => p.Name == "ViewModel");
                if (property != null)
                {
                    return property.PropertyType;
                }
            }
            return null;
        }

        private static string ViewModelNameOf(Type viewType)
        {
            foreach (var suffix in new[] { "ViewController", "View" })
            {
                if (viewType.Name.EndsWith(suffix, StringComparison.Ordinal))
                {
                    return viewType.Name.Substring(0, viewType.Name.Length - suffix.Length) + "ViewModel";
                }
            }
            return null;
        }
    }
}
