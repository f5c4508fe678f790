// Stand-in for DOTween's tween types (Tween, Tweener, TweenerCore, callbacks, options, Ease, AxisConstraint): plain time-based state.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, InOutQuad, OutCubic, InOutFlash }

    public enum AxisConstraint { None, X, Y, Z }

    public abstract class Tween
    {
        public object id, target;
        public bool active { get; internal set; } = true;
        public bool playedOnce { get; private set; }
        public float position { get; private set; }
        internal float duration, delay, waited, amplitude, period;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled, playing = true, backwards, complete, started;
        internal TweenCallback onStart, onUpdate, onComplete, onKill;

        internal Tween() => DOTween.Track(this);

        internal abstract void Startup();
        internal abstract void Apply(float e);

        internal void Step(float dt)
        {
            if (waited < delay) { waited += dt; if (waited < delay) return; dt = waited - delay; }
            if (!playedOnce) { playedOnce = true; onStart?.Invoke(); }
            Goto(position + (backwards ? -dt : dt));
            if (!active) return;
            if (!backwards && position >= duration) Finish();
            else if (backwards && position <= 0) playing = false;
        }

        internal void Goto(float p)
        {
            if (!started) { started = true; Startup(); }
            position = p < 0 ? 0 : p > duration ? duration : p;
            complete = false;
            Apply(Evaluate(duration > 0 ? position / duration : backwards ? 0 : 1));
            onUpdate?.Invoke();
        }

        /// <summary>
        /// The flash case treats amplitude as the flash count and ends on the end value for an odd
        /// count and on the start value for an even one, as DOTween does. It never reads period,
        /// which DOTween uses to fade or strengthen the flashes.
        /// </summary>
        float Evaluate(float t) => ease switch
        {
            Ease.Linear => t,
            Ease.OutQuad => t * (2 - t),
            Ease.InOutQuad => t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t),
            Ease.OutCubic => 1 + (t - 1) * (t - 1) * (t - 1),
            _ => t >= 1 ? (int)MathF.Round(amplitude) % 2 : MathF.Abs(MathF.Sin(amplitude * MathF.PI * t / 2)),
        };

        void Finish()
        {
            complete = true;
            playing = false;
            onComplete?.Invoke();
            DoKill(false);
        }

        internal void DoComplete()
        {
            if (!active || complete) return;
            Goto(duration);
            Finish();
        }

        internal void DoKill(bool andComplete)
        {
            if (andComplete) DoComplete();
            if (!active) return;
            active = false;
            DOTween.tweens.Remove(this);
            onKill?.Invoke();
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener() { }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<T>();
    public delegate void DOSetter<T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal TPlugOptions plugOptions;
        readonly DOGetter<T1> getter;
        readonly DOSetter<T1> setter;
        readonly Func<T1, T2> read;
        readonly Func<T2, T2, float, TPlugOptions, T1> eval;
        readonly T2 endValue;
        T2 startValue;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, Func<T1, T2> read, Func<T2, T2, float, TPlugOptions, T1> eval)
        {
            this.getter = getter; this.setter = setter; this.endValue = endValue; this.duration = duration; this.read = read; this.eval = eval;
        }

        internal override void Startup() => startValue = read(getter());
        internal override void Apply(float e) => setter(eval(startValue, endValue, e, plugOptions));
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { public bool snapping; }
    public struct VectorOptions { public AxisConstraint axisConstraint; public bool snapping; }
    public struct ColorOptions { public bool alphaOnly; }
    public struct QuaternionOptions { }
    public struct NoOptions { }
}
