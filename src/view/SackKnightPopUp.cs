/*
 * Confirmation pop-up with Cancel and OK buttons. OK calls the logical pop-up's Ok, closes and
 * plays the click sound, while Cancel only closes. Its screen handler is an empty adapter, and the
 * buttons are wired in OnOpened.
 */
using UnityEngine;
using IntrusiveReflection;
using controller;

namespace view
{
	public class SackKnightPopUp : ViewPopUp
	{
		[SerializeField]
		private UIButton m_butCancel;

		[SerializeField]
		private UIButton m_butOK;

		private void OnCancelClick()
		{
			Close();
		}

		public override IScreenEventHandler GetScreenEventHandler()
		{
			return new IScreenEventHandlerAdapter();
		}

		protected override void OnOpened()
		{
			m_butCancel.onClick.Add(new EventDelegate(OnCancelClick));
			m_butOK.onClick.Add(new EventDelegate(OnOKClick));
			
			SoundFxs.GetInstance().PopUpOpened();
		}

		private void OnOKClick()
		{
			LogicalPopUp.Ok();
			Close();

			SoundFxs.GetInstance().OkClicked();
		}
	}
}
