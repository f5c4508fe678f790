/*
 * Building asset for the rest room, reporting BuildingType.RestRoom and the MessageType.RestShop
 * name key.
 */
using GALDARA.Jalvirio.Core;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/Building/RestRoomData")]
public class RestRoomData : BuildingData
{
    public override BuildingType BuildingType => BuildingType.RestRoom;
    public override MessageType BuildingName => MessageType.RestShop;
}
