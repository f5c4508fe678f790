/*
 * Shows a short sequence of speech units, one per click, then hands over to the talk menu. Setup
 * picks the message list: the in-game list when the current layout is difficulty select, otherwise
 * the list for the shop's building type and level from the SetupParam. ShowSimmpleTalkEvent,
 * dispatched when the shop direction finishes the player walk, fades the part in and shows the
 * first message. Each later click spawns the next unit until the list runs out; after that, clicks
 * dispatch ShowTalkMenuEvent and fade the part out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EfficiencyAttributes;
using GALDARA.Jalvirio.Core;
using TMPro;
using UnityEngine;

public class SimpleTalkParts : UiPartsBase
{
    [Serializable]
    public class TalkData
    {
        [SerializeField, EnumSearch] public MessageType[] simpleTalkMessages;
        [SerializeField] public bool startDirectionLeft = false; 
    }
    
    [Serializable] private class LevelTalkData
    {
        /// <summary>
        /// One entry per BuildingType value, indexed by the enum's int.
        /// </summary>
        [SerializeField, EnumArray(typeof(BuildingType), false)] public TalkData[] TalkDatas;
    }

    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private InGameSimpleTalkUnit ingameSimpleTalkUnitPrefab;
    [SerializeField] private Transform simpleTalkUnitRoot;

    [SerializeField]
    private TalkData ingameTalkData;

    /// <summary>
    /// Indexed by shop level, so GetShopLevel must stay below this array's length, which AutoSet
    /// sets to 4.
    /// </summary>
    [SerializeField]
    private LevelTalkData[] outgameTalkDatas;
    /// <summary>
    /// Built anew on each read; each key string must exactly match the string used where the event
    /// is dispatched.
    /// </summary>
    protected override UiEventData[] partsCustomEventDatas => new UiEventData[]
    {
        new UiEventData
        {
            eventKey = "ShowSimmpleTalkEvent",
            targetMethod = this.ShowSimpleTalk,
        },
        new UiEventData
        {
            eventKey = "HideSimmpleTalkEvent",
            targetMethod = this.HideSimpleTalk
        },
    };


    private TalkData currentTalkData;
    /// <summary>
    /// Index of the next message to spawn; it starts at 0 and rises by one for each unit spawned.
    /// </summary>
    private int currentDisplayedMessageIndex;

    public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData)
    {
        if (GameMainSceneBase.IsValid &&
            GameMainSceneBase.I.UiManager.CurrentUiLayout.GetUiLayoutEnumIndex() ==
            (int)OutGameMainSceneUiManager.LayoutTypeEnum.DifficutySelect)
        {
            currentTalkData = this.ingameTalkData;
        }
        else if (this.param is OutgameSceneShopDirection.SetupParam setupParam)
        {
            var currentBuildingLevel = GameDataManager.I.GetShopLevel(setupParam.SetupBuildingType);
            this.currentTalkData =
                this.outgameTalkDatas[currentBuildingLevel].TalkDatas[(int)setupParam.SetupBuildingType];
        }

        yield return null;
    }

    private void ShowSimpleTalk(UiEventNotification notification)
    {
        // Passing null runs the normal click path, so the first message appears while the panel
        // fades in over 0.5.
        this.OnClick(null);
        this.canvasGroup.DOFade(1, 0.5f);
    }

    private void HideSimpleTalk(UiEventNotification notification)
    {
        this.canvasGroup.DOFade(0, 0.5f);
    }

    public override void OnClick(UiEventNotification notification)
    {
        base.OnClick(notification);
        if (currentDisplayedMessageIndex < currentTalkData.simpleTalkMessages.Length)
        {
            var unit = GameObject.Instantiate(ingameSimpleTalkUnitPrefab.gameObject, simpleTalkUnitRoot)
                .GetComponent<InGameSimpleTalkUnit>();
            // The side flag alternates. With startDirectionLeft, indexes 0, 2 and 4 get true;
            // without it, indexes 1, 3 and 5 do.
            unit.SetUp(currentTalkData.simpleTalkMessages[currentDisplayedMessageIndex],
                this.currentTalkData.startDirectionLeft ? (currentDisplayedMessageIndex % 2) == 0 : (currentDisplayedMessageIndex % 2) == 1);
            currentDisplayedMessageIndex++;
        }
        else
        {
            // Reached on every click once all messages are shown, so each extra click dispatches
            // the event again.
            UiEventNotificationCenter.I.Dispatch("ShowTalkMenuEvent");
            
            this.canvasGroup.DOFade(0, 0.5f);
            
        }
    }

    protected override void UpdateTextLanguage(MessageData newMessageData)
    {
    }

    /// <summary>
    /// Editor helper that rebuilds outgameTalkDatas as 4 levels by 4 shop types, each holding
    /// `length` message keys parsed from generated names.
    /// </summary>
    [MethodButton("")]
    private void AutoSet(int length)
    {
        const int LevelCount = 4;
        const int ShopTypeCount = 4;
        // This replaces the whole existing array, so hand-edited entries are lost.
        outgameTalkDatas = new LevelTalkData[LevelCount];
        for (int i = 0; i < LevelCount; i++)
        {
            outgameTalkDatas[i] = new LevelTalkData();
            outgameTalkDatas[i].TalkDatas = new TalkData[ShopTypeCount]; // shop type

            for (int j = 0; j < ShopTypeCount; j++)
            {
                outgameTalkDatas[i].TalkDatas[j] = new TalkData();
                outgameTalkDatas[i].TalkDatas[j].simpleTalkMessages = new MessageType[length];
                for (int v = 0; v < length; v++)
                {
                    // For example, i = 0, j = 2 and v = 0 parse "OutGameSimpleTalk_Shop3_V1_C1";
                    // Enum.Parse throws when no MessageType has that name, so every generated name
                    // must exist.
                    outgameTalkDatas[i].TalkDatas[j].simpleTalkMessages[v] =
                        Enum.Parse<MessageType>($"OutGameSimpleTalk_Shop{j + 1}_V{i + 1}_C{v + 1}");
                }
            }
        }
    }
}
