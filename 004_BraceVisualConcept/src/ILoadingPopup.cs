/*
 * Declares a loading popup that is shown and hidden by explicit calls.
 */
namespace BraceVisualConcept
{
    public interface ILoadingPopup : IPopup
    {
        ILoadingPopup Show();
        ILoadingPopup Hide();
    }
}
