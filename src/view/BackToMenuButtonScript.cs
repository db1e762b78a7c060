/*
 * Relays clicks on the attached UIButton to an event that other code subscribes to through
 * OnClick. The slot is created lazily, so clicks before anyone reads OnClick trigger nothing.
 */
using UnityEngine;

namespace view
{
public class BackToMenuButtonScript : MonoBehaviour
{
    private CEventSlot m_onClick;

    [SerializeField]
    private bool m_clearSaveGame;

    public IEventRegister OnClick
    {
        get
        {
            if(m_onClick == null)
            {
                m_onClick = new CEventSlot();
            }
            return m_onClick;
        }
    }

    // Use this for initialization
    void Start () {
        GetComponent<UIButton>().onClick.Add(new EventDelegate(OnBtnBackToMenu));
    }

    private void OnBtnBackToMenu()
    {
        if(m_onClick != null)
        {
            m_onClick.Trigger();
        }
    }
}

}
