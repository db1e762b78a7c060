/*
 * Drives the in-game quest room. It lists quests as paged slots, opens the quest, result,
 * level-up, new-knight, game-over and victory pop-ups through IncRoomManager, and routes button
 * presses to the handler returned by Peek(). The constructor pushes a handler that holds the
 * actions, Awake subscribes to game events and buttons, and Start subscribes to quest dispatch and
 * turn start before the first refresh. A counter of knights sent to beg grows during a turn, is
 * subtracted from the successes in the end-turn summary, and is then reset.
 */
using model;
using UnityEngine;
using System;
using System.Collections.Generic;
using IntrusiveReflection;
using controller;

namespace view
{
	public class QuestPanel: IncRoom 
	{
		[SerializeField]
		private ViewPopUp m_newKinaPopUpPrefab;

		[SerializeField]
		private ViewPopUp m_questPopUpPrefab;

		[SerializeField]
		private ViewPopUp m_endTurnIndividualResultsPopUpPrefab;

		[SerializeField]
		private ViewPopUp m_endTurnCompleteResultsPopUpPrefab;

		[SerializeField]
		private ViewPopUp m_endWeekResultsPopUpPrefab;

		[SerializeField]
		private ViewPopUp m_knightLevelUpPopUpPrefab;

		[SerializeField]
		private ViewPopUp m_gameOverPopUp;

		[SerializeField]
		private NextTurnBtn m_nextTurnButtom;

		[SerializeField]
		private ViewPopUp m_winScenarioPopUp;

		[SerializeField]
		private BackToMenuButtonScript m_backToMainMenuButton;

		[SerializeField]
		private UIButton m_scenarioInfoButton;

		[SerializeField]
		private ViewPopUp m_scenarioInfoPopUp;

		[SerializeField]
		private UIButton m_playHowToPlay;

		[SerializeField]
		private UIButton m_goToKnightPanel;

		[SerializeField]
		private HowToPlayList m_howToPlayList;

		private PagedListView m_pageView;

		private IQuestManager m_questManager;

		/// <summary>
		/// Incremented by OnKnightSentToBeg and reset to zero after each end-turn summary, where it
		/// is subtracted from the reported successes.
		/// </summary>
		private int m_numberOfKnightsSentToBeg;

