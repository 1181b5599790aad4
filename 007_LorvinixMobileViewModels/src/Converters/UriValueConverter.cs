/*
 * Converts a bound Uri to its absolute string and back. Null passes through as null both ways, and
 * any other target type throws InvalidOperationException.
 */
namespace Lorvinix.Mobile.ViewModels.Converters
{
	using System;
	using System.Globalization;
	using MvvmCross.Converters;

	public sealed class UriValueConverter : MvxValueConverter<Uri, string>
	{
		public const string Name = "Uri";

		protected override string Convert(Uri value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
				return null;

			if (targetType == typeof(string))
			{
				// For a relative Uri, such as one ConvertBack made from "page.html", reading
				// AbsoluteUri itself throws InvalidOperationException.
				return value.AbsoluteUri;
			}
			throw new InvalidOperationException();
		}

		protected override Uri ConvertBack(string value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
				return null;

			Uri result;
			// RelativeOrAbsolute accepts both full and relative strings, and a string TryCreate
			// rejects falls through to the throw.
			if (targetType == typeof(Uri) && Uri.TryCreate(value, UriKind.RelativeOrAbsolute, out result))
			{
				return result;
			}
			throw new InvalidOperationException();
		}
	}
}
