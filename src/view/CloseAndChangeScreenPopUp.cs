/*
 * Popup whose OK confirms the logical popup, closes it and then raises a downward swipe through
 * the shared EventHandler; Cancel swipes and closes without confirming. The cancel button is
 * optional, and a configured sound name replaces the default opening sound.
 */
using UnityEngine;
using controller;

namespace view
{
public class CloseAndChangeScreenPopUp : ViewPopUp
{
    [SerializeField]
    private UIButton m_butOK;
    
    [SerializeField]
    private string m_openSound;

    [SerializeField]
    private UIButton m_butCancel;

    public override IScreenEventHandler GetScreenEventHandler ()
    {
       return new IScreenEventHandlerAdapter();
    }

    protected override void OnOpened ()
    {
        m_butOK.onClick.Add(new EventDelegate(OnOKClick));

        if( m_butCancel != null )
            m_butCancel.onClick.Add(new EventDelegate(OnCancelClick));

        // An empty or unset sound name falls back to the standard popup sound.
        if(string.IsNullOrEmpty(m_openSound))
        {
            SoundFxs.GetInstance().PopUpOpened();
        }
        else
        {
            SoundFxs.GetInstance().PlaySound(m_openSound);
        }
    }
    
    private void OnOKClick()
    {
        LogicalPopUp.Ok();
        Close();
        // The swipe is raised after Close, so swipe listeners run once the popup is already
        // closing.
        EventHandler.GetInstance().OnSwipe.Trigger(SwipeDirection.DOWN);
        SoundFxs.GetInstance().OkClicked();
    }

    private void OnCancelClick()
    {
        EventHandler.GetInstance().OnSwipe.Trigger(SwipeDirection.DOWN);
        Close();
    }
}
}
