/*
 * Toggles a credits image on and off each time the attached UIButton is clicked; the image starts
 * hidden when Start runs.
 */
using UnityEngine;

public class CreditsButton : MonoBehaviour
{
    [SerializeField]
    private UISprite m_creditsimg;

    // Use this for initialization
    void Start () {
        GetComponent<UIButton>().onClick.Add(new EventDelegate(OnBtnShowCredits));
        m_creditsimg.gameObject.SetActive(false);
    }

    private void OnBtnShowCredits()
    {
        Debug.Log("Show credits image - CreditsButton");
        // Flips the current active state, so a second click hides the image again.
        m_creditsimg.gameObject.SetActive(!m_creditsimg.gameObject.activeSelf);
    }
}
