/*
 * List helpers for null-or-empty checks, indexed iteration, and picking distinct random elements.
 * Random copies the input and removes any excluded values. It then draws by index, removing each
 * pick from the copy so no position is chosen twice. The array overload converts to a list and
 * reuses the list version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Random = UnityEngine.Random;
using UnityEngine;

namespace GALDARA.Jalvirio.Core
{
    public static class ListExtensionMethods
    {
        #region For Unity

        /// <summary>
        /// False for a null list and for an empty one.
        /// </summary>
        public static bool IsValid<T>(this List<T> self)
        {
            if (self is null || self.Count <= 0)
            {
                return false;
            }

            return true;
        }

        #endregion

        public static void For<T>(this List<T> self, Action<T> action)
        {
            for (var i = 0; i < self.Count; i++)
                action(self[i]);
        }

        public static List<T> Random<T>(this List<T> self, int needCount = 1, T[] exclude = null)
        {
            var temp = self.ToList();

            if (exclude != null)
            {
                // Except is a set operation, so it also collapses duplicates. With exclude given,
                // a value listed twice can be picked at most once.
                temp = temp.Except(exclude).ToList();
            }

            // With too few candidates, all of them come back in their original order, unshuffled,
            // after a warning.
            if (temp.Count < needCount)
            {
                Debug.LogWarning(
                    string.Format("Need count {0} >  all count {1}!", needCount, temp.Count));
                return temp;
            }

            // An exact match in count also returns the candidates unshuffled.
            if (temp.Count == needCount)
            {
                return temp;
            }

            var result = new List<T>(needCount);

            while (result.Count != needCount)
            {
                // The int Range excludes its maximum, so index runs from 0 to Count-1. For
                // example, 5 candidates and needCount 2 draw from 5 and then from 4.
                var index = UnityEngine.Random.Range(0, temp.Count);
                result.Add(temp[index]);
                temp.RemoveAt(index);
            }

            return result;
        }

        public static List<T> Random<T>(this T[] self, int needCount = 1, T[] exclude = null)
        {
            return Random(self.ToList(), needCount, exclude);
        }
    }
}
