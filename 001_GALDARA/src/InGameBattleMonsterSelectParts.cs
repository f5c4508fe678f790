/*
 * Drives the per-turn choice of a monster target. On the start event it binds each select target
 * to a monster, highlights the first living one and dispatches the select event for it. The select
 * event keeps only the matching target highlighted, and cancel or the selected event clear every
 * highlight. The isInSelectState flag lets select events act only between a start and a cancel or
 * selected event. A target that is already shown dispatches the selected event when selected
 * again, so choosing the highlighted monster a second time confirms it.
 */
using System.Collections;
using GALDARA.Jalvirio.Core;
using UnityEngine;

/// <summary>
/// MonsterのSelect表示
/// </summary>
public class InGameBattleMonsterSelectParts : UiPartsBase {
    # region SerializeProperty.

    /// <summary>
    /// One target per monster slot, in the same order as the controller array sent with the start
    /// event.
    /// </summary>
    [SerializeField]
    private InGameBattleMonsterSelectTarget[] inGameBattleMonsterSelectTargets = null;

    # endregion

    # region CustomEvent.

    /// <summary>
    /// カスタムイベントを取得
    /// </summary>
    protected override UiPartsBase.UiEventData[] partsCustomEventDatas => new UiPartsBase.UiEventData[] {
        new UiPartsBase.UiEventData() { eventKey = "OnMyTurnMonsterSelectStartEvent", targetMethod = OnMonsterSelectStart },
        new UiPartsBase.UiEventData() { eventKey = "OnMyTurnMonsterSelectCancelEvent", targetMethod = OnMonsterSelectCancel },
        new UiPartsBase.UiEventData() { eventKey = "OnMyTurnMonsterSelectEvent", targetMethod = OnMonsterSelect },
        new UiPartsBase.UiEventData() { eventKey = "OnMyTurnMonsterSelectedEvent", targetMethod = OnMonsterSelected },
    };

    # endregion

    /// <summary>
    /// UIパーツ初期化処理
    /// </summary>
    public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData) {
        // Select状態を全消しする
        this.ResetAllSelect();

        yield break;
    }

    /// <summary>
    /// 全てのSelect状態をリセット
    /// </summary>
    private void ResetAllSelect() {
        for (var i = 0; i < this.inGameBattleMonsterSelectTargets.Length; ++ i) {
            this.inGameBattleMonsterSelectTargets[i].SetUnselect();
        }
    }

    /// <summary>
    /// 言語情報の更新
    /// </summary>
    protected override void UpdateTextLanguage(MessageData newMessageData) { }

    /// <summary>
    /// Monster選択のキャンセル通知
    /// </summary>
    private void OnMonsterSelectCancel(UiEventNotification notification) {
        // Select状態を全消しする
        this.ResetAllSelect();

        this.isInSelectState = false;
    }

    /// <summary>
    /// True from the end of a start event until a cancel or selected event; select events arriving
    /// outside that window are ignored.
    /// </summary>
    private bool isInSelectState = false;

    /// <summary>
    /// Monster選択Select開始通知
    /// </summary>
    private void OnMonsterSelectStart(UiEventNotification notification) {
        if (notification == null || notification.args == null || notification.args.Length < 1) {
            return;
        }

        // Slots beyond the sent array are bound to null: three targets with two monsters leave the
        // third unbound.
        var monsterControllers = notification.args[0] as MonsterController[];
        var isSelected = false;
        for (var i = 0; i < this.inGameBattleMonsterSelectTargets.Length; ++ i) {
            if (i < monsterControllers.Length) {
                this.inGameBattleMonsterSelectTargets[i].SetUp(monsterControllers[i]);
            } else {
                this.inGameBattleMonsterSelectTargets[i].SetUp(null);
            }

            // 最初に生きているやつの場合は選択状態にする
            if (!isSelected && this.inGameBattleMonsterSelectTargets[i].Monster.IsAlive()) {
                // Only the first living monster in slot order is highlighted; isSelected stops
                // later living ones from also being chosen.
                this.inGameBattleMonsterSelectTargets[i].SetSelect();
                isSelected = true;

                // Selectイベントを流しておく
                UiEventNotificationCenter.I.Dispatch("OnMyTurnMonsterSelectEvent", new object[] { this.inGameBattleMonsterSelectTargets[i].Monster });
            }
        }

        // Set after the loop, so if the dispatch above is delivered at once, OnMonsterSelect sees
        // the flag still false and ignores it, leaving the highlight set here.
        this.isInSelectState = true;
    }

    /// <summary>
    /// Monster選択切替通知
    /// </summary>
    private void OnMonsterSelect(UiEventNotification notification) {
        if (!this.isInSelectState) {
            return;
        }

        // The click sound plays for every select event in the select state, even when the
        // arguments are then rejected.
        if (GameSoundManager.IsValid) {
            GameSoundManager.I.PlaySE(GameSetting.Sound.Audio_ID.ButtonClickYes);
        }

        if (notification == null || notification.args == null || notification.args.Length < 1) {
            return;
        }

        var monsterController = notification.args[0] as MonsterController;

        // まとめてReset.
        var selectIndex = -1;
        // Every target except the one bound to the chosen monster is hidden, and the matching one
        // keeps its state; if it was already shown, SetSelect below dispatches the selected event
        // instead of only showing it.
        for (var i = 0; i < this.inGameBattleMonsterSelectTargets.Length; ++ i) {
            var target = this.inGameBattleMonsterSelectTargets[i];

            // 選択されたやつを選択
            if (this.inGameBattleMonsterSelectTargets[i].Monster == monsterController) {
                selectIndex = i;
            } else {
                // 選択されてないやつは未選択状態にする
                target.SetUnselect();
            }
        }

        // 1つだけ選択状態にする
        this.inGameBattleMonsterSelectTargets[selectIndex].SetSelect();
    }

    /// <summary>
    /// Monster選択完了通知
    /// </summary>
    private void OnMonsterSelected(UiEventNotification notification) {     
        // Select状態を全消しする
        this.ResetAllSelect();

        this.isInSelectState = false;
    }
}
