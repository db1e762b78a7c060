/*
 * A panel that keeps a stack of screen event handlers, with the top one receiving input, and opens
 * pop-up views under an anchor transform. Peek and Pop throw InvalidOperationException on an empty
 * stack.
 */
using UnityEngine;

namespace view
{
    public class IncRoom: MonoBehaviour
    {
        [SerializeField]        
        private Transform m_popUpAnchorPoint;

        public void PushScreenEventHandler(IScreenEventHandler eventHandler)
        {
            m_eventHandlers.Push(eventHandler);
        }
        public void PopScreenEventHandler()
        {
            m_eventHandlers.Pop();
        }

        /// <summary>
        /// Returns the UnityModelRendererGroup component of the new child copy, not of the prefab.
        /// </summary>
        public UnityModelRendererGroup OpenView(UnityModelRendererGroup prefab)
        {
            GameObject popUp = NGUITools.AddChild(m_popUpAnchorPoint.gameObject, prefab.gameObject);
            popUp.transform.parent = m_popUpAnchorPoint.transform;


            return popUp.GetComponent<UnityModelRendererGroup>();


        }

        public IScreenEventHandler Peek()
        {
            return m_eventHandlers.Peek();
        }
        
        private System.Collections.Generic.Stack<IScreenEventHandler> m_eventHandlers = new System.Collections.Generic.Stack<IScreenEventHandler>();
        
    }
}
