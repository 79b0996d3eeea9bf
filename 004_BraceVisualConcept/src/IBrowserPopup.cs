/*
 * Declares a popup whose ShowLink runs asynchronously and yields the popup.
 */
using System.Threading.Tasks;

namespace BraceVisualConcept
{
    public interface IBrowserPopup : IPopup
    {
        Task<IBrowserPopup> ShowLink(string link);
    }
}
