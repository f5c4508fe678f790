/*
 * Main in-game scene: its BGM follows the current map progress, with no BGM for any other value.
 * On setup it starts the entry talk for the chosen difficulty, then hands over to the base scene
 * setup.
 */
using System.Collections;
using DG.Tweening;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using static GameSetting.Sound;

public class InGameMainScene : GameMainSceneBase
{
    public override GameSetting.Scene.GameSceneType SceneType => GameSetting.Scene.GameSceneType.InGameMain;
    protected override BGM_ID sceneBGM
    {
        get
        {
            switch (GameDataManager.I.Player.IngameData.CurrentProgress)
            {
                case MapProgress.One: 
                    return BGM_ID.BGM_Stage1; 
                case MapProgress.Two: 
                    return BGM_ID.BGM_Stage2;
                case MapProgress.Three:
                    return BGM_ID.BGM_Stage3;
                default:
                    return BGM_ID.None;
            }
        }
    }

    protected override IEnumerator Prepare(ChangeSceneData data)
    {
        yield break;
    }

    /// <summary>
    /// No yield is used, so this is not an iterator: the talk is started as soon as the method is
    /// called, and the returned enumerator is the base setup itself.
    /// </summary>
    protected override IEnumerator OnSetupScene(ChangeSceneData data)
    {
        // 通常か激かを調べ、トーク可能ならトークさせる
        if (GameDataManager.I.Player.IngameData.SelectDifficulty == MapDifficulty.Normal)
        {
            GameTalkManager.I.TryStartTalkAsync(GameTalkCondition.TalkLocation.NormalIn);
        }
        else if (GameDataManager.I.Player.IngameData.SelectDifficulty == MapDifficulty.Hard)
        {
            // Any difficulty other than Normal or Hard starts no entry talk.
            GameTalkManager.I.TryStartTalkAsync(GameTalkCondition.TalkLocation.HardIn);
        }

        return base.OnSetupScene(data);
    }
}
