using System.Runtime.Serialization;
using IntrusiveReflection;

using controller;

namespace model
{
    /// <summary>
    /// Implements the BaseGameScenario in a way that
    /// a game is considered complete if the game is
    /// concluded with the player paying less that half
    /// the ammount that it has to pay at a given week.
    /// </summary>
    [DataContract]
    [SerializeThis]
    [KnownType(typeof(BaseGameScenario))]
    public class PayHalfMoneyAtEndWeek : BaseGameScenario
    {


        /// <summary>
        /// Markers to see if the player atempted and succeeded at doing the scenario
        /// </summary>
        private bool m_success;

        /// <summary>
        /// Constructor for this scenario that includes information about it's name, description and rank.
        /// </summary>
        public PayHalfMoneyAtEndWeek()
            : base("Midas Inc.", "Pay less than half of your money at the end of the week", 1) { }

        /// <summary>
        /// Scenario implementation of the BaseGameScenario SpecificWatchGameInstance()
        /// function. Register this scenario's events on the given game instance.
        /// 
        /// Needs to have a listener that will detect when the week will end, while we need
        /// to determine check if at the time the end week was called, the player payed less than
        /// half of the ammount it had to pay
        /// </summary>
        protected override void SpecificWatchGameInstance(KnightsInc game)
        {
            //Registrar funcções no OnWeekEnd
            game.OnWeekEnd.Register(CListeners.Make((EndOfTheWeekResult result) =>
            {
                // Funds is read when the week-end event fires, so it is the bank balance at that
                // moment.
                int Bank = game.KnightsIncBank.Funds;
                // Example: 500 in the bank against 300 of expenses marks success; equal values do
                // not.
                int Expense = result.ExpensesValue;

                //Checking
                if (Bank > Expense)
                {
                    // Once set, the flag stays true for the rest of the game, because no listener
                    // clears it.
                    m_success = true;
                }
            }));
        }

        /// <summary>
        /// Scenario implementation of the BaseGameScenario VerifyCompleteness()
        /// function. Test if the given game instance represents a game that is considered
        /// complete by this scenario.
        /// </summary>
        protected override bool VerifyCompleteness(KnightsInc game)
        {
            // Only reports what the week-end listener recorded; the game argument is not consulted
            // here.
            return m_success;
        }
    }
}
