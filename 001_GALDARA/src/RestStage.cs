/*
 * Rest stage data that holds only whether the stage has been selected.
 */
using System;

[Serializable]
public class RestStage : StageDataBase
{
    public bool IsSelected;
}
