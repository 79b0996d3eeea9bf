/*
 * Declares a text label built up one line at a time.
 */
namespace BraceVisualConcept
{
    public interface ITextLabel : IViewElement
    {
        ITextLabel AddLine(string line);
    }
}
