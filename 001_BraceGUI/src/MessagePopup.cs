/*
 * Builds a bottom-sheet popup with a centered title over a message. The fluent AddTitle and
 * AddMessage set both from localization keys before Show slides the sheet open. The sheet covers
 * the whole page layout, and the action given to OnClosed runs only when the dimmed backdrop is
 * tapped.
 */
using BraceVisualConcept;

namespace BraceGUI;

public class MessagePopup : IMessagePopup
{
    private BottomSheet sheet;
    private Label title;
    private Label message;

    public MessagePopup(AbsoluteLayout pageLayout)
    {
        sheet = new BottomSheet(Dimensions.MESSAGE_POPUP_HEIGHT);
        sheet.CloseWhenTappedOutside = true;

        var layout = new VerticalStackLayout()
        {
            Padding = 15,
            Spacing = Dimensions.POPUP_SPACING,
        };
        sheet.SetContent(layout);

        title = GuiUtils.CreateBaseLabel(true, false);
        title.FontSize = Dimensions.POPUP_TITLE_FONT_SIZE;
        title.HorizontalTextAlignment = TextAlignment.Center;
        title.VerticalTextAlignment = TextAlignment.Center;
        // Long titles are held to a single line rather than wrapping.
        title.MaxLines = 1;
        layout.Add(title);

        message = GuiUtils.CreateBaseLabel(false, false);
        message.VerticalTextAlignment = TextAlignment.Center;
        layout.Add(message);

        pageLayout.SetLayoutBounds(sheet, new Rect(0, 1, 1, 1));
        pageLayout.SetLayoutFlags(sheet, AbsoluteLayoutFlags.All);
        pageLayout.Add(sheet);
    }

    public IMessagePopup AddTitle(string title)
    {
        this.title.Text = BraceUtils.Localization.GetText(title);
        return this;
    }

    public IMessagePopup AddMessage(string message)
    {
        this.message.Text = BraceUtils.Localization.GetText(message);
        return this;
    }

    public IMessagePopup Show()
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