		/// <summary>
		/// Builds the room's base handler; the button and slot callbacks in this class reach these
		/// delegates only through Peek(), not directly.
		/// </summary>
		public QuestPanel()
		{
			IScreenEventHandlerAdapter handler = new IScreenEventHandlerAdapter();

			handler.OnQuestSlotClicked += delegate(IQuest quest) {
				// This slot is handed to the logical pop-up and wired to viewModel.RefreshRisk, so
				// knight changes reported through it update the displayed chance.
				CEventSlot<IKnight> onRiskChanged = new CEventSlot<IKnight>();

				IQuestPopUp model = EngineLink.GetInstance().GameInstance.CreateQuestPopUp(quest, onRiskChanged,new UnityRandom());

				QuestPopUpViewModel viewModel = new QuestPopUpViewModel(quest);
				onRiskChanged.Register(CListeners.Make<IKnight>(viewModel.RefreshRisk));
				IncRoomManager.GetInstance().OpenGlobalPopUp(m_questPopUpPrefab,model,viewModel,this);
			};

			handler.OnNextTurnClicked += delegate() {
				// Counts knights not on a quest. For example, a party of 5 with 3 questing gives 2
				// and asks for confirmation, while 0 ends the turn at once.
				int availableKnights = 0;
				foreach(IKnight kina in EngineLink.GetInstance().GameInstance.KnightsParty)
				{
					if(!kina.InQuest)
					{
						availableKnights++;
					}
				}

				if(availableKnights > 0)
				{
					// ConfirmEndTurnPopUp calls Next() from its Ok, so the turn advances through
					// the confirmation.
					IncRoomManager.GetInstance().ShowConfirmCancelMsg(
						"Are You Sure?",
						"There are still "+ availableKnights.ToString() +" idle knights, procceed anyway?",
						new ConfirmEndTurnPopUp(),
						this);
				}
				else
				{
					ITurnController controller = EngineLink.GetInstance().GameInstance.TurnController;
					controller.Next();
				}
				
			};

			handler.OnBackToMainMenuClicked += delegate() {
				EngineLink.GetInstance().BackToMainMenu(false);
			};

			handler.OnHowToPlayClicked += delegate() {
				m_howToPlayList.Play();
			};

			handler.OnScenarioInfoClicked += delegate() {

				IGameScenario scenario = EngineLink.GetInstance().ScenarioManager.CurrentScenario;
				// The current scenario itself serves as the pop-up's view model.
				DoNothingLogicalPopUp popUp = new DoNothingLogicalPopUp();

				IncRoomManager.GetInstance().OpenGlobalPopUp(m_scenarioInfoPopUp,popUp,scenario,this);

			};

			PushScreenEventHandler(handler);
		}

		
		/// <summary>
		/// Registers this panel as IncRoomManager's Quests room and subscribes each game event to
		/// its own pop-up opener: turn results, week end, new-knight confirmation, level-up, game
		/// over and scenario completion.
		/// </summary>
		private void Awake()
		{
			m_pageView = GetComponent<PagedListView>();

			IncRoomManager.GetInstance().Quests = this;

			IEventListener<KnightConfirmation> listenerKnight = CListeners.Make<KnightConfirmation>(OpenNewKnightPopUp);

			IEventListener<EndTurnResults> listenerResults = CListeners.Make<EndTurnResults>(OpenEndTurnResultsPopUp);

			EngineLink.GetInstance().GameInstance.TurnController.OnNextTurn.Register(listenerResults);

			EngineLink.GetInstance().GameInstance.OnWeekEnd.Register(CListeners.Make<EndOfTheWeekResult>(EndOfTheWeek));

			EngineLink.GetInstance().GameInstance.KnightsParty.NewKnightConfirmation.Register(listenerKnight);

			EngineLink.GetInstance().GameInstance.KnightsParty.OnKnightLevelUp.Register(CListeners.Make<IKnight, int>(CreateNewLevelUpPopUp));

			EngineLink.GetInstance().GameInstance.OnGameOver.Register(CListeners.Make(this.GameOver));

			EngineLink.GetInstance().ScenarioManager.CurrentScenario.OnScenarioComplete.Register(CListeners.Make<IGameScenario>(WinGame));

			// Button presses are forwarded to whichever handler Peek() returns at click time.
			m_backToMainMenuButton.OnClick.Register(CListeners.Make(
				delegate() {
					Peek().OnBackToMainMenuClicked();
				}));

			m_nextTurnButtom.OnClick.Register(CListeners.Make(
				delegate() {
					Peek().OnNextTurnClicked();
				}));

			m_playHowToPlay.onClick.Add(new EventDelegate(delegate() {
				Peek().OnHowToPlayClicked();
			}));

			m_scenarioInfoButton.onClick.Add(new EventDelegate(delegate() {
				Peek().OnScenarioInfoClicked();
			}));

			m_goToKnightPanel.onClick.Add(new EventDelegate(GoToKnights));
		}

		private void GoToKnights()
		{
			// Navigates by firing the shared downward swipe event instead of switching views
			// directly.
			EventHandler.GetInstance().OnSwipe.Trigger(SwipeDirection.DOWN);
		}

		private void CreateNewLevelUpPopUp(IKnight kina, int level)
		{

			// The new level is not used; the pop-up shows only the knight's view model.
			KnightViewModel kinaViewModel = new KnightViewModel(kina);

			IncRoomManager.GetInstance().OpenGlobalPopUp(m_knightLevelUpPopUpPrefab,new DoNothingLogicalPopUp(),kinaViewModel,this);
		}

