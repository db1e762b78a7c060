/*
 * Mirrors the bank's funds into two view entries, the amount as text and a color for it. Both are
 * refreshed each time the bank reports a funds change.
 */
using UnityEngine;
using System.Collections;
using controller;
using System.Collections.Generic;

namespace view
{
	public class FundsViewModel : IViewModel
	{
		private IKnightsIncBank m_bank;
		private GenericViewModel m_generic = new GenericViewModel();
		
		public FundsViewModel( IKnightsIncBank bank)
		{
			m_bank = bank;
			RefreshMoney();
			bank.OnFundsChanged.Register( CListeners.Make( RefreshMoney ) );
		}
		
        IEnumerator IEnumerable.GetEnumerator()
        {
            yield return this;
        }
		
        public bool GetElement( string key, out IViewElement element )
        {
            return m_generic.GetElement(key,out element );
        }
		
		private void RefreshMoney()
		{
			// Each of the two entries fires its own change event, so listeners run twice per
			// refresh.
			m_generic.AddText("bankCurrentMoney",m_bank.Funds.ToString());

            
            // Red below zero, green above, black at exactly zero; for example, -5 shows red.
            Color moneyColor = new Color();
            if(m_bank.Funds < 0)
                moneyColor = new Color(1.0f,0.0f,0.0f);
            if(m_bank.Funds > 0)
                moneyColor = new Color(0.0f,1.0f,0.0f);
            if(m_bank.Funds == 0)
                moneyColor = new Color(0.0f,0.0f,0.0f);
			
			m_generic.AddColor("bankCurrentMoneyColor",moneyColor);

		}
		
		public IEventRegister OnModelChanged
		{
			get
			{
				return m_generic.OnModelChanged;
			}
		}
		
		public IEnumerator<IViewModel> GetEnumerator()
		{
			yield return this;
		}
	}

}
