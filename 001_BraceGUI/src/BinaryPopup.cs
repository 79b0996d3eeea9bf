/*
 * Builds a bottom-sheet popup with a confirm button and a red cancel button over a page's absolute
 * layout. The constructor creates and places the sheet. The fluent setters fill the button texts
 * from localization keys and attach handlers, and Show slides the sheet open. Cancel and confirm
 * both close the sheet, but the action given to OnClosed runs only when the dimmed area outside
 * the sheet is tapped.
 */
using BraceVisualConcept;

namespace BraceGUI;

public class BinaryPopup : IBinaryPopup
{
    private BottomSheet sheet;
    private Label okButton;
    private Border okBorder;
    private Label cancelButton;
    private Border cancelBorder;

    public BinaryPopup(AbsoluteLayout pageLayout)
    {
        sheet = new BottomSheet(Dimensions.BINARY_POPUP_HEIGHT);
        sheet.CloseWhenTappedOutside = true;

        var layout = new VerticalStackLayout()
        {
            Padding = 10,
            Spacing = Dimensions.POPUP_SPACING,
        };
        sheet.SetContent(layout);

        okBorder = GuiUtils.CreatePopupButton(out okButton);
        layout.Add(okBorder);

        cancelBorder = GuiUtils.CreatePopupButton(out cancelButton);
        cancelBorder.BackgroundColor = Color.FromArgb("#e63900");
        layout.Add(cancelBorder);

        // Cancel gets a default localized label, while the confirm label stays empty until
        // SetOkMessage is called.
        cancelButton.Text = BraceUtils.Localization.GetText("Common.cancel");

        var gesture = new TapGestureRecognizer();
        gesture.Tapped += (sender, e) => sheet.CloseBottomSheet();
        cancelBorder.GestureRecognizers.Add(gesture);

        // Proportional bounds with width and height 1 make the sheet cover the whole page, so its
        // dimmed backdrop can catch outside taps.
        pageLayout.SetLayoutBounds(sheet, new Rect(0, 1, 1, 1));
        pageLayout.SetLayoutFlags(sheet, AbsoluteLayoutFlags.All);
        pageLayout.Add(sheet);
    }

    public IBinaryPopup SetOkMessage(string message)
    {
        okButton.Text = BraceUtils.Localization.GetText(message);
        return this;
    }

    public IBinaryPopup SetCancelMessage(string message)
    {
        cancelButton.Text = BraceUtils.Localization.GetText(message);
        return this;
    }

    public IBinaryPopup Show()
    {
        sheet.OpenBottomSheet();
        return this;
    }

    public IBinaryPopup OnOkClicked(Action handler)
    {
        // Each call adds another recognizer, so calling this twice runs both handlers on one tap;
        // the handler runs before the close animation starts.
        var gesture = new TapGestureRecognizer();
        gesture.Tapped += (sender, e) =>
        {
            handler();
            sheet.CloseBottomSheet();
        };
        okBorder.GestureRecognizers.Add(gesture);

        return this;
    }

    public IPopup OnClosed(Action action)
    {
        sheet.OnCancel = action;
        return this;
    }
}
