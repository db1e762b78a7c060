using UnityEngine;

/// <summary>
/// Sets the active state of the target when clicked.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
	public GameObject target;
	public bool state = true;

	void OnClick ()
	{


		// With no target the click does nothing, and state chooses whether the target is shown or
		// hidden.
		if (target != null) NGUITools.SetActive(target, state);
	}
}
