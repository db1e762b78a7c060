/*
 * Switches a UISprite to the sprite named by the stored value's ToString, so callers can pass an
 * int such as a rank.
 */
using UnityEngine;

public class SpriteViewElement : IViewElement
{
    private object m_spriteName;
    
    public SpriteViewElement(object spriteName)
    {
        m_spriteName = spriteName;
    }
    
    public void Apply( GameObject go )
    {
        UISprite usp = go.GetComponent<UISprite>();
        if( usp != null )
        {
            usp.spriteName = m_spriteName.ToString();
        }
    }
}
