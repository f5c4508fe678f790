using UnityEngine;
using UnityEngine.Audio;
using DG.Tweening.Core;

namespace DG.Tweening
{
    /// <summary>
    /// Holds no members.
    /// </summary>
    public static class DOTweenModuleUnityVersion
    {}

    #region Support Classes
    #region Coroutine Instructions

    /// <summary>
    /// Contains additional yield instructions you can use for coroutines when working with Tweeners.
    /// <para>Example:</para>
    /// <para>yield return tweener.WaitForCompletion(); // Waits until the tweener completes</para>
    /// <para>yield return tweener.WaitForRewind() // Waits until the tweener rewinds</para>
    /// <para>yield return tweener.WaitForKill(); // Waits until the tweener is killed</para>
    /// <para>yield return tweener.WaitForElapsedLoops(2) // Waits until the tweener completes its second loop</para>
    /// <para>yield return tweener.WaitForPosition(2.5f) // Waits until the tweener reaches the position of your choice</para>
    /// <para>yield return tweener.WaitForStart() // Waits until the tweener is started</para>
    /// </summary>
    public static class DOTweenCYInstruction
    {
        /// <summary>
        /// Finishes waiting once the tween completes or stops being active, so a killed tween does
        /// not hang the coroutine.
        /// </summary>
        public class WaitForCompletion : CustomYieldInstruction
        {
            readonly Tween t;

            public override bool keepWaiting
            {
                // Reading t.active first means an inactive tween ends the wait no matter its
                // completion state.
                get { return t.active && !t.IsComplete(); }
            }

            public WaitForCompletion(Tween tween)
            {
                t = tween;
            }
        }

        public class WaitForRewind : CustomYieldInstruction
        {
            readonly Tween t;

            public override bool keepWaiting
            {
                // Waits until the tween has played once and then gone back to its start.
                get { return t.active && (!t.playedOnce || t.position * (t.CompletedLoops() + 1) > 0); }
            }

            public WaitForRewind(Tween tween)
            {
                t = tween;
            }
        }

        public class WaitForKill : CustomYieldInstruction
        {
            readonly Tween t;

            public override bool keepWaiting
            {
                // Waits as long as the tween is still active.
                get { return t.active; }
            }

            public WaitForKill(Tween tween)
            {
                t = tween;
            }
        }

        public class WaitForElapsedLoops : CustomYieldInstruction
        {
            readonly Tween t;
            readonly int elapsedLoops;

            public override bool keepWaiting
            {
                // For example, with elapsedLoops 2 the wait ends once CompletedLoops reaches 2, or
                // sooner if the tween is killed.
                get { return t.active && t.CompletedLoops() < elapsedLoops; }
            }

            public WaitForElapsedLoops(Tween tween, int elapsedLoops)
            {
                t = tween;
                this.elapsedLoops = elapsedLoops;
            }
        }

        public class WaitForPosition : CustomYieldInstruction
        {
            readonly Tween t;
            readonly float position;

            public override bool keepWaiting
            {
                // The position within the loop is scaled by the loop count. For example, with
                // position 2.5 after one completed loop, t.position * 2 is compared with 2.5.
                get { return t.active && t.position * (t.CompletedLoops() + 1) < position; }
            }

            public WaitForPosition(Tween tween, float position)
            {
                t = tween;
                this.position = position;
            }
        }

        public class WaitForStart : CustomYieldInstruction
        {
            readonly Tween t;

            public override bool keepWaiting
            {
                // Ends the wait once the tween has played at least once, or when it becomes
                // inactive.
                get { return t.active && !t.playedOnce; }
            }

            public WaitForStart(Tween tween)
            {
                t = tween;
            }
        }
    }

    #endregion
    #endregion

}
