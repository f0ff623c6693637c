/*
 * Binding converter that negates a boolean in both directions, plus a static InvertBool for the
 * same negation outside bindings.
 */
using System;
using MvvmCross.Converters;
using System.Globalization;

namespace RenveLor.Mac.Views.Converters
{
	public class InvertBoolConverter : MvxValueConverter<bool, bool>
	{
		protected override bool Convert (bool value, Type targetType, object parameter, CultureInfo culture)
		{
		   return !value;
		}

		protected override bool ConvertBack (bool value, Type targetType, object parameter, CultureInfo culture)
		{
			return !value;
		}

		public static bool InvertBool(bool value)
		{
			return !value;
		}
	}
}
