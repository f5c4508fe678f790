/*
 * Drives a full-screen fade that covers the screen in one of two ways: fading a solid colour in,
 * or shrinking a mask image from twice its sprite size to zero. Hide then reverses it. A private
 * state records which kind is showing, so Show is refused while any fade is active and Hide knows
 * which reverse animation to run; Show and Hide must therefore alternate. Each animation is a
 * single DOTween tweener that is killed before a new one starts, and it plays a configured sound
 * when it begins. Subclasses supply the enum type whose values index the per-mask-type arrays.
 */
using DG.Tweening;
using EfficiencyAttributes;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GALDARA.Jalvirio.Core
{
    /// <summary>
    /// ゲーム内フェイド画面表示処理の基底クラス.
    /// </summary>
    public abstract class GameFaderBase : MonoBehaviour, IVocal
    {
        /// <summary>
        /// One mask-fade setting: the sprite animated on the mask image and the colour given to the
        /// fade image during that fade.
        /// </summary>
        [Serializable]
        public class MaskFade
        {
            public Sprite MaskSprite;
            public Color FadeColor = Color.black;
        }

        /// <summary>
        /// Records which Show overload is active; Hide branches on it, and only Hide's completion
        /// callback resets it to None.
        /// </summary>
        private enum State
        {
            None,
            ColorFade,
            MaskFade
        }

        /// <summary>
        /// The mask starts (on show) and ends (on hide) at this multiple of its sprite's pixel
        /// size; for example, a 512x512 sprite animates between 1024x1024 and zero.
        /// </summary>
        private const float MaskScale = 2f;

        /// <summary>マスク画像</summary>
        [SerializeField] private Image maskImage;
        /// <summary>フェイド画像</summary>
        [SerializeField] private Image fadeImage;

        /// <summary>色フェイド: フェイドイン時のSE</summary>
        [SerializeField] protected GameSetting.Sound.Audio_ID colorFadeInSe;
        /// <summary>色フェイド: フェイドアウト時のSE</summary>
        [SerializeField] protected GameSetting.Sound.Audio_ID colorFadeOutSe;

        /// <summary>マスクフェイド: マスクの設定リスト</summary>
        [SerializeField, EnumArray(nameof(MaskFadeTypeEnumType), true)]
        protected MaskFade[] maskFades;
        /// <summary>マスクフェイド: フェイドイン時のSE</summary>
        [SerializeField, EnumArray(nameof(MaskFadeTypeEnumType), true)]
        protected GameSetting.Sound.Audio_ID[] fadeInSe;
        /// <summary>マスクフェイド: フェイドアウト時のSE</summary>
        [SerializeField, EnumArray(nameof(MaskFadeTypeEnumType), true)]
        protected GameSetting.Sound.Audio_ID[] fadeOutSe;

        /// <summary>前に表示したフェイドの種類</summary>
        private int lastFaderType;
        /// <summary>現在のフェイドの状態</summary>
        private State state = State.None;

        /// <summary>アニメーションの管理コンポーネント</summary>
        private Tweener tweener;

        /// <summary>マスクフェイドの種類のEnumType</summary>
        public abstract Type MaskFadeTypeEnumType { get; }

        /// <summary>
        /// フェイド表示.
        /// </summary>
        public void Show(Color fadeColor, float duration = 0.5f, Ease ease = Ease.OutQuad, Action onComplete = null)
        {
            if (state != State.None)
            {
                return;
            }

            state = State.ColorFade;

            // -1 marks that no mask type is in use; the colour branch of Hide never reads it.
            lastFaderType = -1;
            maskImage.sprite = null;
            maskImage.color = Color.clear;
            fadeImage.color = fadeColor;
            // Keeps the requested RGB but starts fully transparent, so the tween animates only
            // alpha from 0 to 1.
            fadeImage.SetColorA(0f);
            fadeImage.SetEnableCheck(true);

            // Kill(false) stops any earlier tween without completing it, so that tween's
            // onComplete does not fire.
            tweener?.Kill(false);

            tweener = fadeImage.DOFade(1f, duration)
                .SetEase(ease)
                .OnStart(() =>
                {
                    // The sound plays when the tween starts, and only if a sound manager instance
                    // is available.
                    if (GameSoundManager.IsValid)
                    {
                        GameSoundManager.I.PlaySE(colorFadeInSe);
                    }
                })
                .OnComplete(() =>
                {
                    // Snaps to the exact end value once the eased tween finishes.
                    fadeImage.SetColorA(1f);
                    onComplete.InvokeIfNotNull();
                });
        }

        /// <summary>
        /// フェイド表示.
        /// </summary>
        public void Show(int maskFadeType, float duration = 0.5f, Ease ease = Ease.OutQuad, Action onComplete = null)
        {
            if (state != State.None)
            {
                return;
            }

            state = State.MaskFade;

            // Remembered so Hide can pick the matching fade-out sound.
            lastFaderType = maskFadeType;
            // maskFadeType indexes maskFades, fadeInSe and fadeOutSe directly, so it must be a
            // valid index into all three.
            maskImage.sprite = maskFades[maskFadeType].MaskSprite;
            maskImage.color = Color.white;
            maskImage.SetEnableCheck(true);
            fadeImage.color = maskFades[maskFadeType].FadeColor;
            fadeImage.SetEnableCheck(true);
            // Starts the mask at twice its sprite size, which requires the chosen MaskSprite to be
            // set because its rect is read here.
            maskImage.rectTransform.sizeDelta = maskImage.sprite.rect.size * MaskScale;
            tweener?.Kill(false);
            // Captured so the completion callback can snap the size to exactly zero.
            var maskImageSize = Vector2.zero;
            tweener = maskImage.rectTransform.DOSizeDelta(maskImageSize, duration)
                .SetEase(ease)
                .OnStart(() =>
                {
                    if (GameSoundManager.IsValid)
                    {
                        GameSoundManager.I.PlaySE(fadeInSe[maskFadeType]);
                    }
                })
                .OnComplete(() =>
                {
                    maskImage.rectTransform.sizeDelta = maskImageSize;
                    onComplete.InvokeIfNotNull();
                });
        }

        /// <summary>
        /// フェイド隠す.
        /// </summary>
        public void Hide(float duration = 0.5f, Ease ease = Ease.OutQuad, Action onComplete = null)
        {
            // When nothing is shown, onComplete is never called.
            if (state == State.None)
            {
                // フェイド表示していないため何もしない
                return;
            }

            switch (state)
            {
                case State.ColorFade:
                    // Starts from fully opaque even if the show tween had not finished when Hide
                    // was called.
                    fadeImage.SetColorA(1f);
                    tweener?.Kill(false);
                    tweener = fadeImage.DOFade(0f, duration)
                        .SetEase(ease)
                        .OnStart(() =>
                        {
                            if (GameSoundManager.IsValid)
                            {
                                GameSoundManager.I.PlaySE(colorFadeOutSe);
                            }
                        })
                        .OnComplete(() =>
                        {
                            // State returns to None only when the hide tween completes, so a Show
                            // during the fade-out is refused.
                            state = State.None;
                            maskImage.sprite = null;
                            maskImage.color = Color.clear;
                            fadeImage.color = Color.clear;
                            // Leaves the fade image disabled and transparent, which is the
                            // starting point of the next colour Show.
                            fadeImage.SetColorA(0f);
                            fadeImage.SetEnableCheck(false);
                            onComplete.InvokeIfNotNull();
                        });
                    break;

                case State.MaskFade:
                    // Snaps the mask to zero, the end point of the show tween, before growing it
                    // back to twice the sprite size.
                    maskImage.rectTransform.sizeDelta = Vector2.zero;
                    tweener?.Kill(false);
                    // Computed now, before the completion callback clears maskImage.sprite.
                    var maskImageSize = maskImage.sprite.rect.size * MaskScale;
                    tweener = maskImage.rectTransform.DOSizeDelta(maskImageSize, duration)
                        .SetEase(ease)
                        .OnStart(() =>
                        {
                            if (GameSoundManager.IsValid)
                            {
                                // Uses the mask type remembered by the mask Show.
                                GameSoundManager.I.PlaySE(fadeOutSe[lastFaderType]);
                            }
                        })
                        .OnComplete(() =>
                        {
                            state = State.None;
                            lastFaderType = -1;
                            maskImage.sprite = null;
                            maskImage.color = Color.clear;
                            fadeImage.color = Color.clear;
                            maskImage.rectTransform.sizeDelta = maskImageSize;
                            maskImage.SetEnableCheck(false);
                            onComplete.InvokeIfNotNull();
                        });
                    break;
            }
        }

        /// <summary>
        /// 利用するオーディオIDのリストを取得する.
        /// </summary>
        public GameSetting.Sound.Audio_ID[] GetUsedAudio()
        {
            // The capacity is the exact final count: the two colour-fade sounds plus both mask
            // arrays. For example, 3 mask types give 2 + 3 + 3 = 8 entries.
            var result = new List<GameSetting.Sound.Audio_ID>(2 + fadeInSe.Length + fadeOutSe.Length);
            result.Add(colorFadeInSe);
            result.Add(colorFadeOutSe);
            result.AddRange(fadeInSe);
            result.AddRange(fadeOutSe);
            return result.ToArray();
        }
    }
}
