using System;
using System.Collections;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// モンスターのHP表示UIパーツ
/// </summary>
public class IngameMonsterHpDisplayParts : UiPartsBase {
    # region SerializeProperty.

    /// <summary>
    /// Born monsters take free texts in array order.
    /// </summary>
    [SerializeField]
    private Text[] hpTexts = null;

    /// <summary>
    /// Each monster's shield, beside its HP text of the same index.
    /// </summary>
    [SerializeField]
    private Text[] shieldTexts = null;

    # endregion

    private MonsterController[] monsters;

    # region CustomEvent.

    /// <summary>
    /// カスタムイベントを取得
    /// </summary>
    protected override UiPartsBase.UiEventData[] partsCustomEventDatas => new UiPartsBase.UiEventData[] {
        new UiPartsBase.UiEventData() { eventKey = "OnMonsterBornEvent", targetMethod = OnMonsterBorn },
        new UiPartsBase.UiEventData() { eventKey = "OnMonsterStateUpdateEvent", targetMethod = OnMonsterStateUpdate },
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
        this.UpdateDisplay(index);
    }

    /// <summary>
    /// Monsterの状態更新通知
    /// </summary>
    private void OnMonsterStateUpdate(UiEventNotification notification) {
        var index = Array.IndexOf(this.monsters, notification.args[0] as MonsterController);
        if (index >= 0) {
            this.UpdateDisplay(index);
        }
    }

    /// <summary>
    /// Monster破棄通知
    /// </summary>
    private void OnMonsterDie(UiEventNotification notification) {
        var index = Array.IndexOf(this.monsters, notification.args[0] as MonsterController);
        if (index < 0) {
            return;
        }

        // Releasing the text frees its slot for the next born monster.
        this.monsters[index] = null;
        this.hpTexts[index].text = string.Empty;
        this.shieldTexts[index].gameObject.SetActiveCheck(false);
    }

    # endregion

    /// <summary>
    /// UIパーツ初期化処理
    /// </summary>
    public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData) {
        this.monsters = new MonsterController[this.hpTexts.Length];
        yield break;
    }

    /// <summary>
    /// 言語情報の更新
    /// </summary>
    protected override void UpdateTextLanguage(MessageData newMessageData) { }

    private void UpdateDisplay(int index) {
        this.hpTexts[index].text = $"{this.monsters[index].CurrentHp} / {this.monsters[index].MaxHp}";
        // As the player's, the shield is hidden at zero.
        this.shieldTexts[index].gameObject.SetActiveCheck(this.monsters[index].CurrentShield != 0);
        this.shieldTexts[index].text = this.monsters[index].CurrentShield.ToString();
    }
}
