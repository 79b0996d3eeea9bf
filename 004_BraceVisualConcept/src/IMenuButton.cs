/*
 * Declares a titled menu button with an icon and a click action, plus an alert that can be shown,
 * hidden and given text.
 */
using System;

namespace BraceVisualConcept
{
    public interface IMenuButton : IViewElement
    {
        IMenuButton SetTitle(string title);
        IMenuButton SetIcon(BraceIcons icon);
        IMenuButton ShowAlert();
        IMenuButton HideAlert();
        IMenuButton SetAlertText(String text);
        IMenuButton OnClick(Action action);
    }
}
