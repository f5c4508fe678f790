/*
 * Direction for the Main out-of-game view, with the single background state Bg1. Opening shows
 * every background and plays all animator controllers with an empty name and -1; exiting does
 * nothing.
 */
using System;
using System.Collections;
using DG.Tweening;
using GALDARA.Jalvirio.Core;
using UnityEngine;

public class OutgameSceneMainDirection : DirectionBase
{
    public enum BgType
    {
        Bg1,
    }

    public override Type BgStateEnumType => typeof(BgType);

    protected override int CurrentDirectionEnumIndex => (int)OutGameMainSceneModelManager.DirectionType.Main;
    public override IEnumerator PlayExitDirection()
    {
        yield break;
    }

    public override IEnumerator PlayOpenDirection()
    {
        ShowAllBg();
        AllAnimatorControllerPlayAnimation("", -1);
        yield break;
    }

    protected override IEnumerator OnSetUp()
    {
        yield break;
    }

    protected override void Prepare()
    {
    }

    protected override void PrepareBackGroundStateData(ref int currentBgStateEnumIndex)
    {
        // Bg1 is the only state, so the background always starts there.
        currentBgStateEnumIndex = (int)BgType.Bg1;
    }
}
