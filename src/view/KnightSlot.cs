/*
 * Knight slot view that hides its two buttons while a quest pop-up is open and shows them again
 * otherwise. A coroutine checks QuestPopUp.IsOpened every 0.1 seconds for as long as the component
 * is enabled.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace view
{
    public class KnightSlot: UnityModelRendererGroup
    {
        [SerializeField]
        private UIButton m_button;

        [SerializeField]
        private UIButton m_button2;

        private void Awake()
        {
           
        }

        private void OnEnable()
        {
            // Started and stopped by the same name, because StopCoroutine with a string stops only
            // coroutines started with that string. Disabling the object therefore ends the loop.
            StartCoroutine("FadeButtons");
        }

        private void OnDisable()
        {
            StopCoroutine("FadeButtons");
        }

        private System.Collections.IEnumerator FadeButtons()
        {
            while (true)
            {
                if (QuestPopUp.IsOpened)
                {
                    // The activeSelf checks skip SetActive when the state already matches.
                    if (m_button.gameObject.activeSelf)
                    {
                        m_button.gameObject.SetActive(false);
                    }
                    if (m_button2.gameObject.activeSelf)
                    {
                        m_button2.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (! m_button.gameObject.activeSelf)
                    {
                        m_button.gameObject.SetActive(true);
                    }
                    if (! m_button2.gameObject.activeSelf)
                    {
                        m_button2.gameObject.SetActive(true);
                    }
                }




                yield return new WaitForSeconds(.1f);
            }
        }
    }
}
