// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System;

namespace Libronix.Utility.IfNotNull
{
	public static class IfNotNullExtensionMethod
	{
		/// <summary>
		/// func(source), or default when source is null.
		/// </summary>
		public static TResult IfNotNull<TSource, TResult>(this TSource source, Func<TSource, TResult> func)
			where TSource : class
		{
			return source == null ? default(TResult) : func(source);
		}

		public static void IfNotNull<TSource>(this TSource source, Action<TSource> action)
			where TSource : class
		{
			if (source != null)
				action(source);
		}
	}
}
