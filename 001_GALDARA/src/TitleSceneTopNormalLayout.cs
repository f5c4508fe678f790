/*
 * Main layout of the title screen; it routes each button click to a handler name built from that
 * button's enum value.
 */
using System;
using System.Collections;
using GALDARA.Jalvirio.Core;
using UnityEngine;

public class TitleSceneTopNormalLayout : UiLayoutBase
{
    public enum UiPartsTypeEnum
    {
        NewGameButtonParts,
        ContinueGameButtonParts,
        GalleryButtonParts,
        MemoryButtonParts,
        OptionMenuButtonParts,
        ExitGameButtonParts
    }

    public override Type UiPartsEnumType { get { return typeof(UiPartsTypeEnum); } }

    protected override IEnumerator OnSetUp()
    {
        yield break;
    }

    /// <summary>
    /// Reports itself as the TopNormal layout of TitleSceneUiManager.
    /// </summary>
    public override int GetUiLayoutEnumIndex() { return (int)TitleSceneUiManager.LayoutTypeEnum.TopNormal; }

    [EnumButton(typeof(UiPartsTypeEnum))]
    public void OnClick(int uiPartstTypeIndex)
    {
        // The name is the enum member plus "OnClick"; index 1 gives
        // "ContinueGameButtonPartsOnClick", so the enum order must match the button indices.
        base.OnClick($"{(UiPartsTypeEnum)uiPartstTypeIndex}{nameof(OnClick)}");
    }
}
