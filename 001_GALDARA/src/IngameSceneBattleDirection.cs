/*
 * Runs a battle stage. The player walks in, monsters fill fixed slots from the stage data, and a
 * coroutine loops player and monster turns by dispatching and awaiting events on
 * UiEventNotificationCenter. Input is on only during the player's turn. Death and summon listeners
 * are added in OnSetUp and removed in OnRelease. When no monster is alive, the loop stops and
 * OnBattleEndEvent is dispatched. A stage already marked cleared skips monster setup and the turn
 * loop and goes straight to the end check.
 */
using UnityEngine;
using GALDARA.Jalvirio.Core;
using System.Collections;
using System;
using static GameSetting.Sound;
using System.Linq;

public class IngameSceneBattleDirection : DirectionBase
{
    public enum BgType
    {
        Bg1 = 0,
        Bg2,
        Bg3,
    }

    /// <summary>
    /// Stays null when the stage was already cleared, and CheckBattleOver checks for this before
    /// stopping it.
    /// </summary>
    Coroutine battleCoroutine;

    [SerializeField]
    private PlayerController playerController = null;
    [SerializeField]
    private MonsterController[] monsterControllers = null;
    [SerializeField]
    private Transform playerMoveStartRoot = null;
    [SerializeField]
    private Transform playerMoveToRoot = null;

    /// <summary>
    /// Shared with the player and with every monster, and re-evaluated on each call, so each caller
    /// sees monsters that died or were summoned after setup.
    /// </summary>
    private Func<MonsterController[]> aliveMonstersGetter = null;
    private Func<PlayerController> playerGetter = null;

    public override Type BgStateEnumType => typeof(BgType);
    protected override int CurrentDirectionEnumIndex => (int)InGameMainSceneModelManager.DirectionType.Battle;

    private MonsterStage currentMonsterStage = null;
    /// <summary>
    /// Valid only after OnSetUp assigns currentMonsterStage; the "as" cast yields null if the
    /// current stage is not a MonsterStage.
    /// </summary>
    private MonsterStageData currentStageMonsterData => currentMonsterStage.MonsterStageData;

    protected override GameSetting.Sound.Audio_ID[] UsedSeList =>
        new GameSetting.Sound.Audio_ID[]
       {
        Audio_ID.Battle_None,
        Audio_ID.Battle_Fire,
        Audio_ID.Battle_Water,
        Audio_ID.Battle_Wind,
        Audio_ID.Battle_Light,
        Audio_ID.Battle_Dark,
        Audio_ID.Battle_Heal,
        Audio_ID.Battle_Block,
        Audio_ID.Battle_Buff,
        Audio_ID.Battle_Debuff,
        Audio_ID.ButtonClickCoin,
       };

    public override IEnumerator PlayExitDirection()
    {
        yield break;
    }

    /// <summary>
    /// Walks the player from the start point to the target point and waits for Move's callback. It
    /// then turns input off and starts either the turn loop or, for a cleared stage, the result
    /// check.
    /// </summary>
    public override IEnumerator PlayOpenDirection()
    {
        //보스 BGM 출력.
        if (GameDataManager.I.Player.IngameData.CurrentStage.StageType == StageDataBase.StageType.MonsterBoss)
            GameSoundManager.I.PlayBGM(BGM_ID.BGM_StageBoss, 1f);

        ShowAllBg();
        playerController.PlayAnimation("");
        monsterControllers.For((m) => m.PlayAnimation(""));
        bool isDone = false;
        playerController.Move(playerMoveStartRoot.position, playerMoveToRoot.position, () => { isDone = true; });
        yield return new WaitUntil(() => isDone);

        // Input stays off until Battle turns it on at the start of the player's turn.
        GameInputManager.I.SetInputEnable(false);

        if (!GameDataManager.I.Player.IngameData.CurrentStageIsCleared)
            battleCoroutine = StartCoroutine(Battle());
        else
            StartCoroutine(Result());
    }

