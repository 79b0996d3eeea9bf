/*
 * Declares a toast popup with settable text that is shown and hidden by explicit calls.
 */
namespace BraceVisualConcept
{
    public interface IToast : IPopup
    {
        IToast SetText(string text);
        IToast Show();
        IToast Hide();
    }
}
