using System.Collections;
using EfficiencyAttributes;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ダメージ・回復・シールドの数値表示UIパーツ
/// </summary>
public class IngameDamageDisplayParts : UiPartsBase {
    # region SerializeProperty.

    /// <summary>
    /// One template per damage type, so damage, heal and shield numbers each keep their own look.
    /// </summary>
    [SerializeField, EnumArray(typeof(DamageType))]
    private Text[] damageTextPrefabs = null;

    # endregion

    # region Constants.

    /// <summary> 数値の表示時間 </summary>
    private const float DISPLAY_TIME = 3f;

    # endregion

    # region CustomEvent.

    /// <summary>
    /// カスタムイベントを取得
    /// </summary>
    protected override UiPartsBase.UiEventData[] partsCustomEventDatas => new UiPartsBase.UiEventData[] {
        new UiPartsBase.UiEventData() { eventKey = "DisplayDamageEvent", targetMethod = OnDisplayDamage },
    };

    /// <summary>
    /// ダメージ表示通知
    /// </summary>
    private void OnDisplayDamage(UiEventNotification notification) {
        // Expects the amount, its damage type and the controller that was hit.
        var damage = (int) notification.args[0];
        var damageType = (DamageType) notification.args[1];
        var target = notification.args[2] as BattleController;

        // Each hit gets its own number, so the hits of a multi-hit skill are all seen.
        var damageText = Instantiate(this.damageTextPrefabs[(int) damageType].gameObject, this.transform)
            .GetComponent<Text>();
        damageText.text = damage.ToString();
        damageText.transform.localPosition = GameUtility.GetCanvasPos(
            worldTransform: target.transform,
            parent: this.transform as RectTransform,
            worldCamera: GameMainSceneBase.I.ModelManager.CurrentDirectionCamera,
            uiCanvasCamera: GameMainSceneBase.I.UiManager.UiCanvas.worldCamera
        );

        StartCoroutine(this.HideDamage(damageText.gameObject));
    }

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
    /// 表示時間が過ぎたら数値を消す
    /// </summary>
    private IEnumerator HideDamage(GameObject damageText) {
        yield return GameYielderManager.Get(DISPLAY_TIME);
        Destroy(damageText);
    }
}
