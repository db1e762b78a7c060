/*
 * Starts play when its UIButton is clicked. With m_deleteSave set, it asks for confirmation and,
 * on Ok, deletes the save and loads the Scenarios scene; otherwise it sets up the current scenario
 * and loads the InGame scene.
 */
using controller;
using model;
using UnityEngine;
using IntrusiveReflection;

namespace view
{
	public class StartGameButton: MonoBehaviour
	{
		[SerializeField]
		private bool m_deleteSave;

		public StartGameButton ()
		{
		}

		private void Start()
		{
			GetComponent<UIButton>().onClick.Add(new EventDelegate(OnBtnStartGame));
		}

		
		private void OnBtnStartGame()
		{
			if(m_deleteSave)
			{
				IPopUp popUp = ConfirmationPopUp.Show("Warning!",
				                                      "All previous data will be overwritten, do you want to proceed?");

				popUp.OnOk.Register(CListeners.Make(delegate() {
					EngineLink.GetInstance().DeleteSave();
					Application.LoadLevel("Scenarios");
				}));
			}
			else
			{
				EngineLink.GetInstance().ScenarioManager.SetupCurrentScenario();
				Application.LoadLevel("InGame");
			}
		}
	}
}
