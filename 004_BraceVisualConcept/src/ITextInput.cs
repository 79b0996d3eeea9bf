/*
 * Declares a text form field with the same setters as ITextEditor, plus number typing, password
 * typing and removal of the initial capital letter.
 */
namespace BraceVisualConcept
{
    public interface ITextInput : IFormElement, IViewElement
    {
        ITextInput SetTitle(string title);
        ITextInput SetPlaceholder(string placeholder);
        ITextInput SetText(string text);
        ITextInput SetLimit(int limit);
        ITextInput SetNumberTyping();
        ITextInput SetPasswordTyping();
        ITextInput RemoveInitialCapitalLetter();
    }
}
