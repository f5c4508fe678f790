/*
 * Drives the battle screen end to end through GameHost: each test boots the game, starts a run
 * with chosen skill ids in its slots, enters a stage, then presses named buttons and reads the
 * screen dump, the controllers under GameMainSceneBase and the run data. Helpers write a monster's
 * private HP and next-skill fields by reflection, so damage can be checked as exact numbers.
 * GameHost.Click gives null when a click is taken and a message otherwise, hence the Assert.Null
 * around each click. GameHost.Wait lets the game run on before the screen is read, and every test
 * ends by asserting that the engine recorded no exceptions.
 */
using System.Linq;
using System.Reflection;
using GALDARA.Jalvirio.Core;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BattleTests : GameTest
    {
        /// <summary>
        /// Read anew on each use, so it follows whatever IngameData the player holds at that
        /// moment; the failure and clear tests expect it to be null once the run has ended.
        /// </summary>
        private static IngameTempData Run => GameDataManager.I.Player.IngameData;
        /// <summary>
        /// Single() throws unless exactly one active PlayerController lies under the main scene
        /// object, so a missing or duplicated player fails the test at once.
        /// </summary>
        private static PlayerController Player => GameMainSceneBase.I.GetComponentsInChildren<PlayerController>().Single();
        /// <summary>The monster slots in use (hidden slots are left out).</summary>
        private static MonsterController[] Monsters => GameMainSceneBase.I.GetComponentsInChildren<MonsterController>();

        /// <summary>Starts a run as the town's difficulty choice does (with the given skill slots), then picks the map's battle stage.</summary>
        private string EnterBattle(params int[] skillSlots)
        {
            StartRun(skillSlots);
            Assert.Null(GameHost.Click("Battle/OnClickButton"));
            GameHost.Wait(5);
            return GameHost.Screen();
        }

        private void StartRun(int[] skillSlots)
        {
            Boot();
            GameDataManager.I.CreatePlayerData();
            GameDataManager.I.Player.CreateIngameData(MapDifficulty.Easy);
            // LearnNewSkill(id, i) puts the i-th given id into slot i, so EnterBattle(11, 7)
            // places skill 11 in slot 0 and skill 7 in slot 1; with no ids the slots stay as
            // CreateIngameData left them.
            for (int i = 0; i < skillSlots.Length; i++) Run.CharaData.LearnNewSkill(skillSlots[i], i);
            GameDataManager.I.Player.Save();
            GameSceneManager.I.ChangeScene(GameSetting.Scene.GameSceneType.InGameMain);
            GameHost.Wait(5);
        }

        /// <summary>The last map's boss stage, entered as the map's stage choice does.</summary>
        private string EnterLastBoss()
        {
            StartRun(new int[0]);
            Run.ChangeToNextMap();
            Run.ChangeToNextMap();
            // Single throws unless the current map has exactly one MonsterBoss stage.
            var boss = Run.MapStageSettings.Single(t => t.StageType == StageDataBase.StageType.MonsterBoss);
            Run.CurrentFormatStageID = boss.FormatStageID;
            // ReloadAll comes after the stage id is set, so the reload opens the boss stage
            // without clicking through the map.
            GameMainSceneBase.I.ReloadAll();
            GameHost.Wait(5);
            return GameHost.Screen();
        }

        /// <summary>Clicks a skill button twice (show, then use) and, for a targeted skill, the target: once to aim
        /// (the first living monster starts aimed at) and once to confirm.</summary>
        private static string UseSkill(int slot, MonsterController target = null)
        {
            Assert.Null(GameHost.Click($"skillDataButton{slot}/OnClick"));
            // aimed is read after the first click has shown the skill; when the wanted target is
            // already the aimed monster, one click on it confirms, otherwise one click aims and a
            // second confirms, and an untargeted skill takes no monster click.
            var aimed = Monsters.First(t => t.IsAlive());
            Assert.Null(GameHost.Click($"skillDataButton{slot}/OnClick"));
            if (target != null && target != aimed) Assert.Null(GameHost.Click($"{target.name}/OnClick"));
            if (target != null) Assert.Null(GameHost.Click($"{target.name}/OnClick"));
            return GameHost.Screen();
        }

        /// <summary>Both monsters bite next (5 damage each).</summary>
        private static void BiteNext()
        {
            foreach (var monster in Monsters) SetNextSkill(monster, 60);
        }

        private static string EndTurn()
        {
            Assert.Null(GameHost.Click("OnClickEndTurnButton"));
            // Eight Wait steps let the monsters' turn play out before the screen is read; the
            // hit-number test reads the screen before waiting to catch the skill message.
            GameHost.Wait(8);
            return GameHost.Screen();
        }

        // Test set-up only: a monster's rolled HP (as its maximum too) and its next skill.
        private static void SetHp(MonsterController monster, int hp)
        {
            typeof(MonsterController).GetField("currentHp", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(monster, hp);
            // The maximum only ever grows: a monster at a rolled 18/18 becomes 50/50 after
            // SetHp(m, 50) but 1/18 after SetHp(m, 1).
            typeof(MonsterController).GetField("maxHp", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(monster, System.Math.Max(hp, monster.MaxHp));
        }

        private static void SetNextSkill(MonsterController monster, int skillId) =>
            typeof(MonsterController).GetField("nextUseSkill", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(monster, BaseData.GetData<SkillData>(skillId));

        [Fact]
        public void ABattleStageShowsItsMonstersWithTheirNextSkills()
        {
            var screen = EnterBattle();
            Assert.Contains("layout: Battle", screen);
            Assert.Contains("monsterControllers0/spriteRenderer: <Slime>", screen);
            Assert.Contains("monsterControllers1/spriteRenderer: <Shaman>", screen);
            Assert.InRange(Monsters[0].CurrentHp, 16, 20);
            Assert.InRange(Monsters[1].CurrentHp, 12, 14);
            // The icons are taken from each monster's own NextUseSkill, since the skill a monster
            // rolls is not fixed.
            Assert.Contains($"inGameBattleMonsterSkillDisplayUnits0/iconImage: <{Monsters[0].NextUseSkill.IconSprite.name}>", screen);
            Assert.Contains($"inGameBattleMonsterSkillDisplayUnits1/iconImage: <{Monsters[1].NextUseSkill.IconSprite.name}>", screen);
            Assert.Contains("skillDataButton2/skillNameText: First Aid", screen);
            Assert.Contains("skillDataButton2/useCountText: 2", screen);
            Assert.Contains("IngameCommandControllerPanelParts/costText: 3/3", screen);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheBossStagePlaysTheBossMusicAndItsSummonFillsAFreeSlot()
        {
            var screen = EnterLastBoss();
            Assert.Contains("bgm: BGM_StageBoss", screen);
            // At the start only monsterControllers1 is visible; skill 64 is set as its next move,
            // and after the monsters' turn a Slime has filled monsterControllers0.
            Assert.Equal(new[] { "monsterControllers1" }, Monsters.Select(t => t.name));
            SetNextSkill(Monsters[0], 64);
            screen = EndTurn();
            Assert.Equal(new[] { "monsterControllers0", "monsterControllers1" }, Monsters.Select(t => t.name));
            Assert.Contains("monsterControllers0/spriteRenderer: <Slime>", screen);
            // The summoned monster sits in slot 0, yet its next-skill icon is expected in display
            // unit 1.
            Assert.Contains($"inGameBattleMonsterSkillDisplayUnits1/iconImage: <{Monsters[0].NextUseSkill.IconSprite.name}>", screen);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ASkillOnTheChosenTargetDealsItsDamageAndPaysItsCost()
        {
            EnterBattle();
            // HP is captured first because the rolled values vary; only Monsters[1] may drop, by
            // the 6 of slot 0, and the cost goes from 3 to 2.
            var hp = Monsters.Select(t => t.CurrentHp).ToArray();
            var screen = UseSkill(0, Monsters[1]);
            Assert.Equal(new[] { hp[0], hp[1] - 6 }, Monsters.Select(t => t.CurrentHp));
            Assert.Contains($"hpTexts1: {hp[1] - 6} / {Monsters[1].MaxHp}", screen);
            Assert.Contains("descriptionText: Deal <color=#FF0000>6</color> damage to one enemy.", screen);
            Assert.Contains("IngameCommandControllerPanelParts/costText: 2/3", screen);

            // Slot 1 gives the player a 5 shield and takes one more cost, leaving 1 of 3; with
            // that single cost left the First Aid button is expected to be disabled.
            screen = UseSkill(1);
            Assert.Equal(5, Player.CurrentShield);
            Assert.Contains("shieldRoot/shieldText: 5", screen);
            Assert.Contains("IngameCommandControllerPanelParts/costText: 1/3", screen);
            Assert.Contains("skillDataButton2/button: (disabled)", screen);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheSkillButtonsStayLockedWhileTheAttackRuns()
        {
            EnterBattle();
            // Two clicks show, then use, slot 0; Monsters[0] is the first living monster and so
            // already aimed, which makes one tap the confirmation.
            Assert.Null(GameHost.Click("skillDataButton0/OnClick"));
            Assert.Null(GameHost.Click("skillDataButton0/OnClick"));
            Monsters[0].OnClick(); // the confirming tap, looked at before the attack ends
            Assert.Contains("skillDataButton1/button: (disabled)", GameHost.Screen());
            // After three Wait steps the attack has run out and the other skill buttons are
            // enabled again.
            GameHost.Wait(3);
            Assert.DoesNotContain("skillDataButton1/button: (disabled)", GameHost.Screen());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AHitBelowTheTargetsDamageReductionTakesNothingAndGivesNoShield()
        {
            EnterBattle();
            // A clone of buff 1 is edited, so the BuffData that GetData returns for id 1 keeps its
            // own type and effect for later use.
            var guard = Object.Instantiate(BaseData.GetData<BuffData>(1));
            guard.Type = BuffData.BuffType.TakeDamageChange;
            // A change of -10 against the 6 of slot 0 would come to -4; the asserts expect neither
            // HP loss nor a shield from that negative amount.
            guard.BuffEffect = -10;
            Monsters[1].AddBuff(guard);
            var hp = Monsters[1].CurrentHp;
            UseSkill(0, Monsters[1]);
            Assert.Equal(hp, Monsters[1].CurrentHp);
            Assert.Equal(0, Monsters[1].CurrentShield);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void HeldItemsActAtTheBattlesStartAndEachTurnsStart()
        {
            StartRun(new int[0]);
            // The items are added before the Battle button is pressed, so their battle-start
            // effects are part of the opening state that the asserts read.
            Run.CharaData.GetItem(7);
            Run.CharaData.GetItem(8);
            Assert.Null(GameHost.Click("Battle/OnClickButton"));
            GameHost.Wait(5);
            Assert.All(Monsters, t => Assert.Equal(t.MaxHp - 5, t.CurrentHp));
            Assert.Contains("shieldRoot/shieldText: 3", GameHost.Screen());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void EndingTheTurnLetsEachMonsterUseItsShownSkill()
        {
            EnterBattle();
            SetNextSkill(Monsters[0], 63);
            SetNextSkill(Monsters[1], 60);
            var screen = EndTurn();
            Assert.Equal(6, Monsters[1].CurrentShield);
            Assert.Equal(0, Monsters[0].CurrentShield);
            Assert.Contains("IngamePlayerHpDisplayParts/hpDisplay: 95 / 100", screen);
            // The cost refills to 3/3 when the player's next turn starts.
            Assert.Contains("IngameCommandControllerPanelParts/costText: 3/3", screen);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ShieldTakesDamageFirstAndHealingStopsAtMaxHp()
        {
            EnterBattle();
            // Slot 1 gives a 5 shield; the two 5-damage bites then deal 10, the shield soaks 5 and
            // HP goes from 100 to 95 with the shield back at 0.
            UseSkill(1);
            SetNextSkill(Monsters[0], 60);
            SetNextSkill(Monsters[1], 60);
            Assert.Contains("hpDisplay: 95 / 100", EndTurn());
            Assert.Equal(0, Player.CurrentShield);
            // First Aid at 95 of 100 must leave HP at 100 and not above it.
            Assert.Contains("hpDisplay: 100 / 100", UseSkill(2));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void BuffsAddToTheFormulaAndCountDownOnTheHud()
        {
            // Slots hold Expose (11), then 7, 49, Power Up (15) and Slash (1) in slot 4; HP is
            // raised to 50 so that no hit below kills.
            EnterBattle(11, 7, 49, 15, 1);
            SetHp(Monsters[0], 50);
            SetHp(Monsters[1], 50);
            var screen = UseSkill(3);
            Assert.Contains("inGameBattleBuffUnitPrefab(Clone)/buffIcon: <Buff_1>", screen);
            Assert.Contains("inGameBattleBuffUnitPrefab(Clone)/holdTurnText: 2", screen);
            // Focus is on the player: the monsters' buff area stays empty.
            Assert.Empty(GameMainSceneBase.I.GetComponentInChildren<IngameMonsterBuffDisplayParts>().GetComponentsInChildren<InGameBattleBuffUnit>());
            UseSkill(0, Monsters[0]);
            // BiteNext before each monster turn makes the monsters' attacks a known 5 each, 10 per
            // turn against the player's 100.
            BiteNext();
            UseSkill(4, Monsters[0]);
            // Expose: 3 + 3 (its own Exposed comes after its hit); Slash: (6 + 3) * 1.5 rounded up. No cost is left: the turn ends.
            Assert.Equal(50 - 6 - 14, Monsters[0].CurrentHp);
            GameHost.Wait(8);

            // Power Up lasts the turn it came and two more.
            BiteNext();
            UseSkill(4, Monsters[1]);
            // On the next turn Monsters[1] is not Exposed: Slash 6 + 3 from Power Up = 9.
            Assert.Equal(50 - 9, Monsters[1].CurrentHp);
            Assert.Contains("holdTurnText: 1", EndTurn());
            BiteNext();
            UseSkill(4, Monsters[1]);
            // Power Up's last turn: another 9, 18 in all.
            Assert.Equal(50 - 18, Monsters[1].CurrentHp);
            Assert.DoesNotContain("<Buff_1>", EndTurn());
            UseSkill(4, Monsters[1]);
            // Power Up has run out: a plain Slash of 6, 24 in all.
            Assert.Equal(50 - 24, Monsters[1].CurrentHp);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void UsesRunOutWithinATurnAndARegainedBuffAddsItsTurns()
        {
            EnterBattle(1, 7, 49, 15);
            // Skill 15 twice in one turn: each use takes one cost (3 to 1) and adds its turns to
            // the running Power Up, 2 + 2 = 4, leaving no uses.
            UseSkill(3);
            var screen = UseSkill(3);
            Assert.Contains("skillDataButton3/useCountText: 0", screen);
            Assert.Contains("skillDataButton3/button: (disabled)", screen);
            Assert.Contains("holdTurnText: 4", screen);
            Assert.Contains("IngameCommandControllerPanelParts/costText: 1/3", screen);
            SetNextSkill(Monsters[0], 63);
            SetNextSkill(Monsters[1], 62);
            // The use count refills to 2 for the next turn.
            Assert.Contains("skillDataButton3/useCountText: 2", EndTurn());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void HitNumbersAMonstersSkillNameAndItsBuffsShowOnTheScreen()
        {
            EnterBattle(11, 7, 49, 1);
            // Expose: 3 damage, then Exposed on the monster for two of its turns.
            var screen = UseSkill(0, Monsters[1]);
            Assert.Contains("IngameDamageDisplayParts/Damage(Clone): 3", screen);
            Assert.Contains("inGameBattleBuffUnitPrefab(Clone)/holdTurnText: 2", screen);
            // Slot 1 (skill 7) shows its 5 shield as a popup on the player's side.
            Assert.Contains("IngameDamageDisplayParts/Shield(Clone): 5", UseSkill(1));
            BiteNext();
            Assert.Null(GameHost.Click("OnClickEndTurnButton"));
            // Read right after the click and before any wait, while the monster's skill name is
            // still on screen.
            Assert.Contains("IngameSkillMessageDisplayParts/skillMessageText: Bite", GameHost.Screen());
            GameHost.Wait(8);
            // After the monster's turn the Exposed count has gone down from 2 to 1.
            Assert.Contains("holdTurnText: 1", GameHost.Screen());
            // With 1 HP, the slash in slot 3 (skill 1) kills Monsters[1], after which no <Buff_2>
            // icon may remain on screen.
            SetHp(Monsters[1], 1);
            Assert.DoesNotContain("<Buff_2>", UseSkill(3, Monsters[1]));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheSpeedButtonCyclesTheBattleSpeedAndSavesIt()
        {
            EnterBattle();
            // Each click steps the speed from x1 to x1.5 to x2, and Time.timeScale follows the
            // label.
            Assert.Null(GameHost.Click("SpeedAdjustParts"));
            Assert.Contains("Button/Label: x1.5", GameHost.Screen());
            Assert.Equal(1.5f, Time.timeScale);
            Assert.Null(GameHost.Click("SpeedAdjustParts"));
            Assert.Contains("Button/Label: x2", GameHost.Screen());
            Assert.Empty(Engine.Exceptions);
            // Booting again reloads the stored data, so the last choice, 2, must come back from
            // the save.
            Boot();
            Assert.Equal(2, GameDataManager.I.System.GetBattleSpeed());
        }

        [Fact]
        public void WinningShowsTheRewardsAndNextGoesBackToTheMap()
        {
            EnterBattle();
            // With 1 HP each, the two 6-damage hits of slot 0 kill both monsters and end the
            // battle.
            SetHp(Monsters[0], 1);
            SetHp(Monsters[1], 1);
            UseSkill(0, Monsters[0]);
            var screen = UseSkill(0, Monsters[1]);
            Assert.Contains("dialogs: InGameBattleResultDialog", screen);
            Assert.Contains("Victory! Take your rewards.", screen);

            Assert.Null(GameHost.Click("OnClickGetCoin"));
            Assert.InRange(GameDataManager.I.Player.Coin, 10, 20);
            Assert.Null(GameHost.Click("OnClickGetItem"));
            Assert.Single(Run.CharaData.HoldItems);
            Assert.Null(GameHost.Click("OnClickGetSkill"));
            var choices = GameUiManager.I.FocusedDialog.GetComponentsInChildren<SkillSwitchSelectButton>().Select(t => t.Skill.ID).ToArray();
            Assert.Equal(3, choices.Distinct().Count());
            Assert.DoesNotContain(choices, t => new[] { 1, 7, 49 }.Contains(t));
            // buttons2 picks the third offered skill, which must land in SkillSlot[3].
            Assert.Null(GameHost.Click("buttons2/OnClick"));
            Assert.Null(GameHost.Click("OnClickGetSkillButton"));
            Assert.Equal(choices[2], Run.CharaData.SkillSlot[3]);

            Assert.Null(GameHost.Click("OnClickNext"));
            GameHost.Wait(3);
            Assert.Contains("layout: Main", GameHost.Screen());
            Assert.True(Run.CurrentStageIsCleared);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AFullSkillBarExchangesTheChosenSkillForAHeldOne()
        {
            // Six skills fill every slot, so a new skill can only be taken by exchanging it for a
            // held one.
            EnterBattle(1, 7, 49, 3, 15, 21);
            // Monsters[0] at 0 HP counts as dead, so one hit on Monsters[1] ends the battle.
            SetHp(Monsters[0], 0);
            SetHp(Monsters[1], 1);
            UseSkill(0, Monsters[1]);
            Assert.Null(GameHost.Click("OnClickGetSkill"));
            // Asking for the skill before one is selected is refused, and GameHost gives a message
            // starting with "refused".
            Assert.StartsWith("refused", GameHost.Click("OnClickGetSkillButton"));
            Assert.Null(GameHost.Click("buttons0/OnClick"));
            var chosen = GameUiManager.I.FocusedDialog.GetComponentInChildren<SkillSwitchSelectButtonGroup>().CurrentSelectedSkillData.ID;
            Assert.Null(GameHost.Click("OnClickGetSkillButton"));
            Assert.Contains("dialogs: InGameBattleResultDialog, InGameBattleExchangeSkillDialog", GameHost.Screen());
            // The exchange puts the chosen skill into slot 0 in place of skill 1, keeps the other
            // slots as they were and closes only the exchange dialog.
            Assert.Null(GameHost.Click("OnClickExchange"));
            Assert.Equal(new[] { chosen, 7, 49, 3, 15, 21 }, Run.CharaData.SkillSlot);
            Assert.Contains("dialogs: InGameBattleResultDialog", GameHost.Screen());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AMultiHitKillEndsTheBattleOnce()
        {
            // Skill 17 hits more than once; once a hit kills Monsters[1] at 2 HP, the hits after
            // it must not open a second result dialog.
            EnterBattle(17);
            SetHp(Monsters[0], 0);
            SetHp(Monsters[1], 2);
            var screen = UseSkill(0, Monsters[1]);
            Assert.Single(GameMainSceneBase.I.GetComponentsInChildren<InGameBattleResultDialog>());
            // The newline checks that no further dialog name follows on the dialogs line.
            Assert.Contains("dialogs: InGameBattleResultDialog\n", screen);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AReappearingBuffMovesToTheEndOfTheHud()
        {
            EnterBattle();
            var powerUp = BaseData.GetData<BuffData>(1);
            var poison = BaseData.GetData<BuffData>(3);
            // The third argument is the turns left; 0 takes Power Up off the HUD, and the last
            // call brings it back after Poison.
            UiEventNotificationCenter.I.Dispatch(InGameNotificationEventKey.OnBuffStateUpdateEventKey, powerUp, Player, 2, 0);
            UiEventNotificationCenter.I.Dispatch(InGameNotificationEventKey.OnBuffStateUpdateEventKey, poison, Player, 3, 0);
            UiEventNotificationCenter.I.Dispatch(InGameNotificationEventKey.OnBuffStateUpdateEventKey, powerUp, Player, 0, 0);
            UiEventNotificationCenter.I.Dispatch(InGameNotificationEventKey.OnBuffStateUpdateEventKey, powerUp, Player, 2, 0);
            var hud = GameMainSceneBase.I.GetComponentInChildren<InGameBattlePlayerBuffParts>();
            Assert.Equal(new[] { poison, powerUp }, hud.GetComponentsInChildren<InGameBattleBuffUnit>().Select(t => t.Data));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void DyingFailsTheRunAndHalvesTheCoins()
        {
            EnterBattle();
            // Nine coins halve to 5, so the halving rounds up; 5 HP cannot survive two 5-damage
            // bites.
            GameDataManager.I.Player.SetCoin(9);
            Run.CharaData.CurrentHp = 5;
            SetNextSkill(Monsters[0], 60);
            SetNextSkill(Monsters[1], 60);
            var screen = EndTurn();
            Assert.Contains("FaildParts/Label: You have fallen...", screen);
            // Back ends the run: IngameData is cleared and the chapter's failure count goes up to
            // 1.
            Assert.Null(GameHost.Click("OnClickBack"));
            Assert.Null(GameDataManager.I.Player.IngameData);
            Assert.Equal(5, GameDataManager.I.Player.Coin);
            Assert.Equal(1, GameDataManager.I.Player.CurrentChapterFaildCount);
            GameHost.Wait(3);
            Assert.Contains("scene: OutGameMain", GameHost.Screen());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void WinningTheLastBossClearsTheRun()
        {
            EnterLastBoss();
            // One 6-damage hit of slot 0 finishes the boss at 1 HP.
            SetHp(Monsters[0], 1);
            var screen = UseSkill(0, Monsters[0]);
            Assert.Contains("ClearParts/Label: Dungeon cleared!", screen);
            Assert.DoesNotContain("InGameBattleResultDialog", screen);
            Assert.Null(GameHost.Click("OnClickBack"));
            Assert.Null(GameDataManager.I.Player.IngameData);
            // The run was started on Easy, so the Easy clear count goes up to 1.
            Assert.Equal(1, GameDataManager.I.Player.ClearEasyCount);
            GameHost.Wait(3);
            Assert.Contains("scene: OutGameMain", GameHost.Screen());
            Assert.Empty(Engine.Exceptions);
        }
    }
}
