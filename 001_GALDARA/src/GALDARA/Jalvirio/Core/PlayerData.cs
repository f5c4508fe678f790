/*
 * Holds one save slot's progress: coins, clear and failure counts, chapter progress, flag lists
 * and the in-game run data. A run starts with CreateIngameData and ends with
 * ClearStageApplyIngameData or FailToClearIngameData, which update the counters, drop the run data
 * and save. The progress dictionaries are wrapped in JsonDictionary fields that share the same
 * Dictionary instance, so edits made through AdjustCharaProgress and AddBuildingProgress are
 * written on serialization. Load restores that sharing after reading JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
namespace GALDARA.Jalvirio.Core
{
	[Serializable]
	public class PlayerData
	{
		/// <summary>
		/// This is not serialized; Load sets it. A freshly constructed object keeps 0, so Save()
		/// then writes to slot "0".
		/// </summary>
		public int SaveSlotIndex { get; private set; }

		[SerializeField]
		private CharaData charaData = new CharaData();

		public CharaData CharaData { get { return this.charaData; } }

		[SerializeField]
		private JsonDictionary<CharaType, int> charaProgressDicSaveData;

		[SerializeField]
		private JsonDictionary<BuildingType, int> buildingProgressDicSaveData;

		[SerializeField]
		private	int coin;

		public int Coin { get { return this.coin; } }

		public void SetCoin(int coin)
		{
			this.coin = coin;
		}

		/// <summary>イージークリア回数</summary>
		[SerializeField]
		private int clearEasyCount;

		public	int ClearEasyCount { get { return this.clearEasyCount; } }

		/// <summary>ノーマルクリア回数</summary>
		[SerializeField]
		private int clearNormalCount;

		public	int ClearNormalCount { get { return this.clearNormalCount; } }

		/// <summary>ハードクリア回数</summary>
		[SerializeField]
		private int clearHardCount;

		public int ClearHardCount { get { return this.clearHardCount; } }

		/// <summary>失敗回数</summary>
		[SerializeField]
		private	int failedCount;

		public	int FailedCount { get { return this.failedCount; } }

		/// <summary>合計クリア数</summary>
		public	int ClearTotalCount { get { return (ClearEasyCount + ClearNormalCount + ClearHardCount); } }

		[SerializeField]
		private IngameTempData ingameTempData;

		public IngameTempData IngameData { get { return this.ingameTempData; } }

		/// <summary>
		/// This is the runtime view of the progress values. The constructor and Load point it at
		/// the same object the save wrapper holds.
		/// </summary>
		private Dictionary<CharaType, int> charaProgressDic = new Dictionary<CharaType, int>();

		private Dictionary<BuildingType, int> buildingProgressDic = new Dictionary<BuildingType, int>();

		[SerializeField]
		private List<string> selectionFlagList = new List<string>();

		//会話フラグ一覧
		[SerializeField]
		private List<string> talkReadFlagList = new List<string>();

		// 現在の章でのステージクリア状況
		// 0:Easy 1:Normal 2:Hard
		[SerializeField]
		public int[] CurrentChapterClearStageProgress = new int[3];

		// 現在の章
		[SerializeField]
		public int CurrentChapter = 1;

		// 現チャプターの失敗回数
		[SerializeField]
		public int CurrentChapterFaildCount = 0;

		public bool BattleClear = false;

		public PlayerData()
		{
			// 辞書初期化
			this.charaProgressDic = new Dictionary<CharaType, int>(4);
			// Adds one zero entry per enum name by casting the index to the enum, so it relies on
			// values numbered 0, 1, 2 and so on. With CharaType holding only Mao, this yields
			// {Mao: 0}.
			for (var i = 0; i < Enum.GetNames(typeof(CharaType)).Length; i++)
			{
				this.charaProgressDic.Add((CharaType)i, 0);
			}
			this.charaProgressDicSaveData = new JsonDictionary<CharaType, int>(this.charaProgressDic);

			// 辞書初期化
			this.buildingProgressDic = new Dictionary<BuildingType, int>(4);
			for (var i = 0; i < Enum.GetNames(typeof(BuildingType)).Length; i++)
			{
				this.buildingProgressDic.Add((BuildingType)i, 0);
			}
			this.buildingProgressDicSaveData = new JsonDictionary<BuildingType, int>(this.buildingProgressDic);

			// 文字列配列を初期化
			this.selectionFlagList = new List<string>(32);

			// 会話既読リストを初期化
			this.talkReadFlagList = new List<string>(32);

			// ダンジョン再チャレンジフラグ
			this.CurrentChapterClearStageProgress = new int[3];
			for (int i = 0; i < this.CurrentChapterClearStageProgress.Length; ++i)
			{
				this.CurrentChapterClearStageProgress[i] = 0;
			}

			// 現時点ではプレイヤーデータを初期生成する時は1章から
			this.CurrentChapter = 1;
		}

		public enum CharaType
		{
			Mao,
		}


		public void UseCoin(int coin)
		{
			this.coin -= coin;
		}


		public void CreateIngameData(MapDifficulty difficulty)
		{
			this.ingameTempData = new IngameTempData(difficulty, this.CharaData);
			ingameTempData.InitMapData();
		}

		public void ClearStageApplyIngameData()
		{
			// 装備をしてユニーク装備がないか
			var checkCharaEquips = this.ingameTempData.CharaData.HoldItemDatas.Where(t => t.Rarity == ItemRarity.Unique).Select(t => t.ID).ToList();
			// 現在の指揮官装備からの不足を補填する
			for (int i = 0; i < charaData.HoldItems.Length; i++)
			{
				// Removes one matching ID per held item, so duplicates survive. For example, run
				// uniques [A, A, B] with held items [A, C] leave [A, B], which the next loop gives
				// back through GetItem.
				if (checkCharaEquips.Contains(charaData.HoldItems[i]))
				{
					checkCharaEquips.Remove(charaData.HoldItems[i]);
				}
			}
			// 穴埋め
			for (int i = 0; i < checkCharaEquips.Count; i++)
			{
				charaData.GetItem(checkCharaEquips[i]);
			}

			// クリア回数カウント。各難度クリア
			switch (this.ingameTempData.SelectDifficulty)
			{
			case MapDifficulty.Easy: ++this.clearEasyCount;   break;
			case MapDifficulty.Normal: ++this.clearNormalCount; break;
			case MapDifficulty.Hard: ++this.clearHardCount;   break;
			}

			// ダンジョン再チャレンジしていいか、段階で分岐する
			CurrentChapterClearStageProgress[(int)ingameTempData.SelectDifficulty]++;

			// 最後に一時データ削除
			this.ingameTempData = null;

			this.BattleClear = true;

			Save();
		}

		public void FailToClearIngameData(bool penaltyCoin = true)
		{
			this.CurrentChapterFaildCount++;
			++this.failedCount;
			if (penaltyCoin)
			{
				// Halves the coins, rounding up: 7 becomes CeilToInt(3.5) = 4, 1 stays 1 and 0
				// stays 0.
				this.coin = Mathf.CeilToInt(this.Coin * 0.5f);
			}
			this.ingameTempData = null;

			this.BattleClear = false;

			Save();
		}

		public int GetBuildingProgress(BuildingType buildingType)
		{
			if (this.buildingProgressDic.ContainsKey(buildingType))
			{
				return this.buildingProgressDic[buildingType];
			}
			return 0;
		}

		public int GetCharaProgress(CharaType charaType)
		{
			if (this.charaProgressDic.ContainsKey(charaType))
			{
				return this.charaProgressDic[charaType];
			}
			return 0;
		}

		/// <summary>キャラ好感度加算</summary>
		public void AdjustCharaProgress(CharaType charaType, int progressOffSet)
		{
			// キャラ進捗度を調整する
			if (!this.charaProgressDic.ContainsKey(charaType))
			{
				// An absent key is added with the offset as its starting value, the same result as
				// adding to 0.
				this.charaProgressDic.Add(charaType, progressOffSet);
			}
			else
			{
				this.charaProgressDic[charaType] += progressOffSet;
			}
		}

		/// <summary>建造進捗加算</summary>
		public void AddBuildingProgress(BuildingType buildingType, int progressOffSet)
		{
			// 建物建設状況を調整する
			if (!this.buildingProgressDic.ContainsKey(buildingType))
			{
				this.buildingProgressDic.Add(buildingType, progressOffSet);
			}
			else
			{
				this.buildingProgressDic[buildingType] += progressOffSet;
			}
		}

		/// <summary>フラグ情報取得</summary>
		public bool GetSelectionFlag(string flagName)
		{
			// 与えられた文字列が現在の辞書に存在するとき
			if(this.selectionFlagList.Contains(flagName))
			{
				return true;
			}
			return false;
		}

		/// <summary>フラグセット</summary>
		public void SetSelectionFlag(string flagName)
		{
			// 与えられた文字列が現在の辞書に存在してる
			if(this.selectionFlagList.Contains(flagName))
			{
				return;
			}
			// Keeps the list free of duplicates, so each flag name appears once.
			this.selectionFlagList.Add(flagName);
		}

		#region 未使用
		public void SetTalkIsRead(string talkAssetName)
		{
			// 該当要素が会話既読フラグリストに登録されていないとき
			if(!this.talkReadFlagList.Contains(talkAssetName))
			{
				// 現フラグリストに登録
				this.talkReadFlagList.Add(talkAssetName);
			}
		}

		public void RemoveTalkFlag(string flagName)
		{
			if (this.talkReadFlagList.Contains(flagName))
			{
				this.talkReadFlagList.Remove(flagName);
			}
		}

		public	bool GetTalkIsRead(string talkAssetName)
		{
			// 現フラグリストに登録されている
			if(this.talkReadFlagList.Contains(talkAssetName))
			{
				return true;
			}
			return false;
		}
		#endregion

		// ダンジョン・チャレンジフラグ解除
		public void SetChapterClear()
		{
			// 章を進める
			CurrentChapter++;

			// 新規章でのクリア進行度をリセット
			for (int i = 0; i < CurrentChapterClearStageProgress.Length; ++i)
			{
				CurrentChapterClearStageProgress[i] = 0;
			}
			
			CurrentChapterFaildCount = 0;
		}

		public void Save()
		{
			Save(this.SaveSlotIndex);
		}

		public void Save(int index)
		{
			// Stores the JSON under the key "Player:<index>" and then flushes every cached value
			// in SaveDataUtility, not just this one.
			SaveDataUtility.SetData(GameSetting.SaveData.SaveDataType.Player, index.ToString(), this);
			SaveDataUtility.Save();
		}

		public static PlayerData Load(int index)
		{
			var data = SaveDataUtility.GetData<PlayerData>(GameSetting.SaveData.SaveDataType.Player, index.ToString());
			// Discards a run whose map did not come back from deserialization, so it is not
			// resumed.
			if (data.ingameTempData != null && data.ingameTempData.Map == null)
			{
				data.ingameTempData = null;
			}
			data.SaveSlotIndex = index;


			// charaProgressDic 初期化
			data.charaProgressDic = data.charaProgressDicSaveData.Dictionary;
			data.buildingProgressDic = data.buildingProgressDicSaveData.Dictionary;

			return data;
		}

		public static bool CheckExists(int index)
		{
			// Reading through SaveDataUtility also caches the stored string, or an empty default,
			// as a side effect.
			return SaveDataUtility.CheckDataExists<PlayerData>(GameSetting.SaveData.SaveDataType.Player, index.ToString());
		}
	}
}
