/*
 * Direction for a rest stage. Opening just shows the backgrounds; there are no sound effects, and
 * setup, prepare and exit are empty.
 */
using UnityEngine;
using System.Collections;
using System;
using GALDARA.Jalvirio.Core;
using static GameSetting.Sound;

public class IngameSceneRestDirection : DirectionBase
{
    public enum BgType
    {
        Bg1 = 0,
        Bg2,
        Bg3,
    }

    public override Type BgStateEnumType => typeof(BgType);
    protected override int CurrentDirectionEnumIndex => (int)InGameMainSceneModelManager.DirectionType.Rest;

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
    /// Progress One to Three selects Bg1 to Bg3; an unlisted progress keeps whatever index was
    /// passed in.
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

    /// <summary>
    /// Completes at once, with no player movement or event dispatch.
    /// </summary>
    public override IEnumerator PlayOpenDirection()
    {
        ShowAllBg();
        yield break;
    }

    public override IEnumerator PlayExitDirection()
    {
        yield break;
    }
}
