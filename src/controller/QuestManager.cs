/*
 * Holds the quests on offer, its only saved state, and on each RefreshQuests replaces them with
 * one generated quest per rank that QuestsOfTheDayCalculator draws from the given levels. A quest
 * taken by a knight is removed from the list until the next refresh. The random source, traits,
 * generator and event slot are not saved, so Initialize must run after loading, as
 * DeserializeForGame does.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IntrusiveReflection;
using model;

namespace controller
{
    /// <summary>The quests on offer today, generated for the ranks QuestsOfTheDayCalculator picks.</summary>
    [DataContract]
    [SerializeThis]
    public class QuestManager : IInternalQuestManager
    {
        [DataMember(Name = "Quests"), Serialize]
        private List<Quest> m_quests;

        /// <summary>
        /// Kept by Initialize when already set, so the source given to the constructor is used; a
        /// loaded manager gets a new UnityRandom.
        /// </summary>
        private IRandom m_random;
        private TraitController m_traits;
        private QuestGenerator m_generator;
        private CEventSlot m_onRefreshQuests;

        public QuestManager(IRandom random)
        {
            m_quests = new List<Quest>();
            m_random = random;
            Initialize();
        }

        QuestManager() // Deserialization-only constructor
        {
        }

        /// <summary>Rebuilds what is not saved: the random source, the generator and the event slot.</summary>
        public void Initialize()
        {
            m_random = m_random ?? new UnityRandom();
            m_traits = new TraitController();
            m_generator = new QuestGenerator(m_random, m_traits);
            m_onRefreshQuests = new CEventSlot();
        }

        /// <summary>Replaces the list: one quest of a random trait for each rank drawn.</summary>
        public void RefreshQuests(int offset, params int[] levels)
        {
            // The old quests are all dropped before the new ones are drawn, and the event fires
            // once, after the whole list is built.
            m_quests = new List<Quest>();
            foreach (int rank in new QuestsOfTheDayCalculator(offset, m_random, levels).Ranks)
            {
                // The rank comes from the calculator, and the trait is drawn from the same random
                // source.
                m_quests.Add(m_generator.Generate(rank, m_traits.Random(m_random)));
            }
            m_onRefreshQuests.Trigger();
        }

        public void RemoveQuest(IQuest quest)
        {
            // A quest that is not a Quest, or not in the list, leaves the list unchanged.
            m_quests.Remove(quest as Quest);
        }

        public int AvailableQuests { get { return m_quests.Count; } }

        public CEventSlot OnRefreshQuests { get { return m_onRefreshQuests; } }

        public IEnumerator<Quest> GetEnumerator()
        {
            return m_quests.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public string SerializeToXml()
        {
            return KnightsIncSerialization.SerializeToXml(this);
        }

        public static QuestManager DeserializeForGame(string xml)
        {
            QuestManager manager = KnightsIncSerialization.DeserializeFromXml<QuestManager>(xml);
            manager.Initialize();
            return manager;
        }
    }
}
