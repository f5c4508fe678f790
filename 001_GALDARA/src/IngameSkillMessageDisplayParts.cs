using System.Collections;
using GALDARA.Jalvirio.Core;
using UnityEngine;

/// <summary>
/// モンスターの使用スキル名の表示UIパーツ
/// </summary>
public class IngameSkillMessageDisplayParts : UiPartsBase {
    # region SerializeProperty.

    /// <summary>
    /// Follows language changes by itself, since it keeps the key it was given.
    /// </summary>
    [SerializeField]
    private UiAutoReplaceText skillMessageText = null;

    # endregion

    # region Constants.

    /// <summary> スキル名の表示時間 </summary>
    private const float DISPLAY_TIME = 3f;

    # endregion

    private Coroutine hideCoroutine;

    # region CustomEvent.

    /// <summary>
    /// カスタムイベントを取得
    /// </summary>
    protected override UiPartsBase.UiEventData[] partsCustomEventDatas => new UiPartsBase.UiEventData[] {
        new UiPartsBase.UiEventData() { eventKey = "DisplaySkillMessageEvent", targetMethod = OnDisplaySkillMessage },
    };

    /// <summary>
    /// スキル名表示通知
    /// </summary>
    private void OnDisplaySkillMessage(UiEventNotification notification) {
        // 第1引数にスキル名のキーが渡ってくる
        this.skillMessageText.ChangeTextByKey((MessageType) notification.args[0]);
        this.skillMessageText.gameObject.SetActiveCheck(true);

        // The next skill's name replaces the shown one and is given the full display time.
        if (this.hideCoroutine != null) {
            StopCoroutine(this.hideCoroutine);
        }
        this.hideCoroutine = StartCoroutine(this.HideMessage());
    }

    # endregion

    /// <summary>
    /// UIパーツ初期化処理
    /// </summary>
    public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData) {
        this.skillMessageText.gameObject.SetActiveCheck(false);
        yield break;
    }

    /// <summary>
    /// 言語情報の更新
    /// </summary>
    protected override void UpdateTextLanguage(MessageData newMessageData) { }

    /// <summary>
    /// 表示時間が過ぎたらスキル名を消す
    /// </summary>
    private IEnumerator HideMessage() {
        yield return GameYielderManager.Get(DISPLAY_TIME);
        this.skillMessageText.gameObject.SetActiveCheck(false);
    }
}
