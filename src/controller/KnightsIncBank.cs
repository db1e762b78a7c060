/*
 * Holds the gold total, its only saved state; every change goes through a pop-up whose OK adds a
 * signed amount and then reports that amount to listeners. The event slot is not saved, so after
 * loading it must be rebuilt, which DeserializeForGame does before returning.
 */
using System.Runtime.Serialization;
using IntrusiveReflection;

namespace controller
{
    /// <summary>
    /// The company's gold. OnFundsChanged carries the amount of each change, not the new total.
    /// </summary>
    [DataContract]
    [SerializeThis]
    public class KnightsIncBank : IInternalKnightsIncBank
    {
        [DataMember(Name = "Funds"), Serialize]
        private int m_funds;

        /// <summary>
        /// Not a data member, so it is null after deserialization until Initialize runs; an OK
        /// before that would throw when triggering it.
        /// </summary>
        private CEventSlot<int> m_onFundsChanged;

        public KnightsIncBank(int funds)
        {
            m_funds = funds;
            Initialize();
        }

        KnightsIncBank() // Deserialization-only constructor
        {
        }

        /// <summary>Rebuilds the event slot, which is not saved.</summary>
        public void Initialize()
        {
            m_onFundsChanged = new CEventSlot<int>();
        }

        public int Funds { get { return m_funds; } }

        public IEventRegister<int> OnFundsChanged { get { return m_onFundsChanged; } }

        /// <summary>
        /// The amount is signed: funds of 100 with -30 leave 70, and a change may take the funds
        /// below 0.
        /// </summary>
        public ILogicalPopUp CreateChangeFundsPopUp(int funds)
        {
            return new ChangeFundsPopUp(this, funds);
        }

        public string SerializeToXml()
        {
            return KnightsIncSerialization.SerializeToXml(this);
        }

        public static KnightsIncBank DeserializeForGame(string xml)
        {
            KnightsIncBank bank = KnightsIncSerialization.DeserializeFromXml<KnightsIncBank>(xml);
            bank.Initialize();
            return bank;
        }

        private class ChangeFundsPopUp : ILogicalPopUp
        {
            private KnightsIncBank m_bank;
            private int m_amount;

            public ChangeFundsPopUp(KnightsIncBank bank, int amount)
            {
                m_bank = bank;
                m_amount = amount;
            }

            public void Ok()
            {
                // The total is updated before the event fires, so listeners that read Funds
                // already see the new value.
                m_bank.m_funds += m_amount;
                m_bank.m_onFundsChanged.Trigger(m_amount);
            }
        }
    }
}
