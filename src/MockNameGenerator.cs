/*
 * Returns the given names in order and repeats the last once reached, or "dummy" when none were
 * given.
 */
using UnityEngine;

public class MockNameGenerator:INameGenerator
{
	string[] m_names;
	int m_index = 0;
	
	public MockNameGenerator(params string[] names)
	{
		m_names = names;
	}
	
	public string CreateNewName ()
	{
		if(m_names.Length == 0)
		{
			return "dummy";
		}
		var name =  m_names[m_index];
		
		if(m_names.Length - 1 > m_index)
		{
			m_index++;
		}

		return name;
	}
}
