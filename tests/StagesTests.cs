/*
 * Enters each stage type from the map with chosen starting values and plays its dialogs, then
 * checks HP, coins, skill slots and held items. EnterStage builds the player and an easy run
 * directly instead of going through the town. It forces map 1's random stage 3 to the wanted type,
 * runs the prepare step, then loads the map scene and clicks stage 3, which the map labels
 * Unknown. ReopenStage and NextEvent reopen the same stage after its state changes, so one test
 * can check several outcomes in a row; they rely on the run staying in that stage.
 * Random.InitState seeds Unity's generator where a 50 % gate must pass or fail on cue.
 */
using System.Linq;
using GALDARA.Jalvirio.Core;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StagesTests : GameTest
    {
        private static IngameTempData Run => GameDataManager.I.Player.IngameData;
        /// <summary>
        /// In these tests the skill slots start as 1, 7, 49 followed by three empty (0) slots, so
        /// the first free slot is index 3.
        /// </summary>
        private static IngameCharaData Chara => Run.CharaData;

        /// <summary>
        /// Starts a run as the difficulty choice does, with map 1's random stage (3) resolved to the given type,
        /// and enters that stage from the map like a player.
        /// </summary>
        private string EnterStage(StageDataBase.StageType type, System.Action prepare = null)
        {
            Boot();
            GameDataManager.I.CreatePlayerData();
            GameDataManager.I.Player.CreateIngameData(MapDifficulty.Easy);
            var stage = Run.MapStageSettings.First(t => t.FormatStageID == 3);
            stage.StageType = type;
            // Cleared along with the type change, so the stage holds no data stored for its former
            // type.
            stage.JsonStageData = null;
            // Runs after the run exists and before the scene loads, so HP, coins, items and seen
            // events set here are in place when the stage opens.
            prepare?.Invoke();
            GameSceneManager.I.ChangeScene(GameSetting.Scene.GameSceneType.InGameMain);
            GameHost.Wait(GameHost.SettleSeconds);
            // The forced stage still shows as Unknown on the map whatever type it was given, so it
            // is clicked by that name.
            Assert.Null(GameHost.Click("Unknown/OnClickButton"));
            return GameHost.Screen();
        }

        /// <summary>Leaves only this event of the pool unseen, so the event stage draws it.</summary>
        private static void OnlyEvent(int eventId) => Run.ExperiencedEventList.AddRange(new[] { 1, 2, 3, 4, 5 }.Where(t => t != eventId));

        /// <summary>Opens the event stage again, to draw the next unseen event.</summary>
        private static string NextEvent(int eventId)
        {
            // Clearing first drops the event just drawn, which the draw adds to the seen list.
            // Then every pool id from 1 to 5 except the wanted one is marked seen; for example,
            // eventId 3 adds 1, 2, 4 and 5.
            Run.ExperiencedEventList.Clear();
            OnlyEvent(eventId);
            return ReopenStage();
        }

        /// <summary>Opens the current stage again, as the map's back button does where the stage offers it.</summary>
        private static string ReopenStage()
        {
            // Resetting the flag makes the reload open the current stage again instead of the map.
            Run.CurrentStageIsCleared = false;
            GameMainSceneBase.I.ReloadAll();
            GameHost.Wait(GameHost.SettleSeconds);
            return GameHost.Screen();
        }

        [Fact]
        public void AnEventStageShowsAnUnseenEventAndItsChosenOptionAppliesThenReturnsToTheMap()
        {
            var screen = EnterStage(StageDataBase.StageType.Event, () => { OnlyEvent(2); Chara.CurrentHp = 50; });
            Assert.Contains("layout: Event", screen);
            Assert.Contains("eventNameText: Healing Spring", screen);
            Assert.Contains("eventOption1Text: Drink (heal 20% of max HP)", screen);
            Assert.Contains("eventOption2Text: Take the coins (+40 coins, -10 HP)", screen);
            // Showing the event marks it as seen before any option is chosen.
            Assert.Contains(2, Run.ExperiencedEventList);

            Assert.Null(GameHost.Click("OnClickOption2"));
            screen = GameHost.Screen();
            Assert.Contains("resultText: The spring's guardian bites you as you grab the coins.", screen);
            // Starting from 0 coins and 50 HP: +40 coins gives 40, and -10 HP gives 40 of 100.
            Assert.Contains("coinDisplayText: 40", screen);
            Assert.Contains("hpDisplay: 40 / 100", screen);

            Assert.Null(GameHost.Click("OnClickOver"));
            Assert.Contains("layout: Main", GameHost.Screen());
            // Leaving the event marks the stage cleared, which is what opens the next stages on
            // the map.
            Assert.True(Run.CurrentStageIsCleared);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AnEventOptionCostingMoreCoinsThanHeldIsRefusedBeforeAnythingApplies()
        {
            // The first option of event 1 costs 30 coins, so 29 is one short.
            EnterStage(StageDataBase.StageType.Event, () => { OnlyEvent(1); GameDataManager.I.Player.SetCoin(29); });
            Assert.Null(GameHost.Click("OnClickOption1"));
            var screen = GameHost.Screen();
            Assert.Contains("You do not have enough coins.", screen);
            Assert.Contains("InGameBattleEventDialog", screen);
            // Nothing applies on refusal: no item is given.
            Assert.Empty(Chara.HoldItems);
            Assert.Null(GameHost.Click("OnClickOk"));

            // Exactly the price is enough: the coins go and a normal item comes.
            GameDataManager.I.Player.SetCoin(30);
            Assert.Null(GameHost.Click("OnClickOption1"));
            Assert.Contains("resultText: You paid and received a trinket.", GameHost.Screen());
            // 30 − 30 leaves 0 coins.
            Assert.Equal(0, GameDataManager.I.Player.Coin);
            Assert.Single(Chara.HoldItems);

            // With every normal item held, the draw finds nothing: the coins go and no item comes.
            Chara.HoldItems = new[] { 1, 2, 3, 4, 5 };
            GameDataManager.I.Player.SetCoin(40);
            NextEvent(1);
            Assert.Null(GameHost.Click("OnClickOption1"));
            // The 30 coins are still taken (40 − 30 = 10), and the five held items stay five.
            Assert.Equal(10, GameDataManager.I.Player.Coin);
            Assert.Equal(5, Chara.HoldItems.Length);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void EventResultsApplyInOrderRoundAndWaitForTheSkillChoices()
        {
            // Fallen Adventurer with all six slots full: the skill comes through the exchange dialog, and the
            // result only shows once the exchange is done.
            EnterStage(StageDataBase.StageType.Event, () => { OnlyEvent(4); System.Array.Copy(new[] { 1, 7, 49, 2, 8, 50 }, Chara.SkillSlot, 6); });
            // All six slots are full, so the new skill asks for a slot to replace.
            Assert.Null(GameHost.Click("OnClickOption1"));
            Assert.Contains("dialogs: InGameBattleExchangeSkillDialog", GameHost.Screen());
            Assert.Null(GameHost.Click("OnClickExchange"));
            Assert.Contains("resultText: You learned his technique.", GameHost.Screen());
            // Skill 3 replaces the skill in slot 0.
            Assert.Equal(new[] { 3, 7, 49, 2, 8, 50 }, Chara.SkillSlot);

            // Old Shrine's prayer, past its 50 % gate, asks for one upgrade; the result waits for it too.
            Chara.SkillSlot = new[] { 1, 7, 49, 0, 0, 0 };
            NextEvent(3);
            // Seed 1 makes the prayer's 50 % gate pass.
            Random.InitState(1);
            Assert.Null(GameHost.Click("OnClickOption1"));
            Assert.Contains("dialogs: InGameBattleUpdateSkillDialog", GameHost.Screen());
            Assert.Null(GameHost.Click("OnClickUpdateSkill"));
            Assert.Contains("resultText: You finish your prayer.", GameHost.Screen());
            // The upgrade turns skill 1 into 2.
            Assert.Equal(new[] { 2, 7, 49, 0, 0, 0 }, Chara.SkillSlot);

            // Old Shrine's offering: a quarter of 10 coins is 2.5, rounded towards zero, then two random upgrades.
            GameDataManager.I.Player.SetCoin(10);
            Chara.SkillSlot = new[] { 1, 7, 49, 0, 0, 0 };
            NextEvent(3);
            Assert.Null(GameHost.Click("OnClickOption2"));
            // A quarter of 10 is 2.5, cut to 2, which leaves 8.
            Assert.Equal(8, GameDataManager.I.Player.Coin);
            // Two upgrades mean that exactly two slots hold 2, 8 or 50 afterwards.
            Assert.Equal(2, Chara.SkillSlot.Count(t => t == 2 || t == 8 || t == 50));

            // Cursed Chest: half of 15 HP is 7.5, so 7 is lost; a rare skill goes into the first free slot.
            Chara.CurrentHp = 15;
            NextEvent(5);
            Assert.Null(GameHost.Click("OnClickOption1"));
            // 15 − 7 leaves 8 HP.
            Assert.Equal(8, Chara.CurrentHp);
            // Slot 3 is the first free slot, since the shrine's upgrades left slots 3 to 5 empty.
            Assert.Contains(Chara.SkillSlot[3], SkillRandomPoolData.GetData().GetSkillDataIds(SkillRarity.Rare));
            // The slot total before the failed prayer, kept to show that no skill changes.
            var skills = Chara.SkillSlot.Sum();

            // A failed gate stops the prayer: the result shows and no upgrade is asked for.
            NextEvent(3);
            // Seed 2 makes the same gate fail.
            Random.InitState(2);
            Assert.Null(GameHost.Click("OnClickOption1"));
            Assert.Contains("resultText: You finish your prayer.", GameHost.Screen());
            Assert.Equal(skills, Chara.SkillSlot.Sum());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ARestHealsThirtyPercentKeepsTheChoiceAndReturnsToTheMap()
        {
            var screen = EnterStage(StageDataBase.StageType.Rest, () => Chara.CurrentHp = 50);
            Assert.Contains("layout: Rest", screen);
            // The rest opens straight into its choice dialog.
            Assert.Contains("dialogs: InGameBattleRestSelectDialog", screen);
            Assert.Contains("hpDisplay: 50 / 100", screen);
            Assert.Null(GameHost.Click("OnClickHealth"));
            screen = GameHost.Screen();
            Assert.Contains("layout: Main", screen);
            // 30 % of 100 as a float is a hair over 30, which the heal rounds up.
            Assert.Contains("hpDisplay: 81 / 100", screen);
            // The stage remembers that the choice was made.
            Assert.True(((RestStage)Run.CurrentStage.Stage).IsSelected);

            // A spent rest offers no way back to it.
            Assert.StartsWith("refused", GameHost.Click("OnClickBack"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ARestHealsHalfWithThePillowCappedAtMaxOrUpgradesOneSkillForFree()
        {
            // Item 1 raises the heal to half of max HP, so at 10 HP the heal is +50, giving 60.
            EnterStage(StageDataBase.StageType.Rest, () => { Chara.GetItem(1); Chara.CurrentHp = 10; });
            Assert.Null(GameHost.Click("OnClickHealth"));
            Assert.Equal(60, Chara.CurrentHp);

            Chara.CurrentHp = 90;
            // A fresh RestStage replaces the spent one so the rest can be chosen again.
            Run.CurrentStage.Stage = new RestStage();
            ReopenStage();
            Assert.Null(GameHost.Click("OnClickHealth"));
            // 90 + 50 is capped at the max of 100.
            Assert.Equal(100, Chara.CurrentHp);

            Run.CurrentStage.Stage = new RestStage();
            ReopenStage();
            Assert.Null(GameHost.Click("OnClickUpdateSkill"));
            // The first click picks the upgrade choice and opens its dialog; the second click
            // confirms the upgrade in that dialog.
            Assert.Contains("InGameBattleUpdateSkillDialog", GameHost.Screen());
            Assert.Null(GameHost.Click("OnClickUpdateSkill"));
            Assert.Contains("layout: Main", GameHost.Screen());
            Assert.Equal(new[] { 2, 7, 49, 0, 0, 0 }, Chara.SkillSlot);
            // The rest's upgrade is free, so the coins stay at 0.
            Assert.Equal(0, GameDataManager.I.Player.Coin);
            Assert.Empty(Engine.Exceptions);
        }

        /// <summary>Talks through the shop's chatter to its menu and opens the shop.</summary>
        private static string OpenShop()
        {
            // Two talk clicks get through the shop's chatter to its menu.
            Assert.Null(GameHost.Click("IngameSimpleTalkParts"));
            Assert.Null(GameHost.Click("IngameSimpleTalkParts"));
            Assert.Null(GameHost.Click("OnClickShop"));
            return GameHost.Screen();
        }

        [Fact]
        public void AShopSellsSkillsAndItemsAndUpgradesForCoins()
        {
            // 200 coins cover one skill, one item and the 30-coin upgrade below.
            var screen = EnterStage(StageDataBase.StageType.Shop, () => GameDataManager.I.Player.SetCoin(200));
            Assert.Contains("talkMessageText: Welcome, traveller! Rare goods from the deep, all for sale.", screen);
            screen = OpenShop();
            Assert.Contains("Coins first, questions later. Have a look.", screen);
            Assert.Contains("dialogs: InGameBattleShopDialog", screen);

            var stock = (ShopStage)Run.CurrentStage.Stage;
            var skill = stock.SellSkillDatas[0];
            // buttons0 is the first skill for sale, the one read into skill above.
            Assert.Null(GameHost.Click("buttons0/OnClick"));
            Assert.Null(GameHost.Click("OnClickYes"));
            // A bought skill goes into slot 3, the first empty slot.
            Assert.Equal(skill.ID, Chara.SkillSlot[3]);
            Assert.Equal(200 - skill.Price, GameDataManager.I.Player.Coin);

            var item = stock.SellItemDatas[1];
            var itemName = GameMessageManager.I.GetMessage(item.Name);
            // Items are found by their shown name, which is read through the message manager.
            Assert.Null(GameHost.Click($"{itemName}/OnClickItem"));
            Assert.Contains($"itemNameText: {itemName}", GameHost.Screen());
            Assert.Null(GameHost.Click("OnClickBuy"));
            Assert.Equal(new[] { item.ID }, Chara.HoldItems);
            Assert.Equal(200 - skill.Price - item.Price, GameDataManager.I.Player.Coin);
            screen = GameHost.Screen();
            // A bought item moves from the sale list to the held-item list on screen.
            Assert.DoesNotContain($"itemSellUnitPrefab(Clone)/itemNameText: {itemName}", screen);
            Assert.Contains($"itemDisplayUnitPrefab(Clone)/itemNameText: {itemName}", screen);

            Assert.Null(GameHost.Click("OnClickUpdateSkillButton"));
            Assert.Null(GameHost.Click("OnClickUpdateSkill"));
            Assert.Equal(2, Chara.SkillSlot[0]);
            screen = GameHost.Screen();
            // The skill upgrade costs 30 on top of the two purchases.
            Assert.Contains($"coinDisplayText: {200 - skill.Price - item.Price - 30}", screen);

            // Two closes back out of the open dialogs before the stage is left.
            Assert.Null(GameHost.Click("OnClickClose"));
            Assert.Null(GameHost.Click("OnClickClose"));
            Assert.Null(GameHost.Click("OnClickOver"));
            Assert.Contains("layout: Main", GameHost.Screen());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AShopRollsItsStockOncePerStageAndHalvesPricesWithTheSeal()
        {
            // Item 3 is held from the start: the halved prices checked below come with it, and it
            // must not be offered for sale.
            EnterStage(StageDataBase.StageType.Shop, () => { GameDataManager.I.Player.SetCoin(100); Chara.GetItem(3); });
            var screen = OpenShop();
            var stock = (ShopStage)Run.CurrentStage.Stage;
            // The pools' common, uncommon and rare skills and one unheld item of each rarity.
            var pool = SkillRandomPoolData.GetData();
            // The stock holds every common skill plus one uncommon and one rare.
            Assert.Equal(pool.GetSkillDataIds(SkillRarity.Common).Concat(pool.GetSkillDataIds(SkillRarity.Uncommon).Take(1)).Concat(pool.GetSkillDataIds(SkillRarity.Rare).Take(1)).Count(), stock.SellSkillDatas.Length);
            // The first three skills for sale are exactly the common ones, in any order.
            Assert.Equal(pool.GetSkillDataIds(SkillRarity.Common).OrderBy(t => t), stock.SellSkillDatas.Take(3).Select(t => t.ID).OrderBy(t => t));
            Assert.DoesNotContain(stock.SellItemDatas, t => t.ID == 3);
            // Both prices on screen are already halved.
            Assert.Contains("skillPriceText: 15", screen);
            Assert.Contains("priceText: 20", screen);

            // Bought items leave the stock, and opening the shop again shows the same stock.
            var item = stock.SellItemDatas[0];
            Assert.Null(GameHost.Click($"{GameMessageManager.I.GetMessage(item.Name)}/OnClickItem"));
            Assert.Null(GameHost.Click("OnClickBuy"));
            // The item's price is halved with integer division before it is taken.
            Assert.Equal(100 - item.Price / 2, GameDataManager.I.Player.Coin);
            Assert.Null(GameHost.Click("OnClickClose"));
            Assert.Null(GameHost.Click("OnClickShop"));
            var again = (ShopStage)Run.CurrentStage.Stage;
            // Reopening the shop keeps the stock rolled at the first opening: the bought item is
            // gone and the rest keep their order.
            Assert.Equal(stock.SellSkillDatas, again.SellSkillDatas);
            Assert.Equal(stock.SellItemDatas.Skip(1), again.SellItemDatas);

            // With all six slots full, a bought skill takes the place of a held one.
            System.Array.Copy(new[] { 1, 7, 49, 2, 8, 50 }, Chara.SkillSlot, 6);
            Assert.Null(GameHost.Click("buttons0/OnClick"));
            Assert.Contains("dialogs: InGameBattleExchangeSkillDialog", GameHost.Screen());
            Assert.Null(GameHost.Click("OnClickExchange"));
            // The bought skill replaces the one in slot 0.
            Assert.Equal(again.SellSkillDatas[0].ID, Chara.SkillSlot[0]);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ATreasureGivesOneUnheldItemAndShowsItThenReturnsToTheMap()
        {
            var screen = EnterStage(StageDataBase.StageType.Treasure);
            Assert.Contains("layout: Treasure", screen);
            Assert.Null(GameHost.Click("OnClickTreasure"));
            // Opening the chest alone gives the item; the next clicks only show it and hide it
            // again.
            Assert.Single(Chara.HoldItems);
            Assert.Null(GameHost.Click("OnClickGetItem"));
            GameDataManager.I.TryGetItem(Chara.HoldItems[0], out var item);
            Assert.Contains($"itemNameText: {GameMessageManager.I.GetMessage(item.Name)}", GameHost.Screen());
            Assert.Null(GameHost.Click("OnClickHide"));
            Assert.Null(GameHost.Click("OnClickOver"));
            Assert.Contains("layout: Main", GameHost.Screen());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void HeldItemsAreListedByNameAndPictureOnTheStageScreenAndTheMap()
        {
            EnterStage(StageDataBase.StageType.Treasure);
            Assert.Null(GameHost.Click("OnClickTreasure"));
            GameDataManager.I.TryGetItem(Chara.HoldItems[0], out var item);
            var listed = $"itemDisplayUnitPrefab(Clone)/itemNameText: {GameMessageManager.I.GetMessage(item.Name)}";
            var screen = GameHost.Screen();
            Assert.Contains(listed, screen);
            // The icon shows as the sprite named after the item id.
            Assert.Contains($"itemDisplayUnitPrefab(Clone)/iconImage: <Item_{item.ID}>", screen);
            Assert.Null(GameHost.Click("OnClickOver"));
            screen = GameHost.Screen();
            Assert.Contains("layout: Main", screen);
            // The map lists the same held item.
            Assert.Contains(listed, screen);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ATreasureGivesTwoItemsWithTheMap()
        {
            // Item 2 makes the treasure give two items; with item 2 already held, three distinct
            // items means both new items are unheld ones.
            EnterStage(StageDataBase.StageType.Treasure, () => Chara.GetItem(2));
            Assert.Null(GameHost.Click("OnClickTreasure"));
            Assert.Equal(3, Chara.HoldItems.Distinct().Count());
            Assert.Empty(Engine.Exceptions);
        }
    }
}
