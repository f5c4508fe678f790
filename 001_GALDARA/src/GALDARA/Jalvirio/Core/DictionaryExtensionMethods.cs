/*
 * Calls an action with each key and value; adding or removing entries inside the action makes the
 * enumerator throw.
 */
using System;
using System.Collections.Generic;

namespace GALDARA.Jalvirio.Core
{
    public static class DictionaryExtensionMethods
    {
        public static void For<T1, T2>(this Dictionary<T1, T2> self, Action<T1, T2> action)
        {
            foreach (var i in self)
            {
                action(i.Key, i.Value);
            }
        }
    }
}
