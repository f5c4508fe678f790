/*
 * Extension methods that replace one or both components of a RectTransform's anchored position or
 * size delta while keeping whatever is not replaced; each reads the Vector2 property, edits the
 * local copy and assigns it back.
 */
namespace GALDARA.Jalvirio.Core
{
    using UnityEngine;

    public static class RectTransformExtensions
    {
        public static void SetAnchoredPositionY(this RectTransform r, float y)
        {
            // The property returns a struct copy, so changing its y in place would not reach the
            // RectTransform; the write-back below is required.
            Vector2 anchoredPosition = r.anchoredPosition;
            anchoredPosition.y = y;
            r.anchoredPosition = anchoredPosition;
        }

        public static void SetAnchoredPositionX(this RectTransform r, float x)
        {
            Vector2 anchoredPosition = r.anchoredPosition;
            anchoredPosition.x = x;
            r.anchoredPosition = anchoredPosition;
        }

        /// <summary>
        /// Sets both axes in one assignment, so the property is written once.
        /// </summary>
        public static void SetSizeDelta(this RectTransform r, float x, float y)
        {
            Vector2 sizeDelta = r.sizeDelta;
            sizeDelta.y = y;
            sizeDelta.x = x;
            r.sizeDelta = sizeDelta;
        }

        public static void SetSizeDeltaY(this RectTransform r, float y)
        {
            Vector2 sizeDelta = r.sizeDelta;
            sizeDelta.y = y;
            r.sizeDelta = sizeDelta;
        }

        public static void SetSizeDeltaX(this RectTransform r, float x)
        {
            Vector2 sizeDelta = r.sizeDelta;
            sizeDelta.x = x;
            r.sizeDelta = sizeDelta;
        }
    }
}
