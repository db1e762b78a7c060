/*
 * Popup with OK and Cancel: OK confirms the logical popup, plays the OK sound and closes, while
 * Cancel only closes. The button handlers are attached and the opening sound played each time the
 * popup opens.
 */
using UnityEngine;
using controller;

namespace view
{
public class BegKnightPopUp : ViewPopUp
{
    [SerializeField]
    private UIButton m_butCancel;

    [SerializeField]
    private UIButton m_butOK;

    private void OnCancelClick()
    {
        Close();
    }

    public override IScreenEventHandler GetScreenEventHandler ()
    {
        return new IScreenEventHandlerAdapter();
    }

    protected override void OnOpened ()
    {
        m_butCancel.onClick.Add(new EventDelegate(OnCancelClick));
        m_butOK.onClick.Add(new EventDelegate(OnOKClick));
        SoundFxs.GetInstance().PopUpOpened();
    }

    private void OnOKClick()
    {
        LogicalPopUp.Ok();
        SoundFxs.GetInstance().OkClicked();
        Close();
    }
}
}
