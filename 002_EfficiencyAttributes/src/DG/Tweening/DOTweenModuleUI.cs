using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Methods that extend Graphic and allow to create and control tweens directly from Graphics
    /// </summary>
    public static class DOTweenModuleUI
    {
        #region Tweeners

        #region CanvasGroup

        /// <summary>Tweens a CanvasGroup's alpha to the given value, 
        /// also setting the CanvasGroup as the tween's target</summary>
        /// <param name="endValue">The end value to reach</param><param name="duration">The duration of the tween</param>
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration).SetTarget(target);
        }
        #endregion

        #region Image

        /// <summary>Tweens an Image's color to the given value, 
        /// also setting the Image as the tween's target</summary>
        /// <param name="endValue">The end value to reach</param><param name="duration">The duration of the tween</param>
        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return DOTween.To(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);
        }

        /// <summary>Tweens an Image's alpha color to the given value, 
        /// also setting the Image as the tween's target</summary>
        /// <param name="endValue">The end value to reach (will be clamped between 0 and 1)</param>
        /// <param name="duration">The duration of the tween</param>
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);
        }

        /// <summary>Tweens an Image's fillAmount to the given value, 
        /// also setting the Image as the tween's target</summary>
        /// <param name="endValue">The end value to reach (will be clamped between 0 and 1)</param>
        /// <param name="duration">The duration of the tween</param>
        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            if (endValue > 1) endValue = 1; else if (endValue < 0) endValue = 0;
            return DOTween.To(() => target.fillAmount, x => target.fillAmount = x, endValue, duration).SetTarget(target);
        }
        #endregion

        #region Graphic

        /// <summary>Tweens a Graphic's color to the given value, 
        /// also setting the Graphic as the tween's target</summary>
        /// <param name="endValue">The end value to reach</param><param name="duration">The duration of the tween</param>
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.To(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);
        }

        /// <summary>Tweens a Graphic's alpha color to the given value, 
        /// also setting the Graphic as the tween's target</summary>
        /// <param name="endValue">The end value to reach (will be clamped between 0 and 1)</param>
        /// <param name="duration">The duration of the tween</param>
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);
        }
        #endregion

        #region RectTransform

        /// <summary>Tweens a RectTransform's anchoredPosition to the given value, 
        /// also setting the RectTransform as the tween's target (a Vector2 tween)</summary>
        /// <param name="endValue">The end value to reach</param><param name="duration">The duration of the tween</param>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.To(() => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration).SetTarget(target);
        }

        /// <summary>Tweens a RectTransform's anchoredPosition3D to the given value, 
        /// also setting the RectTransform as the tween's target (a Vector3 tween)</summary>
        /// <param name="endValue">The end value to reach</param><param name="duration">The duration of the tween</param>
        public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration)
        {
            return DOTween.To(() => target.anchoredPosition3D, x => target.anchoredPosition3D = x, endValue, duration).SetTarget(target);
        }

        /// <summary>Tweens a RectTransform's anchor to the given value, 
        /// also setting the RectTransform as the tween's target</summary>
        /// <param name="endValue">The end value to reach</param><param name="duration">The duration of the tween</param>
        public static Tweener DOAnchorMax(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.To(() => target.anchorMax, x => target.anchorMax = x, endValue, duration).SetTarget(target);
        }

        /// <summary>Tweens a RectTransform's anchor to the given value, 
        /// also setting the RectTransform as the tween's target</summary>
        /// <param name="endValue">The end value to reach</param><param name="duration">The duration of the tween</param>
        public static Tweener DOAnchorMin(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.To(() => target.anchorMin, x => target.anchorMin = x, endValue, duration).SetTarget(target);
        }

        /// <summary>Tweens a RectTransform's offsetMax to the given value, 
        /// also setting the RectTransform as the tween's target</summary>
        /// <param name="endValue">The end value to reach</param><param name="duration">The duration of the tween</param>
        public static Tweener DOOffsetMax(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.To(() => target.offsetMax, x => target.offsetMax = x, endValue, duration).SetTarget(target);
        }

        /// <summary>Tweens a RectTransform's offsetMin to the given value, 
        /// also setting the RectTransform as the tween's target</summary>
        /// <param name="endValue">The end value to reach</param><param name="duration">The duration of the tween</param>
        public static Tweener DOOffsetMin(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.To(() => target.offsetMin, x => target.offsetMin = x, endValue, duration).SetTarget(target);
        }

        /// <summary>Tweens a RectTransform's pivot to the given value, 
        /// also setting the RectTransform as the tween's target</summary>
        /// <param name="endValue">The end value to reach</param><param name="duration">The duration of the tween</param>
        public static Tweener DOPivot(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.To(() => target.pivot, x => target.pivot = x, endValue, duration).SetTarget(target);
        }

        /// <summary>Tweens a RectTransform's sizeDelta to the given value, 
        /// also setting the RectTransform as the tween's target</summary>
        /// <param name="endValue">The end value to reach</param><param name="duration">The duration of the tween</param>
        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.To(() => target.sizeDelta, x => target.sizeDelta = x, endValue, duration).SetTarget(target);
        }
        #endregion

        #region Text

        /// <summary>Tweens a Text's text from one integer to another, with the option of adding thousands separators.
        /// Also stores the Text as the tween's target so it can be used for filtered operations</summary>
        /// <param name="fromValue">The value to start from</param>
        /// <param name="endValue">The end value to reach</param><param name="duration">The duration of the tween</param>
        /// <param name="addThousandsSeparator">If TRUE (default) auto-adds thousands separators</param>
        /// <param name="culture">Culture to use for the number format (current culture if NULL)</param>
        public static Tweener DOCounter(this Text target, int fromValue, int endValue, float duration, bool addThousandsSeparator = true, CultureInfo culture = null)
        {
            int currValue = fromValue;
            if (culture == null) culture = CultureInfo.CurrentCulture;
            string separator = addThousandsSeparator ? culture.NumberFormat.NumberGroupSeparator : "";
            return DOTween.To(()=> currValue, x=> currValue = x, endValue, duration)
                .SetEase(Ease.Linear)
                .SetUpdate(true)
                .SetTarget(target)
                .OnUpdate(()=> { target.text = currValue.ToString("N0", culture).Replace(culture.NumberFormat.NumberGroupSeparator, separator); });
        }

        /// <summary>Tweens a Text's text from one integer to another, 
        /// also adding additional text to the start and end.
        /// Also stores the Text as the tween's target so it can be used for filtered operations</summary>
        /// <param name="fromValue">The value to start from</param>
        /// <param name="endValue">The end value to reach</param><param name="duration">The duration of the tween</param>
        /// <param name="addThousandsSeparator">If TRUE (default) auto-adds thousands separators</param>
        /// <param name="culture">Culture to use for the number format (current culture if NULL)</param>
        /// <param name="startText">Text added before the number</param>
        /// <param name="endText">Text added after the number</param>
        public static Tweener DOCounter(this Text target, int fromValue, int endValue, float duration, bool addThousandsSeparator = true, CultureInfo culture = null, string startText = "", string endText = "")
        {
            int currValue = fromValue;
            if (culture == null) culture = CultureInfo.CurrentCulture;
            string separator = addThousandsSeparator ? culture.NumberFormat.NumberGroupSeparator : "";
            return DOTween.To(() => currValue, x => currValue = x, endValue, duration)
                .SetEase(Ease.Linear)
                .SetUpdate(true)
                .SetTarget(target)
                .OnUpdate(() => { target.text = startText + currValue.ToString("N0", culture).Replace(culture.NumberFormat.NumberGroupSeparator, separator) + endText; });
        }
        #endregion

