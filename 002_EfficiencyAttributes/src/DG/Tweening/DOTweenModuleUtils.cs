/*
 * Declares a static class holding an empty nested Physics class.
 */
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenModuleUtils
    {
        public static class Physics
        {
        }
    }
}
