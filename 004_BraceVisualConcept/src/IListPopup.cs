/*
 * Declares a popup that takes items plus strings and reports the selected item.
 */
using System;
using System.Collections.Generic;

namespace BraceVisualConcept
{
    public interface IListPopup<T> : IPopup
    {
        IListPopup<T> SetList(List<T> list, List<string> stringList);
        IListPopup<T> OnItemSelected(Action<T> handler);
        IListPopup<T> Show();
    }
}
