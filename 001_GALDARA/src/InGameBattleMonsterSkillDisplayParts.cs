/*
 * Shows the next skill each living monster will use. A born event claims the first free display
 * unit, the end of the opponent's skill attack refreshes the icon on that monster's unit, and a
 * die event frees the unit for reuse. Units are matched to monsters by the Monster reference they
 * hold, and a unit is free when that reference is null.
 */
using System.Collections;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// モンスターの使用スキルの表示UI
/// </summary>
public class InGameBattleMonsterSkillDisplayParts : UiPartsBase {
    # region SerializeProperty.

    /// <summary>
    /// Fixed pool of display units; a monster born while every unit is taken gets no display.
    /// </summary>
    [SerializeField]
    private InGameBattleMonsterSkillDisplayUnit[] inGameBattleMonsterSkillDisplayUnits = null;

    # endregion

    # region CustomEvent.

    /// <summary>
    /// カスタムイベントを取得
    /// </summary>
    protected override UiPartsBase.UiEventData[] partsCustomEventDatas => new UiPartsBase.UiEventData[] {
        new UiPartsBase.UiEventData() { eventKey = "OnMonsterBornEvent", targetMethod = OnMonsterBorn },
        new UiPartsBase.UiEventData() { eventKey = "OnOpTurnSkillAttackEndEvent", targetMethod = OnMonsterTrunEnd },
        new UiPartsBase.UiEventData() { eventKey = "OnMonsterDieEvent", targetMethod = OnMonsterDie },
    };

    /// <summary>
    /// Monsterが生成された通知
    /// </summary>
    private void OnMonsterBorn(UiEventNotification notification) {
        if (notification == null || notification.args == null || notification.args.Length < 1) {
            return;
        }

        var monsterController = notification.args[0] as MonsterController;
        // Dead monsters and arguments that are not monsters are dropped, so no unit is claimed for
        // them.
        if (monsterController == null || !monsterController.IsAlive()) {
            return;
        }

        // まだセットされてないMonsterの項目を探して設定する
        foreach (var t in this.inGameBattleMonsterSkillDisplayUnits) {
            // Units are scanned in array order, so the first free one is used; the return stops
            // one monster from taking several units.
            if (t.Monster == null) {
                t.SetUp(monsterController);
                return;
            }
        }
    }

    # endregion

    /// <summary>
    /// UIパーツ初期化処理
    /// </summary>
    public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData) {
        // SetUp(null) hides every unit and clears its monster, so all units start free.
        for (var i = 0; i < this.inGameBattleMonsterSkillDisplayUnits.Length; ++ i) {
            this.inGameBattleMonsterSkillDisplayUnits[i].SetUp(null);
        }

        yield break;
    }

    /// <summary>
    /// 言語情報の更新
    /// </summary>
    protected override void UpdateTextLanguage(MessageData newMessageData) { }

    /// <summary>
    /// Monsterのターン終了通知
    /// </summary>
    private void OnMonsterTrunEnd(UiEventNotification notification) {
        if (notification == null || notification.args == null || notification.args.Length < 1) {
            return;
        }

        var monster = notification.args[0] as MonsterController;
        if (monster == null) {
            return;
        }

        // A monster with no unit, such as one born while the pool was full, is skipped.
        var unit = this.inGameBattleMonsterSkillDisplayUnits.Find(t => t.Monster == monster);
        if (unit == null) {
            return;
        }

        unit.UpdateDisplay();
    }

    /// <summary>
    /// Monster破棄通知
    /// </summary>
    private void OnMonsterDie(UiEventNotification notification) {
        if (notification == null || notification.args == null || notification.args.Length < 1) {
            return;
        }

        var monster = notification.args[0] as MonsterController;
        if (monster == null) {
            return;
        }

        var unit = this.inGameBattleMonsterSkillDisplayUnits.Find(t => t.Monster == monster);
        if (unit == null) {
            return;
        }

        // Clearing the unit sets its Monster back to null, which is what OnMonsterBorn looks for
        // when placing the next monster.
        unit.SetUp(null);
    }
}
