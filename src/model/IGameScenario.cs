/*
 * Scenario view model that watches a game instance, reports completion through a property and
 * event, and says whether it can be played.
 */
using controller;

namespace model
{
	public interface IGameScenario : IViewModel
	{
		void WatchGameInstance(KnightsInc game);
		IEventRegister<IGameScenario> OnScenarioComplete { get; }
		bool IsCompleted { get; }
        bool CanPlay();
	}
}
