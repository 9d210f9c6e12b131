/*
 * Adds a TakeLast extension for List.
 */
namespace Branovia.BitcoinDealer.Library.Collections
{
	using System.Collections.Generic;

	public static class CollectionUtils
	{
		/// <summary>
		/// Walks backward, inserting at the front to keep order: [1,2,3,4] with 2 gives [3,4], and
		/// a count of zero or less gives an empty list.
		/// </summary>
		public static List<T> TakeLast<T>(this List<T> list, int count)
		{
			var result = new List<T>();
			for (int i = list.Count - 1, c = count; i >= 0 && c > 0; i--, c--) {
				result.Insert(0, list[i]);
			}
			return result;
		}
	}
}
