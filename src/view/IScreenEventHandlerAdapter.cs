/*
 * Turns IScreenEventHandler interface calls into public C# events, so a screen subscribes only to
 * the clicks it cares about. Each interface member is implemented explicitly and passes its
 * arguments unchanged to the event of the same name. Every event starts with an empty delegate, so
 * raising it needs no null check and does nothing when no one has subscribed.
 */
using model;

namespace view
{
    public class IScreenEventHandlerAdapter : IScreenEventHandler
    {
        /// <summary>
        /// The empty initial delegate stays in the invocation list. Handlers added with += run
        /// after it, and the event is never null.
        /// </summary>
        public event System.Action<IGameScenario> OnScenarioClicked = delegate(IGameScenario scenario)
                                                                      {
                                                                      };
        public event System.Action<IKnight> OnSackKnightClicked = delegate(IKnight kina)
                                                                      {
                                                                      };
        public event System.Action<IKnight> OnBegKnightClicked = delegate(IKnight kina)
                                                                  {
                                                                      
                                                                  };
        public event System.Action<IQuest> OnQuestSlotClicked = delegate(IQuest quest)
                                                                {
                                                                };
        /// <summary>
        /// Carries both the knight and the view model the slot rendered, so a handler can work with
        /// what was shown.
        /// </summary>
        public event System.Action<IKnight, KnightViewModel> OnKnightClicked = delegate(IKnight kina, KnightViewModel model)
                                                                               {
                                                                               };
        public event System.Action OnNextTurnClicked = delegate()
                                                       {
                                                       };
        public event System.Action OnBackToMainMenuClicked = delegate()
                                                                   {
                                                                      
                                                                   };

        public event System.Action OnScenarioInfoClicked = delegate()
                                                                   {

                                                                   };

        public event System.Action OnHowToPlayClicked = delegate()
                                                                   {

                                                                   };


        /// <summary>
        /// Explicit implementation: only callers holding the adapter as IScreenEventHandler reach
        /// these methods. On the class itself, the same names refer to the events.
        /// </summary>
        void IScreenEventHandler.OnScenarioClicked(IGameScenario scenario)
        {
            OnScenarioClicked(scenario);
        }

        void IScreenEventHandler.OnSackKnightClicked(IKnight kina)
        {
            OnSackKnightClicked(kina);
        }
        void IScreenEventHandler.OnBegKnightClicked(IKnight kina)
        {
            OnBegKnightClicked(kina);
        }

        void IScreenEventHandler.OnQuestSlotClicked(IQuest quest)
        {
            OnQuestSlotClicked(quest);
        }

        void IScreenEventHandler.OnKnightClicked(IKnight kina, KnightViewModel model)
        {
            OnKnightClicked(kina, model);
        }

        /// <summary>
        /// The parameterless events below forward the same way. A subscriber that throws stops
        /// later subscribers, and the exception reaches the caller of the interface method.
        /// </summary>
        void IScreenEventHandler.OnNextTurnClicked()
        {
            OnNextTurnClicked();
        }

        void IScreenEventHandler.OnBackToMainMenuClicked()
        {
            OnBackToMainMenuClicked();
        }

        void IScreenEventHandler.OnScenarioInfoClicked()
        {
           OnScenarioInfoClicked();
        }

        void IScreenEventHandler.OnHowToPlayClicked()
        {
            OnHowToPlayClicked();
        }
    }
}
