/*
 * Shows the player's HP as a fill bar and as "current / max" text, plus the shield value when it
 * is not zero. HP is always read from the global player data, while the shield comes from the
 * PlayerController passed with the event. An event without arguments refreshes only HP.
 */
using System;
using System.Collections;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// プレイヤのHP表示UIパーツ
/// </summary>
public class InGameBattlePlayerHpParts : UiPartsBase {
    # region UnityEventMethod.

    [SerializeField]
    private Image hpGuage = null;

    [SerializeField]
    private Text hpDisplay = null;

    /// <summary>
    /// Shown only while the shield value is non-zero.
    /// </summary>
    [SerializeField]
    private Transform shieldRoot = null;

    [SerializeField]
    private Text shieldText = null;

    # endregion

    # region Properties.

    # endregion

    # region CustomEvent.

    /// <summary>
    /// カスタムイベントを取得
    /// </summary>
    protected override UiPartsBase.UiEventData[] partsCustomEventDatas => new UiPartsBase.UiEventData[] {
        // HPの数字とかを更新する
        new UiPartsBase.UiEventData() { eventKey = "CharaHpChangedEvent", targetMethod = OnCharaHpChanged },
        new UiPartsBase.UiEventData() { eventKey = "OnPlayerStateUpdateEvent", targetMethod = OnCharaHpChanged },
    };

    /// <summary>
    /// キャラクターのHPが変わった通知
    /// </summary>
    private void OnCharaHpChanged(UiEventNotification notification) {
        if (notification == null) {
            return;
        }

        // Events with no arguments, such as the one the rest dialog dispatches after healing,
        // update only the HP parts.
        if (notification.args == null || notification.args.Length < 1) {
            this.UpdateHpDisplay();
            return;
        }

        // コントローラの情報が渡ってくる想定
        var player = notification.args[0] as PlayerController;
        this.UpdateStateDisplay(player);
    }

    # endregion

    /// <summary>
    /// UIパーツ初期化処理
    /// </summary>
    public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData) {
        this.UpdateHpDisplay();
        yield break;
    }

    /// <summary>
    /// 言語情報の更新
    /// </summary>
    protected override void UpdateTextLanguage(MessageData newMessageData) { }

    /// <summary>
    /// プレイヤの状態を更新
    /// </summary>
    protected void UpdateStateDisplay(PlayerController player) {
        // シールドの表示更新
        this.shieldRoot.gameObject.SetActiveCheck(player.CurrentShield != 0);
        // The text is written even while hidden, so it is already current when a shield appears.
        this.shieldText.text = player.CurrentShield.ToString();

        this.UpdateHpDisplay();
    }

    /// <summary>
    /// プレイヤのHPを更新する
    /// </summary>
    protected void UpdateHpDisplay() {
        // Unassigned references test false through Unity's object check, so the bar or the text
        // can be left out of the layout. Fill is current over max HP capped at 1: 45/60 gives
        // 0.75, and 70/60 is capped to 1.
        if (this.hpGuage) {
            // バーの表示
            this.hpGuage.fillAmount = Math.Min(1f, (float) GameDataManager.I.Player.IngameData.CharaData.CurrentHp /
                                                   (float) GameDataManager.I.Player.IngameData.CharaData.Hp);
        }

        if (this.hpDisplay) {
            // HPの表示 "{0} / {1}"
            this.hpDisplay.text = $"{GameDataManager.I.Player.IngameData.CharaData.CurrentHp} / {GameDataManager.I.Player.IngameData.CharaData.Hp}";
        }
    }
}
