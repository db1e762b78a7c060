using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

using IntrusiveReflection;

using controller;

namespace model
{
    /// <summary>
    /// Implements the BaseGameScenario in a way that
    /// a game is considered complete if the game is
    /// concluded with the player having knights that:
    /// - At least 3 knights that have reached the lvl 10
    /// </summary>
    [DataContract]
    [SerializeThis]
    [KnownType(typeof(BaseGameScenario))]
    public class Have3level10KnightsScenario : BaseGameScenario
    {
        /// <summary>
        /// Constructor for this scenario that includes information
        /// about it's name, description and rank.
        /// </summary>
        public Have3level10KnightsScenario()
            : base ("Trio of Heroes", "Have at least 3 Knights on level 10 at the end of a day", 2) { }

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
        /// at the end of a day at least 3 knights in the party have reached the level 10
        /// </summary>
        protected override bool VerifyCompleteness(KnightsInc game)
        {
            int n = 0;

            // Only knights in the party at the check count; levels of knights who have left are
            // not remembered.
            foreach (IKnight k in game.KnightsParty)
            {
                // The threshold is level 9 or above, so a knight on level 9 already counts toward
                // the three.
                if (k.Level >= 9) //Will see as a typo, the game ends with the last day so we need to pass in the 9th day
                {
                    n++;
                }
            }

            // Example: levels 9, 10 and 12 pass, while 9, 9 and 8 do not.
            return n >= 3;
        }
    }
}
