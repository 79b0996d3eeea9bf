/*
 * Shows a month calendar for the selected team, marking each day with an icon picked from the
 * event code that AppInstance reports for it. The user can change month through a toolbar filter
 * or open a single day. DefinePage wires the calendar and the filter. FetchData then picks a
 * starting day clamped to the team's season, fills the filter with twelve months and draws that
 * month. RefetchData redraws the month of AppInstance.Instance.SelectedDay. Because selecting a
 * day writes SelectedDay before navigating, the day page and a later refetch read the same shared
 * value.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BraceUtils;
using BraceServerInterface;
using System.Globalization;

namespace BraceVisualConcept
{
    public class CalendarPage : BasePage
    {
        protected override string PageName { get { return "TeamMenu.calendar"; } }
        private IToolbarFilter<DateTime>? monthFilter;
        private ICalendarView? calendar;

        public CalendarPage(ViewElementCreator creator, INavigator navigator, Platforms platform) : base(creator, navigator, platform) { }

        protected override void DefinePage()
        {
            base.DefinePage();
            // Tapping a day stores it as the shared selected day first, so DayEventsPage and a
            // later RefetchData both see it. The navigation is wrapped in
            // EnterOnPending/ExitFromPending.
            calendar = AddViewElement<ICalendarView>().OnDaySelected(async (dt) =>
            {
                AppInstance.Instance.SelectedDay = dt;
                EnterOnPending(2);
                await Navigator.GoToPage(typeof(DayEventsPage));
                ExitFromPending();
            });
            // Picking a month keeps the filter value, the calendar view and the day icons on the
            // same month. Each dt here is the first of a month, because FetchData builds every
            // list entry that way.
            monthFilter = AddViewElement<IToolbarFilter<DateTime>>()
                .AddTitle("CalendarPage.month").OnItemSelected((dt) =>
                {
                    monthFilter?.SetValue(dt);
                    calendar.SelectMonth(dt.Month, dt.Year);
                    ShowDetails(dt.Month, dt.Year);
                });
            toolbar?.AddFilter<DateTime>(monthFilter);
        }

        protected override async Task FetchData()
        {
            await base.FetchData();

            // Starts from today but clamps it into the team's StartDate..EndDate range. A season
            // that has not begun opens on its first day, and one that has ended opens on its last.
            // With no team, today is kept.
            var dt = DateTime.Today;
            var team = AppInstance.Instance.SelectedTeam;
            if (team != null)
            {
                if (dt.CompareTo(team.StartDate) < 0)
                    dt = team.StartDate;
                else if (dt.CompareTo(team.EndDate) > 0)
                    dt = team.EndDate;
            }
            AppInstance.Instance.SelectedDay = dt;

            calendar?.SelectMonth(dt.Month, dt.Year);
            List<DateTime> listValues = new List<DateTime>();
            List<string> listText = new List<string>();
            // Builds 12 monthly entries from the first of the season's start month, or of this
            // month when no team is selected.
            for (int i = 0; i < 12; i++)
            {
                listValues.Add((AppInstance.Instance.SelectedTeam == null ? new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1) : new DateTime(AppInstance.Instance.SelectedTeam.StartDate.Year, AppInstance.Instance.SelectedTeam.StartDate.Month, 1)).AddMonths(i));
                listText.Add(listValues[i].ToString("MMMM", CultureInfo.CurrentUICulture));
            }
            // The filter value is set to the first of dt's month so it has the same form as the
            // entries built above, which are all firsts of months.
            monthFilter?.SetList(listValues, listText)
                .SetValue(new DateTime(dt.Year, dt.Month, 1));
            ShowDetails(dt.Month, dt.Year);
        }

        protected override async Task RefetchData()
        {
            await base.RefetchData();
            calendar?.SelectMonth(AppInstance.Instance.SelectedDay.Month, AppInstance.Instance.SelectedDay.Year);
            ShowDetails(AppInstance.Instance.SelectedDay.Month, AppInstance.Instance.SelectedDay.Year);
        }

        /// <summary>
        /// Walks forward from the 1st and returns at the first date that falls outside the month.
        /// Thirty-two steps cover the longest month; for a 30-day month, i = 30 lands on the next
        /// month's 1st and ends the walk.
        /// </summary>
        private void ShowDetails(int month, int year)
        {
            var firstDate = new DateTime(year, month, 1);
            for (int i = 0; i < 32; i++)
            {
                var date = firstDate.AddDays(i);
                if (date.Month != month) return;
                var eventCode = AppInstance.Instance.ReadEventsOnTheDay(date);
                // Codes 1 to 3 and 4 to 6 use the same three icons in two colours, and 7 to 9 each
                // have their own icon. Any other code, including 0, adds no icon for that day.
                switch (eventCode)
                {
                    case 1:
                        calendar?.AddIcon(date, BraceIcons.fa_home, "#D4AF37");
                        break;
                    case 2:
                        calendar?.AddIcon(date, BraceIcons.fa_plane, "#D4AF37");
                        break;
                    case 3:
                        calendar?.AddIcon(date, BraceIcons.fa_earth_europe, "#D4AF37");
                        break;
                    case 4:
                        calendar?.AddIcon(date, BraceIcons.fa_home, "#C0C0C0");
                        break;
                    case 5:
                        calendar?.AddIcon(date, BraceIcons.fa_plane, "#C0C0C0");
                        break;
                    case 6:
                        calendar?.AddIcon(date, BraceIcons.fa_earth_europe, "#C0C0C0");
                        break;
                    case 7:
                        calendar?.AddIcon(date, BraceIcons.fa_dumbbell, "#cd7f32");
                        break;
                    case 8:
                        calendar?.AddIcon(date, BraceIcons.fa_cake_candles, "#FFC0CB");
                        break;
                    case 9:
                        calendar?.AddIcon(date, BraceIcons.fa_thumbtack, "#FFFFFF");
                        break;
                }
            }
        }
    }
}
