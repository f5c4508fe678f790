// Scene builders: what Unity would load from the game's scene files, as compact tables over the generic filler.
using System.Collections.Generic;
using GALDARA.Jalvirio.Core;
using UnityEngine.SceneManagement;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Talk and Debug get builders that do nothing; the Talk, town and run builders come from
        /// the other partial files.
        /// </summary>
        public static void Register()
        {
            SceneManager.SetBuilder("Common", _ => Filler.Root<GameGlobalManager>(Common));
            SceneManager.SetBuilder("Talk", _ => { });
            SceneManager.SetBuilder("Debug", _ => { });
            SceneManager.SetBuilder("Title", _ => Filler.Root<TitleScene>(Title));
            RegisterTalk();
            RegisterTown();
            RegisterRun();
        }

        /// <summary>
        /// Being partial, a registration with no implementing declaration compiles to nothing, and
        /// so does its call.
        /// </summary>
        static partial void RegisterTalk();
        static partial void RegisterTown();
        static partial void RegisterRun();

        /// <summary>One table from several, for a scene whose parts come with several issues.</summary>
        private static SceneTable Merge(params SceneTable[] tables)
        {
            var merged = new SceneTable();
            // Entries are copied in the order the tables are given, so for a key in several tables
            // the last table's value is written last; the inputs are left unchanged.
            foreach (var table in tables)
                foreach (KeyValuePair<string, object> entry in table) merged[entry.Key] = entry.Value;
            return merged;
        }

        /// <summary>
        /// Held in a static field, so every run of the Common builder gets this same table object.
        /// </summary>
        private static readonly SceneTable Common = new SceneTable
        {
            ["GameGlobalManagerBase.dataManager"] = typeof(GameDataManager),
            ["UiCommonDialog.okText:parent"] = "okButton",
            ["UiCommonDialog.yesText:parent"] = "yesButton",
            ["UiCommonDialog.noText:parent"] = "noButton",
        };

        /// <summary>
        /// Keyed by class, and each scene builds from its own table, so the
        /// SystemSettingButtonParts and SystemSettingDialog labels are repeated here as in the town
        /// and the run.
        /// </summary>
        private static readonly SceneTable Title = new SceneTable
        {
            ["GameSceneBase.uiManager"] = typeof(TitleSceneUiManager),
            ["GameSceneBase.modelManager"] = typeof(TitleSceneModelManager),
            // The title's one direction: a single background at index 0, as the town's main direction is.
            ["TitleSceneModelManager.directionPrefabs.Normal"] = typeof(OutgameSceneMainDirection),
            ["TitleSceneUiManager.uiLayoutPrefabs.TopNormal"] = typeof(TitleSceneTopNormalLayout),
            ["TitleSceneTopNormalLayout.uiPartsPrefabs.OptionMenuButtonParts"] = typeof(SystemSettingButtonParts),
            ["NewGameButtonParts:label"] = "NewGame",
            ["ContinueGameButtonParts:label"] = "ContinueGame",
            ["GalleryButtonParts:label"] = "Gallery",
            ["MemoryButtonParts:label"] = "Memory",
            ["SystemSettingButtonParts:label"] = "Option",
            ["ExitGameButtonParts:label"] = "ExitGame",
            ["SystemSettingDialog:label"] = "Option",
        };
    }
}
