using System;
using model;

namespace controller
{
    /// <summary>
    /// One game: the party, the turn, the quests and the bank, joined so that a knight sent on a
    /// quest is resolved at the end of the day, each new day brings back the knights, a candidate
    /// and new quests, and the week's bill follows the seventh day.
    /// </summary>
    public class KnightsInc
    {
        private IInternalKnightsParty m_party;
        private IInternalTurnController m_turn;
        private IInternalQuestManager m_quests;
        private IInternalKnightsIncBank m_bank;
        private IRandom m_random = new UnityRandom();

        private CEventSlot<EndOfTheWeekResult> m_onWeekEnd = new CEventSlot<EndOfTheWeekResult>();
        private CEventSlot m_onGameOver = new CEventSlot();

        public KnightsInc(Func<IInternalKnightsParty> party,
                          Func<IInternalTurnController> turn,
                          Func<IInternalQuestManager> quests,
                          Func<IInternalKnightsIncBank> bank)
        {
            m_party = party();
            m_turn = turn();
            m_quests = quests();
            m_bank = bank();

            m_party.LogicalPopUpFactory = m_bank.CreateChangeFundsPopUp;
            m_turn.LogicalPopUpFactory = m_bank.CreateChangeFundsPopUp;

            m_party.OnSendKnightOnQuest.Register(CListeners.Make<IQuestSolver>(m_turn.PushQuestResult));

            // Runs after the day has moved on and before OnTurnStarted, so the new day's knights
            // and quests are ready when the turn starts.
            m_turn.OnNextTurn.Register(CListeners.Make<EndTurnResults>(delegate(EndTurnResults results) {
                m_party.RefreshKnights(m_turn.GetCurrentDay());
                m_party.GettingKnightTonight(m_random);
                RefreshQuests();
            }));

            m_turn.OnWeekEnd.Register(CListeners.Make<IDay>(delegate(IDay day) {
                m_onWeekEnd.Trigger(new EndOfTheWeekResult(m_party.GetWeeklyCost(), day.Tax, m_bank, m_onGameOver));
            }));

            // A new game has no quests yet; a loaded one keeps the quests it saved.
            if (m_quests.AvailableQuests == 0)
            {
                RefreshQuests();
            }
        }

        /// <summary>Two quests per knight, ranked from each knight's level halved.</summary>
        private void RefreshQuests()
        {
            var levels = new System.Collections.Generic.List<int>();
            foreach (IKnight kina in m_party)
            {
                levels.Add(kina.Level / 2);
            }
            m_quests.RefreshQuests(0, levels.ToArray());
        }

        public IKnightsParty KnightsParty { get { return m_party; } }

        public ITurnController TurnController { get { return m_turn; } }

        public IQuestManager QuestManager { get { return m_quests; } }

        public IKnightsIncBank KnightsIncBank { get { return m_bank; } }

        public IEventRegister<EndOfTheWeekResult> OnWeekEnd { get { return m_onWeekEnd; } }

        /// <summary>Fires when the week's bill leaves the funds below 0.</summary>
        public IEventRegister OnGameOver { get { return m_onGameOver; } }

        public IQuestPopUp CreateQuestPopUp(IQuest quest, CEventSlot<IKnight> onRiskChanged, IRandom rnd)
        {
            return new SendOnQuestPopUp(m_party, m_quests, quest, onRiskChanged, rnd);
        }

        /// <summary>
        /// Holds the chosen knight, tells the view each time the choice changes, and on OK takes the
        /// quest off the list and sends him, so the lists shown are new when the party tells of it.
        /// OK without a knight does nothing.
        /// </summary>
        private class SendOnQuestPopUp : IQuestPopUp
        {
            private IInternalKnightsParty m_party;
            private IInternalQuestManager m_quests;
            private IQuest m_quest;
            private CEventSlot<IKnight> m_onRiskChanged;
            private IRandom m_random;
            private IKnight m_kina;

            public SendOnQuestPopUp(IInternalKnightsParty party, IInternalQuestManager quests, IQuest quest, CEventSlot<IKnight> onRiskChanged, IRandom rnd)
            {
                m_party = party;
                m_quests = quests;
                m_quest = quest;
                m_onRiskChanged = onRiskChanged;
                m_random = rnd;
            }

            public void SetKnight(IKnight kina)
            {
                m_kina = kina;
                m_onRiskChanged.Trigger(kina);
            }

            public void Ok()
            {
                if (m_kina != null)
                {
                    m_quests.RemoveQuest(m_quest);
                    m_party.SendOnQuest(m_kina, m_quest, m_random);
                }
            }
        }
    }
}
