using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Runtime.Serialization;

using IntrusiveReflection;

using controller;

namespace model
{
    /// <summary>
    /// Implements the BaseGameScenario in a way that
    /// a game is considered complete if the game is
    /// concluded with the player having knights that:
    /// - 3 knights with each 1 level up in the same day
    /// </summary>
    [DataContract]
    [SerializeThis]
    [KnownType(typeof(BaseGameScenario))]
    public class LevelUp3KnightsInADay : BaseGameScenario
    {
        /// <summary>
        /// List of knights and their level value on the start of the turn
        /// </summary>
        private IDictionary<IKnight, int> m_LevelsOnTurnStart;


        /// <summary>
        /// Constructor for this scenario that includes information
        /// about it's name, description and rank.
        /// </summary>
        public LevelUp3KnightsInADay()
            : base("Happy Three Friends", "Level up 3 or more Knights on the same day", 1) { }

        /// <summary>
        /// Scenario implementation of the BaseGameScenario SpecificWatchGameInstance()
        /// function. Register this scenario's events on the given game instance.
        /// 
        /// Needs to have a method to store the knights' levels at the beggining of the turn and a listener that
        /// updates the m_LevelsOnTurnStart dictionary at the start of each turn.
        /// </summary>
        protected override void SpecificWatchGameInstance(KnightsInc game)
        {
            //Keep all knights level at a dictionary
            m_LevelsOnTurnStart = new Dictionary<IKnight, int>();
            // The snapshot taken here is the baseline for the first day. Add throws if the party
            // yields the same knight twice.
            foreach (IKnight k in game.KnightsParty)
            {
                m_LevelsOnTurnStart.Add(k, k.Level);
            }

            //On start of each turn, store all the knights' levels at the m_LevelsOnTurnStart dictionary again
            game.TurnController.OnTurnStarted.Register(CListeners.Make(() =>
            {
                // A fresh dictionary drops knights that left the party and adds those who joined
                // since the last turn.
                m_LevelsOnTurnStart = new Dictionary<IKnight, int>();
                foreach (IKnight k in game.KnightsParty)
                {
                    m_LevelsOnTurnStart.Add(k, k.Level);
                }
            }));

        }

        /// <summary>
        /// Scenario implementation of the BaseGameScenario VerifyCompleteness()
        /// function. Test if the given game instance represents a game that is considered
        /// complete by this scenario.
        /// 
        /// Here is where we check if there were at least 3 knights that leveled up at the same day.
        /// </summary>
        /// <param name="game"></param>
        /// <returns></returns>
        protected override bool VerifyCompleteness(KnightsInc game)
        {
            int leveledUp = 0;

            foreach (IKnight k in game.KnightsParty)
            {
                // Knights recruited after the snapshot have no entry and are not counted. A knight
                // gaining two levels still counts once.
                if (m_LevelsOnTurnStart.ContainsKey(k) && m_LevelsOnTurnStart[k] < k.Level)
                {
                    leveledUp++;
                }
            }

            // Example: levels going 3 to 4, 5 to 5, 2 to 4 and 7 to 8 count three knights, which
            // passes.
            return leveledUp >= 3;
        }

        /// <summary>
        /// This scenario doesn't have prerequisites.
        /// </summary>
        /// <returns></returns>
        public override bool CanPlay() { return true; }
    }
}
