/*
 * Declares asynchronous navigation to pages by Type, backward moves by step counts, and queries on
 * page history.
 */
using System;
using System.Threading.Tasks;

namespace BraceVisualConcept
{
    public interface INavigator
    {
        Task GoToPage(Type t);
        Task GoBack(UInt32 steps = 1);
        Task GoBackToNewPage(Type t, UInt32 steps = 0);
        bool NoPreviousPages();
        int PreviousPagesNumber();
    }
}
