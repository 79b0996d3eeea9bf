using BraceUtils;
using BraceVisualConcept;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Handlers;
using Color = Microsoft.Maui.Graphics.Color;

namespace BraceGUI;

/// <summary>
/// Multi-line form field: a small title, a 140-high Editor, and an underline line used for error
/// and disabled states.
/// </summary>
public class TextEditorMaui : FormElementMaui, ITextEditor
{
    /////////////////////////////
    // Fields
    /////////////////////////////

    //  Visual components
    private Editor editor;
    private Label titleLabel;
    private Label line;

    /////////////////////////////
    // Constructor
    /////////////////////////////

    public TextEditorMaui()
    {
        StackLayout layout = new StackLayout { BackgroundColor = Colors.Transparent, Padding = new Thickness(5), Orientation = StackOrientation.Vertical };

        //  Title label
        titleLabel = GuiUtils.CreateBaseLabel(true, true, false);
        titleLabel.FontSize = 12;
        titleLabel.Padding = new Thickness(5, 0, 10, 0);
        titleLabel.HorizontalOptions = LayoutOptions.Fill;
        titleLabel.HorizontalTextAlignment = TextAlignment.Start;
        layout.Add(titleLabel);

        //  Editor
        editor = new Editor
        {
            FontSize = 16,
            MaxLength = 255,
            TextColor = Color.FromRgba("#ffffff"),
            PlaceholderColor = Color.FromArgb("#4d4d4d"),
            HorizontalOptions = LayoutOptions.Fill,
            HeightRequest = Dimensions.EDITOR_HEIGHT,
            Margin = new Thickness(10, 0, 10, 5),
            Keyboard = Keyboard.Text
        };
        // Default MaxLength is 255 until SetLimit replaces it.
        layout.Add(editor);

        //  Line
        line = new Label { HeightRequest = 1, HorizontalOptions = LayoutOptions.Fill, BackgroundColor = Color.FromArgb("#4d4d4d") };
        layout.Add(line);

        Content = layout;
    }

    /////////////////////////////
    // Methods
    /////////////////////////////

    //  Enables component initialization methods
    public ITextEditor SetTitle(string title)
    {
        SemanticProperties.SetDescription(this, Localization.GetText(title) + " text editor");
        AutomationProperties.SetName(this, Localization.GetText(title) + " text editor");
        titleLabel.Text = Localization.GetText(title);
        return this;
    }
    public ITextEditor SetPlaceholder(string placeholder)
    {
        // The automation name gets the raw placeholder key, while the visible placeholder is
        // localized.
        AutomationProperties.SetName(editor, placeholder);
        editor.Placeholder = Localization.GetText(placeholder);
        return this;
    }
    public ITextEditor SetText(string text)
    {
        editor.Text = text;
        return this;
    }

    //  Enables text constraint methods
    public ITextEditor SetLimit(int limit)
    {
        // Appends the limit to the existing placeholder, so SetPlaceholder must come first;
        // repeated calls stack the suffix.
        editor.MaxLength = limit; editor.Placeholder += " (max. " + limit.ToString() + ")";
        return this;
    }

    //  Enables getting data from the container
    public override object GetData()
    {
        base.GetData();
        // Returns the Editor text, possibly null if never set.
        return editor.Text;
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

    //  Delete data in text editor
    public override void ClearData()
    {
        base.ClearData();
        editor.Text = string.Empty;
    }

    //  Enables and disables text editor behaviors
    public override void ShowContent()
    {
        base.ShowContent();
        titleLabel.TextColor = Color.FromArgb("#ffffff");
        editor.TextColor = Color.FromArgb("#ffffff");
        editor.PlaceholderColor = Color.FromArgb("#4d4d4d");
        editor.InputTransparent = false;
        line.BackgroundColor = Color.FromArgb("#4d4d4d");
    }
    public override void HideContent()
    {
        base.HideContent();
        titleLabel.TextColor = Color.FromArgb("#333333");
        editor.TextColor = Color.FromArgb("#333333");
        editor.PlaceholderColor = Color.FromArgb("#333333");
        // InputTransparent blocks touch input while the content is greyed out.
        editor.InputTransparent = true;
        line.BackgroundColor = Color.FromArgb("#333333");
    }

    // Android

    public static void ModifyEditorStyle()
    {
        // The Android mapping applies to every Editor in the app and should be registered once at
        // startup.
        EditorHandler.Mapper.AppendToMapping("BraceEditor", (handler, view) =>
        {
#if ANDROID
            handler.PlatformView.Background = null; // Elimina el fondo default
            handler.PlatformView.SetTextColor(new Android.Graphics.Color(Android.Graphics.Color.ParseColor("#ffffff"))); // Establece el color del texto a blanco
            handler.PlatformView.TextCursorDrawable = null; // Elimina la línea azul del cursor
#endif
        });
    }
}
