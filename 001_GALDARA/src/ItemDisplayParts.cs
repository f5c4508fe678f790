using System;
using System.Collections;
using GALDARA.Jalvirio.Core;
using UnityEngine;

/// <summary>
/// Lists the held items: the run's character in a run, the player's own in town.
/// </summary>
public class ItemDisplayParts : UiPartsBase
{
    [SerializeField]
    private ItemDisplayUnit itemDisplayUnitPrefab = null;

    [SerializeField]
    private Transform itemGroupRoot = null;

    protected override UiEventData[] partsCustomEventDatas =>
        new UiEventData[]
        {
            new UiEventData() { eventKey = "PlayerItemChangedEvent", targetMethod = OnPlayerItemChanged },
        };

    public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData)
    {
        UpdateItemDisplay();
        yield break;
    }

    protected override void UpdateTextLanguage(MessageData newMessageData)
    {
    }

    private void OnPlayerItemChanged(UiEventNotification notification)
    {
        UpdateItemDisplay();
    }

    /// <summary>
    /// Units are reused in order; extra units are made from the prefab and leftover ones cleared.
    /// </summary>
    private void UpdateItemDisplay()
    {
        var chara = GameDataManager.I.Player.IngameData?.CharaData ?? GameDataManager.I.Player.CharaData;
        var items = chara.HoldItemDatas;
        var units = itemGroupRoot.GetComponentsInChildren<ItemDisplayUnit>();
        for (int i = 0; i < Math.Max(units.Length, items.Length); i++)
        {
            var unit = i < units.Length ? units[i] : Instantiate(itemDisplayUnitPrefab.gameObject, itemGroupRoot).GetComponent<ItemDisplayUnit>();
            unit.SetUp(i < items.Length ? items[i] : null, false);
        }
    }
}
