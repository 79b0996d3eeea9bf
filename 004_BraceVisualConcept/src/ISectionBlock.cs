/*
 * Declares a titled section with an icon that holds arbitrary child view elements.
 */
using System;

namespace BraceVisualConcept
{
    public interface ISectionBlock : IViewElement
    {
        ISectionBlock SetTitle(String title);
        ISectionBlock SetIcon(BraceIcons icon);
        ISectionBlock AddChild(IViewElement child);
    }
}
