/*
 * Building asset for the armor shop, reporting BuildingType.ArmorShop and the
 * MessageType.ArmorShop name key.
 */
using GALDARA.Jalvirio.Core;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/Building/ArmorShopData")]
public class ArmorShopData : BuildingData
{
    public override BuildingType BuildingType => BuildingType.ArmorShop;
    public override MessageType BuildingName => MessageType.ArmorShop;
}
