/*
 * Declares the two out-of-game directions, Main and Shop, whose indexes the direction classes and
 * navigation parts use. The starting direction is Main.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GALDARA.Jalvirio.Core;
using TMPro;
using UnityEngine;

public class OutGameMainSceneModelManager : SceneModelManagerBase
{
    public enum DirectionType
    {
        Main,
        Shop
    }

    public override Type DirectionEnumType => typeof(DirectionType);

    protected override IEnumerator OnSetUp()
    {
        yield break;
    }

    protected override void Prepare()
    {
    }

    protected override void PrepareDirectionData(ref int directionEnumIndex, ref int nextDirectionEnumIndex)
    {
        // nextDirectionEnumIndex is left as it was passed in.
        directionEnumIndex = (int)DirectionType.Main;
    }
}
