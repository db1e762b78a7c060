/*
 * Holds a fixed color and writes it onto the target object's UIWidget each time it is applied.
 */
using UnityEngine;

public class ColorViewElement : IViewElement
{
    private Color m_color;
    
    public ColorViewElement(Color color)
    {
        m_color = color;
    }

    public void Apply( GameObject go )
    {
        UIWidget widget = go.GetComponent<UIWidget>();
        widget.color = m_color;
    }
}
