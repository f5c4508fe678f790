/*
 * Extension methods on arrays for predicate searches, filtering, iteration, sorting with a
 * delegate comparer, and growing or resizing an array through a ref parameter. Each search walks
 * the array from index 0 and stops at the first hit. Only IsValid tests for a null array; the rest
 * dereference it at once. Add and Relength never read their receiver and instead replace whatever
 * variable is passed by ref with a new array.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GALDARA.Jalvirio.Core
{
    public static class ArrayExtensionMethods
    {
        #region For Unity

        /// <summary>
        /// Gives false for both null and a zero-length array, so one call guards both cases.
        /// </summary>
        public static bool IsValid<T>(this T[] self)
        {
            if (self is null || self.Length == 0)
            {
                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// An empty array gives true because the loop never runs. The loop stops at the first
        /// element that fails.
        /// </summary>
        public static bool All<T>(this T[] self, Func<T, bool> predicate)
        {
            for (var i = 0; i < self.Length; i++)
            {
                if (!predicate(self[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// An empty array gives false. The loop stops at the first element that matches.
        /// </summary>
        public static bool Any<T>(this T[] self, Func<T, bool> predicate)
        {
            for (var i = 0; i < self.Length; i++)
            {
                if (predicate(self[i]))
                {
                    return true;
                }
            }

            return false;
        }

        public static T Find<T>(this T[] self, Predicate<T> predicate)
        {
            for (var i = 0; i < self.Length; i++)
            {
                if (predicate(self[i]))
                {
                    return self[i];
                }
            }

            // When nothing matches, the result is default(T). That value can't be told apart from
            // a matching element that equals default, so use FindIndex when the difference
            // matters.
            return default;
        }

        public static int FindIndex<T>(this T[] self, Predicate<T> predicate)
        {
            for (var i = 0; i < self.Length; i++)
            {
                if (predicate(self[i]))
                {
                    return i;
                }
            }

            // -1 means no element matched. For example, {4,7,9} with x > 5 gives 1.
            return -1;
        }

        public static T[] FindAll<T>(this T[] self, Predicate<T> predicate)
        {
            var temp = new List<T>();
            for (var i = 0; i < self.Length; i++)
            {
                if (predicate(self[i]))
                {
                    temp.Add(self[i]);
                }
            }

            // Matches keep their original order, and no match gives a zero-length array rather
            // than null.
            return temp.ToArray();
        }

        public static void For<T>(this T[] self, Action<T> action)
        {
            for (var i = 0; i < self.Length; i++)
            {
                action(self[i]);
            }
        }

        /// <summary>
        /// The receiver is never read; only the variable passed as self changes. Each call copies
        /// the whole array, so n appends cost O(n²). For example, self {1,2} with element 3 becomes
        /// {1,2,3}.
        /// </summary>
        public static void Add<T>(this T[] array, ref T[] self, T element)
        {
            var arr = new T[self.Length + 1];
            self.CopyTo(arr, 0);
            arr[self.Length] = element;
            self = arr;
        }

        /// <summary>
        /// Only self is used: it is replaced by a copy of the given length, cut or padded with defaults.
        /// </summary>
        public static void Relength<T>(this T[] array, ref T[] self, int size)
        {
            // An equal size leaves the caller's variable on the original array rather than a copy.
            // A negative size makes new T[size] throw.
            if (size == self.Length)
            {
                return;
            }

            if (size > self.Length)
            {
                var arr = new T[size];
                self.CopyTo(arr, 0);
                self = arr;
            }
            else
            {
                // Shrinking keeps the first size elements. For example, length 5 to size 3 keeps
                // indices 0 to 2.
                var arr = new T[size];
                for (var i = 0; i < size; i++)
                {
                    arr[i] = self[i];
                }

                self = arr;
            }
        }

        public static T[] Filter<T>(this T[] self, Predicate<T> match)
        {
            return Array.FindAll(self, match);
        }

        /// <summary>
        /// Sorts a copy, so the input array keeps its order. Array.Sort is not stable, so elements
        /// that compare equal may change places.
        /// </summary>
        public static T[] OrderBy<T>(this T[] self, Func<T, T, int> compare)
        {
            var arr = new T[self.Length];
            self.CopyTo(arr, 0);
            Array.Sort(arr, new Comparer<T>(compare));
            return arr;
        }

        /// <summary>
        /// Adapts a two-argument delegate to IComparer&lt;T&gt; for Array.Sort. The delegate must
        /// return negative, zero or positive in the manner of CompareTo.
        /// </summary>
        private class Comparer<T> : IComparer<T>
        {
            private Func<T, T, int> compare;

            public Comparer(Func<T, T, int> compare)
            {
                this.compare = compare;
            }

            public int Compare(T lhs, T rhs)
            {
                return compare(lhs, rhs);
            }
        }

        /// <summary>
        /// Copies the elements, so later changes to the list don't reach the array.
        /// </summary>
        public static List<T> AsList<T>(this T[] self)
        {
            return new List<T>(self);
        }
    }
}
