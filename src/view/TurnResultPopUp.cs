/*
 * Shows a paged list with one entry per view model yielded by the pop-up's Model, and OK calls the
 * logical pop-up's Ok and then closes it. OnOpened caches the PagedListView and wires OK, and
 * Start fills the pages.
 */
using UnityEngine;
using IntrusiveReflection;
using model;
using System.Collections.Generic;
using controller;

namespace view
{
	public class TurnResultPopUp : ViewPopUp
	{
		[SerializeField]
		private UIButton m_butOK;

		private PagedListView m_pageView;

		public override IScreenEventHandler GetScreenEventHandler()
		{
			return new IScreenEventHandlerAdapter();
		}

		private void Start()
		{
			// Start runs after OnOpened, so m_pageView is already set here.
			RefreshPage();
		}

		/// <summary>
		/// Runs from ViewPopUp's Awake, which an Awake of this class would hide.
		/// </summary>
		protected override void OnOpened()
		{
			m_pageView = GetComponent<PagedListView>();

			m_butOK.onClick.Add(new EventDelegate(OnOKClick));

			SoundFxs.GetInstance().PopUpOpened();
		}

		private void OnOKClick()
		{
			LogicalPopUp.Ok();
			Close();

			SoundFxs.GetInstance().OkClicked();
		}

		private void RefreshPage()
		{
			List<IPageViewElement> viewModels = new List<IPageViewElement>();
			foreach (IViewModel quest in Model)
			{
				// Clicking any entry acts like pressing OK.
				viewModels.Add(new GenericPageViewElement(quest,delegate(int btn) {
					OnOKClick();
				}));
			}
			
			m_pageView.SetPageElements(viewModels);
			m_pageView.BackToFirstPage();
		}
	}
}
