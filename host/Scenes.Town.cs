// The OutGameMain scene (the town): the Home, Shop and difficulty layouts, the Main and Shop directions.
using System.Reflection;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Layout = OutGameMainSceneUiManager.LayoutTypeEnum;

namespace Host
{
    public static partial class Scenes
    {
        static partial void RegisterTown()
        {
            // The class-keyed table builds the scene first, and TownSlots then edits the built
            // objects, so TownSlots can read the layouts and parts that the table made.
            SceneManager.SetBuilder("OutGameMain", _ => TownSlots(Filler.Root<OutGameMainScene>(Town)));
        }

        /// <summary>
        /// Four Home slots share GotoShopParts and three difficulty slots share
        /// GotoDungeonDifficutyParts; since entries here are per class, TownSlots gives each of
        /// those parts its building, difficulty and label.
        /// </summary>
        private static readonly SceneTable Town = new SceneTable
        {
            ["GameSceneBase.uiManager"] = typeof(OutGameMainSceneUiManager),
            ["GameSceneBase.modelManager"] = typeof(OutGameMainSceneModelManager),
            ["SceneUiManagerBase.uiFader"] = typeof(GameCommonFader),
            ["SceneUiManagerBase.uiLayoutPrefabs.Home"] = typeof(OutGameSceneHomeLayout),
            ["SceneUiManagerBase.uiLayoutPrefabs.Shop"] = typeof(OutGameSceneShopLayout),
            ["SceneUiManagerBase.uiLayoutPrefabs.DifficutySelect"] = typeof(OutGameSceneDifficultyLayout),
            ["SceneModelManagerBase.directionPrefabs.Main"] = typeof(OutgameSceneMainDirection),
            ["SceneModelManagerBase.directionPrefabs.Shop"] = typeof(OutgameSceneShopDirection),
            ["UiLayoutBase.uiPartsPrefabs.OptionMenuButtonParts"] = typeof(SystemSettingButtonParts),
            ["UiLayoutBase.uiPartsPrefabs.CoinDisplayParts"] = typeof(PlayerCoinDisplayParts),
            ["OutGameSceneHomeLayout.uiPartsPrefabs.BattleStartButtonParts"] = typeof(GotoDungeonParts),
            ["OutGameSceneHomeLayout.uiPartsPrefabs.OpenRestButtonParts"] = typeof(GotoShopParts),
            ["OutGameSceneHomeLayout.uiPartsPrefabs.OpenWeaponShopButtonParts"] = typeof(GotoShopParts),
            ["OutGameSceneHomeLayout.uiPartsPrefabs.OpenArmorShopButtonParts"] = typeof(GotoShopParts),
            ["OutGameSceneHomeLayout.uiPartsPrefabs.OpenItemButtomParts"] = typeof(GotoShopParts),
            ["OutGameSceneHomeLayout.uiPartsPrefabs.ChapterDiscriptionParts"] = typeof(OutGameChapterDiscriptionParts),
            ["OutGameSceneDifficultyLayout.uiPartsPrefabs.EasyBattleButtonParts"] = typeof(GotoDungeonDifficutyParts),
            ["OutGameSceneDifficultyLayout.uiPartsPrefabs.NormalBattleButtonParts"] = typeof(GotoDungeonDifficutyParts),
            ["OutGameSceneDifficultyLayout.uiPartsPrefabs.HardBattleButtonParts"] = typeof(GotoDungeonDifficutyParts),
            ["OutGameSceneDifficultyLayout.uiPartsPrefabs.BackToHomeParts"] = typeof(GotoHomeParts),
            ["OutGameSceneShopLayout.uiPartsPrefabs.LocationDisplayParts"] = typeof(OutGameShopLevelParts),
            ["OutGameSceneShopLayout.uiPartsPrefabs.ShopMenuParts"] = typeof(OutGameShopDisplayParts),
            ["SystemSettingButtonParts:label"] = "Option",
            ["SystemSettingDialog:label"] = "Option",
            ["GotoDungeonParts:label"] = "GotoDungeon",
            ["GotoHomeParts:label"] = "BackToHome",
        };

        private const BindingFlags TownMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>What the table cannot say, as it keys by class: the values that differ between slots of one class.</summary>
        private static void TownSlots(OutGameMainScene scene)
        {
            // Looked up on SceneUiManagerBase itself, because GetField asked on a derived type
            // does not return a base class's private fields; the array is indexed by
            // LayoutTypeEnum values.
            var layouts = (UiLayoutBase[])TownField(typeof(SceneUiManagerBase), "uiLayoutPrefabs").GetValue(scene.UiManager);
            UiPartsBase[] Parts(Layout layout) => (UiPartsBase[])TownField(typeof(UiLayoutBase), "uiPartsPrefabs").GetValue(layouts[(int)layout]);

            var home = Parts(Layout.Home);
            // The slot index adds the building type's own value to OpenRestButtonParts. RestRoom
            // must therefore be 0 to land on the rest button, and each later type lands on the
            // next slot in order: if ItemShop were 3, it would use OpenRestButtonParts + 3.
            for (var type = BuildingType.RestRoom; type <= BuildingType.ItemShop; type++)
            {
                var part = home[(int)OutGameSceneHomeLayout.UiPartsTypeEnum.OpenRestButtonParts + (int)type];
                TownField(typeof(GotoShopParts), "buildingType").SetValue(part, type);
                TownLabel(part, TownShopName(type));
            }
            var select = Parts(Layout.DifficutySelect);
            // Indexed the same way: a difficulty's value is added to EasyBattleButtonParts, so
            // Easy through Hard must line up with the difficulty slots in order.
            for (var difficulty = MapDifficulty.Easy; difficulty <= MapDifficulty.Hard; difficulty++)
            {
                var part = select[(int)OutGameSceneDifficultyLayout.UiPartsTypeEnum.EasyBattleButtonParts + (int)difficulty];
                TownField(typeof(GotoDungeonDifficutyParts), "mapDifficulty").SetValue(part, difficulty);
                part.gameObject.AddComponent<Button>();
                TownLabel(part, "Difficulty_" + difficulty);
            }
            // The shop talk as the editor's AutoSet button wrote it into the prefab (two lines a talk).
            var talk = Parts(Layout.Shop)[(int)OutGameSceneShopLayout.UiPartsTypeEnum.SimpleTalkParts];
            // AutoSet is found by name and called with 2; if no such method exists, GetMethod
            // returns null and the Invoke throws.
            typeof(SimpleTalkParts).GetMethod("AutoSet", TownMembers).Invoke(talk, new object[] { 2 });
        }

        /// <summary>
        /// The rest room's label key is RestShop; every other building uses its enum name.
        /// </summary>
        private static string TownShopName(BuildingType type) => type == BuildingType.RestRoom ? "RestShop" : type.ToString();

        /// <summary>
        /// Returns null when the name is not a field of exactly that type, and the GetValue or
        /// SetValue that follows then throws.
        /// </summary>
        private static FieldInfo TownField(System.Type type, string name) => type.GetField(name, TownMembers);

        /// <summary>
        /// The component that Filler.Make returns for the name Label under the part gets the key
        /// written straight into its messageKeyString field, bypassing any property.
        /// </summary>
        private static void TownLabel(Component part, string key) =>
            TownField(typeof(UiAutoReplaceText), "messageKeyString").SetValue(Filler.Make("Label", part.transform, typeof(UiAutoReplaceText), false, 0), key);
    }
}
