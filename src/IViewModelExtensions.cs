/*
 * Merge combines two view models into one read-only view. Its lookups check the second model first
 * and fall back to the first, and its change event fires whenever either source changes.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public static class IViewModelExtensions
{
    public static IViewModel Merge( this IViewModel me, IViewModel other )
    {
        return new MergedViewModel(me,other);
    }

    private class MergedViewModel : IViewModel
    {
        private IViewModel m_first;
        private IViewModel m_second;
        private CEventSlot m_onChanged = new CEventSlot();

        public MergedViewModel( IViewModel me, IViewModel other )
        {
            m_first = me;
            m_second = other;
            // Forwards both sources' change events into this model's own slot, so a listener on
            // the merged model hears changes from either side.
            m_first.OnModelChanged.Register(CListeners.Make(()=>m_onChanged.Trigger()));
            m_second.OnModelChanged.Register(CListeners.Make(()=>m_onChanged.Trigger()));
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            yield return this;   
        }

        public bool GetElement( string key, out IViewElement element )
        {
            // The second model wins on a shared key: for a.Merge(b) with "x" in both, b's element
            // is returned.
            if( m_second.GetElement(key, out element ) )
            {
                return true;
            }

            if( m_first.GetElement(key, out element ) )
            {
                return true;
            }
            return false;
        }

        public IEventRegister OnModelChanged
        {
            get
            {
                return m_onChanged;
            }
        }

        public IEnumerator<IViewModel> GetEnumerator ()
        {
            yield return this;
        }
    }
}
