// The InGameMain scene (the dungeon run): its managers, the map's layout and direction, and the parts every stage screen shares
// (the stage screens' layouts and directions are in Scenes.Battle.cs and Scenes.Stages.cs).
using System;
using System.Linq;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static partial class Scenes
    {
        static partial void RegisterRun()
        {
            // Merge copies Run, the map pictures, Battle and Stages in that order, so for a key in
            // several tables the last one written wins. MapSprites() runs inside the builder, so
            // the sprites are loaded anew at each build, while the static tables are shared.
            SceneManager.SetBuilder("InGameMain", _ => Filler.Root<InGameMainScene>(Merge(Run, MapSprites(), Battle, Stages)));
        }

        /// <summary>The map's pictures, named after what they show: stage types, and a stage's state.</summary>
        private static SceneTable MapSprites()
        {
            // Resources.Load gives null when no sprite of that name is under a Resources/Map
            // folder, and that null is stored as it is.
            Sprite Picture(string name) => Resources.Load<Sprite>("Map/" + name);
            // Enum.GetNames lists names in order of value, so icon i belongs to the stage type of
            // value i only while the values run 0, 1, 2 without gaps; each type needs a Map sprite
            // with its exact name.
            var icons = Enum.GetNames(typeof(StageDataBase.StageType)).Select(Picture).ToArray();
            return new SceneTable
            {
                ["InGameMapStage.stageIconSprites"] = icons,
                ["InGameMapRootSelectButton.stageIconSprites"] = icons,
                ["InGameMapStage.clearSprite"] = Picture("Passed"),
                ["InGameMapStage.inStageSprite"] = Picture("Here"),
                ["InGameMapStage.selectableSprite"] = Picture("Selectable"),
                ["InGameMapStage.normalSprite"] = Picture("Ahead"),
            };
        }

        /// <summary>
        /// The stageTypeName keys below are kept in a fixed written order, not built from StageType
        /// as the icons are, so adding a stage type changes the icons but not that list.
        /// </summary>
        private static readonly SceneTable Run = new SceneTable
        {
            ["GameSceneBase.uiManager"] = typeof(InGameMainSceneUiManager),
            ["GameSceneBase.modelManager"] = typeof(InGameMainSceneModelManager),
            ["SceneUiManagerBase.uiFader"] = typeof(GameCommonFader),
            ["InGameMainSceneUiManager.uiLayoutPrefabs.Main"] = typeof(InGameMainLayout),
            ["InGameMainSceneModelManager.directionPrefabs.Main"] = typeof(IngameSceneMainDirection),
            // Slots that every stage screen shares.
            ["UiLayoutBase.uiPartsPrefabs.IngameLocationDisplayParts"] = typeof(LocationDisplayParts),
            ["UiLayoutBase.uiPartsPrefabs.IngameCoinDisplayParts"] = typeof(PlayerCoinDisplayParts),
            ["UiLayoutBase.uiPartsPrefabs.IngameMenuButtonParts"] = typeof(SystemSettingButtonParts),
            ["SystemSettingButtonParts:label"] = "Option",
            ["SystemSettingDialog:label"] = "Option",
            // The map.
            ["InGameMainLayout.uiPartsPrefabs.IngameHpDisplayParts"] = typeof(InGameBattlePlayerHpParts),
            ["InGameMainLayout.uiPartsPrefabs.IngameMapDisplayParts"] = typeof(InGameMapDisplayParts),
            ["InGameMainLayout.uiPartsPrefabs.IngameMapSelectListParts"] = typeof(InGameMapRootSelectButtonListParts),
            ["InGameMapRootSelectButton.stageTypeName"] = new[]
            {
                MessageType.StageType_Start, MessageType.StageType_MonsterNormal, MessageType.StageType_MonsterElite, MessageType.StageType_MonsterBoss,
                MessageType.StageType_Rest, MessageType.StageType_Shop, MessageType.StageType_Event, MessageType.StageType_Treasure, MessageType.StageType_Random,
            },
        };
    }
}
