/*
 * Runs the quest pop-up where the player picks a knight. Clicking an idle knight sets it on the
 * logical quest pop-up, marks its view model selected and shows OK, while the portrait buttons
 * here and on a reminder opened in the knights room clear the choice. OnOpened wires the buttons,
 * opens that reminder and closes the pop-up when a new turn starts; ClosePanel destroys the
 * reminder and clears the static IsOpened flag.
 */
using System;
using UnityEngine;
using IntrusiveReflection;
using model;
using controller;

namespace view
{
	public class QuestPopUp : ViewPopUp
	{
		[SerializeField]
		private UIButton m_butOK;
		
		[SerializeField]
		private UIButton m_butX;
		
		[SerializeField]
		private UIButton m_butChooseKnight;
		
		[SerializeField]
		private UIButton m_kinaPortraitBut;

		[SerializeField]
		private UnityModelRendererGroup m_questReminderPrefab;
		
		private UnityModelRendererGroup m_reminder;
		
		private KnightViewModel m_currentKinaModel;
		
		/// <summary>
		/// Static, so it is shared by all instances; OnOpened sets it and ClosePanel clears it.
		/// </summary>
		public static bool IsOpened = false;
		
		private void Start()
		{
			// OnOpened runs from the base class's Awake before this Start, so m_reminder already
			// exists here.
			m_reminder.SetModel(Model);
		}

		public override IScreenEventHandler GetScreenEventHandler()
		{
			IScreenEventHandlerAdapter handler = new IScreenEventHandlerAdapter();

			handler.OnKnightClicked += delegate(IKnight kina, KnightViewModel kinaModel) {
				// Knights already on a quest are ignored.
				if(!kina.InQuest)
				{
					((IQuestPopUp)LogicalPopUp).SetKnight(kina);
					
					// Unmarks the previous choice so that at most one knight model is marked as
					// selected.
					if(m_currentKinaModel != null)
					{
						m_currentKinaModel.SelectedForQuest = false;
					}
					
					kinaModel.SelectedForQuest = true;
					
					m_currentKinaModel = kinaModel;

					SoundFxs.GetInstance().InteractionFeedback();
				
					m_butOK.gameObject.SetActive(true);
				}
				
			};

			return handler;
		}

		protected override void OnOpened()
		{
			m_butOK.onClick.Add(new EventDelegate(OnOKClick));

			m_butX.onClick.Add(new EventDelegate(OnXClick));

			m_butChooseKnight.onClick.Add(new EventDelegate(OnChooseClick));
			
			m_kinaPortraitBut.onClick.Add(new EventDelegate(OnKinaPortraitClick));
			
			m_reminder = IncRoomManager.GetInstance().Knights.OpenView(m_questReminderPrefab);
			
			((QuestReminderPopUp)m_reminder).OnReminderKinaPortraitClicked.Register(CListeners.Make(this.OnKinaPortraitClick));

			// Unity's == reports a destroyed component as null, so this returns false once the
			// pop-up is gone; it is passed with the close callback to the turn-start listener.
			Func<bool> alive = delegate {
				return this != null;
			};
			
			EngineLink.GetInstance().GameInstance.TurnController.OnTurnStarted.Register(new CDelegateEventListener(delegate {
				ClosePanel();	
			},alive));
			
			SoundFxs.GetInstance().PopUpOpened();

			// OK stays hidden until a knight is chosen.
			m_butOK.gameObject.SetActive(false);
			
			IsOpened = true;
		}

		private void OnOKClick()
		{
			// Without a chosen knight, OK does nothing.
			if(m_currentKinaModel != null)
			{
				LogicalPopUp.Ok();
				
				ClosePanel();
				
				SoundFxs.GetInstance().OkClicked();
			}
		}

		private void OnXClick()
		{
			ClosePanel();
			
			if(m_currentKinaModel != null)
			{
				m_currentKinaModel.SelectedForQuest = false;
			}
				
			m_butOK.gameObject.SetActive(false);
		}
		
		private void OnChooseClick()
		{
			EventHandler.GetInstance().OnSwipe.Trigger(SwipeDirection.DOWN);
		}
	
		private void OnKinaPortraitClick()
		{
			((IQuestPopUp)LogicalPopUp).SetKnight(null);
			
			// Clears the knight on the logical pop-up and unmarks the model, then hides OK again.
			if(m_currentKinaModel!=null)
			{
				m_currentKinaModel.SelectedForQuest = false;
				
				SoundFxs.GetInstance().InteractionFeedback();
			}
				
			m_butOK.gameObject.SetActive(false);
		}

		private void ClosePanel()
		{
			// The reminder lives in the knights room, so it must be destroyed here separately from
			// this pop-up.
			Destroy(m_reminder.gameObject);
			IsOpened = false;
			Close();
		}
	}
}
