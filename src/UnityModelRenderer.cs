/*
 * Binds one game object to one key of a view model: SetModel looks up the configured key and
 * applies the matching element, leaving the object unchanged if the key is absent.
 */
using UnityEngine;

public class UnityModelRenderer : MonoBehaviour, IModelRenderer
{
	[SerializeField]
	private string m_key;
	private IViewModel m_model;
	
	public void SetModel( IViewModel model)
	{
        m_model = model;
		IViewElement element = null;
		if(m_model.GetElement(m_key,out element))
		{
			element.Apply(gameObject);
		}
	}

    /// <summary>
    /// Lazily creates an empty GenericViewModel when no model has been set yet.
    /// </summary>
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
