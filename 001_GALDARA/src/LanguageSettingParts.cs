/*
 * Settings UI part whose dropdown picks the game language; the dropdown index is cast directly to
 * GameSetting.Message.Language.
 */
using UnityEngine;
using TMPro;
using GALDARA.Jalvirio.Core;
using System.Collections;

public class LanguageSettingParts : UiPartsBase
{
    [SerializeField]
    private TMP_Dropdown dropdownList = null;

    public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData)
    {
        // The current language is written before the listener is added, so the initial value does
        // not trigger a change.
        if (dropdownList)
        {
            dropdownList.value = (int)GameDataManager.I.System.GetLanguage();
            dropdownList.onValueChanged.AddListener(OnDropDownListChanged);
        }
        yield break;
    }

    public override void OnClick(UiEventNotification notification)
    {
        base.OnClick(notification);
    }

    private void OnDropDownListChanged(int targetLanguage)
    {
        // The change is skipped when the message manager is not available.
        if (GameMessageManager.IsValid)
            GameMessageManager.I.ChangeLanguage((GameSetting.Message.Language)targetLanguage);
    }

    protected override void UpdateTextLanguage(MessageData newMessageData)
    {
    }
}
