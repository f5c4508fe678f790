/*
 * Keeps the state of one run: a copy of the character, the difficulty, map progress, the current
 * map and stage, and the events already seen. After the constructor copies the base character,
 * InitMapData must pick a map before the stage members are read. ChangeToNextMap advances progress
 * and picks again.
 */
namespace GALDARA.Jalvirio.Core
{
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.SceneManagement;
	using UnityEngine.UI;
	using GALDARA.Jalvirio.Core;

	[Serializable]
	public class IngameTempData
	{
		public IngameCharaData CharaData;
		public MapDifficulty SelectDifficulty;
		public MapProgress CurrentProgress;                //そのマップのナンバー
		public int CurrentMapID;
		public int CurrentFormatStageID;
		public bool CurrentStageIsCleared;
		public int CurrentStageDeepth;

		#region MapProgress
		/// <summary>経験したイベントのID</summary>
		public List<int> ExperiencedEventList = new List<int>(32);

		public void AddExperiencedEvent(int eventId) => ExperiencedEventList.Add(eventId);

		public bool ExperiencedEvent(int eventId) => ExperiencedEventList.Contains(eventId);
		#endregion MapProgress

		/// <summary>現在進行中するステージのFormat</summary>
		public MapFormatData CurrentFormatStage
		{
			get
			{
				// Looked up again on every read, unlike the cached Map.
				GameDataManager.I.TryGetMapFormatData(CurrentMapID, out var data);
				return data;
			}
		}

		/// <summary>現在進行中するステージはMapのendステージか</summary>
		public bool CurrentStageIsEnd
			=> CurrentFormatStage.IsEndStage(CurrentFormatStageID);

		/// <summary>現在進行中するステージの設定</summary>
		public MapStageSetting CurrentStage
			=> MapStageSettings.Where(t => t.FormatStageID == CurrentFormatStageID).First();

		public void ChangeToNextMap()
		{
			// Enum arithmetic moves to the next numeric MapProgress value.
			CurrentProgress = CurrentProgress + 1;
			GameDataManager.I.RefreshIngamePoolData();
			InitMapData();
		}

		/// <summary>キャッシュ付きでMap参照を獲得する</summary>
		public MapFormatData Map
		{
			get
			{
				// mapData is private and has no SerializeField, so Unity serialization skips it.
				// After loading, the first read fetches the map again by CurrentMapID.
				if (mapData == null)
				{
					GameDataManager.I.TryGetMapFormatData(CurrentMapID, out mapData);
				}
				return mapData;
			}
		}
		private MapFormatData mapData = null;

		public MapStageSetting[] MapStageSettings;

		#region Map
		[Serializable]
		public class MapStageSetting
		{
			public int FormatStageID;
			public StageDataBase.StageType StageType;
			public string JsonStageData;

			//MapStageに応じて違うStageDataをゲーットする
			public StageDataBase Stage
			{
				get
				{
					// A new object is deserialized on every read, so changes persist only when
					// assigned back through the setter. The three monster types share
					// MonsterStage, and unknown types give null.
					switch (StageType)
					{
						case StageDataBase.StageType.MonsterNormal:
						case StageDataBase.StageType.MonsterElite:
						case StageDataBase.StageType.MonsterBoss:
							return JsonUtility.FromJson(JsonStageData, typeof(MonsterStage)) as MonsterStage;
						case StageDataBase.StageType.Shop:
							return JsonUtility.FromJson(JsonStageData, typeof(ShopStage)) as ShopStage;
						case StageDataBase.StageType.Rest:
							return JsonUtility.FromJson(JsonStageData, typeof(RestStage)) as RestStage;
						default: return null;
					}
				}
				set
				{
					JsonStageData = JsonUtility.ToJson(value);
				}
			}
		}
		#endregion Map

		public IngameTempData(MapDifficulty difficulty, CharaData baseCharaData)
		{
			CharaData = new IngameCharaData();
			CharaData.Hp = baseCharaData.Hp;
			// Both objects share the same array reference. GetItem replaces its own array, so a
			// later pickup by either one does not show up in the other.
			CharaData.HoldItems = baseCharaData.HoldItems;
			Array.Copy(baseCharaData.SkillSlot, CharaData.SkillSlot, baseCharaData.SkillSlot.Length);
			CharaData.CurrentHp = baseCharaData.Hp;
			CharaData.Cost = baseCharaData.Cost;

			SelectDifficulty = difficulty;
			CurrentProgress = MapProgress.One;
		}

		public void InitMapData()
		{
			mapData = GameDataManager.I.GetRandomMapFormat();
			CurrentMapID = mapData.ID;
			MapStageSettings = mapData.GetRandomStage();
			// The run starts on the first format stage, with its cleared flag reset.
			CurrentFormatStageID = mapData.MapFormatStages[0].MapFormatStageID;
			CurrentStageDeepth = mapData.MapFormatStages[0].MapFormatStageDeepth;
			CurrentStageIsCleared = false;
		}
	}
}
