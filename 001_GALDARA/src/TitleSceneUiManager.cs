/*
 * UI manager for the title scene with a single layout, TopNormal, which it always selects; it
 * keeps its layouts when closed and moves them with a CommonUIMovement.
 */
using System;
using System.Collections;
using GALDARA.Jalvirio.Core;

public class TitleSceneUiManager : SceneUiManagerBase
{
    public enum LayoutTypeEnum
    {
        TopNormal
    }

    public override Type UiLayoutEnumType { get { return typeof(LayoutTypeEnum); } }
    protected override bool isAutoDestroyOnClosed { get { return false; } }
    /// <summary>
    /// Each read builds a new movement object.
    /// </summary>
    protected override UiBase.UiMovementBase uiMovement { get { return new CommonUIMovement(0.25f, true, false); } }

    protected override void PrepareLayoutData(ref int layoutEnumIndex)
    {
        layoutEnumIndex = (int)LayoutTypeEnum.TopNormal;
    }

    protected override void Prepare() { }

    protected override IEnumerator OnSetUp()
    {
        yield break;
    }

    protected override void OnRelease()
    {

    }
}
