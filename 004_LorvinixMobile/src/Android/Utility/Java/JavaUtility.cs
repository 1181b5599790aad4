using System;
using JetBrains.Annotations;

namespace Lorvinix.Mobile.Android.Utility.Java
{
	/// <summary>
	/// Utility methods for working with techniques that require knowing the java class name of a native type
	/// </summary>
	public static class JavaUtility
	{
		/// <summary>
		/// Gets the name of the Java type used by the Android runtime for the specified type
		/// NOTE: this is for reflection targets typed against the native .net classes, such as android.widget.TextView, not MonoDroid sub-classes of it
		/// </summary>
		/// <typeparam name="T">Native android type, not Java runtime declared subclasses, e.g. android.widget.TextView</typeparam>
		/// <returns>The name of the Java type</returns>
		[PublicAPI]
		public static string GetJavaName<T>()
		{
			return GetJavaName(typeof(T));
		}

		/// <summary>
		/// Gets the name of the Java type used by the Android runtime for the specified type
		/// NOTE: this is for reflection targets typed against the native .net classes, such as android.widget.TextView, not MonoDroid sub-classes of it
		/// </summary>
		/// <param name="javaType">Native android type, not Java runtime declared subclasses, e.g. android.widget.TextView</param>
		/// <returns>The name of the Java type</returns>
		[PublicAPI]
		public static string GetJavaName([NotNull] Type javaType)
		{
			// A type with no namespace yields just its bare name.
			var @namespace = javaType.Namespace ?? string.Empty;

			// Only the namespace is lowercased. For example, Android.Widget.TextView becomes
			// "android.widget.TextView".
			if (@namespace.Length > 0)
				@namespace = @namespace.ToLowerInvariant() + ".";

			return @namespace + javaType.Name;
		}
	}
}
