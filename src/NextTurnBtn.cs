/*
 * Renders a turn-slot view model built from the game's turn controller on Awake. Each click
 * re-applies that same model, then fires the click slot if one exists.
 */
using UnityEngine;

public class NextTurnBtn: UnityModelRendererGroup
{
    public IEventRegister OnClick
    {
        get {
            // The slot is created on first access, so a click before anyone has read OnClick
            // triggers nothing.
            if (m_onClick == null)
            {
                m_onClick = new CEventSlot();
            }
            return m_onClick;
        }
    }
    private CEventSlot m_onClick;


    [SerializeField]
    private UIButton m_button;

    private TurnSlotViewModel m_model;

    private void Awake()
    {
        controller.ITurnController controller = EngineLink.GetInstance().GameInstance.TurnController;

        TurnSlotViewModel model = new TurnSlotViewModel(controller);

        m_button = GetComponent<UIButton>();
  
        m_button.onClick.Add(new EventDelegate(OnClickNext));

        SetModel(model);

        m_model = model;
    }

    private void OnClickNext()
    {
        SetModel(m_model);
        if (m_onClick != null)
        {
            m_onClick.Trigger();
        }
    }
}
