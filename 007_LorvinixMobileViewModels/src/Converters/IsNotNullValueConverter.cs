/*
 * Binding converter, registered under Name, that yields true for any non-null value. ConvertBack
 * returns MvvmCross's unset constant, because a boolean cannot recover the original object.
 */
namespace Lorvinix.Mobile.ViewModels.Converters
{
	using System;
	using System.Globalization;
	using MvvmCross.Converters;

	public sealed class IsNotNullValueConverter : IMvxValueConverter
	{
		public const string Name = "IsNotNull";

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value != null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return MvxBindingConstant.UnsetValue;
		}
	}
}
