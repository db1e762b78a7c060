/*
 * Moves the camera between a column of UIRoot screens on swipes from view.EventHandler: DOWN
 * advances, UP goes back, both clamped to the array ends, and swipes are ignored while the lock is
 * set. Each move restarts a coroutine that eases the camera from where it is to the screen's
 * position while keeping the camera's own z.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;




namespace view
{
	public class ChangeScreen : MonoBehaviour
	{
		[SerializeField]
		private UIRoot[] m_screens;
		[SerializeField]
		private  int m_currentScreenIndex;
		[SerializeField]
		private AnimationCurve m_easy = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);

		private Camera m_camera;

		private bool m_isLocked;

		
		private void Start()
		{
			m_camera = GetComponent<Camera>();
			m_isLocked = false;
			view.EventHandler.GetInstance().OnSwipe.Register(CListeners.Make<SwipeDirection>(OnSwipe));
			view.EventHandler.GetInstance().OnSetSwipeLock.Register(CListeners.Make<bool>(OnSetSwipeLock));
			
			
			FocusOnCurrent();
			
		}
		private void OnSwipe(SwipeDirection dir)
		{
			if(m_isLocked)
			{
				return;
			}
			if(dir == SwipeDirection.DOWN && m_currentScreenIndex < m_screens.Length - 1)
			{
				m_currentScreenIndex++;
				FocusOnCurrent();


			}
			else if(dir == SwipeDirection.UP && m_currentScreenIndex > 0)
			{
				m_currentScreenIndex--;
				FocusOnCurrent();
			}
		}
		private void OnSetSwipeLock(bool isLocked)
		{
			m_isLocked = isLocked;

		}
		
		private void FocusOnCurrent()
		{
			UIRoot current = m_screens[m_currentScreenIndex];

			Vector3 pos = current.transform.position;
			pos.z = m_camera.transform.position.z;

			// Stopping by name first lets a new swipe interrupt a glide in progress; the new glide
			// starts from wherever the camera stopped.
			StopCoroutine("FocusCoroutine");
			StartCoroutine("FocusCoroutine", pos);

		}

		private IEnumerator FocusCoroutine(Vector3 target)
		{
			Vector3 myPos = m_camera.transform.position;
			float accumul = 0.0f;

			while(true)
			{

				accumul += Time.deltaTime;

				float val = m_easy.Evaluate(accumul);


				m_camera.transform.position = Vector3.Lerp(myPos, target, val);

				// Ends when elapsed time reaches the curve's last key and snaps exactly to the
				// target; with the default curve this takes one second.
				if(accumul >= m_easy.keys[m_easy.keys.Length - 1].time)
				{
					m_camera.transform.position = target;
					break;
				}


				yield return null;
			}

		}
	}
}
