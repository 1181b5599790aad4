// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Libronix.Utility
{
	public static class DictionaryUtility
	{
		public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
		{
			return dictionary.TryGetValue(key, out var value) ? value : default(TValue);
		}

		// Exact-type overloads, so that these win over the framework's IReadOnlyDictionary extension.
		public static TValue GetValueOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key)
		{
			return dictionary.TryGetValue(key, out var value) ? value : default(TValue);
		}

		public static TValue GetValueOrDefault<TKey, TValue>(this ConcurrentDictionary<TKey, TValue> dictionary, TKey key)
		{
			return dictionary.TryGetValue(key, out var value) ? value : default(TValue);
		}

		/// <summary>
		/// The value, or getDefault() when the key is missing (default when getDefault is null).
		/// </summary>
		public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TValue> getDefault)
		{
			if (dictionary.TryGetValue(key, out var value))
				return value;
			return getDefault == null ? default(TValue) : getDefault();
		}
	}

	public static class EnumerableUtility
	{
		public static IEnumerable<T> EmptyIfNull<T>(this IEnumerable<T> sequence)
		{
			return sequence ?? Enumerable.Empty<T>();
		}

		public static bool IsNullOrEmpty<T>(this IEnumerable<T> sequence)
		{
			return sequence == null || !sequence.Any();
		}

		public static ReadOnlyCollection<T> ToReadOnlyCollection<T>(this IEnumerable<T> sequence)
		{
			return new ReadOnlyCollection<T>(sequence.ToList());
		}

		public static bool CountIsAtLeast<T>(this IEnumerable<T> sequence, int count)
		{
			return count <= 0 || sequence.Skip(count - 1).Any();
		}
	}

	public static class ListUtility
	{
		public static ReadOnlyCollection<T> AsReadOnly<T>(this T[] array)
		{
			return Array.AsReadOnly(array);
		}

		public static ReadOnlyCollection<T> CreateReadOnlyCollection<T>(params T[] items)
		{
			return new ReadOnlyCollection<T>((T[]) items.Clone());
		}

		public static void AddRange<T>(this IList<T> list, IEnumerable<T> items)
		{
			foreach (var item in items)
				list.Add(item);
		}

		/// <summary>
		/// The index of the first item that matches, or -1.
		/// </summary>
		public static int FindIndex<T>(this IList<T> list, Predicate<T> match)
		{
			for (int index = 0; index < list.Count; index++)
			{
				if (match(list[index]))
					return index;
			}
			return -1;
		}
	}

	/// <summary>
	/// A collection that can add many items at once.
	/// </summary>
	public interface ICollectionEx<T> : ICollection<T>
	{
		void AddRange(IEnumerable<T> items);
	}
}
