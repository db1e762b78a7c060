/*
 * Enumerable quest collection with a refresh event, available-quest count and XML serialization.
 */
using System.Collections.Generic;
using model;

namespace controller
{
    public interface IQuestManager : IEnumerable<Quest>
    {
        CEventSlot OnRefreshQuests { get; }
        string SerializeToXml();
        int AvailableQuests { get; }
    }
}
