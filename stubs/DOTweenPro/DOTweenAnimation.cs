// Stand-in for DOTween Pro's half of DOTweenAnimation: each CreateTween makes one plain tween of `duration` that reports to onTypeChange.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public partial class DOTweenAnimation
    {
        public enum CallbackType { OnStart, OnUpdate, OnComplete, OnKill }

        public string id = "";
        public float duration = 1;
        public bool hasOnTypeChange;
        [NonSerialized] public Dictionary<CallbackType, Action<DOTweenAnimation, bool>> onTypeChange = new Dictionary<CallbackType, Action<DOTweenAnimation, bool>>();

        TweenCallback Report(CallbackType type) => () => { if (onTypeChange.TryGetValue(type, out var a)) a(this, false); };

        public void CreateTween()
        {
            tween?.Kill();
            float v = 0;
            // Animates only a local float from 0 to 1, not a target object's property as in
            // DOTween Pro.
            tween = DOTween.To(() => v, x => v = x, 1f, duration).SetTarget(this)
                .OnStart(Report(CallbackType.OnStart)).OnUpdate(Report(CallbackType.OnUpdate))
                .OnComplete(Report(CallbackType.OnComplete)).OnKill(Report(CallbackType.OnKill));
            tweens = new List<Tween> { tween };
        }

        public void RecreateTweenAndPlay(float delay, bool isRelative)
        {
            CreateTween();
            tween.SetDelay(delay).Play();
        }
    }
}
