/*
 * Shows the rewards of a cleared monster stage: coins, a skill and an item. SetUp disables the
 * buttons for rewards already taken, and it hides the skill and item buttons when their drop rates
 * add up to less than 1. The item is drawn once and stored on the stage, so reopening the dialog
 * shows the same item. Each claim saves its stage flag and disables its button, and OnClickNext
 * asks for confirmation while any reward button is still usable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// バトル結果ダイアログ
/// </summary>
public class InGameBattleResultDialog : DialogBase {
    # region Properties.

    /// <summary>
    /// Both read through monsterStage, so they are valid only after SetUp has stored it.
    /// </summary>
    private MonsterStageData monsterStageData => this.monsterStage.MonsterStageData;

    private MonsterStageData.StageResultData resultData => this.monsterStageData.ResultData;

    # endregion

    # region SerializeProperty.

    [SerializeField]
    private Button skillButton = null;

    /// <summary>
    /// Graphics recolored by hand to the button's disabled color once the reward is taken.
    /// </summary>
    [SerializeField]
    private Graphic[] skillButtonInteractableGraphics = null;

    [SerializeField]
    private Button coinButton = null;

    [SerializeField]
    private Graphic[] coinButtonInteractableGraphics = null;

    [SerializeField]
    private Button itemButton = null;

    [SerializeField]
    private Graphic[] itemButtonInteractableGraphics = null;

    [SerializeField]
    private Image itemIcon = null;

    # endregion

    private MonsterStage monsterStage;

    /// <summary>
    /// Item drawn or restored in SetUp; null when the draw returned nothing.
    /// </summary>
    private ItemData getItem;

    # region PublicMethod.

    /// <summary>
    /// ダイアログの初期化
    /// </summary>
    public void SetUp(MonsterStage monsterStage, Action onClickGetSkill, Action<ItemData> onClickGetItem) {
        this.monsterStage = monsterStage;

        // 報酬受取済みならボタンを無効化する
        if (this.monsterStage.HasGetCoin) {
            // The flags come from the saved stage, so rewards taken before the dialog was reopened
            // stay disabled.
            this.SetCoinButtonDisable();
        }

        if (this.monsterStage.HasGetSkill) {
            this.SetSkillButtonDisable();
        }

        if (this.monsterStage.HasGetItem) {
            this.SetItemButtonDisable();
        }

        // スキル報酬か確認
        if (this.resultData.SkillDropRandomRate == null ||
            this.resultData.SkillDropRandomRate.Length == 0 ||
            this.resultData.SkillDropRandomRate.Sum() < 1f) {
            // Rates that are missing, empty or sum below 1 hide the button: {0.3, 0.5} sums to 0.8
            // and hides it, while {0.5, 0.5} sums to 1 and keeps it.
            this.skillButton.gameObject.SetActiveCheck(false);
        }

        // アイテム報酬かどうか
        if (this.resultData.ItemDropRandomRate == null ||
            this.resultData.ItemDropRandomRate.Length == 0 ||
            this.resultData.ItemDropRandomRate.Sum() < 1f) {
            this.itemButton.gameObject.SetActiveCheck(false);
        } else {
            // Item stays null until the first draw, so the draw happens once per stage.
            if (this.monsterStage.Item == null) {
                // まだ抽選が実施されていない場合は、抽選を行い確定させる
                // 所持アイテムのデータを取得し、同じものを持っていないアイテムのみに限定して抽選に参加するようにする
                var excludeItems = new List<int>(16);
                // Held item ids are passed as exclusions, so the draw is limited to items the
                // player does not already hold.
                excludeItems.AddRange(GameDataManager.I.Player.IngameData.CharaData.HoldItems);
                var getItemDatas =
                    GameDataManager.I.GetRandomItemDatas(resultData.GetRandomItemRarity(), 1, excludeItems.ToArray());
                if (getItemDatas != null && getItemDatas.Length > 0) {
                    this.getItem = getItemDatas.First();
                } else {
                    this.getItem = null;
                }

                // 獲得報酬を保存しておく
                this.monsterStage.Item = this.getItem;
                // Saved right away so closing and reopening the dialog shows the same item instead
                // of drawing again.
                this.monsterStage.Save();
            } else {
                // 抽選済みの場合は獲得報酬の情報をセットする
                this.getItem = this.monsterStage.Item;
            }

            if (this.getItem != null) {
                this.itemButton.gameObject.SetActiveCheck(true);
                this.itemIcon.sprite = this.getItem.Icon;
            } else {
                // Nothing could be drawn, so there is no item to claim.
                this.itemButton.gameObject.SetActiveCheck(false);
            }
        }

        // The button handlers call these once and then clear them.
        this.onClickGetSkill = onClickGetSkill;
        this.onClickGetItem = onClickGetItem;
    }

    # endregion

    protected override void OnRelease() { }

    /// <summary>
    /// 言語情報の更新
    /// </summary>
    protected override void UpdateTextLanguage(MessageData newMessageData) { }

    /// <summary>
    /// コインの受け取り
    /// </summary>
    public void OnClickGetCoin() {
        // マイナス値を使用してコインを加算する
        GameDataManager.I.Player.UseCoin(-this.resultData.GetRandomCoin());
        // Passing the negated random amount to UseCoin adds that many coins; the amount is rolled
        // when the button is clicked.
        UiEventNotificationCenter.I.Dispatch("PlayerCoinChangedEvent");

        this.monsterStage.HasGetCoin = true;
        this.monsterStage.Save();

        this.SetCoinButtonDisable();
    }

    // コインを受け取ったあとのボタンの無効化
    private void SetCoinButtonDisable() {
        this.coinButton.interactable = false;
        // Interactableの状態によって反映の仕方が異なるGraphic
        foreach (var g in this.coinButtonInteractableGraphics) {
            g.color = this.coinButton.colors.disabledColor;
        }
    }

    private Action onClickGetSkill;

    /// <summary>
    /// スキルの受け取り
    /// </summary>
    public void OnClickGetSkill() {
        // 1度だけ呼び出し
        // 多重に押されたら、呼んでも何もしない
        this.onClickGetSkill.InvokeIfNotNull();
        // Cleared after the first call, so a repeated press does not run the skill callback again.
        this.onClickGetSkill = null;

        this.monsterStage.HasGetSkill = true;
        this.monsterStage.Save();

        this.SetSkillButtonDisable();
    }

    // スキルを受け取ったあとのボタンの無効化
    private void SetSkillButtonDisable() {
        this.skillButton.interactable = false;
        // Interactableの状態によって反映の仕方が異なるGraphic
        foreach (var g in this.skillButtonInteractableGraphics) {
            g.color = this.skillButton.colors.disabledColor;
        }
    }

    private Action<ItemData> onClickGetItem;

    /// <summary>
    /// アイテムの受け取り
    /// </summary>
    public void OnClickGetItem() {
        // The item goes to the character data before the callback runs; the button is shown only
        // when getItem is set.
        GameDataManager.I.Player.IngameData.CharaData.GetItem(this.getItem.ID);
        this.onClickGetItem.InvokeIfNotNull(getItem);
        this.onClickGetItem = null;

        this.monsterStage.HasGetItem = true;
        this.monsterStage.Save();
        UiEventNotificationCenter.I.Dispatch("PlayerItemChangedEvent");
        this.SetItemButtonDisable();
    }

    // アイテムを受け取ったあとのボタンの無効化
    private void SetItemButtonDisable() {
        this.itemButton.interactable = false;
        // Interactableの状態によって反映の仕方が異なるGraphic
        foreach (var g in this.itemButtonInteractableGraphics) {
            g.color = this.itemButton.colors.disabledColor;
        }
    }

    /// <summary>
    /// 「次へ」ボタン
    /// </summary>
    public void OnClickNext() {
        // 報酬をすべて破棄して進もうとするとき確認ダイアログを出す
        if (this.ButtonInactive(skillButton) &&
            this.ButtonInactive(coinButton) &&
            this.ButtonInactive(itemButton)) {
            // Every reward is taken or unavailable, so the scene changes without asking.
            UiEventNotificationCenter.I.Dispatch("OnBattleEndToChangeScene");
        } else {
            // Otherwise the player must confirm leaving rewards behind; only Yes continues.
            GameUiManager.I.OpenCommonDialog(
                titleMessage: MessageType.None,
                contentMessage: MessageType.RewardAllGetConfirm,
                buttonType: UiCommonDialog.ButtonType.YesAndNo,
                null,
                result => {
                    if (!result) {
                        return;
                    }

                    UiEventNotificationCenter.I.Dispatch("OnBattleEndToChangeScene");
                });
        }
    }

    /// <summary>
    /// ボタンが利用できない状態かどうか
    /// </summary>
    /// <param name="button"></param>
    /// <returns></returns>
    private bool ButtonInactive(Button button) {
        // A hidden button counts as unavailable, so rewards that were never offered do not trigger
        // the confirmation.
        return !button.interactable || !button.gameObject.activeSelf;
    }
}
