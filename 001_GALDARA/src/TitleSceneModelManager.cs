/*
 * Gives the title scene a single direction, Normal, and selects it when direction data is
 * prepared, leaving the next direction index unchanged.
 */
using System;
using UnityEngine;
using GALDARA.Jalvirio.Core;

public class TitleSceneModelManager : SceneModelManagerBase
{
    public enum DirectionTypeEnum
    {
        /// <summary>通常演出</summary>
        Normal,
    }

    public override Type DirectionEnumType => typeof(DirectionTypeEnum);

    protected override void Prepare()
    {

    }

    protected override void PrepareDirectionData(ref int directionEnumIndex, ref int nextDirectionEnumIndex)
    {
        directionEnumIndex = (int)DirectionTypeEnum.Normal;
    }

    protected override System.Collections.IEnumerator OnSetUp()
    {
        yield break;
    }

}
