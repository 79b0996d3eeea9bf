/*
 * Builds a bottom-sheet popup that shows a document icon above one localized message. The
 * constructor creates the sheet and attaches it to the page, AddMessage fills in the text and Show
 * slides it open. The action given to OnClosed runs only on a tap outside the sheet, since nothing
 * else in the popup closes it.
 */
using BraceVisualConcept;
using System.Security.Principal;

namespace BraceGUI;

public class InfoPopup : IInfoPopup
{
    private BottomSheet sheet;
    private Label message;

    public InfoPopup(AbsoluteLayout pageLayout)
    {
        sheet = new BottomSheet(Dimensions.INFO_POPUP_HEIGHT);
        sheet.CloseWhenTappedOutside = true;

        var layout = new VerticalStackLayout()
        {
            Padding = 15,
            Spacing = Dimensions.POPUP_SPACING,
        };
        sheet.SetContent(layout);

        var img = new Image()
        {
            Source = GuiUtils.CreateIcon(BraceIcons.fa_file_text_o, 40),
            HorizontalOptions = LayoutOptions.Center
        };
        layout.Add(img);

        message = GuiUtils.CreateBaseLabel(false, false);
        message.VerticalTextAlignment = TextAlignment.Center;
        layout.Add(message);

        pageLayout.SetLayoutBounds(sheet, new Rect(0, 1, 1, 1));
        pageLayout.SetLayoutFlags(sheet, AbsoluteLayoutFlags.All);
        pageLayout.Add(sheet);
    }

    public IInfoPopup AddMessage(string message)
    {
        // The argument is a localization key, not display text.
        this.message.Text = BraceUtils.Localization.GetText(message);
        return this;
    }

    public IInfoPopup Show()
    {
        sheet.OpenBottomSheet();
        return this;
    }

    public IPopup OnClosed(Action action)
    {
        sheet.OnCancel = action;
        return this;
    }
}
