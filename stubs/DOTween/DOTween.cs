// Stand-in for DG.Tweening.DOTween: creates getter/setter tweens and advances them once per frame on Engine.Ticked.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        internal static void Track(Tween t)
        {
            Engine.Ticked -= Tick;
            Engine.Ticked += Tick;
            Engine.Resetting -= Clear;
            Engine.Resetting += Clear;
            tweens.Add(t);
        }

        static void Tick()
        {
            foreach (var t in tweens.ToArray())
                if (t.active && t.playing)
                    try { t.Step(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime); }
                    catch (Exception e) { Engine.Exceptions.Add(e); t.active = false; tweens.Remove(t); }
        }

        static float L(float a, float b, float e) => a + (b - a) * e;
        static float C(float a, float b, float e, bool on, bool snap) => !on ? a : snap ? MathF.Round(L(a, b, e)) : L(a, b, e);

        static Vector3 V3(Vector3 a, Vector3 b, float e, VectorOptions o)
        {
            var k = o.axisConstraint;
            return new Vector3(C(a.x, b.x, e, k != AxisConstraint.Y && k != AxisConstraint.Z, o.snapping),
                C(a.y, b.y, e, k != AxisConstraint.X && k != AxisConstraint.Z, o.snapping),
                C(a.z, b.z, e, k != AxisConstraint.X && k != AxisConstraint.Y, o.snapping));
        }

        static Color Col(Color a, Color b, float e, ColorOptions o) =>
            o.alphaOnly ? new Color(a.r, a.g, a.b, L(a.a, b.a, e)) : a + (b - a) * e;

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, v => v, (a, b, e, o) => C(a, b, e, true, o.snapping));

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            new TweenerCore<int, int, NoOptions>(getter, setter, endValue, duration, v => v, (a, b, e, o) => (int)MathF.Round(L(a, b, e)));

        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) =>
            new TweenerCore<Vector2, Vector2, VectorOptions>(getter, setter, endValue, duration, v => v, (a, b, e, o) => V3(a, b, e, o));

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration, v => v, V3);

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            new TweenerCore<Color, Color, ColorOptions>(getter, setter, endValue, duration, v => v, Col);

        /// <summary>
        /// Euler angles are blended component by component, and QuaternionOptions goes unused, so
        /// there is no rotate mode: a turn from 350 to 10 degrees on one axis passes through 180,
        /// where DOTween's default fast mode takes the 20-degree short way.
        /// </summary>
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> To(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration) =>
            new TweenerCore<Quaternion, Vector3, QuaternionOptions>(getter, setter, endValue, duration, q => q.eulerAngles, (a, b, e, o) => Quaternion.Euler(V3(a, b, e, default)));

        public static TweenerCore<Color, Color, ColorOptions> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            var t = new TweenerCore<Color, Color, ColorOptions>(getter, setter, new Color(0, 0, 0, endValue), duration, v => v, Col);
            t.plugOptions.alphaOnly = true;
            return t;
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (t.active && targetOrId != null && (Equals(targetOrId, t.id) || ReferenceEquals(targetOrId, t.target))) { t.DoKill(complete); n++; }
            return n;
        }

        public static void Clear()
        {
            foreach (var t in tweens) t.active = false;
            tweens.Clear();
        }
    }
}
