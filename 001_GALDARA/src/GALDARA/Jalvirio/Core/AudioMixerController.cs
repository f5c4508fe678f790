/*
 * Loads an AudioMixer from Resources and wraps five of its groups: two BGM groups that crossfade
 * between a main and a sub AudioSource, and SE, environment and voice groups that play clips on
 * pooled sources. Volumes are written in decibels to exposed mixer parameters. Snapshots are found
 * by the names of the SnapShot enum and blended by its values. BGM changes run as coroutines on
 * GameSoundManager: ChangeBGM fades main out and sub in together and then swaps them, and a call
 * that arrives mid-transition stops those coroutines first. If the mixer fails to load, the
 * controllers and the snapshot array stay null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using static GameSetting;
using static GameSetting.Sound;

namespace GALDARA.Jalvirio.Core
{
    public class AudioMixerController
    {
        AudioMixer audioMixer;
        /// <summary>
        /// ChangeSnapshot treats index i as the member whose value is i, which holds when the
        /// SnapShot members are numbered 0, 1, 2 and so on.
        /// </summary>
        AudioMixerSnapshot[] snapShots;
        AudioMixerGroup mainMixerGroup { get; set; }

        /// <summary>
        /// Set only in the constructor, and left null when the mixer could not be loaded.
        /// </summary>
        public AudioMixerBgmGroupController Bgm1MixerGroupController { get; private set; }
        public AudioMixerBgmGroupController Bgm2MixerGroupController { get; private set; }
        public AudioMixerGroupController SeMixerGroupController { get; private set; }
        public AudioMixerGroupController SeEnvironmentGroupController { get; private set; }
        public AudioMixerGroupController VoiceMixGroupController { get; private set; }

        public AudioMixerController()
        {
            // AudioMixerPath comes from GameSetting; Resources.Load returns null when no
            // AudioMixer is found there, and the check below relies on that.
            audioMixer = Resources.Load<AudioMixer>(AudioMixerPath);
            if (audioMixer != null)
            {
                // ここから各グループ情報を取得
                mainMixerGroup = GetAudioMixerGroup("Main");
                // Each controller gets the first group whose path matches. A group that is not
                // found gives a controller holding a null group, which is then assigned as the
                // output of every source it plays.
                Bgm1MixerGroupController = AudioMixerBgmGroupController.Create(GetAudioMixerGroup("Master/BGM_Group/BGM1"));
                Bgm2MixerGroupController = AudioMixerBgmGroupController.Create(GetAudioMixerGroup("Master/BGM_Group/BGM2"));
                SeMixerGroupController = AudioMixerGroupController.Create(GetAudioMixerGroup("Master/SE_Group/SE"));
                SeEnvironmentGroupController = AudioMixerGroupController.Create(GetAudioMixerGroup("Master/SE_Group/Environment"));
                VoiceMixGroupController = AudioMixerGroupController.Create(GetAudioMixerGroup("Master/Voice_Group/Voice"));
                // スナップショット情報を取得
                var snapShotNames = Enum.GetNames(typeof(SnapShot));
                // Enum.GetNames orders the names by value, so the array follows the enum's
                // numbering.
                snapShots = new AudioMixerSnapshot[snapShotNames.Length];
                for (int i = 0; i < snapShotNames.Length; i++)
                {
                    // FindSnapshot returns null for a name the mixer has no snapshot for.
                    snapShots[i] = audioMixer.FindSnapshot(snapShotNames[i]);
                }
            }
        }

        /// <summary>
        /// ミキサーを変更する
        /// </summary>
        /// <param name="volumeLabel"></param>
        /// <param name="configValue"></param>
        public void ApplyVolume(string volumeLabel, float configValue = 1.0f)
        {
            // With no mixer, volume changes do nothing.
            if (audioMixer == null) { return; }
            // configValue is linear: 1 gives 0 dB, 0.5 about -6 dB, and 0 becomes -80 dB through
            // VolumeToDecibel. volumeLabel must name a parameter exposed on the mixer.
            var volume = SoundUtility.VolumeToDecibel(configValue);
            audioMixer.SetFloat(volumeLabel, volume);
        }

        /// <summary>
        /// Blends to exactly one snapshot over duration seconds. The target gets weight 1 and every
        /// other snapshot 0; for example, with three snapshots and a target of value 1 the weights
        /// are {0, 1, 0}. This needs the mixer to have loaded, because snapShots is only filled
        /// then.
        /// </summary>
        public void ChangeSnapshot(SnapShot targetSnapShot, float duration = 1)
        {
            var weights = new float[snapShots.Length];
            for (int i = 0; i < snapShots.Length; i++)
            {
                weights[i] = 0;
                if (targetSnapShot == (SnapShot)i)
                {
                    weights[i] = 1;
                }
            }

            audioMixer.TransitionToSnapshots(snapShots, weights, duration);
        }
        
        /// <summary>
        /// FindMatchingGroups can match more than one group; only the first is used, and null is
        /// returned when none matches.
        /// </summary>
        AudioMixerGroup GetAudioMixerGroup(string path)
        {
            var groups = audioMixer.FindMatchingGroups(path);
            if (groups.Length > 0)
            {
                return groups[0];
            }

            return null;
        }

        /// <summary>
        /// BGMのミキサーを管理するクラス
        /// </summary>
        public class AudioMixerBgmGroupController
        {
            /// <summary>
            /// 現在再生中の情報
            /// </summary>
            class BgmPlayRequest
            {
                /// <summary>
                /// The clip being faded in; Play compares against it to ignore a repeated request
                /// for the same clip.
                /// </summary>
                public AudioClip audioClip;
                /// <summary>
                /// True keeps the outgoing source playing silently in the sub slot, so ChangeToSub
                /// can bring it back. On an interruption, false drops the old source from the sub
                /// slot.
                /// </summary>
                public bool currentToSub;
                /// <summary>
                /// The ChangeBGM coroutine, stopped when another request arrives.
                /// </summary>
                public Coroutine changeCoroutine;
                /// <summary>
                /// The fade-in started inside ChangeBGM. The matching fade-out is not stored, so it
                /// keeps running after an interruption and still takes the outgoing source to 0.
                /// </summary>
                public Coroutine fadeCoroutine;
            }

            /// <summary>
            /// 再生中の情報
            /// </summary>
            BgmPlayRequest currentPlayRequest;
            /// <summary>
            /// ミキサー
            /// </summary>
            AudioMixerGroup mixerGroup;
            /// <summary>
            /// メイン音源
            /// </summary>
            AudioSource mainBgmAudioSource;
            /// <summary>
            /// サブ音源
            /// </summary>
            AudioSource subBgmAudioSource;

            /// <summary>
            /// インスタンス作成
            /// </summary>
            /// <param name="audioMixerGroup"></param>
            /// <returns></returns>
            public static AudioMixerBgmGroupController Create(AudioMixerGroup audioMixerGroup)
            {
                return new AudioMixerBgmGroupController(audioMixerGroup);
            }

            AudioMixerBgmGroupController(AudioMixerGroup audioMixerGroup)
            {
                mixerGroup = audioMixerGroup;
            }

            /// <summary>
            /// 「空の」サブ音源を指定して音源を再生する
            /// </summary>
            /// <param name="audioClip">再生するオーディオクリップ</param>
            /// <param name="volume">ボリューム</param>
            /// <param name="pitch">再生速度</param>
            /// <param name="currentToSub">現在の音源をサブ音源に入れて再生する</param>
            /// <param name="fadeTime">フェードイン、フェードアウトの時間</param>
            public void Play(AudioClip audioClip, float volume, float pitch, bool currentToSub, float fadeTime = 1.0f)
            {
                // With no transition running, asking for the clip that is already on the main
                // source does nothing.
                if (currentPlayRequest == null && mainBgmAudioSource != null && mainBgmAudioSource.clip == audioClip) { return; }
                if (currentPlayRequest != null)
                {
                    // A request for the clip that is already fading in is ignored, so the running
                    // fade continues.
                    if (currentPlayRequest.audioClip == audioClip) { return; }

                    // Both stored coroutines stop wherever their volumes are. The sources then
                    // swap as ChangeBGM would have done on completion, so the incoming source
                    // becomes main and is the one faded out next.
                    GameSoundManager.I.StopCoroutine(currentPlayRequest.changeCoroutine);
                    GameSoundManager.I.StopCoroutine(currentPlayRequest.fadeCoroutine);
                    ReplaceAudioSource(ref mainBgmAudioSource, ref subBgmAudioSource);
                    // mainとsub入れ替える前に別のObjectをロード中にmainBgmAudioSourceに戻すことがある
                    if (!currentPlayRequest.currentToSub) { subBgmAudioSource = null; }
                }

                // With no source kept in the sub slot, a fresh one is taken from the pool.
                if (this.subBgmAudioSource == null)
                {
                    this.subBgmAudioSource = GameSoundManager.AudioSourcePool.I.Get();
                }

                // A kept sub source that already holds this clip is reused as it is and keeps its
                // playback position. Otherwise it is loaded with the clip and set silent and
                // looping, so the fade-in starts from 0.
                if (this.subBgmAudioSource.clip != audioClip)
                {
                    this.subBgmAudioSource.clip = audioClip;
                    this.subBgmAudioSource.outputAudioMixerGroup = mixerGroup;
                    this.subBgmAudioSource.volume = 0;
                    this.subBgmAudioSource.pitch = pitch;
                    this.subBgmAudioSource.loop = true;
                }

                // The request is recorded before ChangeBGM starts, because ChangeBGM writes its
                // fade-in coroutine into currentPlayRequest during its first step.
                currentPlayRequest = new BgmPlayRequest
                {
                    audioClip = audioClip,
                    currentToSub = currentToSub,
                };

                currentPlayRequest.changeCoroutine = GameSoundManager.I.StartCoroutine(ChangeBGM(volume, fadeTime, currentToSub));
            }

            /// <summary>
            /// サブの音源をメインにして再生する
            /// </summary>
            /// <param name="volume"></param>
            /// <param name="fadeTime"></param>
            public void ChangeToSub(float volume = 1.0f, float fadeTime = 1.0f)
            {
                // A running transition is stopped partway and its sources swapped back, as Play
                // does.
                if (currentPlayRequest != null)
                {
                    GameSoundManager.I.StopCoroutine(currentPlayRequest.changeCoroutine);
                    GameSoundManager.I.StopCoroutine(currentPlayRequest.fadeCoroutine);
                    ReplaceAudioSource(ref mainBgmAudioSource, ref subBgmAudioSource);
                    if (!currentPlayRequest.currentToSub) { subBgmAudioSource = null; }
                }

                // With nothing kept in the sub slot there is nothing to switch to, so the BGM
                // simply fades out.
                if (subBgmAudioSource == null) { this.StopBgm(); return; }
                // A kept source is rerouted and silenced, but its clip and pitch stay as they
                // were. Whether it restarts is left to FadeInCurrentBGM, which restarts it only if
                // it is no longer playing.
                if (subBgmAudioSource.clip != null)
                {
                    this.subBgmAudioSource.outputAudioMixerGroup = mixerGroup;
                    this.subBgmAudioSource.volume = 0;
                    this.subBgmAudioSource.loop = true;
                }

                currentPlayRequest = new BgmPlayRequest
                {
                    audioClip = subBgmAudioSource.clip,
                    currentToSub = true,
                };

                // Passing true keeps the current main playing silently in the sub slot, so
                // repeated calls alternate between the two tracks.
                currentPlayRequest.changeCoroutine = GameSoundManager.I.StartCoroutine(ChangeBGM(volume, fadeTime, true));
            }

            /// <summary>
            /// ボリュームを変更する
            /// </summary>
            /// <param name="volume"></param>
            public void ChangeVolume(float volume = 1.0f)
            {
                // Both sources change at once; a fade that is still running writes its own value
                // again on its next frame.
                if (mainBgmAudioSource != null) { mainBgmAudioSource.volume = volume; }
                if (subBgmAudioSource != null) { subBgmAudioSource.volume = volume; }
            }

            public void StopBgm(float fadeTime = 1.0f)
            {
                // A running transition is stopped and its incoming source faded out too. The fades
                // stop and clear the clips of the sources dropped here.
                if (currentPlayRequest != null)
                {
                    GameSoundManager.I.StopCoroutine(currentPlayRequest.changeCoroutine);
                    GameSoundManager.I.StopCoroutine(currentPlayRequest.fadeCoroutine);
                    // Because ChangeBGM was stopped partway, sub still holds the incoming source;
                    // it is faded out here and its clip is cleared.
                    GameSoundManager.I.StartCoroutine(FadeOutCurrentBGM(subBgmAudioSource, fadeTime, false));
                    subBgmAudioSource = null;
                    currentPlayRequest = null;
                }
                // The coroutine keeps its own reference to the source, so the field can be cleared
                // right away. A null main makes the fade end at once.
                GameSoundManager.I.StartCoroutine(FadeOutCurrentBGM(mainBgmAudioSource, fadeTime, false));
                mainBgmAudioSource = null;
            }

            #region 内部実装

            /// <summary>
            /// Runs the fade-out and the fade-in side by side and waits for both before sub becomes
            /// main. With fadeTime 1, for example, main goes from its current volume to 0 while sub
            /// goes from 0 to volume over the same second. Clearing currentPlayRequest at the end
            /// marks that no transition is running, which lets Play skip a clip that is already on
            /// main.
            /// </summary>
            IEnumerator ChangeBGM(float volume, float fadeTime, bool currentToSub)
            {
                var fadeOut = GameSoundManager.I.StartCoroutine(FadeOutCurrentBGM(mainBgmAudioSource, fadeTime, currentToSub));
                currentPlayRequest.fadeCoroutine = GameSoundManager.I.StartCoroutine(FadeInCurrentBGM(subBgmAudioSource, fadeTime, currentToSub, volume));
                yield return fadeOut;    // フェードアウトが終わるまでまつ
                yield return currentPlayRequest.fadeCoroutine;
                ReplaceAudioSource(ref mainBgmAudioSource, ref subBgmAudioSource);
                if (!currentToSub)
                {
                    subBgmAudioSource = null;
                }
                currentPlayRequest = null;
            }

            /// <summary>
            /// Lowers the volume linearly from where it starts: from 0.8 with a duration of 2, it
            /// is 0.4 after one second. Mathf.Lerp clamps t, so an overshooting last frame still
            /// lands on 0. A duration of 0 or less skips the loop. With currentToSub true the
            /// source keeps playing silently with its clip; otherwise it is stopped and its clip is
            /// cleared.
            /// </summary>
            IEnumerator FadeOutCurrentBGM(AudioSource targetSource, float fadeOutDuration, bool currentToSub, Action fadeOutCompleted = null)
            {
                if (targetSource == null) { yield break; }
                var fadeTimer = 0f;
                var volume = targetSource.volume;
                while (fadeTimer < fadeOutDuration)
                {
                    fadeTimer += Time.deltaTime;
                    targetSource.volume = Mathf.Lerp(volume, 0f, fadeTimer / fadeOutDuration);
                    yield return null;
                }
                targetSource.volume = 0;
                if (!currentToSub)
                {
                    targetSource.Stop();
                    targetSource.clip = null;
                }
                fadeOutCompleted.InvokeIfNotNull();
            }

            /// <summary>
            /// A kept source that is still playing resumes without restarting; any other source
            /// starts from the beginning. A target volume of 0 or less skips the ramp. The final
            /// assignment makes the volume exact whatever the last frame's step was.
            /// </summary>
            IEnumerator FadeInCurrentBGM(AudioSource targetSource, float fadeInDuration, bool currentToSub, float volume, Action fadeInCompleted = null)
            {
                if (targetSource == null) { yield break; }

                if (!currentToSub || !targetSource.isPlaying)
                {
                    targetSource.Play();
                }

                var fadeTimer = 0f;
                if (volume > 0.0f)
                {
                    while (fadeTimer < fadeInDuration)
                    {
                        fadeTimer += Time.deltaTime;
                        targetSource.volume = Mathf.Lerp(0f, volume, fadeTimer / fadeInDuration);
                        yield return null;
                    }
                }

                targetSource.volume = volume;
            }

            /// <summary>
            /// Swaps through ref, so the two fields themselves are exchanged.
            /// </summary>
            void ReplaceAudioSource(ref AudioSource main, ref AudioSource sub)
            {
                var tmp = main;
                main = sub;
                sub = tmp;
            }

            #endregion
        }

        /// <summary>
        /// 一般系のミキサー（SE用）を管理するクラス
        /// </summary>
        public class AudioMixerGroupController
        {
            /// <summary>
            /// ミキサー
            /// </summary>
            AudioMixerGroup mixerGroup;

            /// <summary>
            /// インスタンス作成
            /// </summary>
            /// <param name="audioMixerGroup"></param>
            /// <returns></returns>
            public static AudioMixerGroupController Create(AudioMixerGroup audioMixerGroup)
            {
                return new AudioMixerGroupController(audioMixerGroup);
            }

            AudioMixerGroupController(AudioMixerGroup audioMixerGroup)
            {
                mixerGroup = audioMixerGroup;
            }

            /// <summary>
            /// 指定したオーディオを再生する
            /// </summary>
            /// <param name="audioClip"></param>
            /// <param name="volume"></param>
            /// <param name="pitch"></param>
            /// <returns></returns>
            public AudioSource Play(AudioClip audioClip, float volume, float pitch)
            {
                // Each call takes its own pooled source, so overlapping plays do not share one
                // source. The source is returned so the caller can stop or adjust it.
                var audioObj = GameSoundManager.AudioSourcePool.I.Get();
                audioObj.clip = audioClip;
                audioObj.outputAudioMixerGroup = mixerGroup;
                audioObj.volume = volume;
                audioObj.pitch = pitch;
                audioObj.loop = false;
                audioObj.Play();
                return audioObj;
            }

            /// <summary>
            /// 指定したオーディオをループ再生する
            /// </summary>
            /// <param name="audioClip"></param>
            /// <param name="volume"></param>
            /// <param name="pitch"></param>
            /// <param name="loopTime"></param>
            /// <returns></returns>
            public AudioSource PlayLoop(AudioClip audioClip, float volume, float pitch, float loopTime = -1f)
            {
                var audioObj = GameSoundManager.AudioSourcePool.I.Get();
                audioObj.clip = audioClip;
                audioObj.outputAudioMixerGroup = mixerGroup;
                audioObj.volume = volume;
                audioObj.pitch = pitch;
                audioObj.loop = true;
                // A positive loopTime is passed to GameSoundManager.CallWaitForSeconds together
                // with a callback that stops the source. The default of -1 schedules nothing, so
                // the loop runs until the caller stops the returned source.
                if (loopTime > 0)
                {
                    GameSoundManager.I.CallWaitForSeconds(loopTime, () =>
                    {
                        audioObj.Stop();
                    });
                }
                audioObj.Play();
                return audioObj;
            }
        }
    }
}
