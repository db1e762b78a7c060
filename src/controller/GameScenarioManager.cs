using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IntrusiveReflection;
using model;
using UnityEngine;

namespace controller
{
    /// <summary>
    /// The scenarios, the one being played (Free Play until another is chosen) and their progress,
    /// which outlives each game. The current scenario watches the game once it is set up.
    /// </summary>
    [DataContract]
    [SerializeThis]
    [KnownType(typeof(FreePlayGameScenario))]
    [KnownType(typeof(LevelUp3KnightsInADay))]
    [KnownType(typeof(PayHalfMoneyAtEndWeek))]
    [KnownType(typeof(Earn1000GoldInADay))]
    [KnownType(typeof(Have10000Gold))]
    [KnownType(typeof(Have3level10KnightsScenario))]
    [KnownType(typeof(LancelofFamily))]
    public class GameScenarioManager : IEnumerable<IGameScenario>
    {
        [DataMember(Name = "Scenarios"), Serialize]
        private List<BaseGameScenario> m_scenarios;

        [DataMember(Name = "CurrentScenario"), Serialize]
        private int m_currentScenario;

        private KnightsInc m_game;
        private bool m_isSetUp;
        private CEventSlot<IGameScenario> m_onAnyScenarioCompleted;

        public GameScenarioManager(KnightsInc game)
        {
            m_scenarios = new List<BaseGameScenario> {
                new FreePlayGameScenario(),
                new LevelUp3KnightsInADay(),
                new PayHalfMoneyAtEndWeek(),
                new Earn1000GoldInADay(),
                new Have10000Gold(),
                new Have3level10KnightsScenario(),
                new LancelofFamily()
            };
            Initialize(game);
        }

        GameScenarioManager() // Deserialization-only constructor
        {
        }

        /// <summary>
        /// Links the manager to the game and relays each scenario's completion. A saved scenario
        /// that can't be played gives way to Free Play.
        /// </summary>
        public void Initialize(KnightsInc game)
        {
            if (!m_scenarios[m_currentScenario].CanPlay())
            {
                m_currentScenario = 0;
            }
            m_game = game;
            m_isSetUp = false;
            m_onAnyScenarioCompleted = new CEventSlot<IGameScenario>();
            foreach (BaseGameScenario scenario in m_scenarios)
            {
                scenario.OnScenarioComplete.Register(CListeners.Make<IGameScenario>(m_onAnyScenarioCompleted.Trigger));
            }
        }

        public IGameScenario CurrentScenario { get { return m_scenarios[m_currentScenario]; } }

        public IEventRegister<IGameScenario> OnAnyScenarioCompleted { get { return m_onAnyScenarioCompleted; } }

        /// <summary>The current scenario starts watching the game, once per game.</summary>
        public void SetupCurrentScenario()
        {
            if (!m_isSetUp)
            {
                m_isSetUp = true;
                CurrentScenario.WatchGameInstance(m_game);
            }
        }

        /// <summary>A scenario that can't be played is not chosen: its OK does nothing.</summary>
        public ILogicalPopUp CreateChangePopUp(IGameScenario scenario)
        {
            if (!scenario.CanPlay())
            {
                return new DoNothingLogicalPopUp();
            }
            return new ChangeScenarioPopUp(this, m_scenarios.IndexOf((BaseGameScenario)scenario));
        }

        public static GameScenarioManager DeserializeForGame(string xml, KnightsInc game)
        {
            GameScenarioManager manager = KnightsIncSerialization.DeserializeFromXml<GameScenarioManager>(xml);
            manager.Initialize(game);
            return manager;
        }

        public IEnumerator<IGameScenario> GetEnumerator()
        {
            foreach (BaseGameScenario scenario in m_scenarios)
            {
                yield return scenario;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>OK plays the scenario: it becomes current, watches the game, and the game starts.</summary>
        private class ChangeScenarioPopUp : ILogicalPopUp
        {
            private GameScenarioManager m_manager;
            private int m_index;

            public ChangeScenarioPopUp(GameScenarioManager manager, int index)
            {
                m_manager = manager;
                m_index = index;
            }

            public void Ok()
            {
                m_manager.m_currentScenario = m_index;
                m_manager.SetupCurrentScenario();
                Application.LoadLevel("InGame");
            }
        }
    }
}
