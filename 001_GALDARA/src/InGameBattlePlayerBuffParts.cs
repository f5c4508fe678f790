using System.Collections;
using System.Collections.Generic;
using GALDARA.Jalvirio.Core;
using UnityEngine;

/// <summary>
/// プレイヤの状態表示UIパーツ
/// </summary>
public class InGameBattlePlayerBuffParts : UiPartsBase {
    # region UnityEventMethod.

    [SerializeField]
    private InGameBattleBuffUnit inGameBattleBuffUnitPrefab = null;

    # endregion

    # region Properties.

    # endregion

    # region CustomEvent.

    /// <summary>
    /// カスタムイベントを取得
    /// </summary>
    protected override UiPartsBase.UiEventData[] partsCustomEventDatas => new UiPartsBase.UiEventData[] {
        new UiPartsBase.UiEventData() { eventKey = "OnBuffStateUpdateEvent", targetMethod = OnBuffStateUpdate },
    };

    # endregion

    /// <summary>
    /// UIパーツ初期化処理
    /// </summary>
    public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData) {
        yield break;
    }

    /// <summary>
    /// 言語情報の更新
    /// </summary>
    protected override void UpdateTextLanguage(MessageData newMessageData) { }

    /// <summary>
    /// Holds one unit per buff type. Units are only hidden and reused, never removed from this map.
    /// </summary>
    private Dictionary<BuffData.BuffType, InGameBattleBuffUnit> buffDic
        = new Dictionary<BuffData.BuffType, InGameBattleBuffUnit>(8);

    /// <summary>
    /// プレイヤの状態の更新通知
    /// </summary>
    private void OnBuffStateUpdate(UiEventNotification notification) {
        // Expects four arguments: buff data, the fighter it is on, hold turn and charge. The last
        // two must be boxed ints, or the casts below throw.
        if (notification == null || notification.args == null || notification.args.Length < 4) {
            return;
        }

        // 第1引数にバフ情報が
        var buffData = notification.args[0] as BuffData;
        // 第2引数にプレイヤの情報が渡ってくる
        var player = notification.args[1] as PlayerController;
        var holdTurn = (int) notification.args[2];
        var chargeValue = (int) notification.args[3];
        // Monsters' buffs come here too; IngameMonsterBuffDisplayParts shows those.
        if (player == null) {
            return;
        }

        // まずは今あるバフを考慮して更新する
        if (this.buffDic.TryGetValue(buffData.Type, out var inGameBattleBuffUnit)) {
            // 非表示になっていたら再表示して末尾に並べる
            if (!inGameBattleBuffUnit.gameObject.activeSelf) {
                // A unit that is shown again is moved to the end, so reappearing buffs line up
                // after the ones already visible.
                inGameBattleBuffUnit.gameObject.SetActiveCheck(true);
                inGameBattleBuffUnit.transform.SetSiblingIndex(this.transform.childCount - 1);
            }

            // Holdターン更新
            inGameBattleBuffUnit.UpdateHoldTurn(buffData, holdTurn, chargeValue);
            // An existing type only gets its turns updated. This also keeps the Add below from
            // meeting a duplicate key.
            return;
        }

        // ターン数があが敵の場合は監視対象に加え、生成する
        var holdBuff = Instantiate(this.inGameBattleBuffUnitPrefab.gameObject, this.transform)
            .GetComponent<InGameBattleBuffUnit>();

        // SetUp runs before the turn count is applied to the new unit.
        holdBuff.SetUp(buffData);
        holdBuff.UpdateHoldTurn(buffData, holdTurn, chargeValue);

        this.buffDic.Add(buffData.Type, holdBuff);
    }
}
