using System.Runtime.Serialization;

using IntrusiveReflection;

using controller;

namespace model
{
    /// <summary>
    /// Implements the BaseGameScenario in a way that the
    /// game returns as unplayed, the player can win
    /// just by playing, it has no victory clauses to achieve
    /// </summary>
    [DataContract]
    [SerializeThis]
    [KnownType(typeof(BaseGameScenario))]
    public class FreePlayGameScenario : BaseGameScenario
    {
        /// <summary>
        /// Constructor for this scenario that includes information
        /// about it's name, description and rank.
        /// </summary>
        public FreePlayGameScenario()
            : base("Free Play", "No Objectives, see how long you will last", 0)
        {
            // The game must be playedd and choosing this scenario is all we need to consider it playable
            MyOnScenarioComplete().Trigger(this);
        }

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
        /// function. This scenario has no objectives, so it is never
        /// considered complete by a game instance.
        /// </summary>
        protected override bool VerifyCompleteness(KnightsInc game)
        {
            // Completion is triggered once in the constructor instead, so the scenario counts as
            // done as soon as an instance is created, before any game is watched.
            return false;
        }

        /// <summary>
        /// This scenario has no prerequisites and is always available to play
        /// </summary>
        /// <returns></returns>
        public override bool CanPlay()
        {
            // Always playable, regardless of progress in other scenarios.
            return true;
        }
    }
}
