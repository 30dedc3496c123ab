/*
 * ForEachM overloads run an action on each item in enumeration order. The indexed form passes a
 * zero-based position and returns how many items it visited.
 */
using System;
using System.Collections.Generic;

namespace Calculator.Common.Extensions
{
    internal static class EnumerableExtensions
    {
        public static void ForEachM<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
            {
                action(item);
            }
        }

        public static int ForEachM<T>(this IEnumerable<T> list, Action<T, int> action)
        {
            // Only the indexed overload checks its action for null before enumerating.
            ArgumentNullException.ThrowIfNull(action);

            var count = 0;
            foreach (T item in list)
            {
                action(item, count);
                ++count;
            }

            return count;
        }
    }
}
