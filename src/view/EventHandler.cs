/*
 * Process-wide holder for the swipe and swipe-lock event slots, reached through GetInstance. Clear
 * swaps in a fresh instance, so listeners registered on the previous slots stop receiving triggers
 * raised through GetInstance.
 */
using UnityEngine;

namespace view
{
public class EventHandler
{
    static EventHandler s_instance;

    /// <summary>
    /// Private, so instances come only from GetInstance or Clear.
    /// </summary>
    EventHandler()
    {
        OnSwipe = new CEventSlot<SwipeDirection>();
		OnSetSwipeLock = new CEventSlot<bool>();
    }

    public static EventHandler GetInstance()
    {
        if(s_instance == null)
            s_instance = new EventHandler();
        return s_instance;
    }
    
    public static void Clear()
    {
        s_instance = new EventHandler();
    }

    public CEventSlot<SwipeDirection> OnSwipe { get; private set; }
	  public CEventSlot<bool> OnSetSwipeLock { get; private set; }
}

}
