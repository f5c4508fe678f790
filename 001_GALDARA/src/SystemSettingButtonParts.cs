/*
 * Title-menu button part that opens the system settings dialog, creating it from the prefab on the
 * first click and reusing it afterwards. Its audio list is read from the dialog prefab, so the
 * prefab must be assigned.
 */
using System.Collections;
using GALDARA.Jalvirio.Core;
using UnityEngine;

using static GameSetting.Scene;
using static GameSetting.Sound;

public class SystemSettingButtonParts : UiPartsBase
{
    [SerializeField] private SystemSettingDialog systemSettingDialogPrefab;
    private SystemSettingDialog systemSettingDialog;

    protected override GameSetting.Sound.Audio_ID[] UsedAudioArray { get { return systemSettingDialogPrefab.GetUsedAudio(); } }

    public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData)
    {
        yield break;
    }

    public override void OnClick(UiEventNotification notification)
    {
        base.OnClick(notification);

        // Setup runs only here, when the dialog is created, so its visible sections and control
        // values reflect the game state at the first open.
        if (systemSettingDialog == null && systemSettingDialogPrefab)
        {
            systemSettingDialog = Instantiate(systemSettingDialogPrefab, dialogRoot);
            systemSettingDialog.Setup();
            systemSettingDialog.CachedRectTrans.SetLocalPosition(Vector3.zero);
            systemSettingDialog.CachedRectTrans.SetLocalScale(1);
        }

        // Opened as an overlay over the current UI.
        systemSettingDialog.Open(DialogBase.UiOpenBehavior.Overlay);
    }

    protected override void UpdateTextLanguage(MessageData newMessageData)
    {

    }
}
