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
        /// <summary>Delo un fade a this AudioSource</summary>
        /// <param name="endValue">Valore a cui arrivare</param><param name="duration">Durata del tween</param>
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            // Volume has no clamping here; the tween writes endValue as given on every update.
            return DOTween.To(() => target.volume, x => target.volume = x, endValue, duration).SetTarget(target);
        }

        /// <summary>Delo un pitch a this AudioSource</summary>
        /// <param name="endValue">Valore a cui arrivare</param><param name="duration">Durata del tween</param>
        public static Tweener DOPitch(this AudioSource target, float endValue, float duration)
        {
            return DOTween.To(() => target.pitch, x => target.pitch = x, endValue, duration).SetTarget(target);
        }
        #endregion
        #endregion
    }
}
