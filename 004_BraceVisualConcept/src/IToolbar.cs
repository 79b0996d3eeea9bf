/*
 * Declares a titled toolbar with an optional back button and its callback, a button that opens an
 * info popup, and filters.
 */
using System;

namespace BraceVisualConcept
{
    public interface IToolbar : IViewElement
    {
        IToolbar SetTitle(string title);
        IToolbar AddBackButton();
        IToolbar OnBackButtonClicked(Action action);
        IToolbar AddInfoButton(IInfoPopup popup);
        IToolbar AddFilter<T>(IToolbarFilter<T> filter);
    }
}
