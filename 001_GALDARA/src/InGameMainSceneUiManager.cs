/*
 * Chooses which in-game layout the scene opens, based on the player's current stage. It also tells
 * the base manager the layout enum, a 0.25 second movement, and that layouts are not destroyed
 * when closed.
 */
using System;
using System.Collections;
using GALDARA.Jalvirio.Core;

public class InGameMainSceneUiManager : SceneUiManagerBase
{
    /// <summary>
    /// Each layout's GetUiLayoutEnumIndex casts one of these members to int, so the member order
    /// must stay in step with what the base manager expects for those indices.
    /// </summary>
    public enum LayoutTypeEnum
    {
        Main,
        Battle,
        Shop,
        Event,
        Rest,
        Treasure,
    }

    public override Type UiLayoutEnumType
    {
        get
        {
            return typeof(LayoutTypeEnum);
        }
    }

    protected override bool isAutoDestroyOnClosed
    {
        get
        {
            return false;
        }
    }

    protected override UiBase.UiMovementBase uiMovement
    {
        get
        {
            return new CommonUIMovement(0.25f, true);
        }
    }

    protected override void PrepareLayoutData(ref int layoutEnumIndex)
    {
        // A cleared stage always maps to Main, whatever its type.
        if ( GameDataManager.I.Player.IngameData.CurrentStageIsCleared)
        {
            layoutEnumIndex = (int)LayoutTypeEnum.Main;
            return;
        }

        // All three monster stage types share the Battle layout. A Random stage leaves the
        // incoming index unchanged, as does any type not listed.
        switch (GameDataManager.I.Player.IngameData.CurrentStage.StageType)
        {
            case StageDataBase.StageType.Start:
                layoutEnumIndex = (int)LayoutTypeEnum.Main;
                break;

            case StageDataBase.StageType.MonsterNormal:
            case StageDataBase.StageType.MonsterElite:
            case StageDataBase.StageType.MonsterBoss:
                layoutEnumIndex = (int)LayoutTypeEnum.Battle;
                break;

            case StageDataBase.StageType.Rest:
                layoutEnumIndex = (int)LayoutTypeEnum.Rest;
                break;

            case StageDataBase.StageType.Shop:
                layoutEnumIndex = (int)LayoutTypeEnum.Shop;
                break;
            case StageDataBase.StageType.Event:
                layoutEnumIndex = (int)LayoutTypeEnum.Event;
                break;
            case StageDataBase.StageType.Treasure:
                layoutEnumIndex = (int)LayoutTypeEnum.Treasure;
                break;
            case StageDataBase.StageType.Random:
                break;
        }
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
