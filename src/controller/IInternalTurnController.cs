/*
 * Internal turn-controller contract: accepts quest results, exposes a week-end event carrying the
 * day, and takes a pop-up factory.
 */
using System;
using model;

namespace controller
{
    public interface IInternalTurnController : ITurnController
    {
        void PushQuestResult(IQuestSolver solver);
        IEventRegister<IDay> OnWeekEnd { get; }
        Func<int, ILogicalPopUp> LogicalPopUpFactory { set; }
    }
}
