/*
 * Writes the stored value's string form into a UILabel on the target object, doing nothing if
 * there is no label.
 */
using UnityEngine;

public class TextViewElement : IViewElement
{
    private object m_text;
    
    public TextViewElement(object text)
    {
        m_text = text;
    }
    
    public void Apply( GameObject go )
    {
        UILabel ul = go.GetComponent<UILabel>();
        if( ul != null )
        {
            ul.text = m_text.ToString();
        }
    }
}
