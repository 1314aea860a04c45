/*
 * Stand-in for the host's extension methods.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Common.Infrastructure.Extensions
{
    public static class DoubleExtensions
    {
        public const double DefaultTolerance = 1e-5;

        public static bool IsCloseTo(this double value, double other, double tolerance = DefaultTolerance)
        {
            return Math.Abs(value - other) <= tolerance;
        }

        public static bool IsNotCloseTo(this double value, double other, double tolerance = DefaultTolerance)
        {
            return !value.IsCloseTo(other, tolerance);
        }

        /// <summary>
        /// Any value that is not close to 0 reads as true.
        /// </summary>
        public static bool ToBool(this double value)
        {
            return value.IsNotCloseTo(0d);
        }
    }

    public static class CollectionExtensions
    {
        public static bool HasItems<T>(this IEnumerable<T> items)
        {
            return items != null && items.Any();
        }

        public static void AddIfNotNull<T>(this ICollection<T> items, T item)
        {
            if (item != null)
            {
                items.Add(item);
            }
        }

        public static void AddRangeIfNotNull<T>(this List<T> items, IEnumerable<T> range)
        {
            if (range != null)
            {
                items.AddRange(range);
            }
        }

        public static List<T> ToSingleItemList<T>(this T item)
        {
            return new List<T> { item };
        }

        /// <summary>
        /// Puts the item in the place of the first one that matches; nothing changes when none does.
        /// </summary>
        public static void ReplaceItemWith<T>(this IList<T> items, T item, Func<T, bool> predicate)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (predicate(items[i]))
                {
                    items[i] = item;
                    return;
                }
            }
        }
    }

    public static class StringExtensions
    {
        public static bool EqualsIgnoreCase(this string value, string other)
        {
            return string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
        }
    }
}

namespace Common.Infrastructure.Common.Extensions
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Lets a task run on without waiting for it; a fault is written to the trace.
        /// </summary>
        public static void DontAwait(this Task task)
        {
            task.ContinueWith(t => System.Diagnostics.Trace.TraceError(t.Exception?.ToString()), TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}

namespace Common.MVVM.DataModels
{
    public static class ObservableCollectionExtensions
    {
        public static void AddRange<T>(this ObservableCollection<T> items, IEnumerable<T> range)
        {
            foreach (var item in range)
            {
                items.Add(item);
            }
        }
    }
}
