/*
 * Runs an event popup. SetUp fills the name, description, two option labels and icon from the
 * event data and keeps three callbacks. Each option button then applies the matching entry of the
 * event's result list. ApplyOptionResult walks that entry's effects in order, changing coins, HP,
 * skills or items through GameDataManager. After each effect that breaks out of its case, it
 * floors coins at zero, clamps HP to the maximum and broadcasts change events. The entry's result
 * message goes to onClickOption when the last effect finishes or a random roll fails; skill
 * exchange and skill-up defer that call to a continuation handed to the other callbacks.
 */
using System;
using System.Linq;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 숙영지 이벤트 팝업 UI
/// </summary>
public class InGameBattleEventDialog : DialogBase
{
    /// <summary>
    /// 이벤트 이름
    /// </summary>
    [SerializeField] private UiAutoReplaceText eventNameText;
    /// <summary>
    /// 이벤트 설명 텍스트
    /// </summary>
    [SerializeField] private UiAutoReplaceText eventMainText;

    /// <summary>
    /// 이벤트 선택지 텍스트 1
    /// </summary>
    [SerializeField] private UiAutoReplaceText eventOption1Text;
    /// <summary>
    /// 이벤트 선택지 텍스트 2
    /// </summary>
    [SerializeField] private UiAutoReplaceText eventOption2Text;

    /// <summary>
    /// 이벤트 선택지 1 버튼
    /// </summary>
    [SerializeField] private Button option1Button;
    /// <summary>
    /// 이벤트 선택지 2 버튼
    /// </summary>
    [SerializeField] private Button option2Button;

    /// <summary>
    /// 이벤트 아이콘 이미지
    /// </summary>
    [SerializeField] private Image iconImage;

    /// <summary>
    /// Event from the last SetUp with non-null data; both option handlers index its EventResults at
    /// 0 and 1.
    /// </summary>
    private EventData eventData;
    /// <summary>
    /// Receives the chosen entry's EventResultString when the entry's last effect finishes or its
    /// random roll fails.
    /// </summary>
    private Action<MessageType> onClickOption;
    /// <summary>
    /// Given a count of 1 and a continuation when a SkillUp effect leaves the choice to the player;
    /// the continuation sends the result message if that effect was last.
    /// </summary>
    private Action<int, Action> onSkillUp;
    /// <summary>
    /// Given the new skill and a continuation when no free skill slot is left, so a held skill can
    /// be swapped out.
    /// </summary>
    private Action<SkillData, Action> onExchangeSkill;

    /// <summary>
    /// SetUp
    /// </summary>
    /// <param name="eventData">이벤트 데이터</param>
    public void SetUp(EventData eventData, Action<SkillData, Action> onExchangeSkill, Action<int, Action> onSkillUp, Action<MessageType> onClickOption)
    {
        // Null data returns before anything is stored, so text, icon and callbacks keep their
        // earlier values.
        if (eventData == null)
        {
            return;
        }

        this.eventData = eventData;

        //기본 세팅
        eventNameText.ChangeTextByKey(eventData.EventName);
        eventMainText.ChangeTextByKey(eventData.EventDescription);
        // The event needs at least two result entries: index 0 feeds option 1 and index 1 feeds
        // option 2, here and in the click handlers.
        eventOption1Text.ChangeTextByKey(eventData.EventResults[0].EventOptionString);
        eventOption2Text.ChangeTextByKey(eventData.EventResults[1].EventOptionString);

        iconImage.sprite = eventData.IconSprite;

        this.onSkillUp = onSkillUp;
        this.onExchangeSkill = onExchangeSkill;
        this.onClickOption = onClickOption;
    }

    /// <summary>
    /// Option1 클릭 처리
    /// </summary>
    public void OnClickOption1()
    {
        ApplyOptionResult(eventData.EventResults[0]);
    }

    /// <summary>
    /// Option2 클릭 처리
    /// </summary>
    public void OnClickOption2()
    {
        ApplyOptionResult(eventData.EventResults[1]);
    }

