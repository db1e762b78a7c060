using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IntrusiveReflection;
using UnityEngine;

namespace model
{
    /// <summary>
    /// A generated quest. Its reward doubles with each rank, and its risk grows with the rank, falls
    /// as the knight's level rises, and is higher for a knight of another trait.
    /// </summary>
    [DataContract]
    [SerializeThis]
    public class Quest : IQuest, IQuestRiskCalculator
    {
        private static readonly int[] REWARDS = { 20, 45, 90, 180, 360 };
        private static int s_lastId;

        [DataMember(Name = "Id"), Serialize]
        private int m_id;

        [DataMember(Name = "Rank"), Serialize]
        private int m_rank;

        [DataMember(Name = "Name"), Serialize]
        private string m_name;

        [DataMember(Name = "Desc"), Serialize]
        private string m_desc;

        [DataMember(Name = "Verb"), Serialize]
        private string m_verb;

        [DataMember(Name = "Trait"), Serialize]
        private Trait m_trait;

        private GenericViewModel m_generic;

        public Quest(int rank, string name, string desc, string verb, Trait trait)
        {
            m_id = ++s_lastId;
            m_rank = rank;
            m_name = name;
            m_desc = desc;
            m_verb = verb;
            m_trait = trait;
        }

        Quest() // Deserialization-only constructor
        {
        }

        public int Id { get { return m_id; } }

        public int Rank { get { return m_rank; } }

        public int Reward { get { return REWARDS[m_rank]; } }

        public string Name { get { return m_name; } }

        public string Desc { get { return m_desc; } }

        public ITrait Trait { get { return m_trait; } }

        /// <summary>
        /// 0.3 plus 0.15 for each rank above half the knight's level, plus 0.2 for another trait,
        /// kept between 0.05 and 0.95. A rank 0 quest for a level 0 knight of its trait is 0.3.
        /// </summary>
        public float GetRisk(IKnight knight)
        {
            float risk = 0.3f + 0.15f * (m_rank - knight.Level / 2);
            if (knight.Trait.Name != m_trait.Name)
            {
                risk += 0.2f;
            }
            return Mathf.Clamp(risk, 0.05f, 0.95f);
        }

        private GenericViewModel GetMyGeneric()
        {
            if (m_generic == null)
            {
                m_generic = new GenericViewModel();
                m_generic.AddText("QuestName", m_name);
                m_generic.AddText("QuestDesc", m_desc);
                m_generic.AddElement("QuestRank", new SpriteViewElement(m_rank + 1));
                m_generic.AddText("QuestReward", Reward.ToString());
                m_generic.AddText("QuestTrait", m_trait.Name);
            }
            return m_generic;
        }

        public bool GetElement(string key, out IViewElement element)
        {
            return GetMyGeneric().GetElement(key, out element);
        }

        [Ignore]
        public IEventRegister OnModelChanged { get { return GetMyGeneric().OnModelChanged; } }

        public IEnumerator<IViewModel> GetEnumerator()
        {
            yield return this;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            yield return this;
        }
    }
}