		/// <summary>
		/// For example, 4 successes, 1 failure and 1 begging knight show 3 succeeded, 1 failed and
		/// 1 begging. A reward of 20 shows "+20", and -5 shows "-5".
		/// </summary>
		private void OpenEndTurnResultsPopUp(EndTurnResults endTurnResults)
		{
			GenericViewModel genericViewModel = new GenericViewModel();

			genericViewModel.AddText("QuestsFailed", endTurnResults.Failures.ToString());

			genericViewModel.AddText("QuestsSucceeded", (endTurnResults.Successes - m_numberOfKnightsSentToBeg).ToString());

			genericViewModel.AddText("BeggingKnights",m_numberOfKnightsSentToBeg.ToString());

			if(endTurnResults.TotalReward>=0)
			{
				genericViewModel.AddText("MoneyDifference","+" + endTurnResults.TotalReward.ToString());
			}
			else
			{
				genericViewModel.AddText("MoneyDifference", endTurnResults.TotalReward.ToString());
			}

			// The per-quest results pop-up opens only when some quest or begging happened this
			// turn, while the summary pop-up is always opened.
			if (endTurnResults.Successes + endTurnResults.Failures + m_numberOfKnightsSentToBeg != 0)
			{
				IncRoomManager.GetInstance().OpenGlobalPopUp(m_endTurnIndividualResultsPopUpPrefab, endTurnResults, endTurnResults, this);
			}

			IncRoomManager.GetInstance().OpenGlobalPopUp(m_endTurnCompleteResultsPopUpPrefab,new DoNothingLogicalPopUp(),genericViewModel,this);

			// Resetting here starts the next turn's begging count at zero.
			m_numberOfKnightsSentToBeg = 0;
		}

		/// <summary>
		/// Its Ok returns to the main menu with true; both the game-over and the victory pop-ups
		/// use it.
		/// </summary>
		private class ResetGamePopUp :ILogicalPopUp
		{
			public ResetGamePopUp()
			{
			}

			#region ILogicalPopUp implementation
			public void Ok()
			{
				EngineLink.GetInstance().BackToMainMenu(true);
			}
			#endregion
			
		}

		private void GameOver()
		{
			// Shows the day texts from a fresh TurnSlotViewModel, which also registers itself on
			// OnNextTurn.
			TurnSlotViewModel viewModel = new TurnSlotViewModel(EngineLink.GetInstance().GameInstance.TurnController);
			IncRoomManager.GetInstance().OpenGlobalPopUp(m_gameOverPopUp, new ResetGamePopUp(), viewModel, this);
		}

		private void WinGame(IGameScenario scenario)
		{
			TurnSlotViewModel generic = new TurnSlotViewModel(EngineLink.GetInstance().GameInstance.TurnController);

			// Merging lets the pop-up look up both the day texts and the scenario's elements.
			IViewModel viewModel = generic.Merge(scenario);

			IncRoomManager.GetInstance().OpenGlobalPopUp(m_winScenarioPopUp, new ResetGamePopUp(), viewModel, this);
		}

		private void EndOfTheWeek(EndOfTheWeekResult result)
		{
			// The week result acts as both the logical pop-up and its view model.
			IncRoomManager.GetInstance().OpenGlobalPopUp(m_endWeekResultsPopUpPrefab,result, result,this);
		}

		private void OpenNewKnightPopUp(KnightConfirmation kinaConfirm)
		{
			// The confirmation is the logical pop-up, and its KnightViewModel supplies the
			// display.
			IncRoomManager.GetInstance().OpenGlobalPopUp(m_newKinaPopUpPrefab, kinaConfirm, kinaConfirm.KnightViewModel, this);
		}

