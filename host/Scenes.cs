// Scene builders: what Unity would load from the game's scene files, as compact tables over the generic filler.
using GALDARA.Jalvirio.Core;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Scenes
    {
        public static void Register()
        {
            SceneManager.SetBuilder("Common", _ => Filler.Root<GameGlobalManager>(Common));
            SceneManager.SetBuilder("Talk", _ => { });
            SceneManager.SetBuilder("Debug", _ => { });
            SceneManager.SetBuilder("Title", _ => Filler.Root<TitleScene>(Title));
        }

        private static readonly SceneTable Common = new SceneTable
        {
            ["GameGlobalManagerBase.dataManager"] = typeof(GameDataManager),
        };

        private static readonly SceneTable Title = new SceneTable
        {
            ["GameSceneBase.uiManager"] = typeof(TitleSceneUiManager),
            ["TitleSceneUiManager.uiLayoutPrefabs.TopNormal"] = typeof(TitleSceneTopNormalLayout),
            ["TitleSceneTopNormalLayout.uiPartsPrefabs.OptionMenuButtonParts"] = typeof(SystemSettingButtonParts),
            ["NewGameButtonParts:label"] = "NewGame",
            ["ContinueGameButtonParts:label"] = "ContinueGame",
            ["GalleryButtonParts:label"] = "Gallery",
            ["MemoryButtonParts:label"] = "Memory",
            ["SystemSettingButtonParts:label"] = "Option",
        };
    }
}
