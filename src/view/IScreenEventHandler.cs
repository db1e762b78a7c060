/*
 * Receiver for screen UI actions, grouped into main-menu events (scenarios, knights, quest slots,
 * next turn) and general navigation.
 */
using model;

namespace view
{
    public interface IScreenEventHandler
    {
        // Main menu
        void OnScenarioClicked(IGameScenario scenario);
        void OnSackKnightClicked(IKnight kina);
        void OnBegKnightClicked(IKnight kina);
        void OnQuestSlotClicked(IQuest quest);
        void OnKnightClicked(IKnight kina, KnightViewModel model);
        void OnNextTurnClicked();

        // General
        void OnBackToMainMenuClicked();
        void OnScenarioInfoClicked();
        void OnHowToPlayClicked();
    }
}