    /// <summary>
    /// 버튼 상태 체크
    /// </summary>
    /// <param name="result"></param>
    /// <returns></returns>
    private bool CheckOptionActive(EventData.EventResult result)
    {
        // Only the first Coin effect with a negative value decides: the option is active when the
        // player holds at least that many coins, e.g. a value of -30 needs 30 coins. Positive coin
        // values and other types leave it active.
        for (int i = 0; i < result.EventResults.Length; i++)
        {
            var resultType = result.EventResults[i].ResultType;
            var resultValue = result.EventResults[i].ResultValue;
            if (resultType == EventData.EventResult.EventResultType.Coin && resultValue[0] < 0)
            {
                if (GameDataManager.I.Player.Coin >= Math.Abs(resultValue[0]))
                {
                    return true;
                }
                return false;
            }
        }

        return true;
    }

    private void ApplyOptionResult(EventData.EventResult result)
    {
        // Effects run in array order, each applied before the next; an effect that returns ends
        // the walk, and the effects already applied stay applied.
        for (int i = 0; i < result.EventResults.Length; i++)
        {
            var resultType = result.EventResults[i].ResultType;
            var resultValue = result.EventResults[i].ResultValue;

            // RandomPercent gates the rest: the roll lies in [0, 1], so a value of 0.3 continues
            // on rolls below 0.3, while any other roll sends the result message and skips every
            // later effect. A passing roll matches no case below, so only the clamp and dispatch
            // steps run for it.
            if (resultType == EventData.EventResult.EventResultType.RandomPercent && UnityEngine.Random.Range(0.0f, 1.0f) >= resultValue[0])
            {
                onClickOption?.InvokeIfNotNull(result.EventResultString);
                return;
            }

            switch (resultType)
            {
                case EventData.EventResult.EventResultType.None:
                    // None ends the walk and sends the result message only when it is the last
                    // effect.
                    if (i == result.EventResults.Length - 1)
                    {
                        onClickOption?.InvokeIfNotNull(result.EventResultString);
                    }
                    return;

                case EventData.EventResult.EventResultType.Coin:
                    // A negative value is a cost. If it exceeds the held coins, a not-enough
                    // message opens with an action that dispatches PlayerItemChangedEvent, and the
                    // walk stops with no result message.
                    if (resultValue[0] < 0 && Mathf.Abs(resultValue[0]) > GameDataManager.I.Player.Coin)
                    {
                        GameUiManager.I.OpenCommonDialog(MessageType.None, MessageType.Event_Coin_Not_Enough, UiCommonDialog.ButtonType.OK, null, null, () => { UiEventNotificationCenter.I.Dispatch("PlayerItemChangedEvent"); });
                        return;
                    }
                    else
                    {
                        // The value is negated before UseCoin, so a cost of -20 is passed as 20
                        // and a value of 15 is passed as -15.
                        GameDataManager.I.Player.UseCoin((int)-resultValue[0]);
                        if (i == result.EventResults.Length - 1)
                        {
                            onClickOption?.InvokeIfNotNull(result.EventResultString);
                        }
                    }
                    break;

                case EventData.EventResult.EventResultType.CoinPercent:
                    // The amount is a share of current coins, rounded up and negated: 0.25 with 10
                    // coins gives CeilToInt(2.5) = 3, passed as -3.
                    GameDataManager.I.Player.UseCoin(-Mathf.CeilToInt(resultValue[0] * GameDataManager.I.Player.Coin));
                    if (i == result.EventResults.Length - 1)
                    {
                        onClickOption?.InvokeIfNotNull(result.EventResultString);
                    }
                    break;

                case EventData.EventResult.EventResultType.HP:
                    GameDataManager.I.Player.IngameData.CharaData.CurrentHp += (int)resultValue[0];
                    if (i == result.EventResults.Length - 1)
                    {
                        onClickOption?.InvokeIfNotNull(result.EventResultString);
                    }
                    break;

                case EventData.EventResult.EventResultType.HpPercentBaseMax:
                    // CeilToInt rounds toward positive. With Hp 55, a value of 0.1 adds 6 and -0.1
                    // subtracts 5, and the result is clamped to 0..Hp after the switch.
                    GameDataManager.I.Player.IngameData.CharaData.CurrentHp += Mathf.CeilToInt(resultValue[0] * GameDataManager.I.Player.IngameData.CharaData.Hp);
                    if (i == result.EventResults.Length - 1)
                    {
                        onClickOption?.InvokeIfNotNull(result.EventResultString);
                    }
                    break;

                case EventData.EventResult.EventResultType.HpPercentBaseCurrent:
                    // Same rounding as above but based on current HP: 0.5 with 30 current HP adds
                    // 15.
                    GameDataManager.I.Player.IngameData.CharaData.CurrentHp += Mathf.CeilToInt(resultValue[0] * GameDataManager.I.Player.IngameData.CharaData.CurrentHp);
                    if (i == result.EventResults.Length - 1)
                    {
                        onClickOption?.InvokeIfNotNull(result.EventResultString);
                    }
                    break;

                case EventData.EventResult.EventResultType.SkillGetTarget:
                    {
                        // 스킬 획득
                        GameDataManager.I.TryGetPlayerSkill((int)resultValue[0], out var newSkillData);
                        // With a free slot the skill is learned there directly. Otherwise the
                        // exchange callback takes over, and the walk goes on without waiting for
                        // it.
                        if (GameDataManager.I.Player.IngameData.CharaData.SkillCanGetSkill)
                        {
                            //빈 슬롯에 스킬 장착
                            GameDataManager.I.Player.IngameData.CharaData.LearnNewSkill(newSkillData.ID, GameDataManager.I.Player.IngameData.CharaData.GetEmptySlotPosition());
                            if (i == result.EventResults.Length - 1)
                            {
                                onClickOption?.InvokeIfNotNull(result.EventResultString);
                            }
                        }
                        else
                        {
                            // Copies i because the lambda runs later and would otherwise see the
                            // shared loop variable after further increments.
                            var resultIndex = i;
                            onExchangeSkill?.InvokeIfNotNull(newSkillData, () =>
                            {
                                if (resultIndex == result.EventResults.Length - 1)
                                {
                                    onClickOption?.InvokeIfNotNull(result.EventResultString);
                                }
                            });
                        }
                    }
                    break;

                case EventData.EventResult.EventResultType.SkillGetBoss:
                    {
                        //스킬 획득 보스
                        var skillDatas = GameDataManager.I.GetRandomPlayerSkillDatas(SkillRarity.Rare, 1, GameDataManager.I.Player.IngameData.CharaData.HoldAllSkills);
                        if (skillDatas != null && skillDatas.Length >= 1)
                        {
                            if (GameDataManager.I.Player.IngameData.CharaData.SkillCanGetSkill)
                            {
                                //빈 슬롯에 스킬 장착
                                GameDataManager.I.Player.IngameData.CharaData.LearnNewSkill(skillDatas.First().ID, GameDataManager.I.Player.IngameData.CharaData.GetEmptySlotPosition());
                                if (i == result.EventResults.Length - 1)
                                {
                                    onClickOption?.InvokeIfNotNull(result.EventResultString);
                                }
                            }
                            else
                            {
                                var resultIndex = i;
                                onExchangeSkill?.InvokeIfNotNull(skillDatas.First(), () =>
                                {
                                    if (resultIndex == result.EventResults.Length - 1)
                                    {
                                        onClickOption?.InvokeIfNotNull(result.EventResultString);
                                    }
                                });
                            }
                        }
                    }
                    break;

                case EventData.EventResult.EventResultType.SkillUp:
                    {
                        var holdSkills = GameDataManager.I.Player.IngameData.CharaData.HoldSkillDatas;
                        // Candidates are held skills that have a next level.
                        var skillUpCandidate = holdSkills.Where(t => t.NextLevelSkillId > 0).ToList();
                        var skillUpCandidateCount = (int)resultValue[0];
                        // The random path depends on the requested count before capping: a value
                        // of 3 with 2 candidates upgrades both at random, while a value of 1 hands
                        // the choice to onSkillUp.
                        var upgradeRandomly = skillUpCandidateCount > 1;

                        skillUpCandidateCount = Mathf.Min(skillUpCandidateCount, skillUpCandidate.Count);

                        // With no upgradable skill the walk ends here, sending the result message
                        // if this was the last effect.
                        if (skillUpCandidateCount == 0)
                        {
                            if (i == result.EventResults.Length - 1)
                            {
                                onClickOption?.InvokeIfNotNull(result.EventResultString);
                            }
                            return;
                        }
                        else
                        {
                            if (upgradeRandomly)
                            {
                                var randomSkills = skillUpCandidate.Random(skillUpCandidateCount);
                                // Each picked skill is replaced in its own slot by its next-level
                                // skill ID.
                                foreach (var originSkill in randomSkills)
                                {
                                    //스킬 강화
                                    GameDataManager.I.Player.IngameData.CharaData.LearnNewSkill(originSkill.NextLevelSkillId, GameDataManager.I.Player.IngameData.CharaData.GetSkillSlotFormID(originSkill.ID));
                                }
                                if (i == result.EventResults.Length - 1)
                                {
                                    onClickOption?.InvokeIfNotNull(result.EventResultString);
                                }
                            }
                            else
                            {
                                var resultIndex = i;
                                // One skill is offered for manual upgrade regardless of the value,
                                // and the result message waits for the continuation.
                                onSkillUp?.InvokeIfNotNull(1, () =>
                                {
                                    if (resultIndex == result.EventResults.Length - 1)
                                    {
                                        onClickOption?.InvokeIfNotNull(result.EventResultString);
                                    }
                                });
                            }
                        }
                    }
                    break;

                case EventData.EventResult.EventResultType.ItemGetTarget:
                    // The value is used directly as the item ID.
                    GameDataManager.I.Player.IngameData.CharaData.GetItem((int)resultValue[0]);
                    if (i == result.EventResults.Length - 1)
                    {
                        onClickOption?.InvokeIfNotNull(result.EventResultString);
                    }
                    break;

                case EventData.EventResult.EventResultType.ItemGetRandomNormal:
                    {
                        // When every normal item is held, this entry grants nothing and the loop moves
                        // on without firing the callback.
                        var randomNormalItem = GameDataManager.I.GetNormalItemDatas((int)resultValue[0], GameDataManager.I.Player.IngameData.CharaData.HoldItems).FirstOrDefault();
                        if (randomNormalItem == null)
                        {
                            break;
                        }
                        GameDataManager.I.Player.IngameData.CharaData.GetItem(randomNormalItem.ID);
                        if (i == result.EventResults.Length - 1)
                        {
                            onClickOption?.InvokeIfNotNull(result.EventResultString);
                        }
                    }
                    break;

                case EventData.EventResult.EventResultType.ItemGetGroupRandom:
                    {
                        // The int overload of Random.Range excludes the upper bound, so with three
                        // values each index 0, 1 or 2 is equally likely.
                        var randomIndex = UnityEngine.Random.Range(0, resultValue.Length);
                        GameDataManager.I.Player.IngameData.CharaData.GetItem((int)resultValue[randomIndex]);
                        if (i == result.EventResults.Length - 1)
                        {
                            onClickOption?.InvokeIfNotNull(result.EventResultString);
                        }
                    }
                    break;
            }

            //돈 플러스 방어
            GameDataManager.I.Player.SetCoin(Math.Max(0, GameDataManager.I.Player.Coin));
            // This and the HP clamp run only for effects that break out of the switch; effects
            // that return skip them.
            UiEventNotificationCenter.I.Dispatch("PlayerCoinChangedEvent");

            //hp 플러스/마이너스 방어
            GameDataManager.I.Player.IngameData.CharaData.CurrentHp = Math.Clamp(GameDataManager.I.Player.IngameData.CharaData.CurrentHp, 0, GameDataManager.I.Player.IngameData.CharaData.Hp);
            // HP is clamped to 0..Hp before the change event, so gains past the maximum are cut
            // off.
            UiEventNotificationCenter.I.Dispatch("CharaHpChangedEvent");

            //아이템 획득/사용
            UiEventNotificationCenter.I.Dispatch("PlayerItemChangedEvent");
        }
    }

    protected override void OnRelease()
    {
    }

    protected override void UpdateTextLanguage(MessageData newMessageData)
    {
    }
}
