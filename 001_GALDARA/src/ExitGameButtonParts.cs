/*
 * Button part with no setup work and no text of its own to relocalize: a click first runs the
 * shared base click handling, then opens the common dialog and acts only in its answer callback.
 */
using System.Collections;
using GALDARA.Jalvirio.Core;
using UnityEngine;

/// <summary>
/// Asks with the common Yes/No dialog and quits the application on Yes.
/// </summary>
public class ExitGameButtonParts : UiPartsBase
{
    public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData)
    {
        yield break;
    }

    public override void OnClick(UiEventNotification notification)
    {
        base.OnClick(notification);

        GameUiManager.I.OpenCommonDialog(
            MessageType.ExitGameTitle,
            MessageType.ExitGameContent,
            UiCommonDialog.ButtonType.YesAndNo,
            null,
            (res) =>
            {
                // Only a Yes answer goes on to quit, and Unity ignores Application.Quit while
                // running in the editor.
                if (!res) return;
                Application.Quit();
            });
    }

    protected override void UpdateTextLanguage(MessageData newMessageData)
    {

    }
}
