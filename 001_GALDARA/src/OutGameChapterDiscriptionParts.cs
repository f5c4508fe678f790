/*
 * Fills the current chapter's title, subtitle and content text from the chapter progress data, and
 * hides itself entirely once the game is cleared. When the text language changes while the part is
 * active, it restarts the vertical layout group one frame later so the layout is recomputed for
 * the new text.
 */
using System.Collections;
using System.Collections.Generic;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.UI;

public class OutGameChapterDiscriptionParts : UiPartsBase
{
    [SerializeField]
    private VerticalLayoutGroup verticalGroup;
    [SerializeField]
    private UiAutoReplaceText titleText;
    [SerializeField]
    private UiAutoReplaceText subTitleText;
    [SerializeField]
    private UiAutoReplaceText contentText;
    public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData)
    {
        if (GameDataManager.I.IsGameClear())
        {
            // This returns before the progress data is read, so nothing is filled in once the game
            // is cleared.
            partsRoot.gameObject.SetActiveCheck(false);
            yield break;
        }

        var progressData = GameDataManager.I.GetCurrentChapterProgressData();
        titleText.ChangeTextByKey(progressData.ChapterMessageTitle);
        subTitleText.ChangeTextByKey(progressData.ChapterMessageSubTitle);
        contentText.ChangeTextByKey(progressData.ChapterMessageContent);

        // The text is checked after ChangeTextByKey, so a subtitle key that yields an empty string
        // hides the subtitle row.
        this.subTitleText.gameObject.SetActiveCheck(!string.IsNullOrEmpty(subTitleText.text));
    }

    protected override void UpdateTextLanguage(MessageData newMessageData)
    {
        // StartCoroutine needs an active GameObject, so an inactive part skips the relayout.
        if (this.gameObject.activeInHierarchy)
        {
            StartCoroutine(ResetLayout());
        }
    }

    private IEnumerator ResetLayout()
    {
        yield return null;
        // Disabling and then re-enabling the group makes Unity mark its layout for a rebuild, one
        // frame after the language change.
        verticalGroup.enabled = false;
        verticalGroup.enabled = true;
    }
}
