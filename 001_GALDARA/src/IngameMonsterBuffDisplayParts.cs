using System;
using System.Collections;
using GALDARA.Jalvirio.Core;
using UnityEngine;

/// <summary>
/// モンスターの状態表示UIパーツ
/// </summary>
public class IngameMonsterBuffDisplayParts : UiPartsBase {
    # region SerializeProperty.

    [SerializeField]
    private InGameBattleBuffUnit inGameBattleBuffUnitPrefab = null;

    /// <summary>
    /// One root per monster, holding that monster's units. Born monsters take free roots in array
    /// order.
    /// </summary>
    [SerializeField]
    private Transform[] buffRoots = null;

    # endregion

    private MonsterController[] monsters;

    # region CustomEvent.

    /// <summary>
    /// カスタムイベントを取得
    /// </summary>
    protected override UiPartsBase.UiEventData[] partsCustomEventDatas => new UiPartsBase.UiEventData[] {
        new UiPartsBase.UiEventData() { eventKey = "OnMonsterBornEvent", targetMethod = OnMonsterBorn },
        new UiPartsBase.UiEventData() { eventKey = "OnBuffStateUpdateEvent", targetMethod = OnBuffStateUpdate },
        new UiPartsBase.UiEventData() { eventKey = "OnMonsterDieEvent", targetMethod = OnMonsterDie },
    };

    /// <summary>
    /// Monsterが生成された通知
    /// </summary>
    private void OnMonsterBorn(UiEventNotification notification) {
        var index = Array.IndexOf(this.monsters, null);
        if (index < 0) {
            return;
        }

        this.monsters[index] = notification.args[0] as MonsterController;
        // The root is put where the monster stands, so its buffs line up under it.
        this.buffRoots[index].localPosition = GameUtility.GetCanvasPos(
            worldTransform: this.monsters[index].transform,
            parent: this.transform as RectTransform,
            worldCamera: GameMainSceneBase.I.ModelManager.CurrentDirectionCamera,
            uiCanvasCamera: GameMainSceneBase.I.UiManager.UiCanvas.worldCamera
        );
    }

    /// <summary>
    /// バフの状態の更新通知
    /// </summary>
    private void OnBuffStateUpdate(UiEventNotification notification) {
        // Expects four arguments: buff data, the fighter it is on, hold turn and charge.
        var buffData = notification.args[0] as BuffData;
        // The player's buffs, and those of a monster that has died, are not shown here.
        var index = notification.args[1] is MonsterController monster ? Array.IndexOf(this.monsters, monster) : -1;
        if (index < 0) {
            return;
        }

        var holdTurn = (int) notification.args[2];
        var chargeValue = (int) notification.args[3];
        var buffRoot = this.buffRoots[index];

        // 今あるバフなら更新する
        var inGameBattleBuffUnit = buffRoot.GetComponentsInChildren<InGameBattleBuffUnit>(true).Find(t => t.Data.Type == buffData.Type);
        if (inGameBattleBuffUnit != null) {
            // As on the player's display, a unit shown again is moved after the visible ones.
            if (!inGameBattleBuffUnit.gameObject.activeSelf) {
                inGameBattleBuffUnit.gameObject.SetActiveCheck(true);
                inGameBattleBuffUnit.transform.SetSiblingIndex(buffRoot.childCount - 1);
            }

            inGameBattleBuffUnit.UpdateHoldTurn(buffData, holdTurn, chargeValue);
            return;
        }

        // 新しいバフは生成する
        var holdBuff = Instantiate(this.inGameBattleBuffUnitPrefab.gameObject, buffRoot)
            .GetComponent<InGameBattleBuffUnit>();
        holdBuff.SetUp(buffData);
        holdBuff.UpdateHoldTurn(buffData, holdTurn, chargeValue);
    }

    /// <summary>
    /// Monster破棄通知
    /// </summary>
    private void OnMonsterDie(UiEventNotification notification) {
        var index = Array.IndexOf(this.monsters, notification.args[0] as MonsterController);
        if (index < 0) {
            return;
        }

        // The monster's buffs go with it, and its root is free for the next born monster.
        this.monsters[index] = null;
        foreach (Transform unit in this.buffRoots[index]) {
            Destroy(unit.gameObject);
        }
    }

    # endregion

    /// <summary>
    /// UIパーツ初期化処理
    /// </summary>
    public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData) {
        this.monsters = new MonsterController[this.buffRoots.Length];
        yield break;
    }

    /// <summary>
    /// 言語情報の更新
    /// </summary>
    protected override void UpdateTextLanguage(MessageData newMessageData) { }
}
