/*
 * Building asset for the item shop, reporting BuildingType.ItemShop and the MessageType.ItemShop
 * name key.
 */
using GALDARA.Jalvirio.Core;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/Building/ItemShopData")]
public class ItemShopData : BuildingData
{
    public override BuildingType BuildingType => BuildingType.ItemShop;
    public override MessageType BuildingName => MessageType.ItemShop;
}
