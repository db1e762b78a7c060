/*
 * Stores view elements under case-insensitive string keys and fires its change event whenever one
 * is added or replaced; enumerating it yields the model itself once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GenericViewModel : IViewModel
{
    private Dictionary<string,IViewElement> m_elements = new Dictionary<string, IViewElement>();
    private CEventSlot m_onModelChanged = new CEventSlot();

    IEnumerator IEnumerable.GetEnumerator ()
    {
        yield return this;
    }

    public void AddText(string key,string text)
    {
        AddElement(key,new TextViewElement(text));
    }

    public void AddColor(string key, Color color)
    {
        AddElement(key, new ColorViewElement(color));
    }

    public void AddElement(string key,IViewElement element)
    {
        // Keys are lowercased on both write and lookup, so "QuestName" and "questname" share one
        // slot, and a second add under the same key replaces the first.
        m_elements[key.ToLower()] = element;
        // Fires on every add, even when the new element matches the old one, so each listener runs
        // once per call.
        m_onModelChanged.Trigger();
    }

    #region IViewModel implementation
    public bool GetElement (string key, out IViewElement element)
    {
        return m_elements.TryGetValue(key.ToLower(),out element);
    }

    public IEventRegister OnModelChanged 
    {
        get
        {
            return m_onModelChanged;
        }
    }
    #endregion

    #region IEnumerable implementation

    public IEnumerator<IViewModel> GetEnumerator ()
    {
        yield return this;
    }

    #endregion
}
