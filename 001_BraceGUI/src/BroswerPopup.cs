/*
 * Opens a link in the system's preferred browser rather than in a sheet; a malformed link or a
 * failed launch is caught and ignored, and OnClosed never stores its action.
 */
using BraceVisualConcept;
using Microsoft.Maui.ApplicationModel;
using System.Runtime;

namespace BraceGUI;

public class BroswerPopup : IBrowserPopup
{
    public async Task<IBrowserPopup> ShowLink(string link)
    {
        try
        {
            Uri uri = new Uri(link);
            await Browser.Default.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
        }
        catch (Exception)
        {
        }

        return this;
    }

    public IPopup OnClosed(Action action)
    {
        return this;
    }
}
