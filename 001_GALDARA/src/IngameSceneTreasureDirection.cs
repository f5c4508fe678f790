/*
 * Stage direction for the treasure scene. It picks one of three backgrounds from the current map
 * progress, declares no sound effects and does nothing during set-up and preparation. Opening only
 * shows the backgrounds, and exit plays nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using GALDARA.Jalvirio.Core;

public class IngameSceneTreasureDirection : DirectionBase
{
    public enum BgType
    {
        Bg1,
        Bg2,
        Bg3,
    }
    
    public override Type BgStateEnumType => typeof(BgType);
    
    protected override int CurrentDirectionEnumIndex => (int)InGameMainSceneModelManager.DirectionType.Treasure;
    
    protected override GameSetting.Sound.Audio_ID[] UsedSeList => new GameSetting.Sound.Audio_ID[]
    {
    };

    protected override IEnumerator OnSetUp()
    {
        yield break;
    }

    protected override void Prepare()
    {
    }

    protected override void PrepareBackGroundStateData(ref int currentBgStateEnumIndex)
    {
        // Progress values other than One, Two or Three leave the index the caller passed in
        // unchanged.
        switch (GameDataManager.I.Player.IngameData.CurrentProgress)
        {
            case MapProgress.One:
                currentBgStateEnumIndex = (int) BgType.Bg1;
                break;

            case MapProgress.Two:
                currentBgStateEnumIndex = (int) BgType.Bg2;
                break;

            case MapProgress.Three:
                currentBgStateEnumIndex = (int) BgType.Bg3;
                break;
        }
    }
    
    public override IEnumerator PlayOpenDirection()
    {
        // Shows the backgrounds at once with no animation or wait.
        ShowAllBg();
        yield break;
    }

    public override IEnumerator PlayExitDirection()
    {
        yield break;
    }
}
