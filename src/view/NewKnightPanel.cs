/*
 * Pop-up with OK and Cancel buttons. OK calls the logical pop-up's Ok and then closes, while
 * Cancel only closes.
 */
using UnityEngine;

namespace view
{
    public class NewKnightPanel : ViewPopUp
    {
        [SerializeField]
        private UIButton m_butCancel;
        [SerializeField]
        private UIButton m_butOK;

        private void OnCancelClick()
        {
            Close();
        }

        /// <summary>
        /// Returns a fresh adapter with no subscribers, so clicks routed to this pop-up's handler
        /// do nothing.
        /// </summary>
        public override IScreenEventHandler GetScreenEventHandler()
        {
            return new IScreenEventHandlerAdapter();
        }

        protected override void OnOpened()
        {
            m_butCancel.onClick.Add(new EventDelegate(OnCancelClick));
            m_butOK.onClick.Add(new EventDelegate(OnOKClick));
        }

        private void OnOKClick()
        {
            LogicalPopUp.Ok();
            
            Close();
        }
    }
}
