/*
 * Event slots keep lists of listener objects and call them when triggered, and CListeners wraps
 * plain delegates as listeners. Each trigger walks its list from the last registered to the first,
 * calls listeners whose IsValid is true, and removes those whose IsValid is false after the call.
 * Typed slots also accept parameterless listeners, kept in an inner CEventSlot that fires after
 * all typed listeners. Only the parameterless listener can become invalid, through its test
 * delegate; the typed listeners always report valid, so they stay registered.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class CDelegateEventListener:IEventListener
{
	System.Action m_callback;
	Func<bool> m_validTest;
	
	
	/// <summary>
	/// The default test always returns true, so listeners made through CListeners.Make(Action) are
	/// never removed.
	/// </summary>
	public CDelegateEventListener(System.Action callback) : this(callback, () => { return true; })
	{
		
	}
	
	public CDelegateEventListener(System.Action callback, Func<bool> validTest)
	{
		m_callback = callback;
		// The test runs before and again after each call, so a test that turns false during the
		// callback removes the listener in the same trigger.
		m_validTest = validTest;
	}

	
	bool IEventListener.IsValid
	{
		get
		{
			return m_validTest();
		}
	}
	
	public void Call ()
	{
		m_callback();
	}

	
}

public class CDelegateEventListener<T>:IEventListener<T>
{
	System.Action<T>	m_callback;
	
	public CDelegateEventListener(System.Action<T> callback)
	{
		m_callback = callback;
	}

	bool IEventListener<T>.IsValid
	{
		get
		{
			return true;
		}
	}
	
	public void Call (T obj)
	{
		m_callback(obj);
	}


}


public class CDelegateEventListener<T,K>:IEventListener<T,K>
{
	System.Action<T,K>	m_callback;
	public CDelegateEventListener(System.Action<T,K> callback)
	{
		m_callback = callback;
	}

	
	bool IEventListener<T,K>.IsValid
	{
		get
		{
			return true;
		}
	}
	
	public void Call (T obj1, K obj2)
	{
		m_callback(obj1, obj2);
	}
	
	
}

public class CDelegateEventListener<T,K,J>:IEventListener<T,K,J>
{
	System.Action<T,K,J>	m_callback;
	/// <summary>
	/// The single-argument constructor, used by CListeners.Make, marks the listener as a view
	/// listener.
	/// </summary>
	public CDelegateEventListener(System.Action<T,K,J> callback) : this(callback, true)
	{
		
	}

	public CDelegateEventListener(System.Action<T,K,J> callback, bool isView)
	{
		m_callback = callback;
		IsView = isView;
	}

	bool IEventListener<T,K,J>.IsValid
	{
		get
		{
			return true;
		}
	}

	public void Call (T obj1, K obj2, J obj3)
	{
		m_callback(obj1, obj2, obj3);
	}

	public bool IsView { get ; private set;}
	
	
}

public class CEventSlot : IEventRegister, IEventTrigger
{
	List<IEventListener> m_listeners = new List<IEventListener>();
	
	/// <summary>
	/// Static, so one value is shared by every CEventSlot.
	/// </summary>
	private static bool m_callView = true;
	
	public static bool CallView 
	{ 
		get 
		{ 
			return m_callView; 
		} 
		set
		{
			m_callView = value;
		}
	
	}
	
	public void Register (IEventListener listener)
	{
		m_listeners.Add(listener);
	}
	
	public void Trigger ()
	{
		// Going backwards lets RemoveAt(i) drop a listener without shifting those still to visit;
		// with [A, B, C], C runs first and A last. A listener registered during the loop is
		// appended past i and first fires on the next trigger.
		for(int i = m_listeners.Count - 1; i >= 0; i --)
		{
			var listener = m_listeners[i];
			
			if(listener.IsValid)
			{
				listener.Call();
			}
			if(!listener.IsValid)
			{
				m_listeners.RemoveAt(i);
			}
		}
	}
	

}



public class CEventSlot<T> : IEventRegister, IEventRegister<T>, IEventTrigger<T>
{
	CEventSlot m_innerEventSlots = new CEventSlot();

	List<IEventListener<T>> m_listeners = new List<IEventListener<T>>();

	public void Register (IEventListener listener)
	{
		m_innerEventSlots.Register(listener);
	}
	
	public void Register (IEventListener<T> listener)
	{
		m_listeners.Add(listener);
	}
	
	public void Trigger (T val)
	{
		for(int i = m_listeners.Count - 1; i >= 0; i --)
		{
			var listener = m_listeners[i];
			
			if(listener.IsValid)
			{
				listener.Call(val);
			}
			if(!listener.IsValid)
			{
				m_listeners.RemoveAt(i);
			}
		}
		// Parameterless listeners fire after the typed ones, even when no typed listener is
		// registered.
		m_innerEventSlots.Trigger();
	}
}


public class CEventSlot<T,K> :IEventRegister, IEventRegister<T,K>, IEventTrigger<T,K>
{
	CEventSlot m_innerEventSlots = new CEventSlot();
	List<IEventListener<T,K>> m_listeners = new List<IEventListener<T,K>>();
	
	public void Register (IEventListener listener)
	{
		m_innerEventSlots.Register(listener);
	}
	
	public void Register (IEventListener<T,K> listener)
	{
		m_listeners.Add(listener);
	}
	
	public void Trigger (T val1, K val2)
	{
		for(int i = m_listeners.Count - 1; i >= 0; i --)
		{
			var listener = m_listeners[i];
			
			if(listener.IsValid)
			{
				listener.Call(val1, val2);
			}
			if(!listener.IsValid)
			{
				m_listeners.RemoveAt(i);
			}
		}
		m_innerEventSlots.Trigger();
	}
}



public class CEventSlot<T, K,J> :IEventRegister, IEventRegister<T, K, J>, IEventTrigger<T, K, J>
{
	CEventSlot m_innerEventSlots = new CEventSlot();

	List<IEventListener<T, K, J>> m_listeners = new List<IEventListener<T, K, J>>();
	
	
	public void Register (IEventListener listener)
	{
		m_innerEventSlots.Register(listener);
	}
	
	public void Register (IEventListener<T, K, J> listener)
	{
		m_listeners.Add(listener);
	}
	
	public void Trigger (T val1, K val2, J val3)
	{
		for(int i = m_listeners.Count - 1; i >= 0; i --)
		{
			var listener = m_listeners[i];
			
			if(listener.IsValid)
			{
				listener.Call(val1, val2, val3);
			}
			if(!listener.IsValid)
			{
				m_listeners.RemoveAt(i);
			}
		}
		m_innerEventSlots.Trigger();
	}
}


public static class CListeners
{
	public static IEventListener Make(System.Action action)
	{
		return new CDelegateEventListener(action);
	}

	public static IEventListener<T> Make<T>(System.Action<T> action)
	{
		return new CDelegateEventListener<T>(action);
	}
	
	public static IEventListener<T, K> Make<T, K>(System.Action<T, K> action)
	{
		return new CDelegateEventListener<T, K>(action);
	}
	
	public static IEventListener<T, K, J> Make<T, K,J> (System.Action<T, K, J> action)
	{
		return new CDelegateEventListener<T, K, J>(action);
	}
}