    protected override IEnumerator OnSetUp()
    {
        aliveMonstersGetter = () => monsterControllers.Where(t => t.IsAlive()).ToArray();
        playerGetter = () => playerController;
        currentMonsterStage = GameDataManager.I.Player.IngameData.CurrentStage.Stage as MonsterStage;

        if (!GameDataManager.I.Player.IngameData.CurrentStageIsCleared)
        {
            // A single monster always goes in slot 1 and every other slot is hidden; with three
            // slots, slot 1 shows it and slots 0 and 2 are turned off.
            if (currentStageMonsterData.StageMonsters.Length == 1)
            {
                for (int i = 0; i < monsterControllers.Length; i++)
                {
                    if (i == 1)
                    {
                        monsterControllers[i].gameObject.SetActiveCheck(true);
                        monsterControllers[i].SetUp(currentStageMonsterData.StageMonsters[0], playerGetter, aliveMonstersGetter);
                    }
                    else
                    {
                        monsterControllers[i].gameObject.SetActiveCheck(false);
                    }
                }
            }
            else
            {
                // Otherwise monster i goes in slot i. With 2 monsters and 3 slots, slots 0 and 1
                // are set up and slot 2 is hidden. Monsters beyond the slot count are not placed.
                for (int i = 0; i < monsterControllers.Length; i++)
                {
                    if (i < currentStageMonsterData.StageMonsters.Length)
                    {
                        monsterControllers[i].gameObject.SetActiveCheck(true);
                        monsterControllers[i].SetUp(currentStageMonsterData.StageMonsters[i], playerGetter, aliveMonstersGetter);
                    }
                    else
                    {
                        monsterControllers[i].gameObject.SetActiveCheck(false);
                    }
                }
            }
        }

        // The player is set up even for a cleared stage, with the same shared getter.
        playerController.SetUp(aliveMonstersGetter);

        UiEventNotificationCenter.I.AddEventListener(UiEventNameDefine.OnPlayerDieEvent, OnPlayerDie);
        UiEventNotificationCenter.I.AddEventListener(UiEventNameDefine.OnMonsterDieEvent, OnMonsterDie);
        UiEventNotificationCenter.I.AddEventListener(UiEventNameDefine.OnBattleEndToChangeScene, OnBattleEndToChangeScene);
        UiEventNotificationCenter.I.AddEventListener(UiEventNameDefine.OnSummonInvokedEvent, OnSummonInvoke);

        yield break;
    }

    protected override void Prepare()
    {
    }

