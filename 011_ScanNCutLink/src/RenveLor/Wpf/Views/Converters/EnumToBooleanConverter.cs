/*
 * Maps an enum property to a boolean: Convert reports whether the bound value equals the enum
 * member named by the string parameter, and ConvertBack turns true into that member.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RenveLor.Wpf.Views.Converters
{
    public class EnumToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string parameterString = parameter as string;
            if (parameterString == null) return DependencyProperty.UnsetValue;
            // A name not defined on the value's enum gives UnsetValue instead of an exception from
            // Enum.Parse.
            if (Enum.IsDefined(value.GetType(), parameterString) == false) return DependencyProperty.UnsetValue;

            object parameterValue = Enum.Parse(value.GetType(), parameterString);
            return value.Equals(parameterValue);
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string parameterString = parameter as string;
            if (parameterString == null) return DependencyProperty.UnsetValue;
            // False leaves the source untouched, so clearing one option never overwrites the value
            // set by another.
            if ((bool)value == false) return Binding.DoNothing;

            return Enum.Parse(targetType, parameterString);
        }    
    }
}
