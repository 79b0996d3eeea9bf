#if ANDROID
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
#endif
using BraceUtils;
using BraceVisualConcept;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;
using Color = Microsoft.Maui.Graphics.Color;
using ITextInput = BraceVisualConcept.ITextInput;

namespace BraceGUI;

/// <summary>
/// Single-line form field: a small title, an Entry, and a 1-pixel line underneath that doubles as
/// the error indicator.
/// </summary>
public class TextInputMaui : FormElementMaui, ITextInput
{
    /////////////////////////////
    // Fields
    /////////////////////////////

    //  Visual fields
    private Label titleLabel;
    private Entry entry;
    private Label line;

    /////////////////////////////
    // Constructor
    /////////////////////////////

    public TextInputMaui()
    {
        StackLayout layout = new StackLayout { BackgroundColor = Colors.Transparent, Padding = new Thickness(5), Orientation = StackOrientation.Vertical };

        //  Title label
        titleLabel = GuiUtils.CreateBaseLabel(true, true, false);
        // Title is kept at 12 so it reads as a caption above the 16-point entry text.
        titleLabel.FontSize = 12;
        titleLabel.Padding = new Thickness(5, 0, 10, 0);
        titleLabel.HorizontalOptions = LayoutOptions.Fill;
        titleLabel.HorizontalTextAlignment = TextAlignment.Start;
        layout.Add(titleLabel);

        //  Entry
        entry = new Entry
        {
            FontSize = 16,
            MaxLength = 255,
            TextColor = Color.FromRgba("#ffffff"),
            PlaceholderColor = Color.FromArgb("#4d4d4d"),
            HorizontalOptions = LayoutOptions.Fill,
            VerticalTextAlignment = TextAlignment.Center,
            HeightRequest = Dimensions.ENTRY_HEIGHT,
            Margin = new Thickness(10, 0, 10, 5),
            Keyboard = Keyboard.Text
        };
        // Default MaxLength is 255 until SetLimit replaces it.
        layout.Add(entry);

        //  Line
        line = new Label { HeightRequest = 1, HorizontalOptions = LayoutOptions.Fill, BackgroundColor = Color.FromArgb("#4d4d4d") };
        // The underline is a Label with height 1 and a background colour; its colour changes with
        // the error and disabled states.
        layout.Add(line);

        Content = layout;
    }

    /////////////////////////////
    // Methods
    /////////////////////////////

    //  Enables display component customization
    public ITextInput SetTitle(string title)
    {
        SemanticProperties.SetDescription(this, Localization.GetText(title) + " entry");
        AutomationProperties.SetName(this, Localization.GetText(title) + " entry");
        titleLabel.Text = Localization.GetText(title);
        return this;
    }
    public ITextInput SetPlaceholder(string placeholder)
    {
        entry.Placeholder = Localization.GetText(placeholder);
        // The automation name uses the raw placeholder key, while the visible placeholder is
        // localized.
        AutomationProperties.SetName(entry, placeholder);
        return this;
    }
    public ITextInput SetText(string text)
    {
        entry.Text = text;
        return this;
    }
    
    //  Enables text constraints
    public ITextInput SetLimit(int limit)
    {
        // Appends the limit to the current placeholder, so call this after SetPlaceholder; calling
        // it twice appends the suffix twice, e.g. "Name (max. 20) (max. 20)".
        entry.MaxLength = limit; entry.Placeholder += " (max. " + limit.ToString() + ")";
        return this;
    }
    public ITextInput SetNumberTyping()
    {
        entry.Keyboard = Keyboard.Numeric;
        return this;
    }
    public ITextInput SetPasswordTyping()
    {
        entry.Keyboard = Keyboard.Plain; entry.IsPassword = true;
        return this;
    }
    public ITextInput RemoveInitialCapitalLetter()
    {
        // The Email keyboard is used because it does not capitalise the first letter; it also
        // replaces any numeric or password keyboard set before.
        entry.Keyboard = Keyboard.Email;
        return this;
    }

    //  Retrieves entry text
    public override object GetData()
    {
        base.GetData();
        // Returns the Entry text, which may be null if nothing was ever set.
        return entry.Text;
    }

    //  Enables error state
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

    //  Removes data stored in entry
    public override void ClearData()
    {
        base.ClearData();
        entry.Text = string.Empty;
    }

    //  Enables and disables entries behavior
    public override void ShowContent()
    {
        base.ShowContent();
        titleLabel.TextColor = Color.FromArgb("#ffffff");
        entry.TextColor = Color.FromArgb("#ffffff");
        entry.PlaceholderColor = Color.FromArgb("#4d4d4d");
        // InputTransparent stops touches reaching the entry, so HideContent makes it read-only
        // without changing IsEnabled.
        entry.InputTransparent = false;
        line.BackgroundColor = Color.FromArgb("#4d4d4d");
    }
    public override void HideContent()
    {
        base.HideContent();
        titleLabel.TextColor = Color.FromArgb("#333333");
        entry.TextColor = Color.FromArgb("#333333");
        entry.PlaceholderColor = Color.FromArgb("#333333");
        entry.InputTransparent = true;
        line.BackgroundColor = Color.FromArgb("#333333");
    }

    // Android

    public static void ModifyEntryStyle()
    {
        // Registers an Android handler mapping for every Entry in the app, not just this control,
        // so it should run once at startup before entries are created.
        EntryHandler.Mapper.AppendToMapping("BraceEntry", (handler, view) =>
        {
#if ANDROID
            handler.PlatformView.Background = null; // Elimina el fondo default
            handler.PlatformView.SetTextColor(new Android.Graphics.Color(Android.Graphics.Color.ParseColor("#ffffff"))); // Establece el color del texto a blanco
            // Removing the cursor drawable also hides the platform's default coloured cursor line.
            handler.PlatformView.TextCursorDrawable = null; // Elimina la línea azul del cursor
#endif
        });
    }
}
