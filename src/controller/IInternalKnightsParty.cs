/*
 * Internal knights-party contract for per-day refreshes, night-time recruiting and quest dispatch,
 * plus a settable pop-up factory.
 */
using System;
using model;

namespace controller
{
    public interface IInternalKnightsParty : IKnightsParty
    {
        void RefreshKnights(IDay day);
        void GettingKnightTonight(IRandom rnd);
        void SendOnQuest(IKnight kina, IQuest quest, IRandom rnd);
        /// <summary>
        /// Write-only, so callers can supply the integer-to-pop-up factory but never read it back.
        /// </summary>
        Func<int, ILogicalPopUp> LogicalPopUpFactory { set; }
    }
}
