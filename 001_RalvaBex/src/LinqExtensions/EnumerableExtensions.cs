/*
 * Each helper returns false, an empty sequence or a new empty list for a null source, and
 * otherwise passes the call to System.Linq. Shuffle reorders a list in place. The helpers that
 * return a List always build a new list that the caller may change.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LinqExtensions
{
    /// <summary>
    /// LINQ helpers that treat a null sequence as an empty one.
    /// </summary>
    public static class EnumerableExtensions
    {
        public static bool AnySafe<T>(this IEnumerable<T> source)
        {
            return source != null && source.Any();
        }

        public static bool AnySafe<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            return source != null && source.Any(predicate);
        }

        public static IEnumerable<T> WhereSafe<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            return source == null ? Enumerable.Empty<T>() : source.Where(predicate);
        }

        public static List<T> WhereSafeList<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            // WhereSafe already turns a null source into an empty sequence, so a null source gives
            // an empty list here.
            return source.WhereSafe(predicate).ToList();
        }

        public static List<TResult> SelectSafeList<T, TResult>(this IEnumerable<T> source, Func<T, TResult> selector)
        {
            return source == null ? new List<TResult>() : source.Select(selector).ToList();
        }

        public static IEnumerable<T> ExceptSafe<T>(this IEnumerable<T> source, IEnumerable<T> other)
        {
            if (source == null)
                return Enumerable.Empty<T>();
            // A null exclusion set excludes nothing. Except also drops duplicates in the source,
            // so [1,1,2] minus [2] gives [1].
            return other == null ? source : source.Except(other);
        }

        public static List<T> ToListSafe<T>(this IEnumerable<T> source)
        {
            return source == null ? new List<T>() : source.ToList();
        }

        /// <summary>
        /// Shuffles in place (Fisher-Yates) with UnityEngine.Random.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            if (list == null)
                return;
            for (int i = list.Count - 1; i > 0; i--)
            {
                // Range with ints excludes its max, so i + 1 lets j equal i and leaves that item
                // in place. For 3 items, i=2 picks j from 0..2, then i=1 picks from 0..1.
                int j = UnityEngine.Random.Range(0, i + 1);
                T item = list[i];
                list[i] = list[j];
                list[j] = item;
            }
        }
    }
}
