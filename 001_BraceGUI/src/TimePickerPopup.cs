/*
 * Shows a two-wheel bottom sheet for hours and minutes, each starting at the current time.
 */
using BraceVisualConcept;

namespace BraceGUI;

public class TimePickerPopup
{
    private MultiWheelBottomSheet sheet;

    private List<string> hoursList;
    private List<string> minutesList;

    public System.EventHandler<DateTime> TimeSelected;

    public TimePickerPopup(AbsoluteLayout pageLayout)
    {
        sheet = new MultiWheelBottomSheet(2);
        sheet.CloseWhenTappedOutside = true;

        hoursList = new List<string>();
        minutesList = new List<string>();

        for (int i = 0; i <= 23; i++)
        {
            // Two-digit formatting gives 00 to 23; because the list starts at 0, the current hour
            // is also its index, so 9 selects 09.
            hoursList.Add(i.ToString("00"));
        }
        sheet.SetWheelValues(0, hoursList, DateTime.Now.Hour);

        for (int i = 0; i <= 59; i++)
        {
            minutesList.Add(i.ToString("00"));
        }
        // Minutes follow the same rule: the list index equals the minute value, from 0 to 59.
        sheet.SetWheelValues(1, minutesList, DateTime.Now.Minute);

        pageLayout.SetLayoutBounds(sheet, new Rect(0, 1, 1, 1));
        pageLayout.SetLayoutFlags(sheet, AbsoluteLayoutFlags.All);
        pageLayout.Add(sheet);
    }
    public void Show()
    {
        sheet.OpenBottomSheet();
    }
}
