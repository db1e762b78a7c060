/*
 * Loads the "howToPlay" scene when the attached UIButton is clicked; the handler is wired in
 * Start.
 */
using UnityEngine;

namespace view {
public class HowToPlayButton : MonoBehaviour
{
    public HowToPlayButton()
    {
    }
    // Use this for initialization
    void Start () {
        GetComponent<UIButton>().onClick.Add(new EventDelegate(OnBtnHowToPlay));
    }

    private void OnBtnHowToPlay()
    {
        Application.LoadLevel("howToPlay");
    }
}

}
