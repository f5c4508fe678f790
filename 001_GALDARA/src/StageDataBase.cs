/*
 * Abstract base for serializable stage records; it declares the StageType kinds that stages use.
 */
using System;

[Serializable]
public abstract class StageDataBase
{
    public enum StageType
    {
        Start,
        MonsterNormal,
        MonsterElite,
        MonsterBoss,
        Rest,
        Shop,
        Event,
        Treasure,
        Random,
    }
}
