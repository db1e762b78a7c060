/*
 * Keeps the company's knights and their cap, the only saved state, and turns requests from the
 * game and its pop-ups into list changes and events. Hiring goes through AddKnight, which refuses
 * past the cap; sending on a quest or begging marks a knight busy and hands an IQuestSolver out
 * through OnSendKnightOnQuest; RefreshKnights frees everyone and drops unhappy knights each new
 * day. Event slots, traits and level-up relays are not saved, so Initialize must run after
 * construction or loading before any event fires. The nested pop-ups reach into the party's
 * private fields when OK is pressed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IntrusiveReflection;
using model;

namespace controller
{
    /// <summary>
    /// The company's knights, at most m_maxKnights of them. Knights not on a quest are available;
    /// each new day brings everyone back, and those with no happiness left quit.
    /// </summary>
    [DataContract]
    [SerializeThis]
    public class KnightsParty : IInternalKnightsParty
    {
        /// <summary>
        /// RemoveKnight drops the last entry, so list order decides which knight it removes.
        /// </summary>
        [DataMember(Name = "Knights"), Serialize]
        private List<Knight> m_knights;

        [DataMember(Name = "MaxKnights"), Serialize]
        private int m_maxKnights;

        /// <summary>
        /// Left as is by Initialize when already set, so a generator passed to the constructor is
        /// kept; a loaded party gets a new NameController.
        /// </summary>
        private INameGenerator m_nameGenerator;
        private TraitController m_traits;
        /// <summary>
        /// Set by the game to turn a signed amount into a funds-change pop-up; SackPopUp calls it
        /// on OK, so it must be set before a sack is confirmed.
        /// </summary>
        private Func<int, ILogicalPopUp> m_popUpFactory;
        private CEventSlot m_onRefreshKnights;
        private CEventSlot<KnightConfirmation> m_newKnightConfirmation;
        private CEventSlot m_onKnightAdded;
        private CEventSlot m_onKnightRemoved;
        private CEventSlot<IQuestSolver> m_onSendKnightOnQuest;
        private CEventSlot m_onKnightSentToBeg;
        private CEventSlot<IKnight, int> m_onKnightLevelUp;

        public KnightsParty(int startKnights, int maxKnights, INameGenerator nameGenerator)
        {
            m_knights = new List<Knight>();
            m_maxKnights = maxKnights;
            m_nameGenerator = nameGenerator;
            // Must come before the loop: CreateKnight needs m_traits from Initialize, and since
            // the list is still empty the relay loop there registers nothing, so each starting
            // knight is relayed once, by Join.
            Initialize();
            for (int i = 0; i < startKnights; i++)
            {
                // Starting knights bypass AddKnight, so there is no cap check and no OnKnightAdded
                // event for them.
                Join(CreateKnight(new UnityRandom()));
            }
        }

        KnightsParty() // Deserialization-only constructor
        {
        }

        /// <summary>Rebuilds what is not saved: the event slots, the name generator and the level-up relays.</summary>
        public void Initialize()
        {
            m_nameGenerator = m_nameGenerator ?? new NameController();
            m_traits = new TraitController();
            m_onRefreshKnights = new CEventSlot();
            m_newKnightConfirmation = new CEventSlot<KnightConfirmation>();
            m_onKnightAdded = new CEventSlot();
            m_onKnightRemoved = new CEventSlot();
            m_onSendKnightOnQuest = new CEventSlot<IQuestSolver>();
            m_onKnightSentToBeg = new CEventSlot();
            m_onKnightLevelUp = new CEventSlot<IKnight, int>();
            // After loading, the saved knights get their level-up relays here; on a fresh party
            // the list is empty.
            foreach (Knight kina in m_knights)
            {
                RelayLevelUp(kina);
            }
        }

        private Knight CreateKnight(IRandom rnd)
        {
            return new Knight(m_nameGenerator.CreateNewName(), m_traits.Random(rnd));
        }

        private void Join(Knight kina)
        {
            m_knights.Add(kina);
            RelayLevelUp(kina);
        }

        private void RelayLevelUp(Knight kina)
        {
            // The closure captures this knight, so the party event carries which knight leveled up
            // along with his old level.
            kina.OnLeveledUp.Register(CListeners.Make<int>(delegate(int oldLevel) {
                m_onKnightLevelUp.Trigger(kina, oldLevel);
            }));
        }

        private void Remove(IKnight kina)
        {
            // List.Remove leaves the list unchanged for a knight not in it, but the removed event
            // still fires.
            m_knights.Remove((Knight)kina);
            m_onKnightRemoved.Trigger();
        }

        public int AvailableKnights
        {
            // Counts knights not marked InQuest; a begging knight is marked too, so he counts as
            // busy until RefreshKnights.
            get { return m_knights.FindAll(kina => !kina.InQuest).Count; }
        }

        public bool AddKnight()
        {
            return AddKnight(CreateKnight(new UnityRandom()));
        }

        public bool AddKnight(Knight kina)
        {
            // With a cap of 5 and 5 knights, nothing joins, no event fires and the caller gets
            // false.
            if (m_knights.Count >= m_maxKnights)
            {
                return false;
            }
            Join(kina);
            m_onKnightAdded.Trigger();
            return true;
        }

        public void RemoveKnight()
        {
            if (m_knights.Count > 0)
            {
                // An empty party is left as is, with no event.
                Remove(m_knights[m_knights.Count - 1]);
            }
        }

        /// <summary>A new day: everyone is back, and knights with no happiness left quit.</summary>
        public void RefreshKnights(IDay day)
        {
            // Loops over a copy because Remove changes m_knights during the loop.
            foreach (Knight kina in m_knights.ToArray())
            {
                // Every knight is freed first, including one about to be removed.
                kina.InQuest = false;
                // A knight quits at Smile 0 or below; each removal fires OnKnightRemoved, all
                // before the single OnRefreshKnights.
                if (kina.Smile <= 0)
                {
                    Remove(kina);
                }
            }
            m_onRefreshKnights.Trigger();
        }

        /// <summary>While there is room, one knight asks to join each night.</summary>
        public void GettingKnightTonight(IRandom rnd)
        {
            if (m_knights.Count < m_maxKnights)
            {
                // The candidate is only offered: he joins when the confirmation's OK calls
                // AddKnight, which checks the cap again at that time.
                m_newKnightConfirmation.Trigger(new KnightConfirmation(this, CreateKnight(rnd)));
            }
        }

        public void SendOnQuest(IKnight kina, IQuest quest, IRandom rnd)
        {
            Knight knight = (Knight)kina;
            // Marked busy before the solver is announced, so AvailableKnights already leaves him
            // out when listeners run.
            knight.InQuest = true;
            // KnightsInc relays this solver to the turn, which finishes it when the day ends.
            m_onSendKnightOnQuest.Trigger(new QuestSolver(knight, quest, rnd));
        }

        public SackPopUp CreateSackPopUp(IKnight kina, IDay day)
        {
            return new SackPopUp(this, kina, day);
        }

        public BegPopUp CreateBegPopUp(IKnight kina)
        {
            return new BegPopUp(this, kina);
        }

        public int GetWeeklyCost()
        {
            // Sums the Salary of every knight, busy or not; an empty party costs 0.
            int cost = 0;
            foreach (Knight kina in m_knights)
            {
                cost += kina.Salary;
            }
            return cost;
        }

        public CEventSlot OnRefreshKnights { get { return m_onRefreshKnights; } }

        public CEventSlot<KnightConfirmation> NewKnightConfirmation { get { return m_newKnightConfirmation; } }

        public CEventSlot OnKnightAdded { get { return m_onKnightAdded; } }

        public CEventSlot OnKnightRemoved { get { return m_onKnightRemoved; } }

        public CEventSlot<IQuestSolver> OnSendKnightOnQuest { get { return m_onSendKnightOnQuest; } }

        public CEventSlot OnKnightSentToBeg { get { return m_onKnightSentToBeg; } }

        public IEventRegister<IKnight, int> OnKnightLevelUp { get { return m_onKnightLevelUp; } }

        public Func<int, ILogicalPopUp> LogicalPopUpFactory { set { m_popUpFactory = value; } }

        public IEnumerator<IKnight> GetEnumerator()
        {
            // Yields from a copy, so callers may add or remove knights while enumerating.
            foreach (Knight kina in m_knights.ToArray())
            {
                yield return kina;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public string SerializeToXml()
        {
            return KnightsIncSerialization.SerializeToXml(this);
        }

        public static KnightsParty DeserializeForGame(string xml)
        {
            KnightsParty party = KnightsIncSerialization.DeserializeFromXml<KnightsParty>(xml);
            party.Initialize();
            return party;
        }

        /// <summary>Sacking: OK lets the knight go and pays him today's fee.</summary>
        public class SackPopUp : ILogicalPopUp, IViewModel
        {
            private KnightsParty m_party;
            private IKnight m_kina;
            private int m_fee;
            private GenericViewModel m_generic = new GenericViewModel();

            public SackPopUp(KnightsParty party, IKnight kina, IDay day)
            {
                m_party = party;
                m_kina = kina;
                // The fee is fixed when the pop-up is made, from the day given then, and is shown
                // under the key kinaFee.
                m_fee = kina.Fee(day);
                m_generic.AddText("kinaFee", m_fee.ToString());
            }

            public void Ok()
            {
                // The knight leaves first, then the fee is paid by building a funds pop-up with
                // the negated amount and confirming it at once: a fee of 40 takes 40 from the
                // funds.
                m_party.Remove(m_kina);
                m_party.m_popUpFactory(-m_fee).Ok();
            }

            public bool GetElement(string key, out IViewElement element)
            {
                return m_generic.GetElement(key, out element);
            }

            public IEventRegister OnModelChanged { get { return m_generic.OnModelChanged; } }

            public IEnumerator<IViewModel> GetEnumerator()
            {
                yield return this;
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                yield return this;
            }
        }

        /// <summary>
        /// Begging: OK keeps the knight busy for the day, and the day's results count him as a
        /// success worth his beg reward, with no experience or happiness won or lost.
        /// </summary>
        public class BegPopUp : ILogicalPopUp, IQuestSolver
        {
            private KnightsParty m_party;
            private IKnight m_kina;
            private GenericViewModel m_generic = new GenericViewModel();
            private IViewModel m_merged;

            public BegPopUp(KnightsParty party, IKnight kina)
            {
                m_party = party;
                m_kina = kina;
                m_generic.AddText("QuestName", "Begging");
                m_generic.AddText("questResult", "Succeeded!");
                m_generic.AddText("solverReward", Reward.ToString());
                // Merges the knight's own view model with the begging texts, so one model answers
                // the keys of both.
                m_merged = kina.Merge(m_generic);
            }

            public void Ok()
            {
                ((Knight)m_kina).InQuest = true;
                m_party.m_onKnightSentToBeg.Trigger();
                // The pop-up itself is the solver, so the day's results read a fixed success, the
                // beg reward and a null Quest from it.
                m_party.m_onSendKnightOnQuest.Trigger(this);
            }

            public bool Result { get { return true; } }

            public IKnight Knight { get { return m_kina; } }

            public IQuest Quest { get { return null; } }

            public int Reward { get { return ((Knight)m_kina).BegReward; } }

            /// <summary>
            /// Nothing to resolve, since the outcome is already fixed.
            /// </summary>
            public void Finish()
            {
            }

            public bool GetElement(string key, out IViewElement element)
            {
                return m_merged.GetElement(key, out element);
            }

            public IEventRegister OnModelChanged { get { return m_merged.OnModelChanged; } }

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
}
