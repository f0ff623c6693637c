// Stands in for MvvmCross (not served here): one live binding. It follows a source path
// ("A.B.C") through PropertyChanged at every step and moves the value (converted) to the target;
// a change the target reports goes back (converted back) to the source property.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Binding
{
    public class MvxFullBinding : IDisposable
    {
        private readonly IMvxTargetBinding targetBinding;
        private readonly string[] path;
        private readonly IMvxValueConverter converter;
        private readonly object converterParameter;
        private readonly List<INotifyPropertyChanged> observed = new List<INotifyPropertyChanged>();
        private object dataContext;
        private object leafOwner;
        private PropertyInfo leafProperty;

        public MvxFullBinding(IMvxTargetBinding targetBinding, string sourcePath, IMvxValueConverter converter, object converterParameter)
        {
            this.targetBinding = targetBinding;
            // The path is split on dots only, so an indexed step such as Items[0], which
            // MvvmCross's path parser reads, is looked up here as a property name and is not
            // found.
            path = string.IsNullOrEmpty(sourcePath) ? new string[0] : sourcePath.Split('.');
            this.converter = converter;
            this.converterParameter = converterParameter;
            targetBinding.SubscribeToEvents();
            targetBinding.ValueChanged += OnTargetValueChanged;
        }

        public object DataContext
        {
            get { return dataContext; }
            set
            {
                dataContext = value;
                UpdateFromSource();
            }
        }

        private void UpdateFromSource()
        {
            Unobserve();
            leafOwner = null;
            leafProperty = null;
            var current = dataContext;
            for (var i = 0; i < path.Length; i++)
            {
                if (current == null)
                {
                    return;
                }
                var notifying = current as INotifyPropertyChanged;
                if (notifying != null)
                {
                    notifying.PropertyChanged += OnSourcePropertyChanged;
                    observed.Add(notifying);
                }
                var property = MvxPropertyInfoTargetBinding.FindProperty(current.GetType(), path[i]);
                if (property == null)
                {
                    MvxTrace.Warning("Binding source property " + path[i] + " not found on " + current.GetType().Name);
                    return;
                }
                leafOwner = current;
                leafProperty = property;
                try
                {
                    current = property.GetValue(current);
                }
                catch (System.Reflection.TargetInvocationException e)
                {
                    // as MvvmCross: a source that throws leaves the target as it is
                    MvxTrace.Warning("Problem seen during binding execution for " + string.Join(".", path) + ": " + e.InnerException?.Message);
                    return;
                }
            }
            if (current != null || path.Length > 0)
            {
                SetTarget(current);
            }
        }

        private void OnSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            for (var i = 0; i < observed.Count; i++)
            {
                if (ReferenceEquals(observed[i], sender) && (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == path[i]))
                {
                    UpdateFromSource();
                    return;
                }
            }
        }

        private void SetTarget(object value)
        {
            try
            {
                if (converter != null)
                {
                    value = converter.Convert(value, targetBinding.TargetType, converterParameter, CultureInfo.CurrentUICulture);
                }
                targetBinding.SetValue(MakeSafe(value, targetBinding.TargetType));
            }
            catch (Exception e)
            {
                MvxTrace.Warning("Binding to target failed: " + (e.InnerException ?? e).Message);
            }
        }

        private void OnTargetValueChanged(object sender, MvxTargetChangedEventArgs e)
        {
            if (leafOwner == null || leafProperty == null || leafProperty.SetMethod == null || !leafProperty.SetMethod.IsPublic)
            {
                return;
            }
            try
            {
                var value = e.Value;
                if (converter != null)
                {
                    value = converter.ConvertBack(value, leafProperty.PropertyType, converterParameter, CultureInfo.CurrentUICulture);
                }
                leafProperty.SetValue(leafOwner, MakeSafe(value, leafProperty.PropertyType));
            }
            catch (Exception ex)
            {
                MvxTrace.Warning("Binding back to source failed: " + (ex.InnerException ?? ex).Message);
            }
        }

        // bool <-> enum (a check box's state), numbers and strings by Convert
        private static object MakeSafe(object value, Type type)
        {
            if (value == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            var plain = Nullable.GetUnderlyingType(type) ?? type;
            if (plain.IsEnum)
            {
                return Enum.ToObject(plain, value is bool ? ((bool)value ? 1 : 0) : Convert.ToInt64(value));
            }
            if (plain == typeof(bool) && value.GetType().IsEnum)
            {
                return Convert.ToInt64(value) != 0;
            }
            if (plain == typeof(string))
            {
                return value.ToString();
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(plain))
            {
                return Convert.ChangeType(value, plain, CultureInfo.CurrentCulture);
            }
            return value;
        }

        private void Unobserve()
        {
            foreach (var notifying in observed)
            {
                notifying.PropertyChanged -= OnSourcePropertyChanged;
            }
            observed.Clear();
        }

        public void Dispose()
        {
            Unobserve();
            targetBinding.ValueChanged -= OnTargetValueChanged;
            targetBinding.Dispose();
        }
    }
}
