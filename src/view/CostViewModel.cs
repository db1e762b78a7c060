/*
 * Exposes a party's weekly cost as the text entry "bankCurrentTotalSalary". It recomputes the cost
 * when a knight levels up, is added or is removed. Lookups and the change event pass straight
 * through to an inner GenericViewModel, so every refresh notifies listeners even when the cost is
 * unchanged.
 */
using UnityEngine;
using System.Collections;
using controller;
using System.Collections.Generic;

namespace view
{
    public class CostViewModel : IViewModel
    {
    	private IKnightsParty m_party;
    	private GenericViewModel m_generic = new GenericViewModel();

    	public CostViewModel( IKnightsParty party)
    	{
    		m_party = party;
            // Filled once before subscribing, so the entry exists as soon as the model is built.
            RefreshModel();
    		party.OnKnightLevelUp.Register( CListeners.Make( RefreshModel ) );
            party.OnKnightAdded.Register( CListeners.Make( RefreshModel ) );
            party.OnKnightRemoved.Register( CListeners.Make( RefreshModel ) );
    	}

        IEnumerator IEnumerable.GetEnumerator()
        {
            yield return this;
        }

        public bool GetElement( string key, out IViewElement element )
        {
            return m_generic.GetElement(key,out element );
        }

    	private void RefreshModel()
    	{
            m_generic.AddText("bankCurrentTotalSalary",m_party.GetWeeklyCost().ToString());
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
