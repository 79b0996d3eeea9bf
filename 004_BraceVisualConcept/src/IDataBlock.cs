/*
 * Declares a clickable block showing a title, subtitle, icon and value, with a string Key to
 * identify it; each setter returns the block for chaining.
 */
using System;

namespace BraceVisualConcept
{
    public interface IDataBlock : IViewElement
    {
        String Key { get; set; }
        IDataBlock SetTitle(String title);
        IDataBlock SetIcon(BraceIcons icon);
        IDataBlock SetIconColor(string color);
        IDataBlock SetValue(string value);
        IDataBlock SetValueTiny(string value);
        IDataBlock SetSubtitle(String subtitle);
        IDataBlock OnClick(Action handler);
    }
}
