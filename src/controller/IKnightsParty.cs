/*
 * Contract for an enumerable party of knights: adding and removing knights, a count of available
 * knights, weekly cost, XML serialization, and events for refreshes, added or removed knights,
 * confirmations, quest dispatch, begging and level-ups.
 */
using System.Collections.Generic;
using model;

namespace controller
{
    public interface IKnightsParty : IEnumerable<IKnight>
    {
        int AvailableKnights { get; }
        void RemoveKnight();
        bool AddKnight();
		CEventSlot OnRefreshKnights { get; }
        CEventSlot<KnightConfirmation> NewKnightConfirmation { get; }
		CEventSlot OnKnightAdded { get; }
		CEventSlot OnKnightRemoved { get; }
        /// <summary>
        /// Both pop-up factories return types nested in KnightsParty rather than the ILogicalPopUp
        /// interface.
        /// </summary>
        KnightsParty.SackPopUp CreateSackPopUp(IKnight kina, IDay day);
        KnightsParty.BegPopUp CreateBegPopUp(IKnight kina);
        string SerializeToXml();
        CEventSlot<IQuestSolver> OnSendKnightOnQuest { get; }
        CEventSlot OnKnightSentToBeg { get; }
        IEventRegister<IKnight, int> OnKnightLevelUp { get; }
        int GetWeeklyCost();
    }
}
