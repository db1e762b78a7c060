/*
 * Shows a list of elements one page at a time in a fixed set of slots, each slot with its own
 * buttons. SetPageElements stores the list and fills the slots from the current page, hiding
 * unused slots, and hides the arrows when there is only one page. Arrow clicks change the page and
 * wrap at either end. A slot button passes its own index to the element shown in that slot.
 */
using System.Collections.Generic;
using UnityEngine;

namespace view
{
    public class PagedListView : MonoBehaviour
    {
        public int CurrentPage { get { return m_page; } }
        public int MaxPageNum
        {
            get
            {
                int count = m_elements.Count;

                // An empty list still counts as one page (index 0), so the label reads 1/1.
                if (count == 0)
                {
                    return 0;
                }
                
                // Gives the zero-based index of the last page. With 4 slots, 9 elements give 9/4-1
                // = 1, and the remainder adds one for 2 (three pages), while 8 elements give 1.
                int pageNum =  count / m_slots.Count - 1;

                if (count % m_slots.Count != 0)
                {
                    ++pageNum;
                }

                return pageNum;
            }
        }
        
        [System.Serializable]
        class PageSlot
        {
            public UnityModelRendererGroup m_slot;
            public UIButton[] m_buttons;
        }

        public void SetPageElements(List<IPageViewElement> elements)
        {
            m_elements = elements;

            // Slot range for the current page, e.g. page 1 with 4 slots covers elements 4 to 7.
            // The loop stops early at the end of the list.
            int begin = m_page * m_slots.Count;
            int end = (m_page + 1) * m_slots.Count;


            int k = 0;
            for (int i = begin ; i < end; ++i)
            {
                if (i >= m_elements.Count)
                {
                    break;
                }

                if (!m_slots[k].m_slot.gameObject.activeSelf)
                {
                    m_slots[k].m_slot.gameObject.SetActive(true);
                }
                m_slots[k].m_slot.SetModel(m_elements[i]);

                ++k;
            }

            // Slots past the last element are deactivated, so a short final page shows no stale
            // entries.
            for (int i = k; i < m_slots.Count; ++i)
            {
                if (m_slots[i].m_slot.gameObject.activeSelf)
                {
                    m_slots[i].m_slot.gameObject.SetActive(false);
                }
            }

            HidePageArrows();
            RefreshPageLabel();
        }

        public void BackToFirstPage()
        {
            m_page = 0;
            SetPageElements(m_elements);
        }

        private void Awake()
        {
            m_nextPageButton.onClick.Add(new EventDelegate(NextPage));
            m_previousPageButton.onClick.Add(new EventDelegate(PreviousPage));

            for (int i = 0 ; i < m_slots.Count; ++i)
            {
                int localI = i;
                for (int j = 0 ; j < m_slots[i].m_buttons.Length ; ++j)
                {
                    int localJ = j;
                    // Each button closure captures copies of i and j. The element index is
                    // computed at click time from the current page.
                    m_slots[i].m_buttons[j].onClick.Add(new EventDelegate(
                                                     delegate
                                                     {
                                                         // Only an empty list is guarded here. m_elements
                                                         // must be set before any click.
                                                         if (m_elements.Count > 0)
                                                         {
                                                             m_elements[localI + m_page*m_slots.Count].OnClick(localJ);
                                                         }
                                                     }
                                                 ));

                }
            }
        }

        private void PreviousPage()
        {
            // Wraps from page 0 back to the last page. NextPage wraps forward from the last page
            // to 0.
            m_page--;
            if (m_page < 0)
            {
                m_page = MaxPageNum;
            }
            SetPageElements(m_elements);
            RefreshPageLabel();
        }

        private void NextPage()
        {
            m_page++;
            if (m_page > MaxPageNum)
            {
                m_page = 0;
            }
            SetPageElements(m_elements);
            RefreshPageLabel();
        }

        private void RefreshPageLabel()
        {
            m_pageNumberLabel.text = (m_page + 1) + "/" + (MaxPageNum  + 1);
        }

        private void HidePageArrows()
        {
            if (MaxPageNum == 0)
            {
                m_nextPageButton.gameObject.SetActive(false);
                m_previousPageButton.gameObject.SetActive(false);
            } else
            {
                m_nextPageButton.gameObject.SetActive(true);
                m_previousPageButton.gameObject.SetActive(true);
            }
        }

        private int m_page;

        [SerializeField]
        private List<PageSlot> m_slots = new List<PageSlot>();
        private List<IPageViewElement> m_elements;

        [SerializeField]
        private UIButton m_nextPageButton;
        [SerializeField]
        private UIButton m_previousPageButton;

        [SerializeField]
        private UILabel m_pageNumberLabel;
    }
}
