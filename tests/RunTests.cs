/*
 * Plays a run from the town through the map: entering and clearing stages, moving to the next map,
 * clearing the last map, saving to the title and continuing, retiring, and the random stage draw.
 * StartRun takes the player's path, and ClearStage ends a stage the way stages do, by setting the
 * cleared flag before reloading the scene so the map sees the flag on reload. Run reads the
 * player's IngameData anew on each use, because clearing or retiring a run sets it to null and
 * continuing loads it again. The last test drives the UI's layout and direction changes directly
 * to check that input always comes back.
 */
using System.Linq;
using System.Reflection;
using GALDARA.Jalvirio.Core;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class RunTests : GameTest
    {
        /// <summary>
        /// Not cached: after the run ends this becomes null, and after a continue it is the loaded
        /// object.
        /// </summary>
        private static IngameTempData Run => GameDataManager.I.Player.IngameData;

        /// <summary>Starts a new game's first run from the town, as a player does.</summary>
        private string StartRun()
        {
            Boot();
            GameHost.Click("NewGameButtonParts");
            TapThroughTalk();
            GameHost.Wait(10);
            GameHost.Click("BattleStartButtonParts");
            GameHost.Click("EasyBattleButtonParts");
            // The returned screen text is the map after the easy difficulty is chosen.
            return GameHost.Screen();
        }

        /// <summary>Ends the current stage as the stages do: marked cleared, then the scene reloads.</summary>
        private static string ClearStage()
        {
            // Must be set before ReloadAll, because the reload reads it to decide what the map
            // offers next.
            Run.CurrentStageIsCleared = true;
            GameMainSceneBase.I.ReloadAll();
            // The wait lets scene loading and transitions finish, so Screen shows the settled
            // result.
            GameHost.Wait(GameHost.SettleSeconds);
            return GameHost.Screen();
        }

        /// <summary>
        /// A stage counts as selectable when its button is interactable; ids come out in component
        /// order, which the array comparisons depend on.
        /// </summary>
        private static int[] SelectableStages() => GameMainSceneBase.I.GetComponentsInChildren<InGameMapStage>()
            .Where(s => s.GetComponentInChildren<Button>().interactable).Select(s => s.FormatStageId).ToArray();

        [Fact]
        public void ANewRunShowsTheMapWithOnlyTheStartsNextStagesSelectable()
        {
            var screen = StartRun();
            Assert.Contains("scene: InGameMain", screen);
            Assert.Contains("layout: Main", screen);
            Assert.Contains("Stage 1", screen);
            Assert.Contains("bgm: BGM_Stage1", screen);
            // Map 1: the start leads to a battle (2) and a random stage (3), shown by their types.
            Assert.Equal(1, Run.CurrentMapID);
            Assert.Equal(7, GameMainSceneBase.I.GetComponentsInChildren<InGameMapStage>().Length);
            Assert.Equal(new[] { 2, 3 }, SelectableStages());
            Assert.Contains("stageNameText: Battle", screen);
            Assert.Contains("stageNameText: Unknown", screen);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ChoosingAStageOpensItsScreenAndClearingItReturnsToTheMap()
        {
            StartRun();
            // Click returns null when the click went through, so each Assert.Null checks that the
            // button was live.
            Assert.Null(GameHost.Click("Battle/OnClickButton"));
            Assert.Contains("layout: Battle", GameHost.Screen());
            Assert.Equal(2, Run.CurrentFormatStageID);

            var screen = ClearStage();
            Assert.Contains("layout: Main", screen);
            // Only what the cleared stage links to is offered: the shop (4), not the treasure (5) behind stage 3.
            Assert.Equal(new[] { 4 }, SelectableStages());
            Assert.Contains("stageNameText: Shop", screen);

            Assert.Null(GameHost.Click("Shop/OnClickButton"));
            Assert.Contains("layout: Shop", GameHost.Screen());
            Assert.Contains("layout: Main", ClearStage());
            // The map's back button returns to the shop that was left.
            Assert.Null(GameHost.Click("OnClickBack"));
            Assert.Contains("layout: Shop", GameHost.Screen());
            // Going back reopens the shop as not yet cleared.
            Assert.False(Run.CurrentStageIsCleared);
            Assert.Empty(Engine.Exceptions);
        }

        /// <summary>
        /// Reads a non-public instance field by reflection. The declaring type is passed because
        /// GetField does not find private fields declared on a base class when it is given a
        /// derived type. A wrong name gives a null FieldInfo and then a NullReferenceException.
        /// </summary>
        private static T Private<T>(object owner, System.Type type, string field) =>
            (T)type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);

        [Fact]
        public void ClearingTheEndOfAMapMovesToTheNextMap()
        {
            StartRun();
            // The player walks off and in again, as in the game's scene (the host's points all sit at 0).
            var main = Private<DirectionBase[]>(GameMainSceneBase.I.ModelManager, typeof(SceneModelManagerBase), "directionPrefabs")[0];
            Private<Transform>(main, typeof(IngameSceneMainDirection), "playerMoveStartRoot").position = new Vector3(-6, 0, 0);
            Private<Transform>(main, typeof(IngameSceneMainDirection), "playerMoveFinalRoot").position = new Vector3(6, 0, 0);
            // Stage 7 at depth 4 is the map's end, as IsEndStage(7) in the random stage test
            // confirms.
            Run.CurrentFormatStageID = 7;
            Run.CurrentStageDeepth = 4;
            var screen = ClearStage();
            Assert.Equal(MapProgress.Two, Run.CurrentProgress);
            Assert.Contains("Stage 2", screen);
            Assert.Contains("bgm: BGM_Stage2", screen);
            // The new map starts again at stage 1, with the cleared flag reset.
            Assert.Equal(1, Run.CurrentFormatStageID);
            Assert.False(Run.CurrentStageIsCleared);
            Assert.NotEmpty(SelectableStages());
            // The main layout's body must be shown again after the map change.
            Assert.True(GameMainSceneBase.UI.CurrentUiLayout.UiBodyRoot.gameObject.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ClearingTheEndOfTheLastMapClearsTheRun()
        {
            StartRun();
            // Map three is the last, so clearing its end stage ends the run instead of moving on.
            Run.CurrentProgress = MapProgress.Three;
            Run.CurrentFormatStageID = 7;
            Run.CurrentStageDeepth = 4;
            var screen = ClearStage();
            Assert.Contains("Dungeon Cleared", screen);
            Assert.Null(GameHost.Click("OnClickOk"));
            var player = GameDataManager.I.Player;
            Assert.Null(player.IngameData);
            // Clearing an easy run once counts one easy clear.
            Assert.Equal(1, player.ClearEasyCount);
            Assert.Contains("scene: OutGameMain", GameHost.Screen());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void SaveAndTitleThenContinueReturnsToTheSameStageAndRetireReturnsToTown()
        {
            StartRun();
            GameHost.Click("Battle/OnClickButton");
            Run.CharaData.CurrentHp = 42;
            // The JSON snapshot is taken after HP changes inside the battle stage. It is compared
            // after continuing, to show that the whole run state round-trips through the save.
            var settings = JsonUtility.ToJson(Run);
            GameHost.Click("IngameMenuButtonParts");
            Assert.Null(GameHost.Click("OnClickSaveAndTitle"));
            Assert.Contains("scene: Title", GameHost.Screen());

            Assert.Null(GameHost.Click("ContinueGameButtonParts"));
            var screen = GameHost.Screen();
            Assert.Contains("scene: InGameMain", screen);
            Assert.Contains("layout: Battle", screen);
            Assert.Equal(settings, JsonUtility.ToJson(Run));

            GameHost.Click("IngameMenuButtonParts");
            GameHost.Click("OnClickBackToTown");
            // Retiring needs the Yes of a confirmation; it drops the run and returns to the town
            // scene.
            Assert.Null(GameHost.Click("OnClickYes"));
            Assert.Null(GameDataManager.I.Player.IngameData);
            Assert.Contains("scene: OutGameMain", GameHost.Screen());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void RandomStagesBecomeAPlayableTypeAndMonsterStagesComeFromThePool()
        {
            StartRun();
            var map = Run.Map;
            // Forty draws give the random resolution room to vary, and every draw must land on one
            // of the four playable types.
            for (int i = 0; i < 40; i++)
            {
                var stages = map.GetRandomStage();
                var random = stages.First(s => s.FormatStageID == 3);
                Assert.Contains(random.StageType, new[] { StageDataBase.StageType.MonsterNormal, StageDataBase.StageType.Shop, StageDataBase.StageType.Treasure, StageDataBase.StageType.Event });
                // Stage 7 is fixed to monster stage 2 on every draw.
                Assert.Equal(2, ((MonsterStage)stages.First(s => s.FormatStageID == 7).Stage).MonsterStageID);
            }
            // Drawing does not change the map's template: the entry at index 2 keeps the Random
            // type.
            Assert.Equal(StageDataBase.StageType.Random, map.MapFormatStages[2].StageType);
            Assert.True(map.IsEndStage(7));
            Assert.False(map.IsEndStage(6));
        }

        [Fact]
        public void ASaveWithoutARunLoadsWithoutOne()
        {
            Boot();
            GameDataManager.I.CreatePlayerData();
            GameDataManager.I.Player.Save();
            // Loading slot 0 after saving a player with no run must give no run at all.
            Assert.Null(PlayerData.Load(0).IngameData);
        }

        [Fact]
        public void LayoutAndDirectionChangesEndAndGiveInputBackFromAnyState()
        {
            StartRun();
            var models = GameMainSceneBase.I.ModelManager;
            var ui = GameMainSceneBase.UI;
            Assert.True(ui.IsInputEnabled());
            // A layout index without a prefab ends that change at once, and the next change still runs.
            bool skipped = false, reloaded = false;
            // Index 99 has no prefab, so this change ends at once and its callback still fires.
            ui.ChangeUiLayout(null, 99, true, false, () => skipped = true);
            GameHost.Wait(1);
            // Asked for right after the skipped change, this reload must still run and call back.
            ui.ReLoadUiLayout(() => reloaded = true);
            GameHost.Wait(GameHost.SettleSeconds);
            Assert.True(skipped && reloaded);
            // A closed UI (as after SetUp, before the first show) has its layout or direction changed and opens again.
            ((UiBase)ui).Close();
            // The short wait lets the close finish before the next change is asked for.
            GameHost.Wait(1);
            reloaded = false;
            ui.ReLoadUiLayout(() => reloaded = true);
            GameHost.Wait(GameHost.SettleSeconds);
            Assert.True(reloaded);
            ((UiBase)ui).Close();
            GameHost.Wait(1);
            models.ReloadDirection();
            GameHost.Wait(GameHost.SettleSeconds);
            // Reloading the direction reopens the closed UI.
            Assert.Equal(UiBase.UiState.Opened, ui.CurrentState);
            // A direction change after Release, with no direction loaded, loads the new one.
            models.Release();
            // After Release there is no current direction, so this call must load index 0 and give
            // input back.
            models.ChangeDirection(null, 0, Color.black, false);
            GameHost.Wait(GameHost.SettleSeconds);
            Assert.NotNull(models.CurrentDirection);
            Assert.True(ui.IsInputEnabled());
            Assert.Empty(Engine.Exceptions);
        }
    }
}
