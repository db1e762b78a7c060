/*
 * Exposes the current day of a turn controller as three texts in an inner GenericViewModel: days
 * remaining, "Day N" and the bare N. The texts are filled at construction and rebuilt whenever the
 * controller raises OnNextTurn, and lookups and change notifications go to the inner model.
 */
using model;
using System.Collections.Generic;
using controller;

public class TurnSlotViewModel: IViewModel 
{
	public TurnSlotViewModel(ITurnController turn)
	{
		m_turn = turn;

		RefreshModel();

		turn.OnNextTurn.Register(CListeners.Make(RefreshModel));
	}

	private ITurnController m_turn;

	private GenericViewModel m_generic = new GenericViewModel();
	
	#region IViewModel implementation
	public IEnumerator<IViewModel> GetEnumerator()
	{
		yield return this;
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		yield return this;
	}
	
	public bool GetElement (string key, out IViewElement element)
	{
		return m_generic.GetElement(key,out element);
	}

	private void RefreshModel()
	{
		m_generic.AddText("DaysLeftValue", m_turn.GetCurrentDay().DaysRemaining.ToString());
		// AbsoluteDay 0 is shown as "Day 1".
		m_generic.AddText("absoluteDay", "Day " + (1 + m_turn.GetCurrentDay().AbsoluteDay));
		m_generic.AddText("DayOnly", "" + (1 +m_turn.GetCurrentDay().AbsoluteDay));
	}
	#endregion
	
	#region IViewModel implementation
	public IEventRegister OnModelChanged
	{
		get
		{
			return m_generic.OnModelChanged;
		}
	}
	#endregion
}
