/*
 * Lists the party's knights in a paged view and opens sack and beg pop-ups for them. The
 * constructor pushes a base handler that turns sack and beg clicks into pop-ups through
 * IncRoomManager. Slot buttons always call whatever handler is on top of the stack, so an open
 * pop-up's handler receives them instead. Awake registers the panel as the manager's Knights room.
 * Start rebuilds the list now, and again when knights are added or removed, when one is sent on a
 * quest, and when a turn starts.
 */
using System.Collections.Generic;
using model;
using UnityEngine;

namespace view
{
    public class KnightsPanel : IncRoom
    {
        /// <summary>
        /// The base handler is pushed in the constructor, so it sits at the bottom of the stack
        /// before any pop-up. The prefab fields are read only when a click fires.
        /// </summary>
        public KnightsPanel()
        {
            IScreenEventHandlerAdapter handler = new IScreenEventHandlerAdapter();

            handler.OnSackKnightClicked += delegate(IKnight kina)
                                           {
                                               IDay day = EngineLink.GetInstance().GameInstance.TurnController.GetCurrentDay();
                                               controller.KnightsParty.SackPopUp popUp = EngineLink.GetInstance().GameInstance.KnightsParty.CreateSackPopUp(kina, day);

                                               // Merges the pop-up's logical model with the
                                               // knight's view model, so the prefab can bind to
                                               // keys from both.
                                               IViewModel model = popUp.Merge(new view.KnightViewModel(kina));

                                               IncRoomManager.GetInstance().OpenGlobalPopUp(m_sackPopUpPrefab, popUp,
                                                                                            model, this);

                                           };

            handler.OnBegKnightClicked += delegate(IKnight kina)
                                          {
                                              controller.KnightsParty.BegPopUp popUp = EngineLink.GetInstance().GameInstance.KnightsParty.CreateBegPopUp(kina);

                                              IViewModel model = popUp.Merge(new view.KnightViewModel(kina));

                                              IncRoomManager.GetInstance().OpenGlobalPopUp(m_begPopUpPrefab, popUp,
                                                                                           model, this);

                                          };
            PushScreenEventHandler(handler);
        }

        private void Awake()
        {
            m_pageView = GetComponent<PagedListView>();
            IncRoomManager.GetInstance().Knights = this;

            m_goToQuestPanel.onClick.Add(new EventDelegate(GoToQuests));
        }

        private void GoToQuests()
        {
            EventHandler.GetInstance().OnSwipe.Trigger(SwipeDirection.UP);
        }

        private void Start()
        {
            RefreshKnightsOnView();

            // One listener instance is registered on four events, and each of them triggers a full
            // rebuild.
            IEventListener listener = CListeners.Make(() => RefreshKnightsOnView());
            EngineLink.GetInstance().GameInstance.KnightsParty.OnKnightAdded.Register(listener);
            EngineLink.GetInstance().GameInstance.KnightsParty.OnKnightRemoved.Register(listener);
            EngineLink.GetInstance().GameInstance.KnightsParty.OnSendKnightOnQuest.Register(listener);
            EngineLink.GetInstance().GameInstance.TurnController.OnTurnStarted.Register(listener);
        }

        private void RefreshKnightsOnView()
        {
            controller.IKnightsParty knightParty = EngineLink.GetInstance().GameInstance.KnightsParty;

            List<IPageViewElement> list = new List<IPageViewElement>();

            int numKnights = 0;
            foreach (IKnight kina in knightParty)
            {
                KnightViewModel kinaModel = new KnightViewModel(kina);
                // Knights already on a quest get VOID sprites through SelectedForQuest.
                if (kina.InQuest)
                {
                    kinaModel.SelectedForQuest = true;
                }

                // The button closure captures this local and kinaModel, so each slot's callback
                // refers to its own knight.
                IKnight localKina = kina;

                GenericPageViewElement element = new GenericPageViewElement(kinaModel, delegate (int btnNum) 
                                                                {
                                                                    // Button 0 always opens the knight. Buttons 1 and 2
                                                                    // do nothing while the knight is on a quest, checked
                                                                    // at click time rather than when the list is built.
                                                                    if (btnNum == 0)
                                                                    {
                                                                        Peek().OnKnightClicked(localKina, kinaModel);
                                                                    }
                                                                    else if (! localKina.InQuest && btnNum == 1)
                                                                    {
                                                                        Peek().OnSackKnightClicked(localKina);
                                                                    } else if (!localKina.InQuest && btnNum == 2)
                                                                    {
                                                                        Peek().OnBegKnightClicked(localKina);
                                                                    }
                                                                });

                list.Add(element);
                ++numKnights;
            }
            // Shows the count against a fixed 8, e.g. 3 knights gives 3/8.
            m_knightNumberLabel.text = numKnights + "/8";
            m_pageView.SetPageElements(list);
            // Each rebuild returns to page 0. SetPageElements above renders the old page, and this
            // call renders again from the start.
            m_pageView.BackToFirstPage();
        }

        [SerializeField]
        private ViewPopUp m_sackPopUpPrefab;
        [SerializeField]
        private ViewPopUp m_begPopUpPrefab;


        [SerializeField]
        private UIButton m_goToQuestPanel;
        [SerializeField]
        private UILabel m_knightNumberLabel;

        private PagedListView m_pageView;
    }
}
