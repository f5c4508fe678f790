using System.Linq;

namespace GALDARA.Jalvirio.Core
{
    /// <summary>
    /// Lookups and draws of the event, rest, shop and treasure stages.
    /// </summary>
    public partial class GameDataManager
    {
        public bool TryGetEventData(int eventId, out EventData eventData) => TryGetData(eventId, out eventData);

        /// <summary>
        /// Draws an event of the stage pool that this run has not seen yet and records it as seen;
        /// null when every event of the pool was seen.
        /// </summary>
        public EventData GetRandomEventData()
        {
            var eventIds = StagePoolData.EventIds.Random(1, Player.IngameData.ExperiencedEventList.ToArray());
            if (eventIds.Count == 0)
                return null;

            Player.IngameData.AddExperiencedEvent(eventIds[0]);
            TryGetEventData(eventIds[0], out var eventData);
            return eventData;
        }

        /// <summary>
        /// Up to count different items of the common, uncommon and rare pools, none of exclude; fewer
        /// when the pools hold fewer.
        /// </summary>
        public ItemData[] GetNormalItemDatas(int count, int[] exclude)
        {
            var pool = ItemRandomPoolData.GetData();
            var itemIds = new[] { ItemRarity.Common, ItemRarity.Uncommon, ItemRarity.Rare }.SelectMany(pool.GetItemDataIds).ToArray();
            return itemIds.Random(count, exclude).Select(t => { TryGetItem(t, out var data); return data; }).ToArray();
        }
    }
}
