/*
 * Holds a character's stats, held items and six skill slots, and applies item effects to them.
 * CharaData is the lasting base, and IngameCharaData adds current HP for a run; ApplyItemEffect
 * checks for that subclass at runtime, so one effect path updates either. Item and skill ids are
 * looked up through GameDataManager on every access rather than cached.
 */
namespace GALDARA.Jalvirio.Core
{
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using UnityEngine;
	using GALDARA.Jalvirio.Core;

	[Serializable]
	public class CharaData
	{
		public const int SKILL_SLOT_COUNT = 6;

		public const int DefaultHP = 100;
		public const int DefaultCost = 3;
		public const int DefaultSkillUseCountPlus = 0;

		/// <summary>
		/// Field initializers run before this body, so DefaultSkillSlot is already filled. Copying
		/// its values gives each instance its own array, so later slot writes never change the
		/// defaults.
		/// </summary>
		public CharaData()
		{
			SkillSlot = new int[SKILL_SLOT_COUNT];
			Array.Copy(DefaultSkillSlot, SkillSlot, SKILL_SLOT_COUNT);
		}

		public int Hp = DefaultHP;
		public int Cost = DefaultCost;
		public int SkillUseCountPlus = DefaultSkillUseCountPlus;

		/// <summary>
		/// Each value is a skill id and 0 marks an empty slot; the counting and lookup members
		/// below treat only positive values as held skills.
		/// </summary>
		public int[] SkillSlot;
		public int[] HoldItems = new int[0];


		public readonly int[] DefaultSkillSlot = new int[SKILL_SLOT_COUNT] { 1, 7, 49, 0, 0, 0 };
		public readonly int[] PowerUpSkillSlot = new int[SKILL_SLOT_COUNT] { 3, 7, 49, 0, 0, 0 };


		public ItemData[] HoldItemDatas
			=> HoldItems.Select(t => { GameDataManager.I.TryGetItem(t, out var data); return data; }).ToArray();

		/// <summary>
		/// A duplicate id returns early, so passive effects are applied at most once per item. Only
		/// Passive and None effects are applied on pickup.
		/// </summary>
		public void GetItem(int itemId)
		{
			if (HoldItems.Contains(itemId)) return;

			var temp = new List<int>(HoldItems);
			temp.Add(itemId);
			HoldItems = temp.ToArray();

			GameDataManager.I.TryGetItem(itemId, out var item);
			if (item != null)
			{
				foreach (var effect in item.ItemEffects)
				{
					if (effect.EffectType == ItemEffectType.Passive || effect.EffectType == ItemEffectType.None)
					{
						ApplyItemEffect(effect);
					}
				}
			}
		}

		/// <summary>持ち物からパッシブの効果ありますか</summary>
		public bool HasTargetEffectItem(ItemEffectTarget itemEffectTarget)
			=> HoldItemDatas.Any(t => t.ItemEffects.Any(d => d.EffectTarget == itemEffectTarget));


		/// <summary>持ち物からパッシブの効果ありますか</summary>
		public bool HasTargetEffectItemValue(ItemEffectTarget itemEffectTarget, float value)
			=> HoldItemDatas.Any(t => t.ItemEffects.Any(d => d.EffectTarget == itemEffectTarget && d.EffectValue == value));

		/// <summary>
		/// EffectValue is cast to int, so any fraction is dropped. MaxHP raises the cap and, during
		/// a run, current HP by the same amount: Hp 100 and CurrentHp 60 with +20 give 120 and 80.
		/// HealHp does nothing outside a run. DefaultSkillPowerUp overwrites all six slots, learned
		/// skills included.
		/// </summary>
		public void ApplyItemEffect(ItemData.ItemEffect itemEffect)
		{
			switch (itemEffect.EffectTarget)
			{
				case ItemEffectTarget.MaxHP:
				{
					Hp += (int)itemEffect.EffectValue;
					var ingameData = this as IngameCharaData;
					if (ingameData != null)
					{
						ingameData.CurrentHp += (int)itemEffect.EffectValue;
					}
					UiEventNotificationCenter.I.Dispatch(UiEventNotificationCenter.EventName.CharaHpChangedEvent);
					break;
				}
				case ItemEffectTarget.MaxCost:
				{
					Cost += (int)itemEffect.EffectValue;
					break;
				}
				case ItemEffectTarget.Coin:
				{
					// The value is negated, so a positive EffectValue reaches UseCoin as a
					// negative amount.
					GameDataManager.I.Player.UseCoin(-(int)itemEffect.EffectValue);
					break;
				}
				case ItemEffectTarget.HealHp:
				{
					var ingameData = this as IngameCharaData;
					if (ingameData != null)
					{
						ingameData.Heal((int)itemEffect.EffectValue);
					}
					break;
				}
				case ItemEffectTarget.UseSkillCount:
				{
					SkillUseCountPlus += (int)itemEffect.EffectValue;
					break;
				}
				case ItemEffectTarget.DefaultSkillPowerUp:
				{
					// 初期スキルを強化
					Array.Copy(PowerUpSkillSlot, SkillSlot, SKILL_SLOT_COUNT);
					break;
				}
				default:
				{
					break;
				}
			}
		}

