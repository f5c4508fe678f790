/*
 * Building asset for the weapon shop, reporting BuildingType.WeaponShop and the
 * MessageType.WeaponShop name key.
 */
using GALDARA.Jalvirio.Core;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/Building/WeaponShopData")]
public class WeaponShopData : BuildingData
{
    public override BuildingType BuildingType => BuildingType.WeaponShop;
    public override MessageType BuildingName => MessageType.WeaponShop;
}
