/*
 * Declares the three out-of-game layouts. Each layout class returns its own value from
 * GetUiLayoutEnumIndex, Home is the starting layout, and closed layouts are kept rather than
 * destroyed.
 */
using System;
using System.Collections;
using GALDARA.Jalvirio.Core;

public class OutGameMainSceneUiManager : SceneUiManagerBase
{
    public enum LayoutTypeEnum
    {
        Home, Shop, DifficutySelect
    }

    public override Type UiLayoutEnumType => typeof(LayoutTypeEnum);
    protected override bool isAutoDestroyOnClosed => false;

    /// <summary>
    /// Because the property is expression-bodied, each read builds a new CommonUIMovement with
    /// 0.25f.
    /// </summary>
    protected override UiBase.UiMovementBase uiMovement =>
        new CommonUIMovement(0.25f, true, false);

    protected override void PrepareLayoutData(ref int layoutEnumIndex)
    {
        layoutEnumIndex = (int)LayoutTypeEnum.Home;
    }

    protected override void Prepare()
    {
        
    }

    protected override IEnumerator OnSetUp()
    {
        yield break;
    }

    protected override void OnRelease()
    {
    }
}
