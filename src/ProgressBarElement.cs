/*
 * Sets a sprite's fill amount to a value clamped into 0..1, so 1.5 becomes 1; objects without a
 * UISprite are left untouched.
 */
using UnityEngine;

public class ProgressBarElement : IViewElement
{
    private float m_value;
    
    public ProgressBarElement(float value)
    {
        m_value = Mathf.Clamp01(value);
    }
    
    public void Apply( GameObject go )
    {
        UISprite usp = go.GetComponent<UISprite>();
        if( usp != null )
        {
            usp.fillAmount = m_value;
        }
    }
}
