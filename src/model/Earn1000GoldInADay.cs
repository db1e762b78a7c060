using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

using IntrusiveReflection;

using controller;

namespace model
{
    /// <summary>
    /// Implements the BaseGameScenario in a way that
    /// a game is considered complete if the game is
    /// concluded with the player having earned
    /// 600 gold or more in a single day
    /// </summary>
    [DataContract]
    [SerializeThis]
    [KnownType(typeof(BaseGameScenario))]
    public class Earn1000GoldInADay : BaseGameScenario
    {

        /// <summary>
        /// Information if the game has been won
        /// </summary>
        private bool m_success;
        /// <summary>
        /// Gained ammount
        /// </summary>
        private int m_dailyFunds;

        /// <summary>
        /// Constructor for this scenario that includes information
        /// about it's name, description and rank.
        /// </summary>
        public Earn1000GoldInADay()
            : base("Efficient Staff", "Earn 600 gold coins in a single day", 2) {
            // Initial variables
            m_dailyFunds = 0;
        }

        /// <summary>
        /// Scenario implementation of the BaseGameScenario SpecificWatchGameInstance()
        /// function. Register this scenario's events on the given game instance.
        /// 
        /// Needs to have a listener that will detect when the player has earned money today,
        /// so that it can add to the ammount earned this day, and a listener that will reset
        /// the amount of money earned this day, upon the start of a turn
        /// </summary>
        protected override void SpecificWatchGameInstance(KnightsInc game)
        {
            // Register this function to OnFundsChanged
            game.KnightsIncBank.OnFundsChanged.Register(CListeners.Make((int funds) =>
                {
                    //Add the funds to earned today variable
                    if (funds > 0)
                    {
                        // Only positive values add; zero or negative values leave the daily total
                        // unchanged.
                        m_dailyFunds += funds;
                    }
                }));

            // Register this function to OnTurnStarted
            game.TurnController.OnTurnStarted.Register(CListeners.Make(() =>
                {
                    // Reset the funds earned today variable
                    m_dailyFunds = 0;
                }));
        }

        /// <summary>
        /// Scenario implementation of the BaseGameScenario VerifyCompleteness()
        /// function. Test if the given game instance represents a game that is considered
        /// complete by this scenario. This scenario is considered complete if
        /// the game player has earned 600 gold coins or more in a single day.
        /// </summary>
        protected override bool VerifyCompleteness(KnightsInc game)
        {
            // Example: earning 250 and then 400 in one day gives 650, which passes. A check made
            // after the turn-started reset sees 0 for the day that just ended.
            if (m_dailyFunds >= 600)
            {
                // Latched: once any check sees 600 or more, later days with lower totals still
                // report complete.
                m_success = true;
            }

            return m_success;
        }
    }
}
