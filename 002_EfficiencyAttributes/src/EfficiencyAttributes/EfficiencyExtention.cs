using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace EfficiencyAttributes
{
    /// <summary>
    /// Helper extensions used by the attribute code.
    /// </summary>
    public static class EfficiencyExtention
    {
        /// <summary>
        /// if action != null then invoke this action
        /// </summary>
        /// <param name="action"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static (bool, object) InvokeSafety(this System.Action action, params object[] parameters)
        {
            // Only a null check; parameters are never passed to the action.
            var succ = action != null;
            if (succ) action();
            // The second item is always null; the bool says whether the action ran.
            return (succ, default);
        }

        /// <summary>
        /// a util method to get entities enumerator usually used in loop statement
        /// </summary>
        /// <param name="enumerable"></param>
        /// <returns></returns>
        public static IEnumerator<object> GetEnumeratorToDraw(this object enumerable)
        {
            // Always returns null, so callers have to check for null before they iterate.
            return null;
        }
    }   
}
