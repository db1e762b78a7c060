/*
 * Small panel opened next to a quest pop-up. Its back button fires an upward swipe, and its
 * portrait button raises OnReminderKinaPortraitClicked, which QuestPopUp uses to clear the chosen
 * knight. Both buttons are wired in Awake.
 */
using System;
using model;
using UnityEngine;

namespace view
{
	public class QuestReminderPopUp : UnityModelRendererGroup
	{
		[SerializeField]
		private UIButton m_backToQuest;
		
		[SerializeField]
		private UIButton m_kinaPortraitBut;
		
		private CEventSlot m_onReminderKinaPortraitClicked = new CEventSlot();

		public IEventRegister OnReminderKinaPortraitClicked
		{
			get
			{
				return m_onReminderKinaPortraitClicked;
			}
		}
		
		private void Awake()
		{
			m_kinaPortraitBut.onClick.Add(new EventDelegate(OnKinaPortraitClick));
			
			m_backToQuest.onClick.Add(new EventDelegate(OnBackToQuest));
		}
		
		private void OnBackToQuest()
		{
			EventHandler.GetInstance().OnSwipe.Trigger(SwipeDirection.UP);
		}
		
		private void OnKinaPortraitClick()
		{
			m_onReminderKinaPortraitClicked.Trigger();
		}
	}
}
