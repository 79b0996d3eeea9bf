/*
 * Declares a titled text form field with a placeholder, preset text and an int limit.
 */
namespace BraceVisualConcept
{
    public interface ITextEditor : IFormElement, IViewElement
    {
        ITextEditor SetTitle(string title);
        ITextEditor SetPlaceholder(string placeholder);
        ITextEditor SetText(string text);
        ITextEditor SetLimit(int limit);
    }
}
