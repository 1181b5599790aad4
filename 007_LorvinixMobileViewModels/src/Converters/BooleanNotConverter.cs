/*
 * Binding converter, registered under Name, that negates a boolean in both directions, so a
 * two-way binding round-trips: true shows as false and writes back as true.
 */
namespace Lorvinix.Mobile.ViewModels.Converters
{
	using System;
	using System.Globalization;
	using MvvmCross.Converters;

	public sealed class BooleanNotConverter : MvxValueConverter<Boolean, Boolean>
	{
		public const string Name = "BooleanNot";

		protected override bool Convert(bool value, Type targetType, object parameter, CultureInfo culture)
		{
			return !value;
		}

		protected override bool ConvertBack(bool value, Type targetType, object parameter, CultureInfo culture)
		{
			return !value;
		}
	}
}
