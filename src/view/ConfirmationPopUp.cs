/*
 * Self-contained confirmation dialog. Show loads a prefab from Resources, fills its title and
 * message through a view model and returns the dialog. OK or Cancel raises the matching event and
 * then destroys the dialog object. As a renderer group, it pushes the model to its child
 * renderers.
 */
using UnityEngine;

namespace view
{

public class ConfirmationPopUp : UnityModelRendererGroup, IPopUp
{
    [SerializeField]
    private UIButton m_okBtn;

    [SerializeField]
    private UIButton m_cancelBtn;

    public CEventSlot OnOk { get; private set; }
    public CEventSlot OnCancel { get; private set; }
	
    /// <summary>
    /// The slots are created in the constructor, so they exist before Awake wires the buttons and
    /// before Show hands the dialog to a caller.
    /// </summary>
    public ConfirmationPopUp()
    {
        OnOk = new CEventSlot();
        OnCancel = new CEventSlot();
    }
    private void Awake()
    {
        m_cancelBtn.onClick.Add(new EventDelegate(OnCancelClick));
        m_okBtn.onClick.Add(new EventDelegate(OnOkClick));
    }

    private void OnOkClick()
    {
        OnOk.Trigger();
        // The object is destroyed right after the event, so each dialog answers only once.
        GameObject.Destroy(gameObject);
    }

    private void OnCancelClick()
    {
        OnCancel.Trigger();
        GameObject.Destroy(gameObject);
    }

    public static IPopUp Show(string title, string msg)
    {
        // The loaded prefab must carry a ConfirmationPopUp component.
        Object prefab = Resources.Load("windows/GenericConfirmPopupTrue");
        var go = (GameObject)Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
        var confirmPopUp = go.GetComponent<ConfirmationPopUp>();
        var model = new GenericViewModel();
		model.AddText("title", title);
		model.AddText("msg", msg);
        confirmPopUp.SetModel(model);
        return confirmPopUp;
    }
}

}
