using UnityEngine;

public class PopUpManager : MonoBehaviour
{
    private PopUpManager()
    {
    }
    /// <summary>
    /// Lazily makes one instance; nothing here attaches it to a GameObject.
    /// </summary>
    public static PopUpManager GetInstance()
    {
        if (s_instance == null)
        {
            s_instance = new PopUpManager();
        }
        return s_instance;
    }
    
    public void ShowPopUpMessage()
    {
        
    }
    private static PopUpManager s_instance;
}
