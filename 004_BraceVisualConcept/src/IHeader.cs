/*
 * Declares a page header with title, subtitle, round image or icon, corner icons and filters; each
 * setter returns the header for chaining.
 */
using System;

namespace BraceVisualConcept
{
    public interface IHeader : IViewElement
    {
        IHeader AddTitle(string title);
        IHeader SetTitle(string title);
        IHeader AddSubtitle(string title);
        IHeader SetSubtitle(string title);
        /// <summary>
        /// AddRoundImage takes both image bytes and an icon, while SetRoundImage and SetRoundIcon
        /// each take only one of them.
        /// </summary>
        IHeader AddRoundImage(byte[] image, BraceIcons icon);
        IHeader SetRoundImage(byte[] image);
        IHeader SetRoundIcon(BraceIcons icon);
        IHeader AddFilter<T>(IToolbarFilter<T> filter);
        IHeader AddTopLeftIcon(BraceIcons icon, Action onClick);
        IHeader AddTopRightIcon(BraceIcons icon, Action onClick);
    }
}
