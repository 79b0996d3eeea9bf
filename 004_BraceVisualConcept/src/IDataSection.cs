/*
 * Declares a titled section with an icon that groups IDataBlock elements.
 */
namespace BraceVisualConcept
{
    public interface IDataSection : IViewElement
    {
        IDataSection SetTitle(string title);
        IDataSection SetIcon(BraceIcons icon);
        IDataSection AddDataBlock(IDataBlock dataBlock);
    }
}
