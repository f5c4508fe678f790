/*
 * Tests the title and town flow: new game, continue, the dungeon difficulty choice, the chapter
 * clear and building upgrades. It drives GameHost clicks and checks both the screen dump and the
 * slot 0 save reloaded with PlayerData.Load. BootWithSave builds a save and then reboots so that
 * the title reads it. Find and EnterShop reach scene objects and the shop display directly. After
 * entering the town, each test taps through any talk so it cannot catch the clicks, and ends by
 * asserting no engine exceptions.
 */
using System.Linq;
using GALDARA.Jalvirio.Core;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class TownTests : GameTest
    {
        /// <summary>Boots with a slot-0 save shaped by edit, so the title offers Continue.</summary>
        private string BootWithSave(System.Action<PlayerData> edit)
        {
            // The first boot brings up the managers that are needed to create and save player
            // data.
            Boot();
            GameDataManager.I.CreatePlayerData();
            edit(GameDataManager.I.Player);
            GameDataManager.I.SavePlayerData();
            // The second boot loads the title against the saved slot, and its screen text is
            // returned so callers can check for Continue.
            return Boot();
        }

        /// <summary>The active objects of type T in the current main scene.</summary>
        private static T[] Find<T>() => GameMainSceneBase.I.GetComponentsInChildren<T>();

        /// <summary>Enters a building's shop display directly, behind the lock that the shop buttons keep (ProductVersionOpenIn).</summary>
        private static void EnterShop(BuildingType type)
        {
            // The shop direction and layout enums are cast to int for ChangeCurrentDisplay, and
            // SetupBuildingType chooses which building's shop opens.
            GameMainSceneBase.I.ChangeCurrentDisplay((int)OutGameMainSceneModelManager.DirectionType.Shop, (int)OutGameMainSceneUiManager.LayoutTypeEnum.Shop,
                new OutgameSceneShopDirection.SetupParam { SetupBuildingType = type });
            // Waiting the host's settle time lets the new layout build before the screen is read.
            GameHost.Wait(GameHost.SettleSeconds);
        }

        [Fact]
        public void NewGameWithoutSaveStartsTheTownWithFreshDataAndSavesIt()
        {
            Boot();
            GameHost.Click("NewGameButtonParts");
            TapThroughTalk();
            var screen = GameHost.Screen();
            Assert.Contains("scene: OutGameMain", screen);
            Assert.Contains("coinDisplayText: 0", screen);
            Assert.Contains("locationDisplayText: Chapter 1", screen);
            Assert.Contains("titleText: Chapter 1: The Ruined Town", screen);
            // A new game with no save enters the town directly with zero coins and writes slot 0.
            Assert.True(GameDataManager.I.CheckPlayerDataExists(0));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void NewGameOverASaveAsksFirstAndNoKeepsTheSave()
        {
            Assert.Contains("Continue", BootWithSave(p => p.SetCoin(70)));
            GameHost.Click("NewGameButtonParts");
            TapThroughTalk();
            Assert.Contains("Start a new game?", GameHost.Screen());
            // Choosing No returns to the title, and the saved 70 coins stay on disk.
            GameHost.Click("OnClickNo");
            Assert.Contains("scene: Title", GameHost.Screen());
            Assert.Equal(70, PlayerData.Load(0).Coin);

            GameHost.Click("NewGameButtonParts");

            TapThroughTalk();
            // Choosing Yes replaces the save with fresh data, so both the display and the reloaded
            // save show 0 coins.
            GameHost.Click("OnClickYes");
            TapThroughTalk();
            Assert.Contains("coinDisplayText: 0", GameHost.Screen());
            Assert.Equal(0, PlayerData.Load(0).Coin);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ContinueLoadsTheSaveIntoTheTown()
        {
            // The street talk already read, so the town's own BGM keeps playing.
            BootWithSave(p => { p.SetCoin(70); p.SetTalkIsRead("Talk_Street_01"); });
            GameHost.Click("ContinueGameButtonParts");
            TapThroughTalk();
            var screen = GameHost.Screen();
            Assert.Contains("scene: OutGameMain", screen);
            Assert.Contains("coinDisplayText: 70", screen);
            // Because the street talk is marked read, no talk replaces the town's BGM2.
            Assert.Contains("bgm: BGM2", screen);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheDungeonOffersOnlyUnlockedDifficultiesAndAChoiceSavesTheRun()
        {
            Boot();
            GameHost.Click("NewGameButtonParts");
            TapThroughTalk();
            GameHost.Click("BattleStartButtonParts");
            Assert.Contains("layout: DifficutySelect", GameHost.Screen());
            // Maps each difficulty button's object name to whether it can be pressed; on a fresh
            // save only Easy is enabled.
            var buttons = Find<GotoDungeonDifficutyParts>().ToDictionary(p => p.name, p => p.GetComponent<Button>().interactable);
            Assert.True(buttons["EasyBattleButtonParts"]);
            Assert.False(buttons["NormalBattleButtonParts"]);
            Assert.False(buttons["HardBattleButtonParts"]);
            GameHost.Click("BackToHomeParts");
            Assert.Contains("layout: Home", GameHost.Screen());

            GameHost.Click("BattleStartButtonParts");
            GameHost.Click("EasyBattleButtonParts");
            // Picking Easy enters the dungeon scene at once and stores the difficulty in the saved
            // run.
            Assert.Contains("scene: InGameMain", GameHost.Screen());
            Assert.Equal(MapDifficulty.Easy, PlayerData.Load(0).IngameData.SelectDifficulty);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AfterAFirstClearTheDungeonButtonShowsTheVersionLock()
        {
            // A save with one cleared Easy run stops the dungeon button with the full-version
            // message, and the layout stays Home.
            BootWithSave(p => { p.CreateIngameData(MapDifficulty.Easy); p.ClearStageApplyIngameData(); });
            GameHost.Click("ContinueGameButtonParts");
            TapThroughTalk();
            GameHost.Click("BattleStartButtonParts");
            var screen = GameHost.Screen();
            Assert.Contains("layout: Home", screen);
            Assert.Contains("Available in the full version.", screen);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheChapterClearsOnEntryOnlyWhenEveryConditionHolds()
        {
            // A cleared stage alone is not enough, so the town still shows the Chapter 1 title.
            BootWithSave(p => { p.CreateIngameData(MapDifficulty.Easy); p.ClearStageApplyIngameData(); });
            GameHost.Click("ContinueGameButtonParts");
            TapThroughTalk();
            Assert.Contains("titleText: Chapter 1", GameHost.Screen());

            // Adding 100 rest house progress to the same cleared run meets every condition, so
            // entering the town clears the chapter.
            BootWithSave(p => { p.CreateIngameData(MapDifficulty.Easy); p.ClearStageApplyIngameData(); p.AddBuildingProgress(BuildingType.RestRoom, 100); });
            GameHost.Click("ContinueGameButtonParts");
            TapThroughTalk();
            var screen = GameHost.Screen();
            Assert.Contains("locationDisplayText: Chapter 2", screen);
            Assert.DoesNotContain("titleText", screen);
            var saved = PlayerData.Load(0);
            // After the clear the save holds chapter 2, its first stage progress is reset to 0,
            // and the game counts as cleared.
            Assert.Equal((2, 0), (saved.CurrentChapter, saved.CurrentChapterClearStageProgress[0]));
            Assert.True(GameDataManager.I.IsGameClear());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void PayingTheRestOfALevelRaisesTheBuildingAndTakesTheCoins()
        {
            // 150 coins are enough for one rest house level, with 50 left to check afterwards.
            BootWithSave(p => p.SetCoin(150));
            GameHost.Click("ContinueGameButtonParts");
            TapThroughTalk();
            // The shop button is locked (ProductVersionOpenIn); enter the shop display directly.
            GameHost.Click("OpenRestButtonParts");
            Assert.Contains("Available in the full version.", GameHost.Screen());
            // Dismisses the lock message before entering the shop directly.
            GameHost.Click("OnClickOk");
            EnterShop(BuildingType.RestRoom);
            var screen = GameHost.Screen();
            Assert.Contains("layout: Shop", screen);
            Assert.Contains("shopNameText: Rest House", screen);
            Assert.Contains("shopLevelText: Lv1", screen);
            Assert.Contains("The rest house is still a ruin", screen);

            GameHost.Click("OnClickShop");
            Assert.Contains("progressText: 0 / 100", GameHost.Screen());
            // Two Up steps raise the payment field to 100, the full remainder of Lv1, as the
            // confirmation text shows.
            GameHost.Click("OnClickUp");
            GameHost.Click("OnClickUp");
            GameHost.Click("OnClickSubmit");
            Assert.Contains("Pay 100 coins to the Rest House? It will reach Lv2.", GameHost.Screen());
            // Paying 100 of 150 leaves 50 coins. The saved progress of 100 reaches Lv2, while the
            // display counts from the new level's start and so shows 0 / 200.
            GameHost.Click("OnClickOk");
            screen = GameHost.Screen();
            Assert.Contains("The Rest House reached Lv2!", screen);
            Assert.Contains("shopLevelText: Lv2", screen);
            GameHost.Click("OnClickClose");
            screen = GameHost.Screen();
            Assert.Contains("coinDisplayText: 50", screen);
            Assert.Contains("progressText: 0 / 200", screen);
            Assert.Equal((50, 100), (PlayerData.Load(0).Coin, PlayerData.Load(0).GetBuildingProgress(BuildingType.RestRoom)));
            // The level's gift is held and saved, and the town lists it.
            Assert.Equal(new[] { 36 }, PlayerData.Load(0).CharaData.HoldItems);
            Assert.Contains("itemDisplayUnitPrefab(Clone)/itemNameText: Hearth Blanket", screen);
            // The paid amount is not paid again from the emptied field.
            GameHost.Click("OnClickSubmit");
            Assert.Equal(50, PlayerData.Load(0).Coin);
            Assert.DoesNotContain("Pay 100 coins", GameHost.Screen());

            GameHost.Click("OnClickNo");
            GameHost.Click("OnClickBack");
            Assert.Contains("layout: Home", GameHost.Screen());
            // Entering the shop again shows the Lv2 description, and the scene holds exactly one
            // rest house object, RestRoom_2.
            EnterShop(BuildingType.RestRoom);
            Assert.Contains("The roof holds now.", GameHost.Screen());
            Assert.Equal("RestRoom_2", Find<Transform>().Single(t => t.name.StartsWith("RestRoom_")).name);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
