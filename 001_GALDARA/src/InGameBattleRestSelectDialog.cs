/*
 * Offers a rest-site choice between healing and upgrading a skill, and records on the current
 * stage that the choice was made so it cannot be made again. Both paths end in OnClickNext, which
 * marks the stage cleared and reloads the main scene.
 */
using System;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// レストサイト報酬ダイアログ
/// </summary>
public class InGameBattleRestSelectDialog : DialogBase {
    # region Properties.

    /// <summary>
    /// Null when the current stage is not a RestStage.
    /// </summary>
    private RestStage restStage => GameDataManager.I.Player.IngameData.CurrentStage.Stage as RestStage;

    # endregion

    # region SerializeProperty.

    [SerializeField]
    private Button updateSkillButton = null;

    [SerializeField]
    private Button healthButton = null;

    # endregion

    # region PublicMethod.

    public void SetUp(Action<Action> onClickUpdateSkill) {
        this.onClickUpdateSkill = onClickUpdateSkill;

        // 強化できるスキルがあるかどうかのチェック
        if (this.restStage != null) {
            // Skill upgrade needs the choice still open and at least one held skill with a
            // next-level id above zero.
            this.updateSkillButton.interactable = !this.restStage.IsSelected &&
                                                     GameDataManager.I.Player.IngameData.CharaData
                                                         .GetHoldSkillDatas().Find(t => t.NextLevelSkillId > 0) != null;
            this.healthButton.interactable = !this.restStage.IsSelected;
        } else {
            // 何らかの不測の事態で、選択状態が残ってない場合は、選択状態を更新して受取できるようにしておく
            this.updateSkillButton.interactable = GameDataManager.I.Player.IngameData.CharaData
                                                      .GetHoldSkillDatas().Find(t => t.NextLevelSkillId > 0) != null;
            this.healthButton.interactable = true;

            // Stores a fresh RestStage so the current stage holds rest data; the buttons were
            // already enabled above.
            GameDataManager.I.Player.IngameData.CurrentStage.Stage = new RestStage();
        }
    }

    # endregion


    protected override void OnRelease() { }

    /// <summary>
    /// 言語情報の更新
    /// </summary>
    protected override void UpdateTextLanguage(MessageData newMessageData) { }

    /// <summary>
    /// Set by SetUp; the dialog passes it a completion action for the caller to run once the
    /// upgrade is done.
    /// </summary>
    private Action<Action> onClickUpdateSkill = null;

    /// <summary>
    /// 回復するボタン
    /// </summary>
    public void OnClickHealth() {
        // Heals a fraction of 0.3, or 0.5 when the player holds an item with the rest-heal effect.
        var healP = 0.3f;
        if (GameDataManager.I.Player.IngameData.CharaData.HasTargetEffectItem(ItemEffectTarget.RestHealPowerup)) {
            healP = 0.5f;
        }

        GameDataManager.I.Player.IngameData.CharaData.HealP(healP);
        // Dispatched without arguments, so HP listeners refresh from the global player data.
        UiEventNotificationCenter.I.Dispatch("CharaHpChangedEvent");

        // 状態の保存
        GameDataManager.I.Player.IngameData.CurrentStage.Stage = new RestStage() { IsSelected = true };

        // 次へ
        this.OnClickNext();
    }

    /// <summary>
    /// スキルアップ
    /// </summary>
    public void OnClickUpdateSkill() {
        // Saving the choice and advancing happen only when the caller invokes the passed action;
        // if it is never invoked, the stage is neither marked chosen nor cleared.
        this.onClickUpdateSkill(() => {
            // 状態の保存
            GameDataManager.I.Player.IngameData.CurrentStage.Stage = new RestStage() { IsSelected = true };

            // 次へ
            this.OnClickNext();
        });
    }

    /// <summary>
    /// 次へ進む
    /// </summary>
    public void OnClickNext() {
        GameDataManager.I.Player.IngameData.CurrentStageIsCleared = true;
        GameMainSceneBase.I.ReloadAll();
    }
}