#if UNITY_5_6_OR_NEWER
        #region ScrollRect

        /// <summary>Tweens a ScrollRect's horizontal/verticalNormalizedPosition to the given value, 
        /// also setting the ScrollRect as the tween's target (a Vector2 tween)</summary>
        /// <param name="endValue">The end value to reach</param><param name="duration">The duration of the tween</param>
        public static Tweener DONormalizedPos(this ScrollRect target, Vector2 endValue, float duration)
        {
            return DOTween.To(() => target.normalizedPosition, x => target.normalizedPosition = x, endValue, duration).SetTarget(target);
        }

        /// <summary>Tweens a ScrollRect's horizontalNormalizedPosition to the given value, 
        /// also setting the ScrollRect as the tween's target</summary>
        /// <param name="endValue">The end value to reach</param><param name="duration">The duration of the tween</param>
        public static Tweener DOHorizontalNormalizedPos(this ScrollRect target, float endValue, float duration)
        {
            return DOTween.To(() => target.horizontalNormalizedPosition, x => target.horizontalNormalizedPosition = x, endValue, duration).SetTarget(target);
        }

        /// <summary>Tweens a ScrollRect's verticalNormalizedPosition to the given value, 
        /// also setting the ScrollRect as the tween's target</summary>
        /// <param name="endValue">The end value to reach</param><param name="duration">The duration of the tween</param>
        public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration)
        {
            return DOTween.To(() => target.verticalNormalizedPosition, x => target.verticalNormalizedPosition = x, endValue, duration).SetTarget(target);
        }
        #endregion

        #region Slider

        /// <summary>Tweens a Slider's value to the given value, 
        /// also setting the Slider as the tween's target</summary>
        /// <param name="endValue">The end value to reach</param><param name="duration">The duration of the tween</param>
        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.value, x => target.value = x, endValue, duration)
                          .SetOptions(snapping).SetTarget(target);
        }
        #endregion
#endif

        #endregion
    }
}