    /// <summary>
    /// Removes the four listeners added in OnSetUp before the base release runs.
    /// </summary>
    protected override void OnRelease()
    {
        UiEventNotificationCenter.I.RemoveEventListener(UiEventNameDefine.OnPlayerDieEvent, OnPlayerDie);
        UiEventNotificationCenter.I.RemoveEventListener(UiEventNameDefine.OnMonsterDieEvent, OnMonsterDie);
        UiEventNotificationCenter.I.RemoveEventListener(UiEventNameDefine.OnBattleEndToChangeScene, OnBattleEndToChangeScene);
        UiEventNotificationCenter.I.RemoveEventListener(UiEventNameDefine.OnSummonInvokedEvent, OnSummonInvoke);

        base.OnRelease();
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

    private IEnumerator Battle()
    {
        UiEventNotificationCenter.I.Dispatch(UiEventNameDefine.OnBattleStartEventKeyEvent);

        // isWait and waitTimer are captured by the lambdas below and reset after each turn start.
        bool isWait = true;
        float waitTimer = 0f;
        Action resetFlags = () =>
        {
            waitTimer = 0f;
            isWait = true;
        };

        // The loop has no exit condition; it ends only when StopCoroutine is called from
        // OnPlayerDie or CheckBattleOver.
        while (true)
        {
            bool isMyTurnStartPrepared = false;

            // Waits for the turn-start completion callback before dispatching the prepare and
            // initialize events, so turn-start listeners finish first.
            UiEventNotificationCenter.I.Dispatch(UiEventNameDefine.OnMyTurnStartEvent, new object[] { playerController }, () =>
            {
                isWait = false;
                isMyTurnStartPrepared = true;
            });

            yield return new WaitUntil(() => isMyTurnStartPrepared);
            UiEventNotificationCenter.I.Dispatch(UiEventNameDefine.OnMyTurnStartPrepareEvent);
            UiEventNotificationCenter.I.Dispatch(UiEventNameDefine.OnMyTurnStartInitializeEvent, new object[] { playerController });

            Debug.Log("[Battle] Player Turn Start");

            while (waitTimer < 2f)
            {
                waitTimer += Time.deltaTime;
                if (!isWait)
                    break;
            }

            resetFlags();

            //플레이어 턴 시작 인풋 활성화
            GameInputManager.I.SetInputEnable(true);

            //플레이어 턴 종료 대기
            yield return UiEventNotificationCenter.I.WaitUntilEventDispatch(UiEventNameDefine.OnMyTurnEndEvent);

            Debug.Log("[Battle] Player Turn End");

            //공격 애니메이션 실행중엔 인풋 비활성화
            GameInputManager.I.SetInputEnable(false);

            // A one-second pause after the player's turn, before the monsters act.
            yield return GameYielderManager.Get(1f);

            //몬스터 턴 시작!
            UiEventNotificationCenter.I.Dispatch(UiEventNameDefine.OnOpTurnStartEvent, new object[] { playerController });
            UiEventNotificationCenter.I.Dispatch(UiEventNameDefine.OnOpTurnStartPrepareEvent);

            Debug.Log("[Battle] Monster Turn Start");

            // Monsters act in slot order and dead slots are skipped. Each attack waits for
            // OnOpTurnSkillAttackEndEvent before the next monster acts.
            for (int i = 0; i < monsterControllers.Length; i++)
            {
                Debug.Log($"[Battle] Monster {i} Turn Start");

                //살아있는놈만 공격합시다~
                if (monsterControllers[i].IsAlive())
                {
                    //처음을 제외하고 부드럽게 공격 진행되도록 1초 대기합니다~ 몬스터 무훈시 너무 빨리도망가요 ㅠㅠ
                    if (i != 0)
                        yield return GameYielderManager.Get(1f);

                    monsterControllers[i].Attack();
                    yield return UiEventNotificationCenter.I.WaitUntilEventDispatch(UiEventNameDefine.OnOpTurnSkillAttackEndEvent);
                }

                Debug.Log($"[Battle] Monster {i} Turn End");
            }

            yield return GameYielderManager.Get(1f);
            UiEventNotificationCenter.I.Dispatch(UiEventNameDefine.OnOpTurnEndEvent);

            Debug.Log("[Battle] Monster Turn End");
        }
    }

    /// <summary>
    /// Used for an already cleared stage: it waits frame by frame until the UI body root is active,
    /// then runs the battle-over check.
    /// </summary>
    private IEnumerator Result()
    {
        while (!GameMainSceneBase.UI.CurrentUiLayout.UiBodyRoot.gameObject.activeSelf)
            yield return null;

        CheckBattleOver();
    }

    /// <summary>
    /// Stops the turn loop and resets input; no end event is dispatched here.
    /// </summary>
    private void OnPlayerDie(UiEventNotification notification)
    {
        StopCoroutine(battleCoroutine);
        GameInputManager.I.ResetInput();
    }

    /// <summary>
    /// Expects the monster ID as the first event argument, and returns quietly if the ID is unknown
    /// or no slot is free. The first slot that is not alive is reused: it is set up before it is
    /// activated and shown.
    /// </summary>
    private void OnSummonInvoke(UiEventNotification notification)
    {
        if (notification.args.Length == 0)
            return;

        int monsterId = (int)notification.args[0];

        GameDataManager.I.TryGetMonsterData(monsterId, out MonsterData data);

        if (!data)
            return;

        MonsterController mon = monsterControllers.Find((t) => !t.IsAlive());

        if (mon)
        {
            mon.SetUp(data, playerGetter, aliveMonstersGetter);
            mon.gameObject.SetActiveCheck(true);
            mon.PlayAnimation("Show");
        }
    }

    private void OnMonsterDie(UiEventNotification notification)
    {
        CheckBattleOver();
    }

    /// <summary>
    /// Ends the battle once no monster is alive. It stops the turn loop if one was started, resets
    /// input and dispatches OnBattleEndEvent.
    /// </summary>
    private void CheckBattleOver()
    {
        if (aliveMonstersGetter().Length == 0)
        {
            if (battleCoroutine != null)
                StopCoroutine(battleCoroutine);

            GameInputManager.I.ResetInput();
            UiEventNotificationCenter.I.Dispatch(UiEventNameDefine.OnBattleEndEvent);
        }
    }

    /// <summary>
    /// Sets the cleared flag before reloading, so the next PrepareDirectionData call selects Main.
    /// </summary>
    private void OnBattleEndToChangeScene(UiEventNotification notification)
    {
        GameDataManager.I.Player.IngameData.CurrentStageIsCleared = true;
        GameMainSceneBase.I.ReloadAll();
    }
}
