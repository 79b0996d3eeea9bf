/*
 * Declares a grid where AddButton hands back an IMenuButton for further configuration.
 */
namespace BraceVisualConcept
{
    public interface IMenuGrid : IViewElement
    {
        IMenuButton AddButton();
        IMenuGrid OverlapHeader();
    }
}
