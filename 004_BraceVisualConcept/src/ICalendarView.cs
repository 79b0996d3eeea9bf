/*
 * Declares a month calendar that marks dates with colored icons and reports the selected day as a
 * DateTime.
 */
using System;

namespace BraceVisualConcept
{
    public interface ICalendarView : IViewElement
    {
        ICalendarView SelectMonth(int month, int year);
        ICalendarView AddIcon(DateTime date, BraceIcons icon, string color);
        ICalendarView OnDaySelected(Action<DateTime> handler);
    }
}
