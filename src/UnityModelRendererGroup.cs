/*
 * Pushes a view model to every UnityModelRenderer below this object, and pushes it again whenever
 * that model reports a change.
 */
using UnityEngine;

public class UnityModelRendererGroup : MonoBehaviour, IModelRenderer
{
    private IViewModel m_model;

    public void SetModel(IViewModel model)
    {
        // A listener is registered only when the model differs from the current one, so repeated
        // calls with the same model add no further listeners.
        if(!model.Equals(m_model))
        {
            m_model = model;
            // The second delegate returns true only while this component still exists and the
            // captured model is still the current one.
            var listener = new CDelegateEventListener(()=>SetModel(m_model),()=>this != null && model.Equals(m_model));
            m_model.OnModelChanged.Register(listener);
        }

        UnityModelRenderer[] renderers = GetComponentsInChildren<UnityModelRenderer>();

        foreach(UnityModelRenderer renderer in renderers)
        {
            renderer.SetModel(model);
        }
    }

    public IViewModel Model 
    {
        get
        {
            if(m_model == null)
            {
                m_model = new GenericViewModel();
            }
            return m_model;
        }
    }
}
