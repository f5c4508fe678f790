using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Methods that extend SpriteRenderer and allow to create and control tweens directly from SpriteRenderers
    /// </summary>
    public static class DOTweenModuleSprite
    {
        #region Tweeners

        #region SpriteRenderer

        /// <summary>Tweens a SpriteRenderer's color to the given value, 
        /// also setting the SpriteRenderer as the tween's target</summary>
        /// <param name="endValue">The end value to reach</param><param name="duration">The duration of the tween</param>
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            // The whole colour is tweened, alpha included; use DOFade to change only alpha.
            return DOTween.To(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);
        }

        /// <summary>Tweens a SpriteRenderer's alpha color to the given value, 
        /// also setting the SpriteRenderer as the tween's target</summary>
        /// <param name="endValue">The end value to reach (will be clamped between 0 and 1)</param>
        /// <param name="duration">The duration of the tween</param>
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            // ToAlpha tweens only the alpha channel and keeps RGB fixed at the values read when
            // the tween starts.
            return DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);
        }
        #endregion 
        #endregion
    }
}
