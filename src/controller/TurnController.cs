using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IntrusiveReflection;
using model;

namespace controller
{
    /// <summary>
    /// Keeps the day and the quests pushed during it. Only the day is saved: every pushed quest is
    /// resolved before the next turn starts, which is when the game saves.
    /// </summary>
    [DataContract]
    [SerializeThis]
    public class TurnController : IInternalTurnController
    {
        [DataMember(Name = "Day"), Serialize]
        private Day m_day;

        private List<IQuestSolver> m_solvers;
        private Func<int, ILogicalPopUp> m_popUpFactory;
        private CEventSlot<EndTurnResults> m_onNextTurn;
        private CEventSlot m_onTurnStarted;
        private CEventSlot<IDay> m_onTurnEnd;
        private CEventSlot<IDay> m_onWeekEnd;

        public TurnController()
        {
            m_day = new Day(0);
            Initialize();
        }

        /// <summary>Rebuilds what is not saved: the pushed quests and the event slots.</summary>
        public void Initialize()
        {
            m_solvers = new List<IQuestSolver>();
            m_onNextTurn = new CEventSlot<EndTurnResults>();
            m_onTurnStarted = new CEventSlot();
            m_onTurnEnd = new CEventSlot<IDay>();
            m_onWeekEnd = new CEventSlot<IDay>();
        }

        public void PushQuestResult(IQuestSolver solver)
        {
            m_solvers.Add(solver);
        }

        /// <summary>
        /// Resolves the day's quests, ends the day, moves to the next one, hands on the results,
        /// closes the week after its seventh day, and starts the new turn.
        /// </summary>
        public void Next()
        {
            foreach (IQuestSolver solver in m_solvers)
            {
                solver.Finish();
            }
            EndTurnResults results = new EndTurnResults(m_solvers, m_popUpFactory);
            m_solvers = new List<IQuestSolver>();

            Day ended = m_day;
            m_onTurnEnd.Trigger(ended);
            m_day = ended.Next();
            m_onNextTurn.Trigger(results);
            if (ended.DayOfTheWeek == 6)
            {
                m_onWeekEnd.Trigger(ended);
            }
            m_onTurnStarted.Trigger();
        }

        public IDay GetCurrentDay()
        {
            return m_day;
        }

        public CEventSlot<EndTurnResults> OnNextTurn { get { return m_onNextTurn; } }

        public IEventRegister OnTurnStarted { get { return m_onTurnStarted; } }

        public IEventRegister<IDay> OnTurnEnd { get { return m_onTurnEnd; } }

        public IEventRegister<IDay> OnWeekEnd { get { return m_onWeekEnd; } }

        public Func<int, ILogicalPopUp> LogicalPopUpFactory { set { m_popUpFactory = value; } }

        public string SerializeToXml()
        {
            return KnightsIncSerialization.SerializeToXml(this);
        }

        public static TurnController DeserializeForGame(string xml)
        {
            TurnController turn = KnightsIncSerialization.DeserializeFromXml<TurnController>(xml);
            turn.Initialize();
            return turn;
        }
    }
}
