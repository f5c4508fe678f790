/*
 * Drives an Animator-based object together with child effect objects and animation-event sound
 * effects. Awake disables the Animator and runs Init, which caches the Animator and its
 * controller. Init then scans every clip's events through the scan delegate to collect sound ids
 * into usedSEs, and passes false to SetActiveCheck on each effect. PlayAnimation and
 * PlayAnimationCrossFade turn state names into hashes; a disabled Animator is re-enabled and
 * rebound on the next PlayAnimation. PlaySE runs from animation events and hands sounds to
 * GameSoundManager, tracking one loop source and a list of one-shot sources. A coroutine adjusts
 * those sources' volume by distance and drops the ones that have stopped, and OnDestroy stops and
 * releases all of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EfficiencyAttributes;
using static GameSetting.Sound;
using DG.Tweening;

namespace GALDARA.Jalvirio.Core
{
    /// <summary>
    /// Only one instance per GameObject is allowed, and it needs an Animator on the same object,
    /// which AnimatorUnit finds with GetComponent.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Animator))]
    public class AnimatorGameObject : MonoBehaviour, IVocal
    {
        /// <summary>
        /// Called once for each AnimationEvent found on the controller's clips while
        /// ScanAnimationEvent runs.
        /// </summary>
        protected delegate void AnimationScanEvent(AnimationEvent animationEvent);

        #region fields

        /// <summary>
        /// When true, a play request with normalizedTime 0 can start at a random point in the
        /// state; IsAnimationRandomStart decides which states qualify.
        /// </summary>
        [SerializeField]
        protected bool animationRandomStart;

        [SerializeField]
        [Header("随机播放时的随机State名")]
        [ConditionalField("animationRandomStart", true)]
        protected string[] animationRandomStartStateName;

        /// <summary>
        /// A null or empty name list makes every state qualify. Otherwise each name is hashed and
        /// compared with the target; for example, a list holding "Idle" matches only the hash of
        /// "Idle".
        /// </summary>
        protected bool IsAnimationRandomStart(int targetAnimatorStateHash)
        {
            if (!animationRandomStart)
                return false;

            if (animationRandomStartStateName == null || animationRandomStartStateName.Length == 0)
                return true;

            return Array.FindIndex(animationRandomStartStateName, (stateName) =>
            {
                return object.Equals(targetAnimatorStateHash, Animator.StringToHash(stateName));
            }) >= 0;
        }

        /// <summary>
        /// State played when PlayAnimation gets an empty name or hash 0.
        /// </summary>
        [SerializeField]
        protected string animationStartState;

        protected Animator animatorUnit;
        /// <summary>
        /// Lazily fetched: a null field triggers GetComponent, so the getter works even before
        /// Awake has run.
        /// </summary>
        public virtual Animator AnimatorUnit
        {
            get
            {
                if (animatorUnit == null)
                    InitAnimatorUnit();
                return animatorUnit;
            }
            set
            {
                animatorUnit = value;
            }
        }

        /// <summary>
        /// False from Awake until the first PlayAnimation, and again after StopAnimation.
        /// </summary>
        public bool AnimatorEnable
        {
            get
            {
                return AnimatorUnit.enabled;
            }
        }

        protected RuntimeAnimatorController animatorControllerUnit;
        /// <summary>
        /// Lazily read from AnimatorUnit's runtimeAnimatorController; stays null when there is no
        /// Animator.
        /// </summary>
        public RuntimeAnimatorController AnimatorControllerUnit
        {
            get
            {
                if (animatorControllerUnit == null)
                    InitRuntimeAnimatorController();
                return animatorControllerUnit;
            }
            set
            {
                animatorControllerUnit = value;
            }
        }

        /// <summary>
        /// Multicast delegate run by ScanAnimationEvent. Init adds GetSEFromAnimationEvent before
        /// scanning, so handlers added later only run if InitAniamtionEvent is called again.
        /// </summary>
        protected AnimationScanEvent animationScanEvent;

        /// <summary>
        /// Effect objects are looked up by GameObject name in PlayEffect and StopEffect; null
        /// entries are skipped everywhere.
        /// </summary>
        [SerializeField]
        protected EffectController[] effectUnit;

        #endregion

        #region functions

        /// <summary>
        /// The Animator is disabled first, so nothing plays until PlayAnimation enables and rebinds
        /// it.
        /// </summary>
        protected void Awake()
        {
            AnimatorUnit.enabled = false;
            Init();
        }

        /// <summary>
        /// The order matters. The scan handler must be registered before InitAniamtionEvent scans,
        /// and OnInit runs last so subclasses see the Animator, controller and collected sound ids
        /// ready.
        /// </summary>
        protected void Init()
        {
            InitAnimationScanEvent();
            InitAnimatorUnit();
            InitRuntimeAnimatorController();
            InitAniamtionEvent();
            InitEffect();
            OnInit();
        }

        protected virtual void OnInit() { }

        private void InitAnimationScanEvent()
        {
            AddAnimationScanEvent(new AnimationScanEvent(GetSEFromAnimationEvent));
        }

        protected virtual void OnInitAnimationScanEvent() { }

        private void InitAnimatorUnit()
        {
            animatorUnit = GetComponent<Animator>();
        }

        /// <summary>
        /// Goes through the AnimatorUnit property, so it also fetches the Animator if that has not
        /// happened yet.
        /// </summary>
        private void InitRuntimeAnimatorController()
        {
            if (AnimatorUnit == null)
            {
                animatorControllerUnit = null;
                return;
            }

            animatorControllerUnit = AnimatorUnit.runtimeAnimatorController;
        }

        /// <summary>
        /// Each non-null effect gets SetActiveCheck(false) at start-up, and only PlayEffect turns
        /// one on.
        /// </summary>
        private void InitEffect()
        {
            if (effectUnit != null)
            {
                for (int a = 0; a < effectUnit.Length; ++a)
                {
                    if (effectUnit[a] != null)
                        effectUnit[a].gameObject.SetActiveCheck(false);
                }
            }
        }

        /// <summary>
        /// Rescans with the current delegate; BeforeScanAnimationEvent clears usedSEs first, so ids
        /// from an earlier scan do not remain.
        /// </summary>
        protected void InitAniamtionEvent()
        {
            ScanAnimationEvent(animationScanEvent);
        }

        /// <summary>
        /// One-shot sources are stopped, their clips dropped and the list emptied, then the loop
        /// source and the management coroutine are stopped, and finally the scan delegate is
        /// released.
        /// </summary>
        void OnDestroy()
        {
            if (AudioSourceList != null)
            {
                for (int a = 0; a < AudioSourceList.Count; ++a)
                {
                    if (AudioSourceList[a] != null)
                    {
                        AudioSourceList[a].Stop();
                        AudioSourceList[a].clip = null;
                        AudioSourceList[a] = null;
                    }
                }
            }

            AudioSourceList.Clear();

            StopLoopSE();
            StopAudioObjectManagerThread();

            ReleaseAnimationScanEvent();
        }

        protected void ReleaseAnimationScanEvent()
        {
            animationScanEvent = null;
        }

        /// <summary>
        /// 播放动画
        /// </summary>
        /// <param name="animationName">StateName</param>
        /// <param name="layer">播放动画层级</param>
        /// <param name="normalizedTime">动画片段归一化时间(0 ~ 1)</param>
        public void PlayAnimation(string animationName = "", int layer = 0, float normalizedTime = 0.0f)
        {
            // Name resolution: a given name is hashed; an empty name falls back to
            // animationStartState, or to hash 0 when that is also empty.
            if (string.IsNullOrEmpty(animationName))
            {
                if (string.IsNullOrEmpty(animationStartState))
                {
                    PlayAnimation(0, layer, normalizedTime);
                    return;
                }
                else
                {
                    PlayAnimation(Animator.StringToHash(animationStartState), layer, normalizedTime);
                    return;
                }
            }
            else
            {
                PlayAnimation(Animator.StringToHash(animationName), layer, normalizedTime);
            }
        }

        /// <summary>
        /// Shared by the string overload and the crossfade fallbacks. It also re-enables a disabled
        /// Animator, and Rebind resets it before playing.
        /// </summary>
        void PlayAnimation(int stateNameHash = 0, int layer = 0, float normalizedTime = 0.0f)
        {
            if (!AnimatorUnit.enabled)
            {
                AnimatorUnit.enabled = true;
                AnimatorUnit.Rebind();
            }

            // Random start only applies when the caller passes 0. With animationRandomStart on and
            // an empty name list, a call with 0 plays from a random point in [0, 1).
            if (normalizedTime == 0.0f && IsAnimationRandomStart(stateNameHash))
            {
                normalizedTime = UnityEngine.Random.Range(0f, 1f);
            }

            // With hash 0 and no start state, the state currently on layer 0 is replayed by its
            // short name hash on the requested layer.
            if (stateNameHash == 0)
            {
                if (string.IsNullOrEmpty(animationStartState))
                    AnimatorUnit.Play(AnimatorUnit.GetCurrentAnimatorStateInfo(0).shortNameHash, layer, normalizedTime);
                else
                    AnimatorUnit.Play(Animator.StringToHash(animationStartState), layer, normalizedTime);
            }
            else
            {
                // An unknown hash only logs a warning; the Animator stays enabled and its current
                // state keeps playing.
                if (!AnimatorUnit.HasState(layer, stateNameHash))
                {
                    Debug.LogWarningFormat("[EventAnimator] Can't find the Animator State ! (State hash : {0})", stateNameHash);
                    return;
                }

                AnimatorUnit.Play(stateNameHash, layer, normalizedTime);
            }
        }

        /// <summary>
        /// 播放下一个动画(存在平缓转场动作)
        /// </summary>
        /// <param name="animationName">StateName</param>
        /// <param name="layer"></param>
        /// <param name="fadeTime"></param>
        /// <param name="isInheritAnimationTime">是否继承前一个动画时间</param>
        public void PlayAnimationCrossFade(string animationName = "", int layer = 0, float fadeTime = 0.0f, bool isInheritAnimationTime = false)
        {
            // An empty name or a negative fade time becomes a plain play from normalizedTime 0,
            // which can still be randomised.
            if (string.IsNullOrEmpty(animationName) || fadeTime < 0.0f)
            {
                PlayAnimation(animationName, layer, 0.0f);
                return;
            }

            PlayAnimationCrossFade(Animator.StringToHash(animationName), layer, fadeTime, isInheritAnimationTime);
        }

        void PlayAnimationCrossFade(int stateNameHash = 0, int layer = 0, float fadeTime = 0.0f, bool isInheritAnimationTime = false)
        {
            // The fallback goes through PlayAnimation, which also enables the Animator; the
            // crossfade branch calls the Animator directly.
            if (stateNameHash == 0 || fadeTime < 0.0f)
            {
                PlayAnimation(stateNameHash, layer, 0.0f);
            }
            else
            {
                // Inherit converts the layer's normalized time to seconds, e.g. normalizedTime 0.5
                // on a 2 s clip starts the new state at 1 s; the crossfade targets the given
                // layer.
                if (isInheritAnimationTime)
                {
                    AnimatorStateInfo animationStateInfo = AnimatorUnit.GetCurrentAnimatorStateInfo(layer);
                    var animationTime = animationStateInfo.normalizedTime * animationStateInfo.length;
                    AnimatorUnit.CrossFadeInFixedTime(stateNameHash, fadeTime, layer, animationTime);
                }
                else
                {
                    // Without inheritance the new state starts at its default time offset.
                    AnimatorUnit.CrossFadeInFixedTime(stateNameHash, fadeTime, layer);
                }
            }
        }

        /// <summary>
        /// 停止动画
        /// </summary>
        public void StopAnimation()
        {
            // The next PlayAnimation re-enables the Animator and calls Rebind before playing.
            AnimatorUnit.enabled = false;
        }

        #endregion

        #region animator state

        /// <summary>
        /// 是否正在播放目标动画
        /// </summary>
        /// <param name="stateName"></param>
        /// <param name="layer"></param>
        /// <returns></returns>
        public bool IsPlayingTargetAnimationState(string stateName, int layer = 0)
        {
            // Checks that the state exists on the layer, then compares it by name with the layer's
            // current state; a missing state logs a warning and returns false.
            if (!animatorUnit.HasState(layer, Animator.StringToHash(stateName)))
            {
                Debug.LogWarningFormat("[EventAnimator] Can't find the Animator State ! (State hash : {0})", Animator.StringToHash(stateName));
                return false;
            }

            if (!string.IsNullOrEmpty(stateName))
                return AnimatorUnit.GetCurrentAnimatorStateInfo(layer).IsName(stateName);

            return false;
        }

        /// <summary>
        /// Returns how many clips are playing on layer 0 (the length of the clip info array), not a
        /// duration.
        /// </summary>
        public float CurrentAnimatorStateLength()
        {
            return AnimatorUnit.GetCurrentAnimatorClipInfo(0).Length;
        }

        /// <summary>
        /// 当前动作播放时间百分比
        /// </summary>
        /// <returns></returns>
        public float CurrentAnimatorStateNormalizedTime()
        {
            // Layer 0 only. The integer part counts completed loops, so 1.25 means a quarter into
            // the second pass.
            return AnimatorUnit.GetCurrentAnimatorStateInfo(0).normalizedTime;
        }

        /// <summary>
        /// True when the state does not exist, is not the current state on layer 0, or is current
        /// and past the threshold. With the default 0.9, a current state at 0.95 returns true and
        /// at 0.5 returns false.
        /// </summary>
        public bool IsAnimatorStatePlayOver(string targetStateName, float targetNormalizedTime = 0.9f)
        {
            return (!HasState(targetStateName)) || (IsPlayingTargetAnimationState(targetStateName) && CurrentAnimatorStateNormalizedTime() > targetNormalizedTime) || (!IsPlayingTargetAnimationState(targetStateName));
        }

        public bool HasState(string stateName, int layer = 0)
        {
            return HasState(Animator.StringToHash(stateName), layer);
        }

        public bool HasState(int stateHash, int layer = 0)
        {
            return AnimatorUnit.HasState(layer, stateHash);
        }

        #endregion

        #region animationEvent

        protected void AddAnimationScanEvent(AnimationScanEvent targetAnimationScanEvent)
        {
            animationScanEvent += targetAnimationScanEvent;
        }

        protected void RemoveAnimationScanEvent(AnimationScanEvent targetAnimationScanEvent)
        {
            animationScanEvent -= targetAnimationScanEvent;
        }

        /// <summary>
        /// Creates usedSEs on first use and clears it later. An override that skips this leaves
        /// usedSEs null, and GetSEFromAnimationEvent would then throw.
        /// </summary>
        protected virtual void BeforeScanAnimationEvent()
        {
            if (usedSEs != null)
                usedSEs.Clear();
            else
                usedSEs = new HashSet<Audio_ID>();
        }

        /// <summary>
        /// Visits every event of every clip the controller lists. A clip listed more than once is
        /// visited again, and the hash set absorbs repeated ids.
        /// </summary>
        void ScanAnimationEvent(AnimationScanEvent animationScanEvent)
        {
            BeforeScanAnimationEvent();

            if (AnimatorUnit != null && AnimatorUnit.runtimeAnimatorController != null)
            {
                foreach (var animationClip in AnimatorUnit.runtimeAnimatorController.animationClips)
                {
                    foreach (var animationEvent in animationClip.events)
                    {
                        animationScanEvent(animationEvent);
                    }
                }
            }
        }

        #endregion

        #region effect

        public void PlayEffect(string effectName)
        {
            ActiveEffect(effectName, true);
        }

        public void StopEffect(string effectName)
        {
            ActiveEffect(effectName, false);
        }

        /// <summary>
        /// Returns null when there are no effects or no name matches.
        /// </summary>
        EffectController GetEffect(string effectName)
        {
            if (effectUnit == null || effectUnit.Length == 0)
                return null;

            // Match is by GameObject name, case-insensitive; the first match wins and a null entry
            // in effectUnit is skipped.
            return Array.Find(effectUnit, (effect) => { return effect != null && effect.gameObject.name.ToLower() == effectName.ToLower(); });
        }

        /// <summary>
        /// An unknown effect name is ignored without any warning.
        /// </summary>
        void ActiveEffect(string effectName, bool active)
        {
            if (effectUnit == null || effectUnit.Length == 0)
                return;

            var targetEffect = GetEffect(effectName);
            if (targetEffect == null)
            {
                return;
            }

            targetEffect.gameObject.SetActiveCheck(active);
        }

        /// <summary>
        /// Scans only when no scan has happened, then merges the effects' ids and returns a copy.
        /// The order follows HashSet enumeration, so it is not fixed.
        /// </summary>
        public Audio_ID[] GetUsedAudio()
        {
            if (usedSEs == null)
                ScanAnimationEvent(new AnimationScanEvent(GetSEFromAnimationEvent));

            GetSEFromEffects();

            var result = new Audio_ID[usedSEs.Count];
            usedSEs.CopyTo(result);
            return result;
        }

        /// <summary>
        /// The function name is lower-cased before comparing, so an event named "PlaySE" matches
        /// the lower-case constant. Only intParameter is read as the id here.
        /// </summary>
        void GetSEFromAnimationEvent(AnimationEvent animationEvent)
        {
            if (animationEvent.functionName.ToLower() == PlaySEFuncName)
            {
                var seId = (Audio_ID)animationEvent.intParameter;
                if (!usedSEs.Contains(seId))
                    usedSEs.Add(seId);
            }
        }

        /// <summary>
        /// Adds each non-null effect's own sound ids to usedSEs; the set skips ids already present.
        /// </summary>
        void GetSEFromEffects()
        {
            if (effectUnit != null && effectUnit.Length > 0)
            {
                effectUnit.For((effect) =>
                {
                    if (effect != null)
                    {
                        effect.GetUsedAudio().For((seId) =>
                        {
                            if (!usedSEs.Contains(seId))
                                usedSEs.Add(seId);
                        });
                    }
                });
            }
        }
        #endregion

        #region SePlayin
        /// <summary>
        /// Holds the ids found by the animation-event scan plus those from effects; used by
        /// GetUsedAudio.
        /// </summary>
        protected HashSet<Audio_ID> usedSEs;

        GameObject distanceReferObject;
        /// <summary>
        /// Fraction of volume lost per unit of distance; a negative value turns distance
        /// attenuation off.
        /// </summary>
        float distanceVolumeFalloff;

        public void SetSoundDistanceRefer(GameObject referGameObject, float volumeFalloff)
        {
            distanceReferObject = referGameObject;
            distanceVolumeFalloff = volumeFalloff;
        }

        /// <summary>
        /// Volume is 1 minus distance times falloff, clamped at 0. With falloff 0.1, distance 4
        /// gives 0.6 and distance 12 gives 0. Without a reference object it returns 1.
        /// </summary>
        float GetPlaySEVolume()
        {
            if (distanceReferObject == null || distanceVolumeFalloff < 0)
                return 1f;

            var distance = Vector3.Distance(transform.position, distanceReferObject.transform.position);
            var volumeScale = 1f - distance * distanceVolumeFalloff;
            return volumeScale > 0 ? volumeScale : 0f;
        }

        /// <summary>
        /// Event names and string attributes are compared after ToLower, so these constants must
        /// stay lower case.
        /// </summary>
        protected const string PlaySEFuncName = "playse";
        const string SeOnceAttribute = "once";
        const string SeLoopAttribute = "loop";
        const string SeStopLoopAttribute = "stoploop";
        const string SeDisEnvironmentalAttribute = "disenvironmental";

        /// <summary>
        /// Only one looping sound is tracked; loopAudioId is Audio_ID.None whenever no loop is
        /// tracked.
        /// </summary>
        private AudioSource loopAudioSource;
        private Audio_ID loopAudioId;

        private List<AudioSource> audioSourceList;
        /// <summary>
        /// Lazily created and never null, holding the one-shot sources the management coroutine
        /// watches.
        /// </summary>
        private List<AudioSource> AudioSourceList
        {
            get
            {
                return audioSourceList ?? (audioSourceList = new List<AudioSource>(10));
            }
        }

        /// <summary>
        /// 执行SE动画事件
        /// </summary>
        public void PlaySE(AnimationEvent ev)
        {
            // A positive intParameter gives the id. Otherwise the id can come from the first
            // numeric token of the string parameter.
            var seID = -1;
            var audioId = Audio_ID.None;

            if (ev.intParameter > 0)
            {
                seID = ev.intParameter;
                audioId = (Audio_ID)seID;
            }

            // A loop already running for this id is not restarted, but a stoploop event for it
            // still goes through.
            if (loopAudioSource != null && loopAudioId == audioId && !ev.stringParameter.ToLower().Contains(SeStopLoopAttribute))
                return;

            // While GameSoundManager is not valid, the event is ignored.
            if (GameSoundManager.IsValid)
            {
                var stringPara = ev.stringParameter;
                bool playLoop = false;
                bool playEnvironmentalSound = true;
                bool playOnce = false;
                bool stopLoppAudio = false;
                var attributes = stringPara.Split(',');

                // An empty string parameter plays a plain one-shot with environmental sound on,
                // using the id from intParameter.
                if (string.IsNullOrEmpty(stringPara))
                {
                    AddNewNormalAudioData(GameSoundManager.I.PlaySE(audioId, GetPlaySEVolume(), 1f, false, playEnvironmentalSound));
                    return;
                }

                // Tokens are split on commas and not trimmed. For example, intParameter 0 with
                // "12,loop" sets id 12 from the first token, then "loop" sets playLoop, while "12,
                // loop" would leave " loop" unmatched.
                for (int a = 0; a < attributes.Length; ++a)
                {
                    if (seID <= 0)
                    {
                        int.TryParse(attributes[a], out seID);
                        if (seID > 0)
                        {
                            audioId = (Audio_ID)seID;
                            continue;
                        }
                    }

                    switch (attributes[a].ToLower())
                    {
                        case SeLoopAttribute:
                            {
                                playLoop = true;
                                break;
                            }
                        case SeDisEnvironmentalAttribute:
                            {
                                playEnvironmentalSound = false;
                                break;
                            }
                        case SeOnceAttribute:
                            {
                                playOnce = true;
                                break;
                            }
                        case SeStopLoopAttribute:
                            {
                                stopLoppAudio = true;
                                break;
                            }
                    }
                }

                // stoploop takes priority over every other attribute and fades out whichever loop
                // is tracked, whatever its id.
                if (stopLoppAudio)
                {
                    FadeOutLoopSE();
                    return;
                }
                else if (audioId == Audio_ID.None)
                    return;

                if(playLoop)
                {
                    // Only one loop is tracked at a time; a different loop id fades the old one
                    // out first, and the same id (given in the string) keeps the running loop.
                    if (loopAudioSource != null && loopAudioId == audioId)
                        return;
                    if (loopAudioSource != null && loopAudioId != audioId)
                        FadeOutLoopSE();
                    AddLoopAudioData(audioId, GameSoundManager.I.PlaySE(audioId, GetPlaySEVolume(), 1f, true, playEnvironmentalSound));
                    return;
                }

                // Each id marked once plays at most once for the life of this component; nothing
                // here clears playedSEs.
                if (playOnce)
                {
                    if (playedSEs == null)
                        playedSEs = new HashSet<Audio_ID>();
                    else
                    {
                        if (playedSEs.Contains(audioId))
                            return;
                    }
                    playedSEs.Add(audioId);

                    AddNewNormalAudioData(GameSoundManager.I.PlaySE(audioId, GetPlaySEVolume(), 1f, false, playEnvironmentalSound));
                    return;
                }

                AddNewNormalAudioData(GameSoundManager.I.PlaySE(audioId, GetPlaySEVolume(), 1f, false, playEnvironmentalSound));
            }

        }

        /// <summary>
        /// Records the loop, makes sure the management coroutine runs, then fades the loop in from
        /// 0.
        /// </summary>
        protected void AddLoopAudioData(Audio_ID id, AudioSource audioObject)
        {
            loopAudioId = id;
            loopAudioSource = audioObject;

            StartAudioObjectManageThread();

            FadeInLoopSE();
        }

        /// <summary>
        /// Registering the source lets the coroutine adjust its volume and remove it once it stops.
        /// </summary>
        protected void AddNewNormalAudioData(AudioSource audioSource)
        {
            if (AudioSourceList == null)
                return;

            StartAudioObjectManageThread();

            AudioSourceList.Add(audioSource);
        }

        /// <summary>
        /// Any earlier fade-in is killed so two tweens do not drive the volume at once. Each tween
        /// starts from 0 and rises to the current distance volume over fadeTime.
        /// </summary>
        protected void FadeInLoopSE(float fadeTime = 0.5f)
        {
            if (loopSeFadeInTweener != null)
            {
                loopSeFadeInTweener.Kill();
                loopSeFadeInTweener = null;
            }

            loopSeFadeInTweener = DOTween.To(() => { return 0f; }, (val) =>
            {
                SetLoopSeVolume(val);
            }, GetPlaySEVolume(), fadeTime);
        }

        /// <summary>
        /// The old source is captured so the completion callback stops that source. The fields are
        /// cleared at once, so a new loop can start while the old one fades out.
        /// </summary>
        protected void FadeOutLoopSE(float fadeTime = 0.5f)
        {
            var oldLoopAudioSourc = loopAudioSource;
            if(oldLoopAudioSourc!=null && loopAudioSource.isPlaying)
                oldLoopAudioSourc.DOFade(0, fadeTime).OnComplete(() => { oldLoopAudioSourc.Stop(); });
            loopAudioId = Audio_ID.None;
            loopAudioSource = null;
        }

        private Tweener seFadeInTweener;
        private Tweener loopSeFadeInTweener;

        /// <summary>
        /// Fades loop and one-shot sources together from 0 up to the distance volume.
        /// </summary>
        protected void FadeInAllSE(float fadeTime = 0.5f)
        {
            if (seFadeInTweener != null)
            {
                seFadeInTweener.Kill();
                seFadeInTweener = null;
            }

            seFadeInTweener = DOTween.To(() => { return 0f; }, (val) => {SetAllSeVolume(val); }, GetPlaySEVolume(), fadeTime);
        }

        /// <summary>
        /// The fade-in is killed first so it cannot raise the volume during the fade-out. One-shot
        /// sources are faded and stopped, and the list is emptied so the coroutine stops tracking
        /// them.
        /// </summary>
        public void FadeOutAllSE(float fadeTime = 0.5f)
        {
            if (seFadeInTweener != null)
            {
                seFadeInTweener.Kill();
                seFadeInTweener = null;
            }

            FadeOutLoopSE(fadeTime);

            AudioSourceList.For((audioSource) =>
            {
                audioSource.DOFade(0, fadeTime).OnComplete(() => { audioSource.Stop(); });
            });

            AudioSourceList.Clear();
        }

        /// <summary>
        /// Stops at once with no fade and detaches the clip.
        /// </summary>
        public void StopLoopSE()
        {
            if (loopAudioSource != null)
            {
                loopAudioSource.Stop();
                loopAudioSource.clip = null;
            }
            loopAudioId = Audio_ID.None;
            loopAudioSource = null;
        }

        void SetAllSeVolume(float volume)
        {
            SetLoopSeVolume(volume);
            SetNormalSeVolume(volume);
        }

        /// <summary>
        /// Sources that are not playing keep their volume.
        /// </summary>
        void SetLoopSeVolume(float volume)
        {
            if (loopAudioSource != null && loopAudioSource.isPlaying)
                loopAudioSource.volume = volume;
        }

        void SetNormalSeVolume(float volume)
        {
            AudioSourceList.For((audioSource) =>
            {
                if (audioSource.isPlaying)
                    audioSource.volume = volume;
            });
        }

        private HashSet<Audio_ID> playedSEs;

        Coroutine audioObjectManageCoroutine;

        /// <summary>
        /// Guarantees at most one management coroutine per component.
        /// </summary>
        void StartAudioObjectManageThread()
        {
            if (audioObjectManageCoroutine == null)
                audioObjectManageCoroutine = StartCoroutine(AudioObjectManageThread());
        }
        // Deactivation ends the coroutine, so the next sound starts it again.
        void OnDisable()
        {
            audioObjectManageCoroutine = null;
        }
        void StopAudioObjectManagerThread()
        {
            if (audioObjectManageCoroutine == null)
                return;
            StopCoroutine(audioObjectManageCoroutine);
            audioObjectManageCoroutine = null;
        }

        /// <summary>
        /// Runs while any sound is tracked. With a reference object it ticks every 0.1 s, resets
        /// volumes and prunes after 11 ticks, about 1.1 s. Without one it ticks every 1 s adding
        /// 10, so pruning needs a second tick, every 2 s.
        /// </summary>
        IEnumerator AudioObjectManageThread()
        {
            int freshCounter = 0;

            while (AudioSourceList.Count > 0 || loopAudioSource != null)
            {
                if (distanceReferObject != null)
                {
                    yield return GameYielderManager.Get(0.1f);
                    SetAllSeVolume(GetPlaySEVolume());

                    ++freshCounter;
                }
                else
                {
                    yield return GameYielderManager.Get(1f);
                    freshCounter += 10;
                }

                if (freshCounter > 10)
                {
                    freshCounter = 0;

                    var stopedAudioList = new List<AudioSource>(AudioSourceList.Count);

                    AudioSourceList.For((audioSource) =>
                    {
                        if (!audioSource.isPlaying)
                            stopedAudioList.Add(audioSource);
                    });

                    stopedAudioList.For((stopedAudio) =>
                    {
                        AudioSourceList.Remove(stopedAudio);
                    });
                }
            }

            // Clears the handle so the next sound starts a fresh coroutine.
            StopAudioObjectManagerThread();
        }

        #endregion
    }
}
