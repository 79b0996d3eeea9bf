/*
 * Declares a two-choice popup whose setters return the popup, so calls chain before Show.
 */
using System;

namespace BraceVisualConcept
{
    public interface IBinaryPopup : IPopup
    {
        IBinaryPopup SetOkMessage(string message);
        IBinaryPopup SetCancelMessage(string message);
        IBinaryPopup Show();
        IBinaryPopup OnOkClicked(Action handler);
    }
}
