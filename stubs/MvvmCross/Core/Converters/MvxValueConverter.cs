// Stand-in of MvvmCross (stubs/MvvmCross): value converters and their lookup by name; not the real library.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using MvvmCross.IoC;

namespace MvvmCross.Converters
{
	public interface IMvxValueConverter
	{
		object Convert(object value, Type targetType, object parameter, CultureInfo culture);

		object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
	}

	public static class MvxBindingConstant
	{
		/// <summary>Returned by a converter that has no value to give; the binding leaves its target as it is.</summary>
		public static readonly object UnsetValue = new object();
	}

	public abstract class MvxValueConverter : IMvxValueConverter
	{
		public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return MvxBindingConstant.UnsetValue;
		}

		public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return MvxBindingConstant.UnsetValue;
		}
	}

	/// <summary>Casts and forwards to the typed overloads; a value of another type gives UnsetValue.</summary>
	public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is TFrom || (value == null && default(TFrom) == null))
				return Convert((TFrom)value, targetType, parameter, culture);
			return MvxBindingConstant.UnsetValue;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is TTo || (value == null && default(TTo) == null))
				return ConvertBack((TTo)value, targetType, parameter, culture);
			return MvxBindingConstant.UnsetValue;
		}

		protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}

	public interface IMvxValueConverterLookup
	{
		IMvxValueConverter Find(string converterName);
	}

	/// <summary>Converters by name: a class "XValueConverter" or "XConverter" is found as "X" (and without an "Mvx"
	/// prefix) and by its class name.</summary>
	public class MvxValueConverterRegistry : IMvxValueConverterLookup
	{
		private readonly Dictionary<string, IMvxValueConverter> m_converters = new Dictionary<string, IMvxValueConverter>();

		public IMvxValueConverter Find(string converterName)
		{
			lock (m_converters)
			{
				m_converters.TryGetValue(converterName, out var converter);
				return converter;
			}
		}

		public void AddOrOverwrite(string name, IMvxValueConverter converter)
		{
			lock (m_converters)
				m_converters[name] = converter;
		}

		public void AddOrOverwriteFrom(Assembly assembly)
		{
			foreach (var type in assembly.ExceptionSafeGetTypes().Where(x => x.IsClass && !x.IsAbstract && !x.ContainsGenericParameters && typeof(IMvxValueConverter).IsAssignableFrom(x) && x.GetConstructor(Type.EmptyTypes) != null))
			{
				var converter = (IMvxValueConverter)Activator.CreateInstance(type);
				AddOrOverwrite(type.Name, converter);
				foreach (var suffix in new[] { "ValueConverter", "Converter" })
				{
					if (type.Name.EndsWith(suffix, StringComparison.Ordinal) && type.Name.Length > suffix.Length)
					{
						var name = type.Name.Substring(0, type.Name.Length - suffix.Length);
						AddOrOverwrite(name, converter);
						if (name.StartsWith("Mvx", StringComparison.Ordinal))
							AddOrOverwrite(name.Substring(3), converter);
						break;
					}
				}
			}
		}
	}
}
