/*
 * View model contract: an enumerable of child view models, keyed element lookup and a
 * model-changed event.
 */
using System.Collections;
using System.Collections.Generic;
using view;

public interface IViewModel : IEnumerable<IViewModel>
{
    bool GetElement(string key, out IViewElement element);
    IEventRegister OnModelChanged { get; }
}
