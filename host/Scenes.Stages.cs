// The InGameMain scene's event, rest, shop and treasure entries (merged into the run's table).
using GALDARA.Jalvirio.Core;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Merged last, so its entries overwrite any same key from Run, the map pictures or Battle.
        /// Each of the four stage layouts needs its own HP slot entry because these entries name
        /// the layout class, while the shared UiLayoutBase entries in Run cover only the location,
        /// coin and menu slots. The TalkData value is one instance, made when the class is first
        /// used and shared by every build of the scene.
        /// </summary>
        private static readonly SceneTable Stages = new SceneTable
        {
            ["InGameMainSceneModelManager.directionPrefabs.Shop"] = typeof(IngameSceneShopDirection),
            ["InGameMainSceneModelManager.directionPrefabs.Event"] = typeof(IngameSceneEventDirection),
            ["InGameMainSceneModelManager.directionPrefabs.Rest"] = typeof(IngameSceneRestDirection),
            ["InGameMainSceneModelManager.directionPrefabs.Treasure"] = typeof(IngameSceneTreasureDirection),
            ["InGameMainSceneUiManager.uiLayoutPrefabs.Shop"] = typeof(InGameShopLayout),
            ["InGameMainSceneUiManager.uiLayoutPrefabs.Event"] = typeof(InGameEventLayout),
            ["InGameMainSceneUiManager.uiLayoutPrefabs.Rest"] = typeof(InGameRestLayout),
            ["InGameMainSceneUiManager.uiLayoutPrefabs.Treasure"] = typeof(InGameTreasureLayout),
            ["InGameShopLayout.uiPartsPrefabs.IngameHpDisplayParts"] = typeof(InGameBattlePlayerHpParts),
            ["InGameEventLayout.uiPartsPrefabs.IngameHpDisplayParts"] = typeof(InGameBattlePlayerHpParts),
            ["InGameRestLayout.uiPartsPrefabs.IngameHpDisplayParts"] = typeof(InGameBattlePlayerHpParts),
            ["InGameTreasureLayout.uiPartsPrefabs.IngameHpDisplayParts"] = typeof(InGameBattlePlayerHpParts),
            ["InGameShopLayout.uiPartsPrefabs.IngameShopMenuParts"] = typeof(InGameShopDisplayParts),
            ["InGameShopLayout.uiPartsPrefabs.IngameSimpleTalkParts"] = typeof(SimpleTalkParts),
            ["InGameRestLayout.uiPartsPrefabs.IngameRestSelectParts"] = typeof(InGameRestSelectParts),
            ["InGameTreasureLayout.uiPartsPrefabs.IngameTreasureMenuParts"] = typeof(InGameTreasureDisplayParts),
            ["SimpleTalkParts.ingameTalkData"] = new SimpleTalkParts.TalkData { simpleTalkMessages = new[] { MessageType.IngameSimpleTalk_1, MessageType.IngameSimpleTalk_2 } },
            ["InGameBattleExchangeSkillDialog.priceText:parent"] = "priceRoot",
            ["InGameBattleEventResultDialog:label"] = "StageType_Event",
            ["InGameBattleRestSelectDialog:label"] = "CharaRest_Title",
            ["InGameBattleShopDialog:label"] = "Ingame_Shop",
            ["InGameTreasureDialog:label"] = "CharaItem_TreasureTitle",
        };
    }
}
