/*
 * Wraps an existing view model and a click callback into a page element. All view lookups and
 * change events go to the wrapped model, and OnClick forwards the button number to the callback.
 * Enumerating yields the element itself once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace view
{
    public class GenericPageViewElement : IPageViewElement
    {
    	private IViewModel m_model;
    	private Action<int> m_onClick;
    
    	public GenericPageViewElement( IViewModel model, Action<int> onClick  )
    	{
    		m_model = model;
    		m_onClick = onClick;
    	}

    	#region IPageViewElement implementation

        IEnumerator IEnumerable.GetEnumerator()
        {
            yield return this;   
        }

        public void OnClick ( int btnNum )
    	{
            m_onClick.Invoke(btnNum);
    	}
            
        public bool GetElement( string key, out IViewElement element )
        {
            return m_model.GetElement(key,out element);
        }
    
        public IEventRegister OnModelChanged
        {
            get
            {
                return m_model.OnModelChanged;
            }
        }

        public IEnumerator<IViewModel> GetEnumerator()
        {
            yield return this;
        }

        #endregion
    }
}
