/*
 * Marks one monster as the current target: SetUp stores the monster and moves this object over it
 * on the canvas, and whether the object is shown is the select state.
 */
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 毎ターンのモンスター選択状態のイベント
/// </summary>
public class InGameBattleMonsterSelectTarget : MonoBehaviour {

    # region UnityEventMethod.


    # endregion

    # region Properties.

    /// <summary> モンスターコントローラー </summary>
    public MonsterController Monster { get; private set; }

    # endregion

    # region Constants.

    /// <summary> HPオフセットY座標 </summary>
    private const int HP_OFFSET_Y = 230;

    # endregion

    /// <summary>
    /// 初期化
    /// </summary>
    public void SetUp(MonsterController monsterController) {
        // Monster is stored even when null so a slot can be cleared; the position is left
        // unchanged in that case.
        this.Monster = monsterController;

        if (monsterController == null) {
            return;
        }

        var pos = GameUtility.GetCanvasPos(
            worldTransform: monsterController.transform,
            parent: this.transform.parent as RectTransform,
            worldCamera: GameMainSceneBase.I.ModelManager.CurrentDirectionCamera,
            uiCanvasCamera: GameMainSceneBase.I.UiManager.UiCanvas.worldCamera
        );
        // Raises the marker 230 canvas units above the monster's projected position.
        pos.y += HP_OFFSET_Y;
        this.transform.localPosition = pos;
    }

    /// <summary>
    /// 選択状態をオンにする
    /// </summary>
    public void SetSelect() {
        // Selecting a marker that is already shown counts as a confirmation and dispatches the
        // selected event rather than changing anything visible.
        if (gameObject.activeSelf) {
            UiEventNotificationCenter.I.Dispatch("OnMyTurnMonsterSelectedEvent", new object[] { Monster });
        } else {
            gameObject.SetActiveCheck(true);
        }
    }

    /// <summary>
    /// 選択状態をオフにする
    /// </summary>
    public void SetUnselect() {
        gameObject.SetActiveCheck(false);
    }
}
