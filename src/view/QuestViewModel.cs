/*
 * Adapts a quest to IViewModel by forwarding element lookups and change notifications to the quest
 * itself.
 */
using System.Collections.Generic;
using model;

namespace view
{
	public class QuestViewModel : IViewModel
	{
		public QuestViewModel(IQuest quest)
		{
			m_quest = quest;
		}
		
		#region IViewModel implementation
		public IEnumerator<IViewModel> GetEnumerator()
		{
			// Yielding only itself makes this a one-item collection when iterated.
			yield return this;
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			yield return this;
		}
		
		public bool GetElement (string key, out IViewElement element)
		{
			return m_quest.GetElement(key,out element);
		}
		#endregion

		private IQuest m_quest;
		
		#region IViewModel implementation
		public IEventRegister OnModelChanged
		{
			get
			{
				return m_quest.OnModelChanged;
			}
		}
		#endregion
	}
}
