/*
 * Selects talk assets whose conditions match the player's progress at a location, and plays them
 * one after another. Callers fill a first-in-first-out queue, either only storing matches
 * (StoreTalkAsset) or storing them and starting playback (TryStartTalkAsync, StartTargetTalk). One
 * coroutine drains the queue: it records opened CGs and talks, skips talks already read, and waits
 * for each talk to end. talkCoroutine is the only guard against two drains running at once, and it
 * is cleared when the queue empties.
 */
using EfficiencyAttributes;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GALDARA.Jalvirio.Core;
using GALDARA.Talk;
using UnityEngine;

public class GameTalkManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awakened instance, and read through I.
    /// </summary>
    private static GameTalkManager instance;
    public static GameTalkManager I => instance;

    [SerializeField, ReorderableArray] private GameTalkAsset[] gameTalkAssets;

    /// <summary>
    /// Created in Awake, so the enqueuing methods must not run before it.
    /// </summary>
    private Queue<GameTalkAsset> playTalkAssets;
    private Coroutine talkCoroutine;
    private void Awake()
    {
        instance = this;
        playTalkAssets = new Queue<GameTalkAsset>();
    }

    /// <summary>
    /// Queues matching talks without starting playback; they play when a later call starts the
    /// drain, or they are picked up by a drain that is already running.
    /// </summary>
    public void StoreTalkAsset(GameTalkCondition.TalkLocation location)
    {
        var talkAssets = GetTalkAssets(location);

        foreach (var item in talkAssets)
        {
            playTalkAssets.Enqueue(item);
        }
    }

    public void TryStartTalkAsync(GameTalkCondition.TalkLocation location)
    {
        var talkAssets = GetTalkAssets(location);
        TryStartTalkAsync(talkAssets);
    }

    /// <summary>
    /// If a drain is already running, its loop picks up the new items because it checks the queue
    /// count on every pass; otherwise a new drain starts only when there is something to play.
    /// </summary>
    private void TryStartTalkAsync(List<GameTalkAsset> talkAssets)
    {
        foreach (var item in talkAssets)
        {
            playTalkAssets.Enqueue(item);
        }

        if (talkCoroutine == null && playTalkAssets.Count > 0)
        {
            talkCoroutine = StartCoroutine(StartTargetTalk());
        }
    }

    /// <summary>
    /// Plays the asset at this inspector index through the same queue, even if its conditions do
    /// not hold; an index outside the array throws.
    /// </summary>
    public void StartTargetTalk(int index)
    {
        List<GameTalkAsset> list = new List<GameTalkAsset>();
        list.Add(gameTalkAssets[index]);

        TryStartTalkAsync(list);
    }

    public void StartTargetTalk(string[] names)
    {
        // Matches by Unity object name. Results keep the inspector order, not the order of names,
        // and a name listed twice still adds the asset once.
        var gameTalkList = new List<GameTalkAsset>(gameTalkAssets.Where(t => names.Contains(t.name)));
        TryStartTalkAsync(gameTalkList);
    }

    /// <summary>
    /// The log is cleared once per drain, not once per talk.
    /// </summary>
    public IEnumerator StartTargetTalk()
    {
        TalkSystemCommandCenter.I.Dispatch(TalkCommandType.ClearLog, null);
        while (playTalkAssets.Count > 0)
        {
            var currentAsset = playTalkAssets.Dequeue();

            //CG 개방
            var cgs = currentAsset.GetCg();
            // CG and talk unlock flags are written before the read check below, so they are
            // recorded even for a talk that is then skipped.
            if (cgs != null && cgs.Length > 0)
            {
                foreach (var item in cgs)
                {
                    GameDataManager.I.System.SetCgOpened(item);
                }
            }

            GameDataManager.I.System.SetTalkOpended(currentAsset.name);

            bool isLoadingTitle = GameSceneManager.I.CurrentMainScene.SceneType == GameSetting.Scene.GameSceneType.Title;
            // Read tracking applies only when a player is loaded and the scene is not Title; on
            // the title screen every queued talk plays.
            if (GameDataManager.I.Player != null && !isLoadingTitle)
            {
                if (GameDataManager.I.Player.GetTalkIsRead(currentAsset.name)) continue;

                // Only one-time talks are marked read, and this happens before they play, so a
                // talk cut off partway still counts as read; repeatable talks are never skipped.
                if (currentAsset.OneTime)
                {
                    GameDataManager.I.Player.SetTalkIsRead(currentAsset.name);
                }
            }



            TalkSystem.I.SetUp(currentAsset);

            bool isTalkOver = false;

            TalkSystem.I.StartTalk(() =>
            {
                isTalkOver = true;
            });

            // Resumes only after the completion callback passed to StartTalk has run.
            yield return new WaitUntil(() => isTalkOver);
        }

        // Clearing this lets the next TryStartTalkAsync start a new drain.
        talkCoroutine = null;
    }

    /// <summary>
    /// Clears the read flag of the asset at this index, so a one-time talk can play again; does
    /// nothing when no player is loaded.
    /// </summary>
    public void RemoveTalkFlag(int index)
    {
        if (GameDataManager.I.Player != null)
        {
            GameDataManager.I.Player.RemoveTalkFlag(gameTalkAssets[index].name);
        }
    }

    /// <summary>
    /// An asset qualifies when its ChapterIndex list contains the player's current chapter, its
    /// location matches, and its condition holds. Counting conditions pass when the counter is at
    /// least ConditionFlag; for example, TotalClearCount with ConditionFlag 3 passes once
    /// ClearTotalCount reaches 3. Results keep inspector order. Player is read for every asset, so
    /// a player must be loaded whenever the asset array is not empty.
    /// </summary>
    public List<GameTalkAsset> GetTalkAssets(GameTalkCondition.TalkLocation location)
    {
        List<GameTalkAsset> talkAssets = new List<GameTalkAsset>();
        
        foreach (var item in gameTalkAssets)
        {
            if (item.TalkCondition.ChapterIndex.Contains(GameDataManager.I.Player.CurrentChapter) && item.TalkCondition.Location == location)
            {
                switch (item.TalkCondition.Type)
                {
                    case GameTalkCondition.ConditionType.None:
                        talkAssets.Add(item);
                        break;
                    case GameTalkCondition.ConditionType.TotalClearCount:
                        if(GameDataManager.I.Player.ClearTotalCount >= item.TalkCondition.ConditionFlag)
                        {
                            talkAssets.Add(item);
                        }
                        break;
                    case GameTalkCondition.ConditionType.TotalEasyClearCount:
                        if (GameDataManager.I.Player.ClearEasyCount >= item.TalkCondition.ConditionFlag)
                        {
                            talkAssets.Add(item);
                        }
                        break;
                    case GameTalkCondition.ConditionType.TotalNormalClearCount:
                        if (GameDataManager.I.Player.ClearNormalCount >= item.TalkCondition.ConditionFlag)
                        {
                            talkAssets.Add(item);
                        }
                        break;
                    case GameTalkCondition.ConditionType.TotalHardClearCount:
                        if (GameDataManager.I.Player.ClearHardCount >= item.TalkCondition.ConditionFlag)
                        {
                            talkAssets.Add(item);
                        }
                        break;
                    case GameTalkCondition.ConditionType.TotalStageFailedCount:
                        if (GameDataManager.I.Player.FailedCount >= item.TalkCondition.ConditionFlag)
                        {
                            talkAssets.Add(item);
                        }
                        break;

                    // Sums the chapter's clear counts across all difficulties; for example,
                    // progress {2,1,0} gives 3, which meets a ConditionFlag of 3.
                    case GameTalkCondition.ConditionType.ChapterClearCount:
                        if (GameDataManager.I.Player.CurrentChapterClearStageProgress.Sum() >= item.TalkCondition.ConditionFlag)
                        {
                            talkAssets.Add(item);
                        }
                        break;
                    case GameTalkCondition.ConditionType.ChapterEasyClearCount:
                        // The per-difficulty entries are indexed by the MapDifficulty value.
                        if (GameDataManager.I.Player.CurrentChapterClearStageProgress[(int)MapDifficulty.Easy] >= item.TalkCondition.ConditionFlag)
                        {
                            talkAssets.Add(item);
                        }
                        break;
                    case GameTalkCondition.ConditionType.ChapterNormalClearCount:
                        if (GameDataManager.I.Player.CurrentChapterClearStageProgress[(int)MapDifficulty.Normal] >= item.TalkCondition.ConditionFlag)
                        {
                            talkAssets.Add(item);
                        }
                        break;
                    case GameTalkCondition.ConditionType.ChapterHardClearCount:
                        if (GameDataManager.I.Player.CurrentChapterClearStageProgress[(int)MapDifficulty.Hard] >= item.TalkCondition.ConditionFlag)
                        {
                            talkAssets.Add(item);
                        }
                        break;
                    case GameTalkCondition.ConditionType.ChapterStageFailedCount:
                        if (GameDataManager.I.Player.CurrentChapterFaildCount >= item.TalkCondition.ConditionFlag)
                        {
                            talkAssets.Add(item);
                        }
                        break;
                    // The two battle cases ignore ConditionFlag and test only the player's
                    // BattleClear flag.
                    case GameTalkCondition.ConditionType.BattleClear:
                        if (GameDataManager.I.Player.BattleClear)
                        {
                            talkAssets.Add(item);
                        }
                        break;
                    case GameTalkCondition.ConditionType.BattleFaild:
                        if (!GameDataManager.I.Player.BattleClear)
                        {
                            talkAssets.Add(item);
                        }
                        break;
                }
            }
        }

        return talkAssets;
    }
}
