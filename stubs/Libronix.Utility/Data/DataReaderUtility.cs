// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System;
using System.Data;
using System.Globalization;

namespace Libronix.Utility.Data
{
	public static class DataReaderUtility
	{
		/// <summary>
		/// The column's value as T; default(T) for NULL.
		/// </summary>
		public static T GetValue<T>(this IDataReader reader, int index)
		{
			return ConvertValue<T>(reader.GetValue(index));
		}

		internal static T ConvertValue<T>(object value)
		{
			if (value == null || value is DBNull)
				return default(T);
			if (value is T typed)
				return typed;
			return (T) Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), CultureInfo.InvariantCulture);
		}
	}
}
