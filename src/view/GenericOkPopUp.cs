/*
 * Popup with a required OK button and an optional Cancel: OK confirms the logical popup, closes
 * and plays the OK sound, and Cancel just closes. Handlers are attached when the popup opens, and
 * a configured sound name replaces the default opening sound.
 */
using UnityEngine;
using controller;

namespace view
{
public class GenericOkPopUp : ViewPopUp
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
        SoundFxs.GetInstance().OkClicked();
    }

    private void OnCancelClick()
    {
        Close();
    }
}
}
