/*
 * Direction for a shop stage. On open it shows the backgrounds, walks the player from the start
 * point to the target point, and dispatches ShowSimmpleTalkEvent once the move callback fires. It
 * uses no sound effects, and setup, prepare and exit do nothing.
 */
using UnityEngine;
using System.Collections;
using System;
using GALDARA.Jalvirio.Core;
using static GameSetting.Sound;

public class IngameSceneShopDirection : DirectionBase
{
    public enum BgType
    {
        Bg1 = 0,
        Bg2,
        Bg3,
    }

    /// <summary>
    /// Must be assigned in the inspector, because PlayOpenDirection uses it without a null check.
    /// </summary>
    [SerializeField]
    private PlayerController playerController = null;

    [SerializeField]
    Transform playerMoveStartRoot = null;
    [SerializeField]
    Transform playerMoveToRoot = null;

    public override Type BgStateEnumType => typeof(BgType);
    protected override int CurrentDirectionEnumIndex => (int)InGameMainSceneModelManager.DirectionType.Shop;
    protected override GameSetting.Sound.Audio_ID[] UsedSeList =>
        new GameSetting.Sound.Audio_ID[]
       {
       };

    protected override IEnumerator OnSetUp()
    {
        yield break;
    }

    protected override void Prepare()
    {
    }

    /// <summary>
    /// Uses the same progress-to-background mapping as the other stage directions; unmatched
    /// progress keeps the incoming index.
    /// </summary>
    protected override void PrepareBackGroundStateData(ref int currentBgStateEnumIndex)
    {
        switch (GameDataManager.I.Player.IngameData.CurrentProgress)
        {
            case MapProgress.One:
                currentBgStateEnumIndex = (int)BgType.Bg1;
                break;
            case MapProgress.Two:
                currentBgStateEnumIndex = (int)BgType.Bg2;
                break;
            case MapProgress.Three:
                currentBgStateEnumIndex = (int)BgType.Bg3;
                break;
        }
    }

    public override IEnumerator PlayOpenDirection()
    {
        //연출 진행
        ShowAllBg();
        playerController.PlayAnimation("");
        bool isDone = false;
        playerController.Move(playerMoveStartRoot.position, playerMoveToRoot.position, () => { isDone = true; });
        // Waits for Move's completion callback, so the talk appears only after the player arrives.
        yield return new WaitUntil(() => isDone);

        UiEventNotificationCenter.I.Dispatch(UiEventNameDefine.ShowSimmpleTalkEvent);

        //연출 끝
    }

    public override IEnumerator PlayExitDirection()
    {
        yield break;
    }
}
