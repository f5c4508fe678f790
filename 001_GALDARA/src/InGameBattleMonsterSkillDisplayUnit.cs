/*
 * Holds one monster and shows the icon of the skill it will use next; SetUp with null hides the
 * unit and marks it free.
 */
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// モンスターの使用スキルの表示
/// </summary>
public class InGameBattleMonsterSkillDisplayUnit : MonoBehaviour {

    # region UnityEventMethod.

    [SerializeField]
    private Image iconImage = null;

    # endregion

    # region Properties.

    /// <summary> モンスターコントローラー </summary>
    public MonsterController Monster { get; private set; }

    # endregion

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="monsterController">モンスターのコントローラー</param>
    public void SetUp(MonsterController monsterController) {
        if (monsterController == null) {
            this.Monster = null;
            gameObject.SetActiveCheck(false);
            return;
        }

        // The object is activated before the icon is set, and UpdateDisplay reads
        // Monster.NextUseSkill, so it may run only after a non-null monster is stored.
        gameObject.SetActiveCheck(true);

        this.Monster = monsterController;

        this.UpdateDisplay();
    }

    /// <summary>
    /// 表示の更新
    /// </summary>
    public void UpdateDisplay() {
        this.iconImage.sprite = this.Monster.NextUseSkill.IconSprite;
    }
}