		public int[] HoldSkills
			=> SkillSlot.ToArray();

		/// <summary>すべてのスキルIDを取得</summary>
		public int[] HoldAllSkills
		{
			get
			{
				// Adds ID minus one for each non-empty slot whose skill has NextLevelSkillId 0,
				// then appends all six slot values, empty ones included. Slots {3,7,49,0,0,0},
				// with only skill 3 having NextLevelSkillId 0, give {2,3,7,49,0,0,0}.
				var skills = SkillSlot.Where(t => t != 0)
					.Select(t => { GameDataManager.I.TryGetPlayerSkill(t, out var data); return data; })
					.Where(t => t.NextLevelSkillId == 0)
					.Select(t => t.ID - 1)
					.ToList();

				skills.AddRange(SkillSlot);

				return skills.ToArray();
			}
		}

		public SkillData[] HoldSkillDatas
			=> HoldSkills.Where(t => t != 0).Select(t => { GameDataManager.I.TryGetPlayerSkill(t, out var data); return data; }).ToArray();

		public SkillData[] HoldAllSkillDatas
			=> HoldAllSkills.Select(t => { GameDataManager.I.TryGetPlayerSkill(t, out var data); return data; }).ToArray();

		/// <summary>現在の使用スキル数</summary>
		public int SkillUseableCount => SkillSlot.Count(t => t > 0);

		/// <summary>スキルを獲得できますか</summary>
		public bool SkillCanGetSkill => SkillUseableCount < SkillSlot.Length;

		/// <summary>スキルスロットからスキルを探し、スロットの配置値を返す</summary>
		public int GetSkillSlotFormID(int skillId)
		{
			// Array.FindIndex returns -1 when no slot holds the id.
			return Array.FindIndex(SkillSlot, t => t == skillId);
		}

		/// <summary>空きスロットの配置値を返す</summary>
		public int GetEmptySlotPosition()
		{
			// Returns -1 when all six slots are filled.
			return Array.FindIndex(SkillSlot, t => t == 0);
		}

		/// <summary>ある空きスロットに新しいスキルを付ける</summary>
		public void LearnNewSkill(int skillId, int slotIndex)
		{
			// Overwrites the slot without checks; callers choose the index, for example from
			// GetEmptySlotPosition.
			SkillSlot[slotIndex] = skillId;
		}

		/// <summary>目標のスキルが持っていますか</summary>
		public bool HasTargetSkill(int skillId) =>
			HoldSkillDatas.Find(t => t.ID == skillId) != null;

		/// <summary>スキルスロットからスキルデータを呼び出す</summary>
		/// <param name="slotIndex">スロットの配置値</param>
		public SkillData GetHoldSkillData(int slotIndex)
		{
			// Indices past the last slot and empty slots return null without a lookup.
			if (slotIndex >= SKILL_SLOT_COUNT || SkillSlot[slotIndex] <= 0)
				return null;

			GameDataManager.I.TryGetPlayerSkill(SkillSlot[slotIndex], out var skillData);
			return skillData;
		}

		/// <summary>スキルスロットからスキルデータを呼び出す</summary>
		public SkillData[] GetHoldSkillDatas()
		{
			var temp = new List<SkillData>(SKILL_SLOT_COUNT);
			for (int i = 0; i < SKILL_SLOT_COUNT; i++)
			{
				var skill = GetHoldSkillData(i);
				if (skill != null) temp.Add(skill);
			}
			return temp.ToArray();
		}
	}

	[Serializable]
	public class IngameCharaData : CharaData
	{
		public IngameCharaData() : base()
		{
		}

		[SerializeField] int currentHp;

		public int CurrentHp
		{
			get { return currentHp; }
			set
			{
				currentHp = value;
				if (UiEventNotificationCenter.IsValid)
				{
					UiEventNotificationCenter.I.Dispatch(UiEventNotificationCenter.EventName.CharaHpChangedEvent);
				}
			}
		}

		/// <summary>
		/// The floor at 0 is applied after subtracting, so when damage overshoots, the setter and
		/// its UI event run twice.
		/// </summary>
		public void Damage(int damage)
		{
			CurrentHp -= damage;
			if (CurrentHp <= 0)
			{
				CurrentHp = 0;
			}
		}

		public void Heal(int hp)
		{
			CurrentHp += hp;
			// The result is clamped to 0..Hp, so healing never exceeds the current maximum.
			CurrentHp = Mathf.Clamp(CurrentHp, 0, Hp);
		}

		/// <summary>
		/// 割合値で回復
		/// </summary>
		/// <param name="rate">100%で1.0f</param>
		public void HealP(float rate)
		{
			// The share is rounded up: Hp 105 at rate 0.1 heals ceil(10.5) = 11, and the total is
			// then clamped to Hp.
			CurrentHp += Mathf.CeilToInt(Hp * rate);
			CurrentHp = Mathf.Clamp(CurrentHp, 0, Hp);
		}
	}
}
