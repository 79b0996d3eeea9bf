// Stand-in for the phone (Android and MAUI's platform layer), written for this project: the screen, as text.
using System.Globalization;
using System.Reflection;
using System.Text;
using BraceGUI;
using BraceVisualConcept;
using CommunityToolkit.Maui.Views;

namespace MauiHost;

/// <summary>Something on the screen that can be tapped or typed into.</summary>
sealed record Target(string Kind, View View);

/// <summary>
/// Prints the top page: `== PageName`, then its visible elements in tree order, what can be
/// tapped or typed into as `[N] kind text`, plain labels as `  text`. What a popup covers is not
/// printed: an open toolkit popup (of any page of the window) or a visible BottomSheet is the
/// only thing that takes touches, so only it is printed.
/// </summary>
sealed class Screen
{
    static readonly FieldInfo PageField = typeof(MauiPage).GetField("page", BindingFlags.NonPublic | BindingFlags.Instance);
    static readonly MethodInfo SendTappedMethod = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.NonPublic | BindingFlags.Instance);
    static Dictionary<string, string> iconNames;

    readonly StringBuilder text = new();
    public readonly List<Target> Targets = new();

    public override string ToString() => text.ToString();

    public static Screen Print(Window window)
    {
        var screen = new Screen();
        var stack = window?.Page?.Navigation.NavigationStack;
        var top = stack?.LastOrDefault();
        var page = top is MauiPage ? PageField.GetValue(top) as BasePage : null;
        screen.text.Append("== ").Append(page?.GetType().Name ?? top?.GetType().Name ?? "?").Append('\n');

        var popups = stack?.SelectMany(PopupExtensions.GetOpenPopups).ToList() ?? new List<Popup>();
        if (popups.Count > 0)
            foreach (var popup in popups)
                screen.Walk(popup.Content, true, false);
        else if (top is ContentPage content)
        {
            var sheet = Sheets(content.Content).LastOrDefault(s => s.IsVisible);
            screen.Walk(sheet ?? content.Content, true, false);
        }
        return screen;
    }

    static IEnumerable<BottomSheet> Sheets(Element e) => e is BottomSheet sheet
        ? new[] { sheet }
        : Children(e).SelectMany(Sheets);

    static IEnumerable<Element> Children(Element e) => e switch
    {
        Layout layout => layout.Cast<Element>(),
        ScrollView scroll => One(scroll.Content),
        ContentView view => One(view.Content),
        Border border => One(border.Content),
        ContentPage page => One(page.Content),
        _ => Enumerable.Empty<Element>()
    };

    static IEnumerable<Element> One(Element e) => e == null ? Enumerable.Empty<Element>() : new[] { e };

    public static bool Tappable(Element e) => e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

    /// <summary>Raises every tap recognizer of the view, as a finger does.</summary>
    public static void Tap(View view)
    {
        foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
            SendTappedMethod.Invoke(tap, new object[] { view, null });
    }

    void Walk(Element e, bool touchable, bool labelsTaken)
    {
        if (e is not VisualElement ve || !ve.IsVisible)
            return;
        if (ve.InputTransparent || !ve.IsEnabled)
            touchable = false;

        switch (e)
        {
            case Entry entry:
                Add("entry", entry, touchable, string.IsNullOrEmpty(entry.Text) ? entry.Placeholder : entry.IsPassword ? new string('*', entry.Text.Length) : entry.Text);
                return;
            case Editor editor:
                Add("editor", editor, touchable, string.IsNullOrEmpty(editor.Text) ? editor.Placeholder : editor.Text);
                return;
            case CheckBox check:
                Add("check", check, touchable, check.IsChecked ? "[x]" : "[ ]");
                return;
            case DatePicker date:
                Add("date", date, touchable, date.Date is DateTime d ? d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : "");
                return;
            case TimePicker time:
                Add("time", time, touchable, time.Time is TimeSpan t ? t.ToString(@"hh\:mm", CultureInfo.InvariantCulture) : "");
                return;
            case Picker picker:
                Add("picker", picker, touchable, picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : picker.Title);
                return;
            case Button button:
                Add("button", button, touchable, button.Text);
                return;
            case ImageButton image:
                Add("button", image, touchable, Describe(image));
                return;
            case ActivityIndicator spinner:
                if (spinner.IsRunning)
                    Line("(loading)");
                return;
        }

        if (touchable && Tappable(e))
        {
            Add("tap", (View)e, true, TapText((View)e));
            labelsTaken = true;
        }
        else if (e is Label label && !labelsTaken)
            Line(Text(label));

        foreach (var child in Children(e))
            Walk(child, touchable, labelsTaken);
    }

    void Add(string kind, View view, bool touchable, string what)
    {
        what = Flat(what);
        if (!touchable)
        {
            Line(what);
            return;
        }
        Targets.Add(new Target(kind, view));
        text.Append('[').Append(Targets.Count).Append("] ").Append(kind);
        if (what.Length > 0)
            text.Append(' ').Append(what);
        text.Append('\n');
    }

    void Line(string what)
    {
        what = Flat(what);
        if (what.Length > 0)
            text.Append("  ").Append(what).Append('\n');
    }

    static string Flat(string s) => string.Join(' ', (s ?? "").Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim())).Trim();

    static string Text(Label label) => label.FormattedText != null && string.IsNullOrEmpty(label.Text)
        ? string.Concat(label.FormattedText.Spans.Select(s => s.Text))
        : label.Text;

    /// <summary>
    /// The labels inside the tappable view; without any, the names of the icons inside it, its
    /// own or inner accessibility description, or the nearest one above it.
    /// </summary>
    static string TapText(View view)
    {
        var labels = string.Join(' ', Inside(view).OfType<Label>().Select(l => Flat(Text(l))).Where(t => t.Length > 0));
        if (labels.Length > 0)
            return labels;
        var icons = string.Join(' ', Inside(view).OfType<Image>().Select(i => IconName(i.Source)).Where(n => n != null));
        if (icons.Length > 0)
            return icons;
        var description = Inside(view).Select(Description).FirstOrDefault(d => !string.IsNullOrEmpty(d));
        for (Element up = view.Parent; description == null && up != null; up = up.Parent)
            description = Description(up);
        return description ?? "";
    }

    static string Describe(View view) => Description(view) ?? IconName((view as ImageButton)?.Source) ?? "";

    static string Description(Element e) => e is BindableObject b
        ? NullIfEmpty(SemanticProperties.GetDescription(b)) ?? NullIfEmpty(AutomationProperties.GetName(b))
        : null;

    static string NullIfEmpty(string s) => string.IsNullOrEmpty(s) ? null : s;

    /// <summary>The visible elements inside the view (itself first), not entering other tappable views.</summary>
    static IEnumerable<Element> Inside(View view)
    {
        var found = new List<Element>();
        void Visit(Element e, bool root)
        {
            if (e is not VisualElement ve || !ve.IsVisible || (!root && Tappable(e)))
                return;
            found.Add(e);
            foreach (var child in Children(e))
                Visit(child, false);
        }
        Visit(view, true);
        return found;
    }

    /// <summary>The app's name of a font icon (BraceIcons); names sharing a glyph are joined with '/'.</summary>
    static string IconName(ImageSource source)
    {
        if (source is not FontImageSource font)
            return null;
        if (iconNames == null)
        {
            iconNames = new Dictionary<string, string>();
            foreach (var group in Enum.GetValues<BraceIcons>().GroupBy(i => Key(GuiUtils.CreateIcon(i, 10))))
                iconNames[group.Key] = string.Join('/', group);
        }
        return iconNames.GetValueOrDefault(Key(font));
    }

    static string Key(FontImageSource font) => font.FontFamily + "|" + font.Glyph;
}
