/*
 * Drives a two-layer progress bar: the first UISprite on the object gets the old fill and the
 * second gets the new fill, both clamped into 0..1.
 */
using UnityEngine;

public class ProgressBarExtendedElement : IViewElement
{
    private float m_oldValue;
    private float m_newValue;
    
    public ProgressBarExtendedElement(float oldValue, float newValue)
    {
        m_oldValue = Mathf.Clamp01(oldValue);
        m_newValue = Mathf.Clamp01(newValue);
    }
    
    public void Apply( GameObject go )
    {
        // Expects at least two UISprite components on this same object, used in the order
        // GetComponents returns them.
        UISprite[] sprites = go.GetComponents<UISprite>();

        UISprite usp = sprites[0];
        UISprite back = sprites[1];
        
        if( usp != null )
        {
            usp.fillAmount = m_oldValue;
        }
        if( back != null )
        {
            back.fillAmount = m_newValue;
        }
    }
}
