/*
 * Declares a titled checkbox that also takes part in forms as an IFormElement.
 */
namespace BraceVisualConcept
{
    public interface ICheckBox : IFormElement, IViewElement
    {
        ICheckBox SetTitle(string title);
    }
}
