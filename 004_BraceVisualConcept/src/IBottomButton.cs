/*
 * Declares a titled button element whose setters return the button for chaining.
 */
using System;

namespace BraceVisualConcept
{
    public interface IBottomButton : IViewElement
    {
        IBottomButton SetTitle(string title);
        IBottomButton OnButtonClick(Action handler);
    }
}
