/*
 * Shows and hides one non-dismissable loading spinner popup on a MAUI page. A lazily created
 * shared instance holds the target page, the current popup and a shown flag. SetPage must run
 * before Show, which opens a popup only when none is flagged shown; Hide clears the flag and
 * closes it.
 */
using BraceVisualConcept;
using CommunityToolkit.Maui.Views;
using Exception = System.Exception;

namespace BraceGUI;

public class MauiLoadingPopup : ILoadingPopup
{
    private Page page;
    private SpinnerPopup spinner;
    /// <summary>
    /// Keeps repeated Show calls from opening a second popup until Hide resets it.
    /// </summary>
    private bool spinnerShown;

    private static MauiLoadingPopup _instance;

    /// <summary>
    /// Created on first read; the setter can replace or clear the shared instance.
    /// </summary>
    public static MauiLoadingPopup Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MauiLoadingPopup();
            }

            return _instance;
        }
        set => _instance = value;
    }

    private MauiLoadingPopup()
    {
        spinnerShown = false;
    }

  public void SetPage(Page page)
  {
    this.page = page;
  }

  public ILoadingPopup Show()
    {
        if (!spinnerShown)
        {
            spinner = new SpinnerPopup();
            spinner.CanBeDismissedByTappingOutsideOfPopup = false;
            spinnerShown = true;
            page.ShowPopup(spinner);
        }

        return this;
    }

    public ILoadingPopup Hide()
    {
        spinnerShown = false;
        try
        {
            // If Show never ran, spinner is null; this and any closing exception are caught, so
            // Hide still returns.
            spinner.Close(null);
        }
        catch (Exception e)
        {
        }

        return this;
    }

    public IPopup OnClosed(Action action)
    {
        return this;
    }

    class SpinnerPopup : Popup
    {
        public SpinnerPopup()
        {
            var stack = new VerticalStackLayout();

            var indicator = new ActivityIndicator
            {
                IsRunning = true,
                Color = Color.FromArgb("#00665a"),
                HeightRequest = Dimensions.SPINNER_SIZE,
                WidthRequest = Dimensions.SPINNER_SIZE
            };

            stack.Add(indicator);
            Content = stack;
            // Pins the popup to the bottom-right corner.
            VerticalOptions = Microsoft.Maui.Primitives.LayoutAlignment.End;
            HorizontalOptions = Microsoft.Maui.Primitives.LayoutAlignment.End;
            Size = new Size(Dimensions.SPINNER_SIZE, Dimensions.SPINNER_SIZE);
            Color = Colors.Transparent;
        }
    }
}
