using UnityEngine;

public class PopUpManager : MonoBehaviour
{
    private PopUpManager()
    {
    }
    /// <summary>
    /// Lazily makes one instance; nothing here attaches it to a GameObject, so the engine's null
    /// check would count it as missing, and the reference is compared instead.
    /// </summary>
    public static PopUpManager GetInstance()
    {
        if (ReferenceEquals(s_instance, null))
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
