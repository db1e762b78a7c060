using System;
using System.Collections;
using System.Collections.Generic;
using model;

namespace controller
{
    /// <summary>
    /// The day's resolved quests, one page each. The reward is what the successes bring in, less
    /// the quit fee of each knight who quits; Ok pays it into the bank once.
    /// </summary>
    public class EndTurnResults : ILogicalPopUp, IViewModel, ITurnResult
    {
        private List<IQuestSolver> m_solvers;
        private Func<int, ILogicalPopUp> m_popUpFactory;
        private GenericViewModel m_generic = new GenericViewModel();
        private bool m_paid;

        public EndTurnResults(List<IQuestSolver> solvers, Func<int, ILogicalPopUp> popUpFactory)
        {
            m_solvers = solvers;
            m_popUpFactory = popUpFactory;
            foreach (IQuestSolver solver in solvers)
            {
                if (solver.Result)
                {
                    Successes++;
                    TotalReward += solver.Reward;
                }
                else
                {
                    Failures++;
                }
                if (solver.Knight.Smile <= 0)
                {
                    TotalReward -= solver.Knight.QuitFee;
                }
            }
        }

        public int Successes { get; private set; }

        public int Failures { get; private set; }

        public int TotalReward { get; private set; }

        public int SucceededQuests { get { return Successes; } }

        public void Ok()
        {
            if (!m_paid)
            {
                m_paid = true;
                m_popUpFactory(TotalReward).Ok();
            }
        }

        public bool GetElement(string key, out IViewElement element)
        {
            return m_generic.GetElement(key, out element);
        }

        public IEventRegister OnModelChanged { get { return m_generic.OnModelChanged; } }

        public IEnumerator<IViewModel> GetEnumerator()
        {
            foreach (IQuestSolver solver in m_solvers)
            {
                yield return solver;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
