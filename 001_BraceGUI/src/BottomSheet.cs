/*
 * Provides the sliding panel the popups share: a full-size grid whose star-sized top row is a
 * half-transparent black backdrop and whose fixed-height bottom row holds a rounded panel with a
 * content scroll view laid over it. Both the panel and the scroll view start shifted down by the
 * row height, out of view. OpenBottomSheet shows the grid, slides them up and fades it in, and
 * CloseBottomSheet reverses this and then hides the grid. A tap on the backdrop closes the sheet
 * and calls OnCancel only when CloseWhenTappedOutside is set.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls.Shapes;

namespace BraceGUI;

public class BottomSheet : Grid
{
    protected ScrollView scrollView;
    private Border layout;

    private double height;
    public bool CloseWhenTappedOutside { get; set; }
    public System.Action OnCancel { get; set; }

    public BottomSheet(double height = -1)
    {
        SemanticProperties.SetDescription(this, "Popup background");
        AutomationProperties.SetName(this, "Popup background");

        // -1 means no height was given; both it and any value above the maximum fall back to
        // BOTTOM_SHEET_MAX_HEIGHT.
        if (height == -1 || height > Dimensions.BOTTOM_SHEET_MAX_HEIGHT)
            this.height = Dimensions.BOTTOM_SHEET_MAX_HEIGHT;
        else
            this.height = height;

		ZIndex = 1000;

        BackgroundColor = Colors.Black.WithAlpha(0.5f);
        VerticalOptions = LayoutOptions.Fill;
        HorizontalOptions = LayoutOptions.Fill;
        AddRowDefinition(new RowDefinition());
        AddRowDefinition(new RowDefinition() { Height = new GridLength(this.height) });
        AddColumnDefinition(new ColumnDefinition());

        // An empty label fills the top row so that taps on the backdrop have something to land on.
        var blurContainer = new Label()
        {
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill
        };
        TapGestureRecognizer gestureRecognizer = new TapGestureRecognizer();
        gestureRecognizer.Tapped += (obj, e) =>
        {
            if (CloseWhenTappedOutside)
            {
                OnCancel?.Invoke();
                CloseBottomSheet();
            }
        };
        blurContainer.GestureRecognizers.Add(gestureRecognizer);

        this.Add(blurContainer, 0, 0);

		// The rounded-top border is the panel background; translating it by the row height pushes
		// it just past the bottom of its row until the sheet is opened.
		layout = new Border()
        {
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
            BackgroundColor = Color.FromArgb("#333333"),
            Padding = new Thickness(Dimensions.BOTTOM_SHEET_HORIZONTAL_PADDING, Dimensions.BOTTOM_SHEET_VERTICAL_PADDING),
            StrokeShape = new RoundRectangle()
            {
                CornerRadius = new CornerRadius(Dimensions.BOTTOM_SHEET_CORNER_RADIUS, Dimensions.BOTTOM_SHEET_CORNER_RADIUS, 0, 0)
            },
            StrokeThickness = 0,
            TranslationY = this.height
        };

        this.Add(layout, 0, 1);
        SemanticProperties.SetDescription(layout, "Popup");
        AutomationProperties.SetName(layout, "Popup");

        scrollView = new ScrollView()
        {
            Margin = new Thickness(0, 10, 0, 0),
            Orientation = ScrollOrientation.Vertical,
            TranslationY = this.height
        };

        // The scroll view shares the border's cell instead of being its child, so both animations
        // must move it in step with the border.
        this.Add(scrollView, 0, 1);
        SemanticProperties.SetDescription(scrollView, "Scroll view");
        AutomationProperties.SetName(scrollView, "Scroll view");

        InputTransparent = false;
        IsVisible = false;
        // Outside taps are ignored by default; each popup sets this to true after construction.
        CloseWhenTappedOutside = false;
    }

    public void SetContent(View view)
    {
        scrollView.Content = view;
    }

    public async void OpenBottomSheet()
    {
        InputTransparent = false;
        IsVisible = true;
        Task t1 = layout.TranslateTo(0, 0, 500, Easing.SinInOut);
        Task t2 = scrollView.TranslateTo(0, 0, 500, Easing.SinInOut);
        Task t3 = this.FadeTo(1, 500, Easing.SinInOut);

        await Task.WhenAll(t1, t2, t3);
    }

    public async void CloseBottomSheet()
    {
        Task t1 = layout.TranslateTo(0, height, 500, Easing.SinInOut);
        Task t2 = scrollView.TranslateTo(0, height, 500, Easing.SinInOut);
        Task t3 = this.FadeTo(0, 500, Easing.SinInOut);

        // The grid is hidden only after all three 500 ms animations finish, so the slide-down and
        // fade stay visible first.
        await Task.WhenAll(t1, t2, t3);

        InputTransparent = false;
        IsVisible = false;
    }
}
