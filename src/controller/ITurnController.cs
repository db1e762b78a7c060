/*
 * Turn-controller contract: current day, advancing with Next, start, end and next-turn events, and
 * XML serialization.
 */
using model;

namespace controller
{
    public interface ITurnController
    {
        CEventSlot<EndTurnResults> OnNextTurn { get; }
        IEventRegister OnTurnStarted { get; }
        IEventRegister<IDay> OnTurnEnd { get; }
        IDay GetCurrentDay();
        void Next();
        string SerializeToXml();
    }
}
