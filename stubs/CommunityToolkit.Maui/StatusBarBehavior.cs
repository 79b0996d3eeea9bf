// Stand-in for CommunityToolkit.Maui (not served by NuGet here), written for this project: only the members the app uses.
namespace CommunityToolkit.Maui.Behaviors;

/// <summary>There is no status bar on the host; the colour is only kept.</summary>
public class StatusBarBehavior : Behavior<Page>
{
    public Color? StatusBarColor { get; set; }
}
