/*
 * Opens the tutorial tips as global popups, group by group, each labelled with its position among
 * all tips. It runs one frame after start when the engine link's how-to-play flag is set, and
 * clears that flag after each non-empty group.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using model;

namespace view
{
public class HowToPlayList : MonoBehaviour
{
    [System.Serializable]
    private class HowToPlayElement
    {
        public List<ViewPopUp> m_tips;
        public IncRoom m_parentScreen;
    }

    /// <summary>
    /// Running count of tips opened across all groups; Play resets it so numbering starts at 1.
    /// </summary>
    private int m_clickCount;

    [SerializeField]
    private List<HowToPlayElement> m_tips;

    public void Play()
    {
        m_clickCount = 0;
        foreach(HowToPlayElement element in m_tips)
        {
            Play(element);
        }

    }

    private void Play(HowToPlayElement element)
    {
        // An empty group opens nothing and leaves the flag as it is.
        if(element.m_tips.Count == 0)
        return;

        // Total across every group, so with groups of 2 and 3 tips the pages read 1/5 through 5/5.
        int totalTips = 0;
        for( int i =0; i < m_tips.Count; i++ )
        {
            for( int j =0; j < m_tips[i].m_tips.Count; j++ )
            {
                totalTips++;
            }
        }
        
        for( int i = 0; i < element.m_tips.Count; i++)
        {
            GenericViewModel model = new GenericViewModel();
            
            model.AddText("TutorialPage", (m_clickCount + 1) + "/" + totalTips);
            IncRoomManager.GetInstance().OpenGlobalPopUp(element.m_tips[i],new controller.DoNothingLogicalPopUp(),model,element.m_parentScreen);

            m_clickCount++;
        }
        
        EngineLink.GetInstance().PlayHowToPlay = false;
    }

    private IEnumerator Start()
    {
        if(EngineLink.GetInstance().PlayHowToPlay)
        {
            // Defers playing by one frame.
            yield return null;
            Play();
        }
    }
}

}
