/*
 * Extension methods over sequences and lists cover paging, shuffling, picking the element with the
 * smallest or largest key, joining to strings, ordered comparison, index search, key-based
 * distinct, sliding pair and triplet walks, per-item exception capture and sum-based
 * normalization. Methods that need a count or several passes first copy the source with ToList, or
 * reuse it when it is already an IList. The sliding-window helpers keep the last one or two items
 * in locals and shift them forward at each step. Paged, AlterEach and TrySelect yield lazily, so
 * their work runs only as the caller enumerates.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Fluid.Common
{
    public static class IEnumerableExtension
    {
        /// <summary>
        /// Splits the source into consecutive arrays of at most itemsPerPage items. For example, 7
        /// items at 3 per page give pages of 3, 3 and 1. The whole source is copied up front, so
        /// later changes to it don't reach the pages, and an empty source yields no pages.
        /// </summary>
        public static IEnumerable<IEnumerable<T>> Paged<T>(this IEnumerable<T> source, int itemsPerPage)
        {
            var list = source.ToList();
            var index = 0;
            while (index < list.Count)
            {
                // The last page takes only what remains: with 7 items and index 6, count is Min(3,
                // 1) = 1.
                var count = Math.Min(itemsPerPage, list.Count - index);
                var page = new T[count];
                list.CopyTo(index, page, 0, count);
                index += count;
                yield return page;
            }
        }
        public static void Shuffle<T>(this IList<T> list)
        {
            list.Shuffle(new System.Random());
        }
        /// <summary>
        /// Fisher–Yates shuffle: position i swaps with a random index in [i, n), so a position is
        /// final once passed. The upper bound of Next is exclusive, so r never reaches n, and r
        /// equal to i leaves that item in place.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list, System.Random random)
        {
            var n = list.Count;
            for (var i = 0; i < n; i++)
            {
                var r = random.Next(i, n);
                var t = list[r];
                list[r] = list[i];
                list[i] = t;
            }
        }
        /// <summary>
        /// Returns the item with the smallest selected key. Only a strictly smaller key replaces
        /// the current best, so the earliest of equal minima wins, and an empty source returns
        /// default(T).
        /// </summary>
        public static T WithMin<T, U>(this IEnumerable<T> source, Func<T, IComparable<U>> selector)
        {
            T minT = default(T);
            IComparable<U> minV = null;
            foreach (var t in source)
            {
                var comparable = selector(t);
                // While minV is still null, the item is taken without comparing. This seeds the
                // first candidate.
                if (minV == null || comparable.CompareTo((U)minV) < 0)
                {
                    minV = comparable;
                    minT = t;
                }
            }
            return minT;
        }
        /// <summary>
        /// Mirror of WithMin: only a strictly larger key replaces the best, so the earliest of
        /// equal maxima wins.
        /// </summary>
        public static T WithMax<T, U>(this IEnumerable<T> source, Func<T, IComparable<U>> selector)
        {
            T maxT = default(T);
            IComparable<U> maxV = null;
            foreach (var t in source)
            {
                var comparable = selector(t);
                if (maxV == null || comparable.CompareTo((U)maxV) > 0)
                {
                    maxV = comparable;
                    maxT = t;
                }
            }
            return maxT;
        }
        /// <summary>
        /// Wraps each item in the optional prefix and suffix and puts the delimiter between items.
        /// For example, [1,2] with ",", "[" and "]" gives "[1],[2]". An empty source gives an empty
        /// string.
        /// </summary>
        public static string ToDelimitedString<T>(this IEnumerable<T> source, string delimiter, string prefix = null, string suffix = null)
        {
            var sb = new StringBuilder();
            var first = true;
            foreach (var item in source)
            {
                // The delimiter goes before every item except the first, so none trails the last.
                if (!first)
                {
                    sb.Append(delimiter);
                }
                first = false;

                if (prefix != null)
                {
                    sb.Append(prefix);
                }

                sb.Append(item);

                if (suffix != null)
                {
                    sb.Append(suffix);
                }
            }

            return sb.ToString();
        }

        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            return new ObservableCollection<T>(source);
        }

        public static bool OrderedEquals<T>(this IEnumerable<T> source, IEnumerable<T> other)
        {
            var a = source.ToList();
            var b = other.ToList();
            // The count shortcut applies only when both inputs are lists. Any other input falls
            // through to the walk, which also catches a length difference.
            if ((source is IList<T>) && (other is IList<T>))
            {
                var countA = a.Count;
                var countB = b.Count;
                if (countA != countB)
                {
                    return false;
                }
            }
            using (var ea = a.GetEnumerator())
            {
                using (var eb = b.GetEnumerator())
                {
                    bool hasA, hasB;
                    // The non-short-circuit & advances both enumerators on every pass, so hasA and
                    // hasB show each side's state when the loop stops.
                    while ((hasA = ea.MoveNext()) & (hasB = eb.MoveNext()))
                    {
                        if (!object.Equals(ea.Current, eb.Current)) return false;
                    }
                    // One side still had an item when the other ran out. For example, [1,2]
                    // against [1]: on the second pass hasA is true and hasB is false, so the
                    // result is false.
                    if (hasA | hasB) return false;
                }
            }
            return true;
        }

        public static List<T> Shuffled<T>(this IEnumerable<T> source)
        {
            // The seed is the hash of a new Guid rather than the default Random seed.
            return source.Shuffled(new Random(Guid.NewGuid().GetHashCode()));
        }

        /// <summary>
        /// Shuffles a copy and returns it; the source is left unchanged.
        /// </summary>
        public static List<T> Shuffled<T>(this IEnumerable<T> source, Random random)
        {
            var list = source.ToList();
            list.Shuffle(random);
            return list;
        }
        public static List<T> Reversed<T>(this IEnumerable<T> source)
        {
            var list = source.ToList();
            list.Reverse();
            return list;
        }
        public static IEnumerable<T> Loop<T>(this IEnumerable<T> source)
        {
            return new LoopEnumerable<T>(source);
        }

        public static int FirstIndex<T>(this IEnumerable<T> source, Predicate<T> predicate)
        {
            var index = 0;
            foreach (var item in source)
            {
                if (predicate(item)) return index;
                index++;
            }
            return -1;
        }
        /// <summary>
        /// Walks a reversed copy while the index counts down from Count-1, so the result is a
        /// position in the original order. For [a,b,a] with a match on a, the result is 2.
        /// </summary>
        public static int LastIndex<T>(this IEnumerable<T> source, Predicate<T> predicate)
        {
            var list = source.ToList();
            list.Reverse();
            var index = list.Count - 1;
            foreach (var item in list)
            {
                if (predicate(item)) return index;
                index--;
            }
            return -1;
        }
        /// <summary>
        /// Compares items by a projected value. GetHashCode maps a null projection to 0, which
        /// agrees with object.Equals treating two nulls as equal.
        /// </summary>
        private class CustomFunctionComparer<T> : IEqualityComparer<T>
        {
            private readonly Func<T, object> _customFunc;
            public CustomFunctionComparer(Func<T, object> customFunc)
            {
                _customFunc = customFunc;
            }

            public bool Equals(T x, T y)
            {
                return object.Equals(_customFunc(x), _customFunc(y));
            }
            public int GetHashCode(T obj)
            {
                return _customFunc(obj)?.GetHashCode() ?? 0;
            }
        }
        public static IEnumerable<T> Distinct<T>(this IEnumerable<T> source, Func<T, object> comparisonValueFunc)
        {
            return source.Distinct(new CustomFunctionComparer<T>(comparisonValueFunc));
        }
        /// <summary>
        /// Lazily drops every item equal to value, not only the first.
        /// </summary>
        public static IEnumerable<T> Except<T>(this IEnumerable<T> source, T value)
        {
            return source.Where(item => !object.Equals(item, value));
        }
        public static bool None<T>(this IEnumerable<T> source, Func<T, bool> checkFunc)
        {
            return !source.Any(checkFunc);
        }
        /// <summary>
        /// The null filter applies to the projected results, not to the inputs.
        /// </summary>
        public static IEnumerable<U> SelectNonNull<T, U>(this IEnumerable<T> source, Func<T, U> gatheringFunc)
        {
            return source.Select(gatheringFunc).Where(i => i != null);
        }
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var i in source)
            {
                action(i);
            }
        }
        /// <summary>
        /// Calls action for each item with its neighbours, using default(T) where a neighbour is
        /// missing. For [a,b,c] the calls are (default,a,b), (a,b,c) and (b,c,default); for [a] the
        /// single call is (default,a,default).
        /// </summary>
        public static void ForEachTripletWithDefaults<T>(this IEnumerable<T> source, Action<T, T, T> action)
        {
            T low = default(T);
            T middle = default(T);
            var i = 0;
            foreach (var t in source)
            {
                // tLow keeps the oldest value before low and middle shift forward one step.
                var tLow = low;
                low = middle;
                middle = t;

                if (i >= 1)
                {
                    action(tLow, low, middle);
                }
                i++;
            }

            if (i > 0)
            {
                action(low, middle, default(T));
            }
        }
        /// <summary>
        /// Only full windows are passed: [a,b,c,d] gives (a,b,c) and (b,c,d), and fewer than three
        /// items give no calls.
        /// </summary>
        public static void ForEachTriplet<T>(this IEnumerable<T> source, Action<T, T, T> action)
        {
            T low = default(T);
            T middle = default(T);
            var i = 0;
            foreach (var t in source)
            {
                var tLow = low;
                low = middle;
                middle = t;
                if (i >= 2)
                {
                    action(tLow, low, middle);
                }
                i++;
            }
        }
        /// <summary>
        /// Calls action on each adjacent pair: [a,b,c] gives (a,b) and (b,c).
        /// </summary>
        public static void ForEachPair<T>(this IEnumerable<T> source, Action<T, T> action)
        {
            T low = default(T);
            var i = 0;
            foreach (var t in source)
            {
                if (i >= 1)
                {
                    action(low, t);
                }
                low = t;
                i++;
            }
        }
        /// <summary>
        /// Stops at the first pair that fails the predicate.
        /// </summary>
        public static bool AllPairs<T>(this IEnumerable<T> source, Func<T, T, bool> predicate)
        {
            T low = default(T);
            var i = 0;
            foreach (var t in source)
            {
                if (i >= 1)
                {
                    if (!predicate(low, t))
                    {
                        return false;
                    }
                }
                low = t;
                i++;
            }

            // With fewer than two items no pair was checked, so the result is false; for [a], i is
            // 1.
            return i >= 2;
        }

        /// <summary>
        /// The action runs only as each item is enumerated, and runs again on every new
        /// enumeration.
        /// </summary>
        public static IEnumerable<T> AlterEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var i in source)
            {
                action(i);
                yield return i;
            }
        }
        /// <summary>
        /// Each item's exception is caught and passed to onException when one is given, so the
        /// remaining items still run. With no handler, the exception is dropped.
        /// </summary>
        public static void TryForEach<T>(this IEnumerable<T> source, Action<T> action, Action<T, Exception> onException = null)
        {
            foreach (var i in source)
            {
                try
                {
                    action(i);
                }
                catch (Exception ex)
                {
                    onException?.Invoke(i, ex);
                }
            }
        }

        /// <summary>
        /// Returns the element at index floor(Count/2) in the given order, with no sorting; for 4
        /// items that is index 2. An empty sequence throws when indexed.
        /// </summary>
        public static T Median<T>(this IEnumerable<T> source)
        {
            if (source == null) throw new Exception("Null source!");

            var list = source as IList<T> ?? source.ToList();
            var index = (int)Math.Floor(list.Count / 2d);
            return list[index];
        }

        /// <summary>
        /// Scales the selected property so the values sum to 1; for example, 2 and 6 become 0.25
        /// and 0.75.
        /// </summary>
        public static void Normalize<T>(this IEnumerable<T> source, System.Linq.Expressions.Expression<Func<T, double>> expression)
        {
            var propertyInfo = ExpressionExtension.GetPropertyAccessExpressionInfo(expression);
            var list = source as IList<T> ?? source.ToList();
            // The sum is taken before any write, so every item divides by the same original total.
            var sum = list.Sum(propertyInfo.Getter);
            list.ForEach(x => propertyInfo.Setter(x, propertyInfo.Getter(x) / sum));
        }
        public static void Normalize<T>(this IEnumerable<T> source, Func<T, double> getter, Action<T, double> setter)
        {
            var list = source as IList<T> ?? source.ToList();
            var sum = list.Sum(getter);
            list.ForEach(x => setter(x, getter(x) / sum));
        }

        /// <summary>
        /// Returns each value divided by the total, as a new list.
        /// </summary>
        public static IEnumerable<double> Normalized(this IEnumerable<double> source)
        {
            var list = source as IList<double> ?? source.ToList();
            var normalized = new List<double>();
            var sum = list.Sum(v => v);
            list.ForEach(x => normalized.Add(x / sum));
            return normalized;
        }

        public static void ForEach<T>(this IEnumerable<T> source, Action<T, int> action)
        {
            var index = 0;
            foreach (var item in source)
            {
                action(item, index++);
            }
        }

        /// <summary>
        /// Returns a copy with negatives replaced by 0: [-1, 2] gives [0, 2].
        /// </summary>
        public static IEnumerable<double> ZeroizedIfNegative(this IEnumerable<double> source)
        {
            var list = source as IList<double> ?? source.ToList();
            var zeroized = new List<double>();
            list.ForEach(x =>
            {
                zeroized.Add(Math.Max(x, 0));
            });
            return zeroized;
        }

        public static string Concat(this IEnumerable<string> source)
        {
            var sb = new StringBuilder();
            foreach (var s in source)
            {
                sb.Append(s);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Lazily projects each item. An item whose selector throws is left out of the output and
        /// reported to onException when one is given.
        /// </summary>
        public static IEnumerable<TResult> TrySelect<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector, Action<TSource, Exception> onException = null)
        {
            foreach (var item in source)
            {
                var noException = true;
                var result = default(TResult);
                try
                {
                    result = selector(item);
                }
                catch (Exception ex)
                {
                    noException = false;
                    onException?.Invoke(item, ex);
                }

                // The flag tells a throwing selector apart from one that returned default.
                if (noException)
                {
                    yield return result;
                }
            }
        }

        public static T? FirstOrNull<T>(this IEnumerable<T> source, Func<T, bool> predicate) where T : struct
        {
            // Casting to T? lets FirstOrDefault return null when nothing matches, distinct from a
            // match equal to default(T).
            return source.Cast<T?>().FirstOrDefault(x => predicate(x.Value));
        }

        public static async Task<IEnumerable<TResult>> SelectAsync<TSource, TResult>(this IEnumerable<TSource> values, Func<TSource, Task<TResult>> asyncSelector)
        {
            // WhenAll enumerates the Select, calling the selector once per item, so all tasks run
            // concurrently. The results keep source order, and a failed task makes the await
            // throw.
            return await Task.WhenAll(values.Select(asyncSelector));
        }
        public static Task WhenAllAsync<T>(this IEnumerable<T> values, Func<T, Task> asyncAction)
        {
            // Works like SelectAsync without results and returns the combined task without
            // awaiting it.
            return Task.WhenAll(values.Select(asyncAction));
        }
    }
}
