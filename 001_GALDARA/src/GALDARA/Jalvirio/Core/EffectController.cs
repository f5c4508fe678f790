/*
 * Plays a one-shot effect each time the object is enabled. OnEnable builds a mode object from the
 * serialized effectMode and calls StartPlayParticleSystems, which hands the effectSE IDs to
 * PlaySE, calls SetActiveCheck(true) and starts a coroutine whose ending depends on the mode.
 * NormalMode ends at once and leaves the object alone. AutoDisableMode and AutoDestroyMode poll
 * until every particle system is stopped, then call SetActiveCheck(false) or destroy the object.
 * TimerMode calls SetActiveCheck(false) after effectPlayTime seconds. The mode objects keep their
 * coroutine in the owner's effectPlayCoroutine, so a restart replaces the old watcher.
 */
using UnityEngine;
using System;
using System.Collections;
using static GameSetting.Sound;

namespace GALDARA.Jalvirio.Core
{

	public class EffectController : MonoBehaviour,IVocal
	{
		/// <summary>
		/// Returns the serialized array itself rather than a copy.
		/// </summary>
		public Audio_ID[] GetUsedAudio()=>effectSE;

		[SerializeField] private Audio_ID[] effectSE = new Audio_ID[0];

		public bool IsPlayingEffect => currentEffectMode.IsPlayingEffect;

		public enum EffectMode
		{
			NormalMode,
			AutoDisableMode,
			AutoDestroyMode,
			TimerMode,
		}

		[SerializeField]
		private EffectMode effectMode = EffectMode.NormalMode;
		[SerializeField, Header("エフェクト流す終了のインターバル"), EfficiencyAttributes.ConditionalField("effectMode", EffectMode.NormalMode, EfficiencyAttributes.ConditionerCompareType.Different)]
		private float checkStopPerTime = 0.5f;
		[SerializeField, Header("エフェクト流す時間（終了後DisActive）"), EfficiencyAttributes.ConditionalField("effectMode", EffectMode.TimerMode)]
		private float effectPlayTime = 1f;

		private Action onEffectPlayOver = null;

		private EffectModeBase currentEffectMode;
		[SerializeField]
		private ParticleSystem[] particleSystems;
		/// <summary>
		/// When the inspector array is null or empty, this falls back to every ParticleSystem under
		/// this object and stores the result, so later reads reuse it unless it came back empty.
		/// </summary>
		private ParticleSystem[] ParticleSystems
		{
			get
			{
				if (this.particleSystems == null || this.particleSystems.Length == 0)
				{
					this.particleSystems = GetComponentsInChildren<ParticleSystem>();
				}
				return this.particleSystems;
			}
		}

		private Coroutine effectPlayCoroutine = null;

		private void OnEnable()
		{
			// The mode is rebuilt from the serialized field on every enable, so a mode set earlier
			// through ChangeEffectMode is replaced here.
			this.ChangeEffectMode(this.effectMode);
			this.currentEffectMode.StartPlayParticleSystems();
		}

		private void OnDestroy()
		{
			if (this.effectPlayCoroutine != null)
			{
				StopCoroutine(this.effectPlayCoroutine);
				this.effectPlayCoroutine = null;
			}
		}

		public void ChangeEffectMode(EffectMode effectMode)
		{
			switch (effectMode)
			{
			case EffectMode.NormalMode:
				this.currentEffectMode = new NormalMode(this);
				break;

			case EffectMode.AutoDisableMode:
				this.currentEffectMode = new AutoDisableMode(this);
				break;


			case EffectMode.AutoDestroyMode:
				this.currentEffectMode = new AutoDestroyMode(this);
				break;


			case EffectMode.TimerMode:
				this.currentEffectMode = new TimerMode(this);
				break;
			}
		}

		private abstract class EffectModeBase
		{
			protected EffectController owner;

			public EffectModeBase(EffectController owner)
			{
				this.owner = owner;
			}

			public virtual void StartPlayParticleSystems()
			{
				//効果音の再生
				if (GameSoundManager.IsValid)
				{
					owner.effectSE.For(SE => GameSoundManager.I.PlaySE(SE, 1f));
				}
				owner.gameObject.SetActiveCheck(true);
				// Stopping the previous watcher first keeps a restart from leaving two coroutines
				// that both act on the object when they finish.
				if (owner.effectPlayCoroutine != null)
				{
					owner.StopCoroutine(owner.effectPlayCoroutine);
				}
				owner.effectPlayCoroutine =	owner.StartCoroutine(this.CheckParticleSystemStoped());
			}

			public bool IsPlayingEffect
			{
				get
				{
					// The result is true when any particle system is not stopped. With no particle
					// systems the loop never runs and the effect counts as not playing.
					var successAllStop = true;
					foreach (var item in owner.ParticleSystems)
					{
						if (!item.isStopped)
						{
							successAllStop = false;
							break;
						}
					}
					return !successAllStop;
				}
			}
		
			protected virtual IEnumerator CheckParticleSystemStoped()
			{
				while (true)
				{
					if (!IsPlayingEffect)
					{
						break;
					}
					yield return GameYielderManager.Get(owner.checkStopPerTime);
				}

				this.OnAllParticleSystemsStoped();
			}

			protected virtual void OnAllParticleSystemsStoped()
			{
				owner.gameObject.SetActiveCheck(false);
			}
		}

		private class NormalMode : EffectModeBase
		{
			public NormalMode(EffectController owner) : base (owner)
			{}

			/// <summary>
			/// This ends without calling OnAllParticleSystemsStoped, so NormalMode never hides or
			/// destroys the object itself.
			/// </summary>
			protected override IEnumerator CheckParticleSystemStoped()
			{
				yield break;
			}
		}

		private class AutoDisableMode : EffectModeBase
		{
			public AutoDisableMode(EffectController owner) : base (owner)
			{}
		}

		private class AutoDestroyMode : EffectModeBase
		{
			public AutoDestroyMode(EffectController owner) : base (owner)
			{}

			protected override void OnAllParticleSystemsStoped()
			{
				GameObject.DestroyImmediate(owner.gameObject);
			}
		}

		private class TimerMode : EffectModeBase
		{
			public TimerMode(EffectController owner) : base (owner)
			{}

			protected override IEnumerator CheckParticleSystemStoped()
			{
				// The particle state is ignored entirely, and the base OnAllParticleSystemsStoped
				// runs after the wait.
				yield return new WaitForSeconds(owner.effectPlayTime);
				this.OnAllParticleSystemsStoped();
			}
		}
	}
}
