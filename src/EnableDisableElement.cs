/*
 * Shows or hides a button by switching its UIButton, its widget alpha (1 or 0) and its collider
 * together from one flag.
 */
using UnityEngine;

public class EnableDisableElement : IViewElement
{
    bool m_val = false;

    public EnableDisableElement( bool val )
    {
        m_val = val;
    }

    #region IViewElement implementation

    public void Apply (GameObject go)
    {
        go.GetComponent<UIButton>().enabled = m_val;
        go.GetComponent<UIWidget>().alpha = m_val?1.000f:0.000f;
        go.GetComponent<Collider>().enabled = m_val;
    }

    #endregion
}
