// Stand-in for DOTween's extension methods: tween settings, tween control and the Transform shortcuts the game calls.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetEase<T>(this T t, Ease ease, float overshootOrAmplitude, float period) where T : Tween
        {
            t.ease = ease; t.amplitude = overshootOrAmplitude; t.period = period; return t;
        }
        public static T SetId<T>(this T t, object objectId) where T : Tween { t.id = objectId; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }

        public static TweenerCore<float, float, FloatOptions> SetOptions(this TweenerCore<float, float, FloatOptions> t, bool snapping)
        {
            t.plugOptions.snapping = snapping; return t;
        }
        public static TweenerCore<Vector3, Vector3, VectorOptions> SetOptions(this TweenerCore<Vector3, Vector3, VectorOptions> t, bool snapping)
        {
            t.plugOptions.snapping = snapping; return t;
        }
        public static TweenerCore<Vector3, Vector3, VectorOptions> SetOptions(this TweenerCore<Vector3, Vector3, VectorOptions> t, AxisConstraint axisConstraint, bool snapping = false)
        {
            t.plugOptions.axisConstraint = axisConstraint; t.plugOptions.snapping = snapping; return t;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) => t.DoKill(complete);
        public static void Complete(this Tween t) => t.DoComplete();
        public static bool IsComplete(this Tween t) => t.complete;
        /// <summary>
        /// Gives 1 once the tween is complete and 0 before that in this stub. DOTween counts each
        /// loop finished, so a three-loop tween partway through its third loop reports 2 there.
        /// </summary>
        public static int CompletedLoops(this Tween t) => t.complete ? 1 : 0;
        public static bool IsPlaying(this Tween t) => t.active && t.playing;
        public static T Play<T>(this T t) where T : Tween { if (t.backwards || !t.complete) t.playing = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
        public static void TogglePause(this Tween t) { if (t.playing) t.Pause(); else t.Play(); }
        public static void PlayBackwards(this Tween t) { t.backwards = true; t.playing = true; }
        public static void Flip(this Tween t) => t.backwards = !t.backwards;

        public static void Rewind(this Tween t)
        {
            if (t.started) t.Goto(0);
            t.playing = false;
            t.waited = 0;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            DOTween.To(() => target.position, x => target.position = x, endValue, duration).SetTarget(target);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            DOTween.To(() => target.localPosition, x => target.localPosition = x, endValue, duration).SetTarget(target);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            DOTween.To(() => target.localPosition, x => target.localPosition = x, new Vector3(0, endValue, 0), duration)
                .SetOptions(AxisConstraint.Y).SetTarget(target);
    }
}
