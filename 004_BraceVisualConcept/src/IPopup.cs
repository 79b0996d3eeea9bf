/*
 * Base popup contract that lets callers register an action to run when the popup closes.
 */
using System;

namespace BraceVisualConcept
{
    public interface IPopup
    {
        IPopup OnClosed(Action action);
    }
}
