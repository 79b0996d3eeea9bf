/*
 * Declares a typed filter control: a list of items, optionally with display strings, a title, a
 * selection callback, and getting or setting of the current value.
 */
using System;
using System.Collections.Generic;

namespace BraceVisualConcept
{
    public interface IToolbarFilter<T> : IViewElement
    {
        IToolbarFilter<T> SetList(List<T> list, List<string> stringList);
        IToolbarFilter<T> SetList(List<T> list);
        IToolbarFilter<T> AddTitle(string title);
        IToolbarFilter<T> OnItemSelected(Action<T> handler);
        T GetValue();
        IToolbarFilter<T> SetValue(T value);
    }
}
