/*
 * Animates a UI opening and closing as coroutines. Opening fades the owner's CanvasGroup alpha
 * from 0 to 1 while tweening its movement RectTransform from HidePos to ShowPos, and closing runs
 * the same steps in reverse. Both directions go through UiPerformance, which starts each enabled
 * tween with DOTween, waits until every one has finished, and then calls onComplete. The tweeners
 * are kept in fields so that OnDispose can kill any that are still running.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

namespace GALDARA.Jalvirio.Core
{
    public class CommonUIMovement : UiBase.UiMovementBase
    {
        protected Tweener fadeTweener;
        protected Tweener moveTweener;
        /// <summary>
        /// The same duration drives both the fade and the move, so the two tweens finish together,
        /// 0.25 s by default.
        /// </summary>
        protected float fadeTime = 0.25f;
        private bool isFade;
        private bool isMove;
        /// <summary>
        /// Subclasses override these to change the slide; by default the panel starts 200 units
        /// below its resting local position and rises into place.
        /// </summary>
        protected virtual Vector2 ShowPos => new Vector2(0, 0);
        protected virtual Vector2 HidePos => new Vector2(0, -200);
        protected virtual Ease canvasGroupFadeEaseType => Ease.OutCubic;

        public CommonUIMovement(float fadeTime = 0.25f, bool isFade = true, bool isMove = true)
        {
            this.fadeTime = fadeTime;
            this.isFade = isFade;
            this.isMove = isMove;
        }

        protected override IEnumerator OpenUiMove(System.Action onComplete)
        {
            yield return UiPerformance(0f, 1f, HidePos, ShowPos, onComplete);
        }

        protected override IEnumerator CloseUiMove(System.Action onComplete)
        {
            yield return UiPerformance(1f, 0f, ShowPos, HidePos, onComplete);
        }

        protected IEnumerator UiPerformance(float startFade, float endFade, Vector2 startMovePosition, Vector2 endMovePosition,
            System.Action onComplete)
        {
            // A disabled channel counts as already finished, so with both isFade and isMove false
            // the single WaitUntil passes at once; the tweens' OnComplete callbacks set the flags
            // for the enabled channels.
            bool isFadeOver = !isFade;
            bool isMoveOver = !isMove;
            WaitUntil Wait = new WaitUntil(() => isFadeOver && isMoveOver);
            if (isFade)
            {
                // With no owner UI there is nothing to fade, so onComplete is called straight away
                // and the coroutine ends without running the move.
                if (!ownerUi)
                {
                    onComplete?.InvokeIfNotNull();
                    yield break;
                }
                if (ownerUi.CachedCanvasGroup)
                {
                    // Alpha is forced to the start value before fading, so a close always runs
                    // from 1 to 0 whatever the current alpha is.
                    ownerUi.CachedCanvasGroup.alpha = startFade;
                    fadeTweener = ownerUi.CachedCanvasGroup.DOFade(endFade, fadeTime).SetEase(canvasGroupFadeEaseType).OnComplete(() =>
                    {
                        isFadeOver = true;
                    });
                }
                else
                {
                    // A missing CanvasGroup marks the fade as done so the wait cannot hang; the
                    // move channel does the same at its own else branch.
                    isFadeOver = true;
                }
            }
            if (isMove)
            {
                if (ownerUi.MovementRectTrans)
                {
                    // The position is snapped to the start point first, e.g. (0,-200) when
                    // opening, and then tweened to the end point over fadeTime.
                    ownerUi.MovementRectTrans.localPosition = startMovePosition;
                    moveTweener = ownerUi.MovementRectTrans.DOLocalMove(endMovePosition, fadeTime).OnComplete(() =>
                    {
                        isMoveOver = true;
                    });
                }
                else
                {
                    isMoveOver = true;
                }
            }
            yield return Wait;
            onComplete?.InvokeIfNotNull();
            yield break;
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            // Any running tweens are killed so they stop driving the disposed UI; setting the
            // fields to null makes a second dispose do nothing.
            if (moveTweener != null)
            {
                moveTweener.Kill();
                moveTweener = null;
            }
            if (fadeTweener != null)
            {
                fadeTweener.Kill();
                fadeTweener = null;
            }
        }

    }
}
