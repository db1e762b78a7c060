/*
 * Pairs one candidate knight with a view model for the pop-up; OK adds him to the given party.
 */
using model;
using view;

namespace controller
{
    /// <summary>A knight who asks to join: OK hires him.</summary>
    public class KnightConfirmation : ILogicalPopUp
    {
        private KnightsParty m_party;
        private Knight m_kina;

        public KnightConfirmation(KnightsParty party, Knight kina)
        {
            m_party = party;
            m_kina = kina;
            KnightViewModel = new KnightViewModel(kina);
        }

        public KnightViewModel KnightViewModel { get; private set; }

        public void Ok()
        {
            // When the party is full AddKnight returns false and adds nobody; that result is
            // ignored here.
            m_party.AddKnight(m_kina);
        }
    }
}
