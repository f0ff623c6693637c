/*
 * Binding converter that looks up a named image, returning null for a null or empty name.
 */
using System;
using MvvmCross.Converters;
using System.Globalization;
using AppKit;

namespace RenveLor.Mac.Views.Converters
{
	public class PathImageConverter : MvxValueConverter<string, NSImage>
	{
		protected override NSImage Convert (string value, Type targetType, object parameter, CultureInfo culture)
		{
			if (!string.IsNullOrEmpty (value)) {
				return NSImage.ImageNamed (value);
			} else {
				return null;
			}
		}

		protected override string ConvertBack (NSImage value, Type targetType, object parameter, CultureInfo culture)
		{
			// The reverse conversion is left to the base class.
			return base.ConvertBack (value, targetType, parameter, culture);
		}
	}
}
