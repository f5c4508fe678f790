/*
 * Drives the map view shown between stages. On open it shows the backgrounds, plays every
 * animator, runs PlayDirection and then dispatches OnStartStageSelectEvent. PlayDirection branches
 * on whether the current stage is finished. After the third map it shows a clear dialog and
 * returns to the out-game scene. Otherwise it walks the player out, advances to the next map and
 * reloads. An unfinished Start stage gets a walk-in instead.
 */
using GALDARA.Jalvirio.Core;
using System.Collections;
using static GameSetting.Scene;
using UnityEngine;

/// <summary>
/// InGameMainScene에 존재하는 연출
/// 연출에서 기존 연출과 다른 연출 적용시
/// DirectionBase를 상속한 클래스 적용후 Prepare() 메서드내 SetCurrentDirection 함수로 연출 변경하여 진행
/// SetDirection 함수로 연출 변경시 즉각 연출 실행
/// SetCurrentDirection 함수는 Initialize 과정에서 진행. 땜빵 기능
/// Map scene: the player walks in and either picks the next stage or moves to the next map or
/// clear.
/// </summary>
public class IngameSceneMainDirection : DirectionBase
{
    public enum BgType
    {
        Bg1 = 0,
        Bg2,
        Bg3,
    }

    [SerializeField]
    protected PlayerController playerController = null;

    const float MOVE_SPEED = 6f;

    [SerializeField]
    Transform playerMoveStartRoot = null;
    [SerializeField]
    Transform playerMoveToRoot = null;
    [SerializeField]
    Transform playerMoveFinalRoot = null;

    public override System.Type BgStateEnumType => typeof(BgType);
    protected override int CurrentDirectionEnumIndex => (int)InGameMainSceneModelManager.DirectionType.Main;
    public override IEnumerator PlayExitDirection()
    {
        yield break;
    }

    public override IEnumerator PlayOpenDirection()
    {
        ShowAllBg();

        AllAnimatorControllerPlayAnimation();
        yield return PlayDirection();

        // Runs once PlayDirection returns; in the clear branch that happens at once, while the
        // Clear dialog is still open.
        UiEventNotificationCenter.I.Dispatch(UiEventNameDefine.OnStartStageSelectEvent);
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

    private IEnumerator PlayDirection()
    {
        ShowAllBg();
        playerController.PlayAnimation("");

        bool curStageIsEnd = GameDataManager.I.Player.IngameData.CurrentStageIsEnd;
        // Progress Three is treated as the last map, so finishing a stage there clears the whole
        // run.
        bool isClear = GameDataManager.I.Player.IngameData.CurrentProgress == MapProgress.Three;

        if (curStageIsEnd)
        {
            if (isClear)
            {
                // Started as a separate coroutine, so PlayDirection does not wait for the dialog.
                StartCoroutine(Clear());
            }
            else
            {
                bool isDone = false;
                playerController.Move(playerMoveToRoot.position, playerMoveFinalRoot.position, () => { isDone = true; });
                yield return new WaitUntil(() => isDone);

                // The map advances only after the walk-out finishes; ReloadAll is given a callback
                // that turns input back on.
                GameDataManager.I.Player.IngameData.ChangeToNextMap();
                GameMainSceneBase.I.ReloadAll(null, null, () => GameInputManager.I.SetInputEnable(true));
            }

            yield break;
        }

        // Only the Start stage walks the player in; other unfinished stages skip the move.
        if(GameDataManager.I.Player.IngameData.CurrentStage.StageType == StageDataBase.StageType.Start)
        {
            bool isDone = false;
            playerController.Move(playerMoveStartRoot.position, playerMoveToRoot.position, () => { isDone = true; });
            yield return new WaitUntil(() => isDone);
        }
    }

    /// <summary>
    /// Waits for OK on the clear dialog, applies the run's results to the player data and releases
    /// the in-game data. If a scene manager exists, it then stores the battle talk assets and
    /// changes to OutGameMain.
    /// </summary>
    private IEnumerator Clear()
    {
        //모든 클리어 메세지 출력
        bool responsed = false;
        GameUiManager.I.OpenCommonDialog(MessageType.MapClearTitle, MessageType.MapClearContent, UiCommonDialog.ButtonType.OK, null, null, () => responsed = true);
        yield return new WaitUntil(() => responsed);

        //스테이지 클리어로 진행상황 정리
        GameDataManager.I.Player.ClearStageApplyIngameData();
        GameDataManager.I.ReleaseIngameData();

        //메인 씬 전환
        if (GameSceneManager.IsValid)
        {
            GameTalkManager.I.StoreTalkAsset(GameTalkCondition.TalkLocation.Battle);
            GameSceneManager.I.ChangeScene(GameSceneType.OutGameMain, null, () => { });
        }
    }
}
