/*
 * Plays sound effects, voice clips and background music through the groups of an
 * AudioMixerController, with volumes read from GameDataManager's system settings at call time.
 * Effect and voice clips share one cache keyed by the numeric Audio_ID and are reference counted:
 * LoadSE adds a reference and loads the clip on the first one, and UnloadSE drops one and evicts
 * the clip when none remain. BGM is loaded on request and tracked by its ID, so a repeat request
 * is skipped. The nested AudioSourcePool keeps AudioSource components on this GameObject and
 * reclaims those that stopped playing. Setup must run before other calls, since it creates the
 * caches, the mixer controller and the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using static GameSetting.Sound;

namespace GALDARA.Jalvirio.Core
{
	public class GameSoundManager : MonoBehaviour
	{
		/// <summary>
		/// The Sound reference is a MonoBehaviour, so it converts to bool through Unity's object
		/// check: false when the global manager is invalid or the sound manager has been destroyed.
		/// </summary>
		public static bool IsValid {
			get {
				if (!Singleton<GameGlobalManagerBase>.IsValid()) {
					return false;
				}

				return Singleton<GameGlobalManagerBase>.I.Sound;
			}
		}

		public static GameSoundManager I {
			get {
				if (!Singleton<GameGlobalManagerBase>.IsValid()) {
					return null;
				}

				return Singleton<GameGlobalManagerBase>.I.Sound;
			}
		}

		/// <summary>
		/// Initial capacity of both SE dictionaries; more entries than this still fit.
		/// </summary>
		[SerializeField] private int sePoolCount = 30;

		// SE 載入區
		private Dictionary<uint, AudioClip> loadedSeDic;

		/// <summary>
		/// Last ID passed to PlayBGM, or None after StopBGM; PlayBGM skips a request equal to it.
		/// </summary>
		private BGM_ID currentPlayBgm;

		public BGM_ID CurrentPlayBgm {
			get { return this.currentPlayBgm; }
		}

		public AudioMixerController audioMixerController {
			get;
			private set;
		}

		/// <summary>
		/// Main volume times the channel volume, or 0 when that channel is muted; for example main
		/// 0.8 and BGM 0.5 give 0.4. seVolume and voiceVolume follow the same rule.
		/// </summary>
		private float bgmVolume {
			get {
				return GameDataManager.I.System.GetBgmMute () ? 0f : GameDataManager.I.System.GetMainVolume () * GameDataManager.I.System.GetBgmVolume ();
			}
		}

		private float seVolume {
			get {
				return GameDataManager.I.System.GetSeMute () ? 0f : GameDataManager.I.System.GetMainVolume () * GameDataManager.I.System.GetSeVolume ();
			}
		}

		private float voiceVolume {
			get {
				return GameDataManager.I.System.GetVoiceMute () ? 0f : GameDataManager.I.System.GetMainVolume () * GameDataManager.I.System.GetVoiceVolume ();
			}
		}

        // SE 引用次數區
        private Dictionary<uint, int> seReferenceDic;

        /// <summary>
        /// Until this runs loadedSeDic is null, so PlaySE and PlayVoice return without playing; the
        /// pool's AudioSources are added to this GameObject.
        /// </summary>
        public IEnumerator Setup() {
			this.loadedSeDic = new Dictionary<uint, AudioClip> (this.sePoolCount);
            this.seReferenceDic = new Dictionary<uint, int>(this.sePoolCount);
			this.audioMixerController = new AudioMixerController ();

			AudioSourcePool.I.Init (gameObject);
			yield break;
		}

		void OnDestroy() {
            // SE释放区
            if (seReferenceDic != null) {
                // Iterates the reference counts while UnloadCachedSe changes only loadedSeDic, so
                // the enumerated dictionary is not modified during the loop.
                foreach (var item in seReferenceDic) {
                    UnloadCachedSe((Audio_ID)item.Key);
                }

                loadedSeDic.Clear();
                loadedSeDic = null;
            }

            if (seReferenceDic != null) {
				seReferenceDic.Clear ();
				seReferenceDic = null;
			}

			if (AudioSourcePool.I != null) {
				AudioSourcePool.I.Dispose ();
			}
		}

		public void UpdateBGMVolume() {
			// Both BGM groups get the current level, though PlayBGM and StopBGM here drive only
			// the first.
			this.audioMixerController.Bgm1MixerGroupController.ChangeVolume (bgmVolume);
			this.audioMixerController.Bgm2MixerGroupController.ChangeVolume (bgmVolume);	
		}

		public AudioSource PlaySE(Audio_ID audioId, float originVolume = 1f, float pitch = 1f, bool loop = false, bool environmental = false) {
			// Returns null before Setup, for None, and when the clip is not cached; a clip is
			// cached only once its LoadSE load has finished.
			if (this.loadedSeDic == null || audioId == Audio_ID.None) {
				return null;
			}

			AudioClip targetSeClip = null;
			this.loadedSeDic.TryGetValue ((uint)audioId, out targetSeClip);
			if (targetSeClip == null) {
				Debug.LogErrorFormat ("[GameSoundManager - PlaySE] The SE you want to play has not be loaded.( Audio_ID : {0})", audioId.ToString ());
				return null;
			}

			// For example seVolume 0.4 with originVolume 0.5 plays at 0.2.
			float volume = this.seVolume * originVolume;
			// A loop plays until the caller stops the returned source.
			if (environmental) {
				return loop ? this.audioMixerController.SeEnvironmentGroupController.PlayLoop (targetSeClip, volume, pitch) : this.audioMixerController.SeEnvironmentGroupController.Play (targetSeClip, volume, pitch);
			}

			return loop ? this.audioMixerController.SeMixerGroupController.PlayLoop (targetSeClip, volume, pitch) : this.audioMixerController.SeMixerGroupController.Play (targetSeClip, volume, pitch);
		}

		public void StopBGM()
		{
			this.audioMixerController.Bgm1MixerGroupController.StopBgm (1f);
			// Resetting the ID lets a later PlayBGM of the same track play again.
			this.currentPlayBgm = BGM_ID.None;
		}
			
		public void PlayBGM(BGM_ID bgmId, float pitch = 1f, bool loop = true, bool currentToSub = false, float fadeTime = 1f) {
			
			// Asking for the BGM that is already set does nothing; StopBGM clears it.
			if (this.currentPlayBgm == bgmId) {
				return;
			}

			this.currentPlayBgm = bgmId;
			// The volume is read now, so a settings change before the load finishes is not applied
			// to this track.
			float volume = bgmVolume;
			var controller = this.audioMixerController.Bgm1MixerGroupController;

			// The loading callback below still runs for None.
			if (bgmId == BGM_ID.None) {
				controller.StopBgm(1f);
			}

			// The callback may run after a later PlayBGM call; it still plays this track with the
			// controller and volume captured here.
			SoundUtility.LoadBgmAudioData (bgmId, (BgmData targetBgmData) => {
				controller.Play(targetBgmData.clip, volume, pitch, currentToSub, fadeTime);
			});

		}

		/// <summary>
		/// Voice clips live in the effect cache, so the ID must have been loaded through LoadSE;
		/// None is never cached, so it only logs an error here.
		/// </summary>
		public void PlayVoice(Audio_ID audioId, float pitch = 1f, bool loop = false) {
			if (this.loadedSeDic == null) {
				return;
			}

			AudioClip targetSeClip = null;
			this.loadedSeDic.TryGetValue ((uint)audioId, out targetSeClip);
			if (targetSeClip == null) {
				Debug.LogErrorFormat ("[GameSoundManager - PlayVoice] The Voice you want to play has not be loaded.( Audio_ID : {0})", audioId.ToString ());
				return;
			}

			// Plays at voiceVolume alone, with no per-call volume factor.
			this.audioMixerController.VoiceMixGroupController.Play (targetSeClip, this.voiceVolume, pitch);
		}




        // SE使用區
        public void LoadSE(Audio_ID audioId, Action onComplete = null) {
            // None takes no reference and completes at once.
            if (audioId == Audio_ID.None) {
                DelegateExtensionMethod.InvokeIfNotNull(onComplete);
                return;
            }

            uint key = (uint)audioId;

            // A repeat load only raises the count and calls onComplete at once, even if the first
            // load for this ID has not finished; two LoadSE calls need two UnloadSE calls before
            // the clip is dropped.
            if (this.seReferenceDic != null && this.seReferenceDic.ContainsKey(key)) {
                int referenceCount = 0;
                this.seReferenceDic.TryGetValue(key, out referenceCount);
                this.seReferenceDic[key] = ++referenceCount;

                DelegateExtensionMethod.InvokeIfNotNull(onComplete);
				return;
            }

            // The count is added before the load is started, so that the load's callback finds
            // the ID still loaded unless UnloadSE came first.
            this.seReferenceDic.Add(key, 1);

            // The first reference completes only when the clip load itself reports back.
            this.LoadAndCacheSe(audioId, () => {
                DelegateExtensionMethod.InvokeIfNotNull(onComplete);
            });
        }

        public void LoadSE(Audio_ID[] audioIds, Action onComplete = null) {
            StartCoroutine(this.LoadSeAsync(audioIds, onComplete));
        }

        public void LoadSE(List<Audio_ID> audioIds, Action onComplete = null) {
            StartCoroutine(this.LoadSeAsync(audioIds, onComplete));
        }

        /// <summary>
        /// Starts every load at once and waits for all completion callbacks; an empty list finishes
        /// on the first check. A duplicate ID counts twice, its second callback firing immediately.
        /// </summary>
        public IEnumerator LoadSeAsync(List<Audio_ID> audioIds, Action onComplete = null) {

            int loadedSeCount = 0;
            var waitLoadSe = new WaitUntil(() => {
                return loadedSeCount == audioIds.Count;
            });

            for (int i = 0; i < audioIds.Count; i++) {
                LoadSE(audioIds[i], () => {
                    loadedSeCount++;
                });
            }

            yield return waitLoadSe;

            DelegateExtensionMethod.InvokeIfNotNull(onComplete);
        }

        /// <summary>
        /// Same counting as the List overload, for arrays.
        /// </summary>
        public IEnumerator LoadSeAsync(Audio_ID[] audioIds, Action onComplete = null) {

            int loadedSeCount = 0;
            var waitLoadSe = new WaitUntil(() => {
                return loadedSeCount == audioIds.Length;
            });

            for (int i = 0; i < audioIds.Length; i++) {
                LoadSE(audioIds[i], () => {
                    loadedSeCount++;
                });
            }

            yield return waitLoadSe;

            DelegateExtensionMethod.InvokeIfNotNull(onComplete);
        }

        /// <summary>
        /// Unknown or already released IDs are ignored, so an extra UnloadSE never pushes a count
        /// below zero.
        /// </summary>
        public void UnloadSE(Audio_ID audioId) {

            uint key = (uint)audioId; 

            if (this.seReferenceDic == null || !this.seReferenceDic.ContainsKey(key)) {
                return;
            }

            int referenceCount = 0;
            this.seReferenceDic.TryGetValue(key, out referenceCount);

            // Example: count 2 becomes 1 and is stored back; count 1 becomes 0, and both the count
            // and the cached clip are removed.
            if(--referenceCount <= 0) {
                this.seReferenceDic.Remove(key);
                this.UnloadCachedSe(audioId);

            } else {
                this.seReferenceDic[key] = referenceCount;
            }
        }

        public void UnloadSE(Audio_ID[] audioIds) {

            // Returns before reading the array when Setup has not run.
            if (this.seReferenceDic == null) {
                return;
            }

            audioIds.For((audioId) => {
                this.UnloadSE(audioId);
            });
        }

        public void UnloadSE(List<Audio_ID> audioIds) {

            // Returns before reading the list when Setup has not run.
            if (this.seReferenceDic == null) {
                return;
            }

            audioIds.For((audioId) => {
                this.UnloadSE(audioId);
            });
        }

        private void LoadAndCacheSe(Audio_ID audioId, Action onComplete = null) {

            // This only warns, and the loaded clip below replaces the cached one.
            if (this.loadedSeDic.ContainsKey((uint)audioId)) {
                Debug.LogWarningFormat("[GameSoundManager - LoadAndCacheSe] There is alrealy loaded the se! (audioId = {0})", audioId.ToString());
            }

			// IDs below VoiceEnumStartAt load as sound effects and the rest as voice. Both go into
			// the same cache, unless the ID was unloaded before its load finished.
			if((uint)audioId < VoiceEnumStartAt) {
				// onComplete runs from the load callback whether or not the clip was stored, so
				// LoadSE's caller is told either way.
				SoundUtility.LoadSeAudioData(audioId, (targetSeData) => {
					if (this.seReferenceDic.ContainsKey((uint)audioId)) {
						this.loadedSeDic[(uint)audioId] = targetSeData.Clip;
					}
					DelegateExtensionMethod.InvokeIfNotNull(onComplete);
				});
			} else {
				SoundUtility.LoadVoiceAudioData(audioId, (targetSeData) => {
					if (this.seReferenceDic.ContainsKey((uint)audioId)) {
						this.loadedSeDic[(uint)audioId] = targetSeData.Clip;
					}
					DelegateExtensionMethod.InvokeIfNotNull(onComplete);
				});
			}
        }

        private void UnloadCachedSe(Audio_ID audioId) {

            // Before evicting, the pool reclaims sources that stopped playing and clears their
            // clip; sources still playing keep theirs.
            AudioSourcePool.I.Refresh();

            AudioClip targetSeClip = null;
            this.loadedSeDic.TryGetValue((uint)audioId, out targetSeClip);

            // An ID whose load never finished has nothing to evict.
            if (targetSeClip == null) {
                return;
            }

            this.loadedSeDic.Remove((uint)audioId);
            targetSeClip = null;
        }




        #region AudioSourcePool Class

        /// <summary>
        /// Created on first access to I; Init must run before Get, since it creates the stack and
        /// list and sets the object that new AudioSources are added to.
        /// </summary>
        public class AudioSourcePool : IDisposable {
			
			private static AudioSourcePool instance;

			private Stack<AudioSource> freeAudioSourceStack;
			private List<AudioSource> busyAudioSourceList;

			private GameObject audioSourceRoot;

			public static AudioSourcePool I {
				get {
					if (instance == null) {
						instance = new AudioSourcePool ();
					}
					return instance;
				}
			}

			public void Init(GameObject audioSourceRoot) {
				this.audioSourceRoot = audioSourceRoot;

				freeAudioSourceStack = new Stack<AudioSource> (AudioPoolCount);
				busyAudioSourceList = new List<AudioSource> (AudioPoolCount);

				// AudioPoolCount sources are created up front, all free.
				AddAudioSource (AudioPoolCount);
			}

			/// <summary>
			/// Fallbacks in order: take a free source, otherwise reclaim stopped ones, otherwise
			/// grow the pool; the returned source counts as busy until a Refresh finds it not
			/// playing.
			/// </summary>
			public AudioSource Get() {
				if (freeAudioSourceStack.Count == 0) {
					Refresh ();

					if (freeAudioSourceStack.Count == 0) {
						ResizeStack ();
					}
				}

				AudioSource target = freeAudioSourceStack.Pop ();
				busyAudioSourceList.Add (target);

				return target;
			}

			/// <summary>
			/// Check and reset all AudioSources to default.
			/// </summary>
			public void Refresh() {
				// Finished sources are collected first and moved in a second pass, because
				// removing from busyAudioSourceList while scanning it by index would skip entries.
				List<AudioSource> freeAudioSourceList = new List<AudioSource> (busyAudioSourceList.Count);
				for (int i = 0; i < busyAudioSourceList.Count; i++) {
					if (!busyAudioSourceList [i].isPlaying) {
						freeAudioSourceList.Add (busyAudioSourceList [i]);
					}
				}

				// Reset AudioSource before Add to free stack.
				for (int i = 0; i < freeAudioSourceList.Count; i++) {
					freeAudioSourceList [i].clip = null;

					busyAudioSourceList.Remove (freeAudioSourceList [i]);
					freeAudioSourceStack.Push (freeAudioSourceList [i]);
				}
			}

			/// <summary>
			/// Clears the collections and the static instance; the AudioSource components stay on
			/// the root GameObject.
			/// </summary>
			public void Dispose() {
				if (freeAudioSourceStack != null) {
					freeAudioSourceStack.Clear ();
					freeAudioSourceStack = null;
				}

				if (busyAudioSourceList != null) {
					busyAudioSourceList.Clear ();
					busyAudioSourceList = null;
				}

				instance = null;
			}

			private void ResizeStack() {
				if (freeAudioSourceStack.Count != 0) {
					return;
				}

				// Growth is the busy count plus 10: with 30 sources busy, 40 more are added,
				// giving 70 in all.
				int resizeCount = busyAudioSourceList.Count + 10;
				Debug.LogWarningFormat ("[AudioSourcePool - ResizeStack] There is no AudioSource can use. Add pool count to {0}", resizeCount);
				AddAudioSource (resizeCount);
			}

			private void AddAudioSource(int addCount) {
				for (int i = 0; i < addCount; i++) {
					// Every source is a component on the same root GameObject.
					AudioSource newAudioSource = this.audioSourceRoot.AddComponent<AudioSource> ();
					freeAudioSourceStack.Push (newAudioSource);
				}
			}
		}
		#endregion
	}
}
