// The InGameMain scene's battle entries (merged into the run's table).
using Assets.Scripts.Scene.InGameMain.UI.UiParts;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Merged into the run's table after Run and the map pictures and before Stages, so a key
        /// that Stages also holds would be written over by Stages. Slot names need not match the
        /// part put in them: the monster next-action slot holds the skill display part, and the
        /// player HP slot takes the same InGameBattlePlayerHpParts that the map and the other stage
        /// layouts use. The value 3 recurs in every monster-named entry, each stored on its own, so
        /// changing one count leaves the rest as they are.
        /// </summary>
        private static readonly SceneTable Battle = new SceneTable
        {
            ["InGameMainSceneModelManager.directionPrefabs.Battle"] = typeof(IngameSceneBattleDirection),
            ["IngameSceneBattleDirection.monsterControllers"] = 3,
            ["InGameMainSceneUiManager.uiLayoutPrefabs.Battle"] = typeof(InGameBattleLayout),
            ["InGameBattleLayout.uiPartsPrefabs.IngamePlayerHpDisplayParts"] = typeof(InGameBattlePlayerHpParts),
            ["InGameBattleLayout.uiPartsPrefabs.IngamePlayerBuffDisplayParts"] = typeof(InGameBattlePlayerBuffParts),
            ["InGameBattleLayout.uiPartsPrefabs.IngameCommandControllerPanelParts"] = typeof(InGameBattleCommandControllerPanelParts),
            ["InGameBattleLayout.uiPartsPrefabs.IngameMonsterNextActionParts"] = typeof(InGameBattleMonsterSkillDisplayParts),
            ["InGameBattleLayout.uiPartsPrefabs.IngameMonsterSelectParts"] = typeof(InGameBattleMonsterSelectParts),
            ["InGameBattleLayout.uiPartsPrefabs.IngameResultDisplayParts"] = typeof(InGameBattleResultDisplayParts),
            ["InGameBattleLayout.uiPartsPrefabs.SpeedAdjustParts"] = typeof(InGameBattleSpeedAdjustParts),
            ["InGameBattleLayout.uiPartsPrefabs.ClearParts"] = typeof(InGameBattleClearParts),
            ["InGameBattleLayout.uiPartsPrefabs.FaildParts"] = typeof(InGameBattleFaildParts),
            ["InGameBattleMonsterSelectParts.inGameBattleMonsterSelectTargets"] = 3,
            ["InGameBattleMonsterSkillDisplayParts.inGameBattleMonsterSkillDisplayUnits"] = 3,
            ["InGameBattlePlayerHpParts.shieldText:parent"] = "shieldRoot",
            ["IngameMonsterHpDisplayParts.hpTexts"] = 3,
            ["IngameMonsterHpDisplayParts.shieldTexts"] = 3,
            ["IngameMonsterBuffDisplayParts.buffRoots"] = 3,
            ["SkillSwitchSelectButtonGroup.buttons"] = 6,
            ["InGameBattleCommandControllerPanelParts:label"] = "Battle_Button_End_Turn",
            ["InGameBattleResultDialog:label"] = "Battle_Result_GetReward",
            ["InGameBattleResultGetSkillDialog:label"] = "Battle_Result_GetSkill",
            ["InGameBattleExchangeSkillDialog:label"] = "Battle_Skill_ExChange",
            ["InGameBattleClearParts:label"] = "StageClear",
            ["InGameBattleFaildParts:label"] = "StageFaild",
            ["InGameBattleSpeedAdjustParts:child"] = typeof(UnityEngine.UI.Button),
            ["InGameBattleSpeedAdjustParts:label"] = "None",
        };
    }
}
