/*
 * Pop-up that closes itself m_timeOnScreen seconds after opening, through a coroutine started in
 * OnOpened; its screen handler is an empty adapter.
 */
using UnityEngine;
using System.Collections;
using controller;

namespace view
{
	public class TimedViewPopUp : ViewPopUp 
	{
		[SerializeField]
		private IncRoom m_parent;

		[SerializeField]
		private float m_timeOnScreen = 5;

		public override IScreenEventHandler GetScreenEventHandler()
		{
			IScreenEventHandlerAdapter handler = new IScreenEventHandlerAdapter();
			
			return handler;
		}

		protected override void OnOpened()
		{
			StartCoroutine(Wait());
		}

		private IEnumerator Wait()
		{
			// WaitForSeconds uses scaled time.
			yield return new WaitForSeconds(m_timeOnScreen);

			Close();
		}
	}
}
