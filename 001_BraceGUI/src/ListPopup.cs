/*
 * Shows a bottom sheet of tappable buttons, one per display string, and reports the matching item
 * of a parallel list when one is tapped. SetList can be called again to replace the buttons. The
 * selection handler is read at tap time, so OnItemSelected may be set before or after the list. A
 * tap invokes the handler and then closes the sheet.
 */
using BraceVisualConcept;

namespace BraceGUI;

public class ListPopup<T> : IListPopup<T>
{
    private BottomSheet sheet;

    private List<T> list;
    private List<string> stringList;
    private List<Border> buttons;
    private Action<T> handler;

    private VerticalStackLayout stack;

    public ListPopup(AbsoluteLayout pageLayout)
    {
        sheet = new BottomSheet(Dimensions.LIST_POPUP_HEIGHT);
        sheet.CloseWhenTappedOutside = true;

        stack = new VerticalStackLayout()
        {
            Padding = 10,
            Spacing = Dimensions.POPUP_SPACING,
        };
        sheet.SetContent(stack);

        pageLayout.SetLayoutBounds(sheet, new Rect(0, 1, 1, 1));
        pageLayout.SetLayoutFlags(sheet, AbsoluteLayoutFlags.All);
        pageLayout.Add(sheet);
    }

    public IListPopup<T> SetList(List<T> list, List<string> stringList)
    {
        this.list = list;
        this.stringList = stringList;

        // Buttons from an earlier call are removed from the stack, so repeated SetList calls do
        // not pile up old options.
        if (buttons != null)
            foreach (var button in buttons)
                stack.Remove(button);

        buttons = new List<Border>();

        foreach (var item in stringList)
        {
            Border border = GuiUtils.CreatePopupButton(out Label label);
            border.HorizontalOptions = LayoutOptions.Fill;
            buttons.Add(border);

            // Unlike the other popups, these strings are shown as given, without localization.
            label.Text = item;

            var gesture = new TapGestureRecognizer();
            gesture.Tapped += (sender, e) =>
            {
                Border border = sender as Border;
                // Looks the tapped button itself up, so duplicate strings keep their own items.
                var index = buttons.IndexOf(border);
                // The button's position picks the item, so list needs an entry at every index of
                // stringList.
                handler?.Invoke(list[index]);
                sheet.CloseBottomSheet();
            };

            border.GestureRecognizers.Add(gesture);
        }

        foreach (var border in buttons)
            stack.Add(border);

        return this;
    }

    public IListPopup<T> OnItemSelected(Action<T> handler)
    {
        this.handler = handler;
        return this;
    }

    public IListPopup<T> Show()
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
