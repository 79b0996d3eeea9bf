/*
 * Shows a three-wheel bottom sheet for picking a date, with day, month and year on wheels 0, 1 and
 * 2, each set to today. When the month or year wheel scrolls, the day wheel is rebuilt for that
 * month's length and reset to the first day.
 */
using BraceVisualConcept;
using Microsoft.Extensions.Primitives;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Controls.Shapes;

namespace BraceGUI;

public class DatePickerPopup
{
    private MultiWheelBottomSheet sheet;
    private List<string> yearsList;
    private List<string> monthsList;
    private List<string> daysList;

    public System.EventHandler<DateTime> DateSelected;

    public DatePickerPopup(AbsoluteLayout pageLayout)
    {
        sheet = new MultiWheelBottomSheet(3, 200);
        sheet.CloseWhenTappedOutside = true;

        yearsList = new List<string>();
        monthsList = new List<string>();
        daysList = new List<string>();

        for (int i = 1900; i <= 2100; i++)
        {
            yearsList.Add(i.ToString());
        }
        // Years run from 1900 to 2100, so the start index is the offset from 1900; for 2024 it is
        // 124.
        sheet.SetWheelValues(2, yearsList, DateTime.Today.Year - 1900);

        for (int i = 1; i <= 12; i++)
        {
            // Month names use the current culture's abbreviation, so the scroll handler maps a
            // name back to its month by its position in this list.
            monthsList.Add(new DateTime(2000, i, 1).ToString("MMM"));
        }
        sheet.SetWheelValues(1, monthsList, DateTime.Today.Month - 1);

        for (int i = 1; i <= DateTime.DaysInMonth(DateTime.Today.Year, DateTime.Today.Month); i++)
        {
            daysList.Add(i.ToString());
        }
        sheet.SetWheelValues(0, daysList, DateTime.Today.Day - 1);

        sheet.WheelScrolled += (sender, e) =>
        {
            // IndexOf plus one turns the shown name into a month number; the second entry gives 2,
            // and with 2024 DaysInMonth returns 29, so the day wheel then holds 1 to 29.
            int newMonth = monthsList.IndexOf(sheet.GetValues()[1]) + 1;
            int newYear = Convert.ToInt32(sheet.GetValues()[2]);

            // e is the index of the scrolled wheel; scrolling the day wheel itself leaves the
            // lists untouched.
            if (e == 1)
            {
                //reset days
                daysList = new List<string>();
                for (int i = 1; i <= DateTime.DaysInMonth(newYear, newMonth); i++)
                {
                    daysList.Add(i.ToString());
                }
                sheet.SetWheelValues(0, daysList, 0);
            }
            else if (e == 2)
            {
                daysList = new List<string>();
                for (int i = 1; i <= DateTime.DaysInMonth(newYear, newMonth); i++)
                {
                    daysList.Add(i.ToString());
                }
                sheet.SetWheelValues(0, daysList, 0);
            }
        };

        pageLayout.SetLayoutBounds(sheet, new Rect(0, 1, 1, 1));
        pageLayout.SetLayoutFlags(sheet, AbsoluteLayoutFlags.All);
        pageLayout.Add(sheet);
    }

    public void Show()
    {
        sheet.OpenBottomSheet();
    }
}
