/*
 * Declares a clickable, titled view element whose setters return the button for chaining.
 */
using System;

namespace BraceVisualConcept
{
    public interface IButton : IViewElement
    {
        IButton SetTitle(string title);
        IButton OnClick(Action action);
    }
}
