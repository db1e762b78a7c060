/*
 * Fills an NGUI popup list with the names of the loaded language assets, selects the current
 * language, and sets Localization's current language whenever the selection changes.
 */
using UnityEngine;

[RequireComponent(typeof(UIPopupList))]
[AddComponentMenu("NGUI/Interaction/Language Selection")]
public class LanguageSelection : MonoBehaviour {
	UIPopupList mList;

	void Start ()
	{
		mList = GetComponent<UIPopupList>();
		// Without loaded languages the popup keeps its existing items, but the change handler is
		// still attached.
		if (Localization.instance != null && Localization.instance.languages != null &&
			Localization.instance.languages.Length > 0)
		{
			mList.items.Clear();
			for (int i = 0, imax = Localization.instance.languages.Length; i < imax; ++i)
			{
				 TextAsset asset = Localization.instance.languages[i];
				 if (asset != null) mList.items.Add(asset.name);
			}
			mList.value = Localization.instance.currentLanguage;
		}
		EventDelegate.Add(mList.onChange, OnChange);

	}

	void OnChange ()
	{
		if (Localization.instance != null)
		{
			// UIPopupList.current is the list that raised onChange.
			Localization.instance.currentLanguage = UIPopupList.current.value;
		}
	}
}
