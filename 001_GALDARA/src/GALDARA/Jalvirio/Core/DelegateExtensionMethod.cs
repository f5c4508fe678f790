/*
 * Null-safe invocation for Action delegates of zero to four arguments and for Func delegates of
 * one or two arguments. Each overload returns without calling when the delegate is null, and the
 * Func overloads then return default of their result type. Callers can fire an optional callback
 * without a null check of their own.
 */
using System;

namespace GALDARA.Jalvirio.Core
{
    public static class DelegateExtensionMethod
    {
        public static void InvokeIfNotNull(this Action self)
        {
            if (self is null)
            {
                return;
            }

            // A multicast delegate calls its subscribers in order, and an exception from one stops
            // the rest.
            self.Invoke();
        }

        public static void InvokeIfNotNull<T1>(this Action<T1> self, T1 param1)
        {
            if (self is null)
            {
                return;
            }

            self.Invoke(param1);
        }

        public static void InvokeIfNotNull<T1, T2>(this Action<T1, T2> self, T1 param1, T2 param2)
        {
            if (self is null)
            {
                return;
            }

            self.Invoke(param1, param2);
        }

        public static void InvokeIfNotNull<T1, T2, T3>(this Action<T1, T2, T3> self, T1 param1, T2 param2, T3 param3)
        {
            if (self is null)
            {
                return;
            }

            self.Invoke(param1, param2, param3);
        }

        public static void InvokeIfNotNull<T1, T2, T3, T4>(this Action<T1, T2, T3, T4> self, T1 param1, T2 param2,
            T3 param3, T4 param4)
        {
            if (self is null)
            {
                return;
            }

            self.Invoke(param1, param2, param3, param4);
        }

        /// <summary>
        /// A null delegate yields default(T2), which a caller can't tell apart from a delegate that
        /// returned default.
        /// </summary>
        public static T2 InvokeIfNotNull<T1, T2>(this Func<T1, T2> self, T1 param1)
        {
            if (self is null)
            {
                return default;
            }

            return self.Invoke(param1);
        }

        /// <summary>
        /// Same as the one-argument form: a null delegate gives default(T3).
        /// </summary>
        public static T3 InvokeIfNotNull<T1, T2, T3>(this Func<T1, T2, T3> self, T1 param1, T2 param2)
        {
            if (self is null)
            {
                return default;
            }

            return self.Invoke(param1, param2);
        }
    }
}
