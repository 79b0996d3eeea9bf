// Stand-in for CommunityToolkit.Maui (not served by NuGet here), written for this project: only the members the app uses.
using System.Runtime.CompilerServices;
using LayoutAlignment = Microsoft.Maui.Primitives.LayoutAlignment;

namespace CommunityToolkit.Maui.Views;

public class Popup : Element
{
    internal Page? Page;

    public View? Content { get; set; }
    public LayoutAlignment VerticalOptions { get; set; } = LayoutAlignment.Center;
    public LayoutAlignment HorizontalOptions { get; set; } = LayoutAlignment.Center;
    public Size Size { get; set; }
    public Color? Color { get; set; }
    public bool CanBeDismissedByTappingOutsideOfPopup { get; set; } = true;

    /// <summary>Takes the popup off the open list of its page.</summary>
    public void Close(object? result = null)
    {
        if (Page != null)
            PopupExtensions.OpenPopups.GetOrCreateValue(Page).Remove(this);
        Page = null;
    }
}

public static class PopupExtensions
{
    internal static readonly ConditionalWeakTable<Page, List<Popup>> OpenPopups = new();

    /// <summary>Puts the popup on the page's open list, where a host finds it.</summary>
    public static void ShowPopup(this Page page, Popup popup)
    {
        popup.Page = page;
        OpenPopups.GetOrCreateValue(page).Add(popup);
    }

    /// <summary>The popups shown on the page and not closed yet, oldest first.</summary>
    public static IReadOnlyList<Popup> GetOpenPopups(Page page)
        => OpenPopups.GetOrCreateValue(page).ToList();
}
