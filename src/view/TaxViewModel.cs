/*
 * Exposes the current day's tax as the bankCurrentTax text through an inner GenericViewModel. The
 * text is filled at construction and refreshed each time the turn controller raises OnTurnStarted.
 * Lookups and change notifications go to the inner model, and enumerating yields only this object.
 */
using model;
using System.Collections.Generic;
using controller;

namespace view
{
	public class TaxViewModel: IViewModel 
	{
		public TaxViewModel(ITurnController turn)
		{
			m_turn = turn;

			RefreshTax();

			turn.OnTurnStarted.Register(CListeners.Make(RefreshTax));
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

		private void RefreshTax()
		{
			m_generic.AddText("bankCurrentTax", m_turn.GetCurrentDay().Tax.ToString());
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
}
