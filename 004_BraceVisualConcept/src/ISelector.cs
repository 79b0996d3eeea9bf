/*
 * Declares a form selector over a typed list with display strings, a placeholder, a preset value
 * and a selection callback.
 */
using System;
using System.Collections.Generic;

namespace BraceVisualConcept
{
    public interface ISelector<T> : IFormElement, IViewElement
    {
        ISelector<T> SetTitle(string title);
        ISelector<T> SetPlaceholder(string placeholder);
        ISelector<T> SetList(List<T> list, List<string> stringList);
        ISelector<T> OnItemSelected(Action<T> action);
        ISelector<T> SetValue(T value);
    }
}
