/*
 * Page element that is both a view model and a child enumerable, handling clicks by button number.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace view
{
    public interface IPageViewElement : IViewModel, IEnumerable<IViewModel>
    {
        void OnClick(int btnNum);
    }
}
