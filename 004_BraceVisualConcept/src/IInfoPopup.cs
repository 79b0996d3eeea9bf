/*
 * Declares a popup built from added messages and shown with Show.
 */
using System;

namespace BraceVisualConcept
{
    public interface IInfoPopup : IPopup
    {
        IInfoPopup AddMessage(String message);
        IInfoPopup Show();
    }
}
