using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;

using IntrusiveReflection;

using controller;

namespace model
{

    /// <summary>
    /// Implements the BaseGameScenario in a way that
    /// a game is considered complete if the game is
    /// concluded with the player having knights that:
    /// - 5 knights from the round table (Lancelot, Merlin, Mortred, Gallahad, Arthur)
    /// </summary>
    [DataContract]
    [SerializeThis]
    [KnownType(typeof(BaseGameScenario))]
    public class LancelofFamily : BaseGameScenario
    {
        /// <summary>
        /// Constructor for this scenario that includes information
        /// about it's name, description and rank.
        /// </summary>
        public LancelofFamily()
            : base("Lancelot Family", "Have all five knights from the Round Table at the end of a day: Lancelot, Arthur, Merlin, Mortred and Gallahad", 4) { }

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
        /// the game has in it's knight's party all five knights from the round table
        /// </summary>
        protected override bool VerifyCompleteness(KnightsInc game)
        {
            int n = 0;

            foreach (string name in Names)
            {
                foreach (IKnight k in game.KnightsParty)
                {
                    // Contains is a case-sensitive substring test, so a name such as "Sir
                    // Lancelot" matches.
                    if (k.Name.Contains(name))
                    {
                        n++;
                        // Stops a name counting twice when more than one knight holds it.
                        break;
                    }
                }
            }

            // This counts distinct names, so five matches cover all five names.
            return n >= 5;
        }

        /// <summary>
        /// List of names of the knights for a scenario.
        /// </summary>
        private List<string> Names { get { return new List<string>(new string[] { "Lancelot", "Arthur", "Merlin", "Mortred", "Gallahad" }); } }
    }
}
