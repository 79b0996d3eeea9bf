/*
 * Declares a popup built from a title and a message, then shown.
 */
namespace BraceVisualConcept
{
    public interface IMessagePopup : IPopup
    {
        IMessagePopup AddTitle(string title);
        IMessagePopup AddMessage(string message);
        IMessagePopup Show();
    }
}