		/// <summary>
		/// Rebuilds the quest list when a knight is sent on a quest and at each turn start, and
		/// counts each knight sent to beg.
		/// </summary>
		private void Start()
		{
			EngineLink.GetInstance().GameInstance.KnightsParty.OnSendKnightOnQuest.Register(
				CListeners.Make<IQuestSolver>(delegate(IQuestSolver solver) {
					RefreshQuests();
				}));

			EngineLink.GetInstance().GameInstance.KnightsParty.OnKnightSentToBeg.Register(
				CListeners.Make(delegate() {
					m_numberOfKnightsSentToBeg++;
				})
			);

			EngineLink.GetInstance().GameInstance.TurnController.OnTurnStarted.Register(
				CListeners.Make(RefreshQuests));

			RefreshQuests();
		}

		private void RefreshQuests()
		{
			// The manager is read again on each refresh rather than kept from an earlier call.
			m_questManager = EngineLink.GetInstance().GameInstance.QuestManager;

			List<IPageViewElement> elements = new List<IPageViewElement>();
			// Each item is cast to the concrete Quest type, so an IQuest of another type throws
			// InvalidCastException.
			foreach (Quest quest in m_questManager)
			{
				QuestViewModel slotViewModel = new QuestViewModel(quest);
				// The copy gives each click delegate its own quest; under language rules before C#
				// 5, capturing the loop variable would give every delegate the last quest.
				Quest localQuest = quest;
				GenericPageViewElement slot = new GenericPageViewElement(slotViewModel, delegate(int btnNum) {
					Peek().OnQuestSlotClicked(localQuest);
				});
				elements.Add(slot);
			}

			m_pageView.SetPageElements(elements);
			m_pageView.BackToFirstPage();
		}

		private class ConfirmEndTurnPopUp :ILogicalPopUp
		{
			public ConfirmEndTurnPopUp()
			{
			}

			#region ILogicalPopUp implementation
			public void Ok()
			{
				EngineLink.GetInstance().GameInstance.TurnController.Next();
			}
			#endregion
		}

		/// <summary>
		/// Combines the quest's elements with a knight model and a questChance text. Lookups try
		/// the quest first, so a key defined by both resolves to the quest's value.
		/// </summary>
		private class QuestPopUpViewModel :IViewModel
		{
			private IViewModel m_questModel;
			private IQuest m_quest;
			/// <summary>
			/// Starts from a KnightViewModel built with null, shown with a 0% chance until
			/// RefreshRisk runs.
			/// </summary>
			private IViewModel m_kinaModel = new KnightViewModel(null);

			private CEventSlot m_onChanged = new CEventSlot();

			public QuestPopUpViewModel(IQuest quest)
			{
				m_quest = quest;

				m_questModel = new QuestViewModel(quest);

				GenericViewModel riskModel = new GenericViewModel();
				riskModel.AddText("questChance","0%");

				m_kinaModel = m_kinaModel.Merge(riskModel);
			}

			#region IViewModel implementation
			public IEnumerator<IViewModel> GetEnumerator()
			{
				yield return this;
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				yield return this;
			}

			public bool GetElement(string key, out IViewElement element)
			{
				if(m_questModel.GetElement(key,out element))
					return true;

				return m_kinaModel.GetElement(key, out element);
			}
			#endregion

			public void RefreshRisk(IKnight kina)
			{
				// Replaces the whole knight part rather than editing it; a null knight shows 0%.
				m_kinaModel = new KnightViewModel(kina);

				GenericViewModel riskModel = new GenericViewModel();

				if(kina != null)
				{
					// The shown chance is one minus the quest's risk for this knight: a risk of
					// 0.25 gives 0.75, formatted by AsPercentage and suffixed with %.
					float victoryChance = 1-m_quest.GetRisk(kina);

					riskModel.AddText("questChance",victoryChance.AsPercentage()+"%");
				}
				else
				{
					riskModel.AddText("questChance","0%");
				}

				m_kinaModel = m_kinaModel.Merge(riskModel);

				// Raises OnModelChanged so whatever is bound to this model reads the new knight
				// and chance.
				m_onChanged.Trigger();
			}

			#region IViewModel implementation
			public IEventRegister OnModelChanged
			{
				get
				{
					return m_onChanged;
				}
			}
			#endregion
		}
	}
}
