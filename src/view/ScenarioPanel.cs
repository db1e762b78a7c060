/*
 * Lists the available scenarios as paged slots and opens a confirmation pop-up for the one
 * clicked. Playable scenarios get the change action from the scenario manager. For a scenario that
 * cannot be played, the action is swapped for a DoNothingLogicalPopUp and locked texts are merged
 * in. Pop-ups opened through OpenSimplePopUp push their own screen handler, which is popped when
 * they close.
 */
using UnityEngine;
using System.Collections.Generic;
using model;
using controller;

namespace view
{
	public class ScenarioPanel : IncRoom 
	{
		[SerializeField]
		private ViewPopUp m_confirmScenarioPopUp;
		
		[SerializeField]
		private BackToMenuButtonScript m_backToMainMenuButton;

		private PagedListView m_pageView;

		public ScenarioPanel()
		{
			IScreenEventHandlerAdapter handler = new IScreenEventHandlerAdapter();
			
			handler.OnScenarioClicked += delegate(IGameScenario scenario) {
				// The scenario itself serves as the pop-up's view model.
				IViewModel viewModel = scenario;
				ILogicalPopUp action = EngineLink.GetInstance().ScenarioManager.CreateChangePopUp(scenario);

				if(!scenario.CanPlay())
				{
					GenericViewModel popUpGeneric = new GenericViewModel();
					popUpGeneric.AddText("btnLockedText","Back");
					popUpGeneric.AddText("lockedText","(Available only on the full version!)");

					action = new DoNothingLogicalPopUp();
					// Merging adds the locked-button and notice texts to the scenario's own
					// elements.
					viewModel = viewModel.Merge(popUpGeneric);
				}

				OpenSimplePopUp(m_confirmScenarioPopUp,action,viewModel);
			};

			handler.OnBackToMainMenuClicked += delegate() {
				EngineLink.GetInstance().BackToMainMenu(false);
			};
			
			PushScreenEventHandler(handler);
		}

		public ViewPopUp OpenSimplePopUp(ViewPopUp prefab,ILogicalPopUp popUp, IViewModel model)
		{
			// Sets the logical pop-up, pushes the pop-up's handler above this room's, then binds
			// the model. Closing pops that handler, so later clicks reach this room's handler
			// again.
			ViewPopUp openingPopUp = OpenView(prefab).GetComponent<ViewPopUp>();
			openingPopUp.SetPopUp(popUp);
			IScreenEventHandler handler = openingPopUp.GetScreenEventHandler();

			PushScreenEventHandler(handler);

			openingPopUp.SetModel(model);

			openingPopUp.OnClosed.Register(CListeners.Make(delegate() {
				PopScreenEventHandler();
			}));
			
			
			return openingPopUp;
		}

		private class OpenPopUpCantPlay : ILogicalPopUp
		{
			private System.Action m_ok;

			public OpenPopUpCantPlay(System.Action ok)
			{
				m_ok = ok;
			}

			#region ILogicalPopUp implementation
			public void Ok()
			{
				m_ok();
			}
			#endregion
		}

		private void Awake()
		{
			m_pageView = GetComponent<PagedListView>();

			m_backToMainMenuButton.OnClick.Register(CListeners.Make(
				delegate() {
					Peek().OnBackToMainMenuClicked();
				}));
		}

		private void Start()
		{
			RefreshScenarios();
		}
		
		private void RefreshScenarios()
		{
			GameScenarioManager manager = EngineLink.GetInstance().ScenarioManager;
			List<IPageViewElement> elements = new List<IPageViewElement>();

			foreach (IGameScenario scenario in manager)
			{
				IGameScenario localScenario = scenario;
				
				// localScenario gives each click delegate its own scenario instead of the shared
				// loop variable.
				GenericPageViewElement element = new GenericPageViewElement(scenario, delegate(int btnNum) {
					Peek().OnScenarioClicked(localScenario);
				});
				elements.Add(element);
			}

			m_pageView.SetPageElements(elements);
			m_pageView.BackToFirstPage();
		}
	}
}
