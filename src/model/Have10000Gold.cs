using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

using IntrusiveReflection;

using controller;

namespace model
{
    /// <summary>
    /// Implements the BaseGameScenario in a way that
    /// a game is considered complete if the game is
    /// concluded with the player having a bank account
    /// with a value greater or equal to 10000 gold
    /// </summary>
    [DataContract]
    [SerializeThis]
    [KnownType(typeof(BaseGameScenario))]
    public class Have10000Gold : BaseGameScenario
    {
        /// <summary>
        /// Constructor for this scenario that includes information
        /// about it's name, description and rank.
        /// </summary>
        public Have10000Gold()
            : base("Rich CEO Is Rich", "Have 10000 gold coins or more at the end of a day", 2) { }

        /// <summary>
        /// Scenario implementation of the BaseGameScenario SpecificWatchGameInstance()
        /// function. This scenario class does not register any events, so this
        /// function only servers as a stub nullifying the base class's version.
        /// </summary>
        protected override void SpecificWatchGameInstance(KnightsInc game)
        {
        }

        /// <summary>
        /// Scenario implementation of the BaseGameScenario VerifyCompleteness()
        /// function. Test if the given game instance represents a game that is considered
        /// complete by this scenario. This scenario is considered complete if
        /// the game player has a bank account with a value greater or equal to 10000
        /// gold coins.
        /// </summary>
        protected override bool VerifyCompleteness(KnightsInc game)
        {
            // Only the balance at the time of the check matters. Reaching 10000 and then spending
            // below it before the check does not count, and exactly 10000 passes.
            return game.KnightsIncBank.Funds >= 10000;
        }
    }
}
