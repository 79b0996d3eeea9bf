#if ANDROID
using Android.Text.Method;
#endif
using BraceUtils;
using BraceVisualConcept;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;
using Color = Microsoft.Maui.Graphics.Color;
using Colors = Microsoft.Maui.Graphics.Colors;

namespace BraceGUI;

/// <summary>
/// Pick-from-list field: tapping the label opens a ListPopup of items; the chosen item is shown
/// using the matching display string.
/// </summary>
public class SelectorMaui<T> : FormElementMaui, ISelector<T>
{
    /////////////////////////////
    // Fields
    /////////////////////////////

    //  Visual fields
    private Label titleLabel;
    private Label selectLabel;
    private Label line;

    //  Selection fields
    private List<T> list;
    /// <summary>
    /// Must be parallel to list: stringList[i] is the text shown for list[i].
    /// </summary>
    private List<string> stringList;
    /// <summary>
    /// -1 means nothing selected; GetData then returns null.
    /// </summary>
    private int selectedIndex;
    /// <summary>
    /// Kept so the label can revert to it when the value is cleared or not found.
    /// </summary>
    private string placeholder;

    //  Pop-up component
    private ListPopup<T> popup;

    /////////////////////////////
    // Constructor
    /////////////////////////////

    public SelectorMaui(AbsoluteLayout pageLayout)
    {
        StackLayout layout = new StackLayout { BackgroundColor = Colors.Transparent, Padding = new Thickness(5), Orientation = StackOrientation.Vertical };

        //  Title label
        titleLabel = GuiUtils.CreateBaseLabel(true, true, false);
        titleLabel.Padding = new Thickness(5, 0, 10, 0);
        titleLabel.FontSize = 12;
        titleLabel.HorizontalOptions = LayoutOptions.Fill;
        titleLabel.HorizontalTextAlignment = TextAlignment.Start;
        layout.Add(titleLabel);

        //  Selection feild
        selectLabel = GuiUtils.CreateBaseLabel(false, false, false);
        selectLabel.TextColor = Color.FromArgb("#4d4d4d");
        selectLabel.HeightRequest = 50;
        selectLabel.Padding = new Thickness(10, 0, 10, 5);
        selectLabel.HorizontalOptions = LayoutOptions.Fill;
        layout.Add(selectLabel);

        //  Line
        line = new Label { HeightRequest = 1, HorizontalOptions = LayoutOptions.Fill, BackgroundColor = Color.FromArgb("#4d4d4d") };
        layout.Add(line);

        Content = layout;

        //  Default index - nothing selected
        selectedIndex = -1;

        //  Pop-up construction
        popup = new ListPopup<T>(pageLayout);
        // Popup selection routes through SetValue, so the label updates before any action added
        // later with OnItemSelected.
        popup.OnItemSelected((item) =>
        {
            SetValue(item);
        });

        //  Popup interaction is tapping over the label
        TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
        tapGestureRecognizer.Tapped += (obj, e) =>
        {
            // Taps are ignored while handlers are disabled, so a greyed-out selector does not open
            // the popup.
            if(handlersEnabled)
            {
                popup.Show();
            }
        };
        selectLabel.GestureRecognizers.Add(tapGestureRecognizer);
    }

    /////////////////////////////
    // Methods
    /////////////////////////////

    //  Enables component customization
    public ISelector<T> SetTitle(string title)
    {
        SemanticProperties.SetDescription(this, Localization.GetText(title) + " selector");
        AutomationProperties.SetName(this, Localization.GetText(title) + " selector");
        titleLabel.Text = Localization.GetText(title);
        return this;
    }
    public ISelector<T> SetPlaceholder(string placeholder)
    {
        this.placeholder = Localization.GetText(placeholder);
        selectLabel.Text = Localization.GetText(placeholder);
        return this;
    }
    /// <summary>
    /// The two lists must have equal length and matching order; the popup receives the same pair.
    /// </summary>
    public ISelector<T> SetList(List<T> list, List<string> stringList)
    {
        this.list = list;
        this.stringList = stringList;
        popup.SetList(list, stringList);
        return this;
    }
    public ISelector<T> OnItemSelected(Action<T> action)
    {
        // Adds a new action to fill fields when popup finish
        popup.OnItemSelected(action);
        return this;
    }

    //  Enables behavior methods
    public ISelector<T> SetValue(T value)
    {
        //  Looks for the value in the list. When search is succesful, updates the placeholder
        selectedIndex = -1;
        // SetList must be called before SetValue, or list is null and this throws. The first equal
        // item wins when duplicates exist, and a null item in the list throws on Equals.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].Equals(value))
            {
                selectedIndex = i;
                selectLabel.TextColor = Color.FromArgb("#ffffff");
                selectLabel.Text = stringList[i];
                return this;
            }
        }

        //  If data no longer exists, shows placholder again
        selectLabel.TextColor = Color.FromArgb("#4d4d4d");
        selectLabel.Text = placeholder;
        return this;
    }
    public override object GetData()
    {
        base.GetData();
        if (selectedIndex == -1) { return null; }
        // Returns the item at the stored index, so replacing the list via SetList without a new
        // SetValue can return a different item or go out of range.
        return list[selectedIndex];
    }

    //  Enables error behavior
    public override void ShowError()
    {
        base.ShowError();
        titleLabel.TextColor = Color.FromArgb("#e63900");
        line.BackgroundColor = Color.FromArgb("#e63900");
    }
    public override void HideError()
    {
        base.HideError();
        titleLabel.TextColor = Color.FromArgb("#ffffff");
        line.BackgroundColor = Color.FromArgb("#4d4d4d");
    }
    public override void ClearData()
    {
        base.ClearData();
        selectLabel.TextColor = Color.FromArgb("#4d4d4d");
        selectLabel.Text = placeholder;
        selectedIndex = -1;
    }

    //  Enables and disables selector behavior
    public override void ShowContent()
    {
        base.ShowContent();
        titleLabel.TextColor = Color.FromArgb("#ffffff");
        // Placeholder text stays dimmed when nothing is selected; a chosen value is shown in
        // white.
        if (selectedIndex == -1)
        {
            selectLabel.TextColor = Color.FromArgb("#4d4d4d");
        }
            
        else 
        {
            selectLabel.TextColor = Color.FromArgb("#ffffff");
        }
        line.BackgroundColor = Color.FromArgb("#4d4d4d");
    }
    public override void HideContent()
    {
        base.HideContent();
        titleLabel.TextColor = Color.FromArgb("#333333");
        selectLabel.TextColor = Color.FromArgb("#333333");
        line.BackgroundColor = Color.FromArgb("#333333");
    }
}
