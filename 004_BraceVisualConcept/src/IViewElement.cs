/*
 * Base contract for view elements, covering visibility, content visibility and switching handlers
 * on and off.
 */
namespace BraceVisualConcept
{
    public interface IViewElement
    {
        void Hide();
        void Show();
        void DisableHandlers();
        void EnableHandlers();

        void HideContent();
        void ShowContent();
    }
}
