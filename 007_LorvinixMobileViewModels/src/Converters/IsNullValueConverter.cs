/*
 * Binding converter, registered under Name, that yields true only for a null value. ConvertBack
 * returns MvvmCross's unset constant, since the original object cannot be rebuilt from a boolean.
 */
namespace Lorvinix.Mobile.ViewModels.Converters
{
	using System;
	using System.Globalization;
	using MvvmCross.Converters;

	public sealed class IsNullValueConverter : IMvxValueConverter
	{
		public const string Name = "IsNull";

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value == null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return MvxBindingConstant.UnsetValue;
		}
	}
}
