using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Extension methods that tween AudioSource properties; each tween gets the source as its
    /// target so it can be found and killed by target.
    /// </summary>
    public static class DOTweenModuleAudio
    {
        #region Tweeners
        #region Audio
        /// <summary>Tweens this AudioSource's volume to the given value</summary>
        /// <param name="endValue">The end value to reach</param><param name="duration">The duration of the tween</param>
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            // Volume has no clamping here; the tween writes endValue as given on every update.
            return DOTween.To(() => target.volume, x => target.volume = x, endValue, duration).SetTarget(target);
        }

        /// <summary>Tweens this AudioSource's pitch to the given value</summary>
        /// <param name="endValue">The end value to reach</param><param name="duration">The duration of the tween</param>
        public static Tweener DOPitch(this AudioSource target, float endValue, float duration)
        {
            return DOTween.To(() => target.pitch, x => target.pitch = x, endValue, duration).SetTarget(target);
        }
        #endregion
        #endregion
    }
}
