/*
 * Picks which scene direction plays for the current stage and returns it through
 * PrepareDirectionData as the int index of a DirectionType value. A cleared stage always maps to
 * Main. Otherwise the stage type chooses Battle, Shop, Event, Rest or Treasure, and the normal,
 * elite and boss monster stages all share Battle.
 */
using System;
using System.Collections;
using GALDARA.Jalvirio.Core;

/// <summary>
/// SceneModelManagerBase를 상속하여 동작하는 클래스 
/// 현재 스테이지에 맞는 연출을 선택 . 
/// </summary>
public class InGameMainSceneModelManager : SceneModelManagerBase
{
    /// <summary>
    /// Directions report their own index through these values, so the order of the values must stay
    /// in step with them.
    /// </summary>
    public enum DirectionType
    {
        Main = 0,
        Battle,
        Shop,
        Event,
        Rest,
        Treasure,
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
        // Once a stage is cleared, it returns to the map view whatever its type, so the player can
        // pick the next stage.
        if(GameDataManager.I.Player.IngameData.CurrentStageIsCleared)
        {
            directionEnumIndex = (int)DirectionType.Main;
            return;
        }

        switch(GameDataManager.I.Player.IngameData.CurrentStage.StageType)
        {
            case StageDataBase.StageType.Start:
                directionEnumIndex = (int)DirectionType.Main;
                break;
            case StageDataBase.StageType.MonsterNormal:
            case StageDataBase.StageType.MonsterElite:
            case StageDataBase.StageType.MonsterBoss:
                directionEnumIndex = (int)DirectionType.Battle;
                break;
            case StageDataBase.StageType.Shop:
                directionEnumIndex = (int)DirectionType.Shop;
                break;
            case StageDataBase.StageType.Event:
                directionEnumIndex = (int)DirectionType.Event;
                break;
            case StageDataBase.StageType.Rest:
                directionEnumIndex = (int)DirectionType.Rest;
                break;
            case StageDataBase.StageType.Treasure:
                directionEnumIndex = (int)DirectionType.Treasure;
                break;
            // Random leaves directionEnumIndex as it was passed in, so the caller's value stays.
            case StageDataBase.StageType.Random:
                break;
        }
    }
}
