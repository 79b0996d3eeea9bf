/*
 * Builds a titled section: a header row with an icon and a label, above a card whose vertical
 * stack holds child elements. The constructor builds the layout once. SetTitle, SetIcon and
 * AddChild then fill it, and each returns the same block so calls can chain. ShowContent and
 * HideContent run the base behavior, then switch the header between white and dim grey. The icon
 * is recolored only once SetIcon has given it a source.
 */
using BraceUtils;
using BraceVisualConcept;
using Microsoft.Maui.Controls;
using System.Collections.Generic;
using Color = Microsoft.Maui.Graphics.Color;

namespace BraceGUI;

public class SectionBlockMaui : ViewElementMaui, ISectionBlock
{
    /////////////////////////////
    // Fields
    /////////////////////////////

    //  Title display
    private Image icon;
    private Label title;
    private List<IViewElement> children;

    private Border cardView;
    private VerticalStackLayout contentStack;

    /////////////////////////////
    // Constructor
    /////////////////////////////

    public SectionBlockMaui()
    {
        StackLayout layout = new StackLayout { BackgroundColor = Colors.Transparent, Orientation = StackOrientation.Vertical };

        //  Title
        FlexLayout titleLayout = new FlexLayout
        {
            HeightRequest = Dimensions.SECTION_TITLE_HEIGHT,
            Margin = new Thickness(5, 10),
            Direction = Microsoft.Maui.Layouts.FlexDirection.Row,
            HorizontalOptions = LayoutOptions.Fill,
        };
        icon = new Image { Margin = new Thickness(0, 0, 5, 0) };
        title = GuiUtils.CreateBaseLabel(true, false, false);
        title.HorizontalOptions = LayoutOptions.Fill;
        titleLayout.Add(icon);
        titleLayout.Add(title);
        // A grow factor of 1 lets the title take all row width left after the icon, so long titles
        // push right rather than overlap.
        titleLayout.SetGrow(title, 1);
        layout.Add(titleLayout);

        //  Card and content
        cardView = GuiUtils.CreateCardView();
        contentStack = new VerticalStackLayout();
        cardView.Content = contentStack;

        children = new List<IViewElement>();
        layout.Add(cardView);

        // The header row sits above the card because both are added to one vertical stack in that
        // order.
        Content = layout;
    }

    /////////////////////////////
    // Methods
    /////////////////////////////

    //  Sectionas elements management
    public ISectionBlock SetTitle(string title)
    {
        // The description and automation name add " section" to the localized title, so a title
        // localized as "Profile" is announced as "Profile section".
        SemanticProperties.SetDescription(this, Localization.GetText(title) + " section");
        AutomationProperties.SetName(this, Localization.GetText(title) + " section");
        this.title.Text = Localization.GetText(title);
        return this;
    }
    public ISectionBlock SetIcon(BraceIcons icon)
    {
        this.icon.Source = GuiUtils.CreateIcon(icon, Dimensions.SECTION_LOGO_SIZE);
        return this;
    }
    public ISectionBlock AddChild(IViewElement child)
    {
        children.Add(child);
        // Children are stacked in the card in call order and stretched to its full width.
        contentStack.Add(child as ViewElementMaui);
        (child as ViewElementMaui).HorizontalOptions = LayoutOptions.Fill;
        return this;
    }

    //  Enables and disables section behavior
    public override void ShowContent()
    {
        base.ShowContent();
        title.TextColor = Color.FromArgb("#ffffff");
        if (icon.Source != null)
        {
            (icon.Source as FontImageSource).Color = Color.FromArgb("#ffffff");
        }
    }
    public override void HideContent()
    {
        base.HideContent();
        title.TextColor = Color.FromArgb("#333333");
        if (icon.Source != null)
        {
            (icon.Source as FontImageSource).Color = Color.FromArgb("#333333");
        }
    }
}
