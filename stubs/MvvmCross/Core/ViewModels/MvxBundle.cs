// Stand-in of MvvmCross (stubs/MvvmCross): string bundles of view model parameters and state; not the real library.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace MvvmCross.ViewModels
{
	public interface IMvxBundle
	{
		IDictionary<string, string> Data { get; }

		T Read<T>()
			where T : new();

		void Write(object toStore);
	}

	public class MvxBundle : IMvxBundle
	{
		public MvxBundle()
			: this(null)
		{
		}

		public MvxBundle(IDictionary<string, string> data)
		{
			Data = data == null ? new Dictionary<string, string>() : new Dictionary<string, string>(data);
		}

		public IDictionary<string, string> Data { get; }

		/// <summary>A new T whose writable properties are read from the entries of the same name.</summary>
		public T Read<T>()
			where T : new()
		{
			var result = new T();
			foreach (var property in typeof(T).GetProperties())
			{
				if (property.CanWrite && Data.TryGetValue(property.Name, out var text))
					property.SetValue(result, FromText(text, property.PropertyType));
			}
			return result;
		}

		/// <summary>Writes each readable property of the object as an entry of the same name.</summary>
		public void Write(object toStore)
		{
			foreach (var property in toStore.GetType().GetProperties())
			{
				if (property.CanRead && property.GetIndexParameters().Length == 0)
					Data[property.Name] = Convert.ToString(property.GetValue(toStore), CultureInfo.InvariantCulture);
			}
		}

		private static object FromText(string text, Type type)
		{
			var underlying = Nullable.GetUnderlyingType(type);
			if (underlying != null)
				return string.IsNullOrEmpty(text) ? null : FromText(text, underlying);
			if (type.IsEnum)
				return Enum.Parse(type, text);
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}
	}
}
