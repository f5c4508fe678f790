/*
 * Moves each transform in chars in turn along local Y toward charMoveOffset over charMoveTime,
 * starting the next one when a tween completes and wrapping from last to first with no end. Every
 * tween is tagged with the GameObject's name as its id, so killing that id stops the loop.
 */
using DG.Tweening;
using UnityEngine;

namespace GALDARA.Jalvirio.Core
{
    public class UIAutoFloatChars : MonoBehaviour
    {
        [SerializeField] private Transform[] chars;
        [SerializeField] private float charMoveOffset = 5;
        [SerializeField] private float charMoveTime = 0.3f;
        int currentTextCharIndex;

        void Awake()
        {
            PlayAutoFloatAnimation(0);
        }

        void PlayAutoFloatAnimation(int index)
        {
            currentTextCharIndex = index;
            // Killing by name also stops tweens on any other object with the same id, and ensures
            // only one char tween runs here.
            DOTween.Kill(gameObject.name);
            chars[currentTextCharIndex]
                .DOLocalMoveY(charMoveOffset, charMoveTime)
                .SetEase(Ease.InOutFlash, 2f, 0f)
                .OnKill(() => chars[currentTextCharIndex].SetLocalPositionY(0))
                .SetId(gameObject.name)
                .OnComplete(() =>
                {
                    // Wraps around; for example, with 3 chars, index 2 goes back to 0. An empty
                    // chars array makes the first call in Awake throw.
                    currentTextCharIndex = (currentTextCharIndex + 1) >= chars.Length ? 0 : (currentTextCharIndex + 1);
                    PlayAutoFloatAnimation(currentTextCharIndex);
                });
        }

        /// <summary>
        /// Killing the id keeps OnComplete from restarting the loop on a destroyed object.
        /// </summary>
        void OnDestroy()
        {
            if (gameObject != null)
            {
                DOTween.Kill(gameObject.name);
            }
        }
    }
}
