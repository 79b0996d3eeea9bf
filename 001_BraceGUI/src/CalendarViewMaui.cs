using System;
using System.Collections.Generic;
using System.Linq;
using BraceVisualConcept;
using BraceUtils;
using BraceServerInterface;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using static Microsoft.Maui.ApplicationModel.Permissions;
using Microsoft.Maui.Graphics;
#if ANDROID
using Resource = Microsoft.Maui.Resource;
using Microsoft.Maui.Platform;
#endif

namespace BraceGUI
{
    public class CalendarViewMaui : ViewElementMaui, ICalendarView
    {
        
        private List<DayView> dayViews;
        public class DayView : Border
        {
            private Label dayLabel;
            private Image icon;

            public DateTime Date { get; set; }

            public EventHandler<DateTime> Click { get; set; }

            public DayView()
            {
                SemanticProperties.SetDescription(this, "Day of month");
                StrokeThickness = 0;
                Background = Color.FromArgb("#404040");
                Padding = 5;
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle
                {
                    CornerRadius = 5
                };

                var stack = new AbsoluteLayout();
                Content = stack;

                dayLabel = GuiUtils.CreateBaseLabel(false, false, false);
                dayLabel.VerticalTextAlignment = TextAlignment.Center;
                dayLabel.HorizontalTextAlignment = TextAlignment.Center;
                dayLabel.FontSize = 12;
                stack.Add(dayLabel);
                stack.SetLayoutBounds(dayLabel, new Rect(1, 0, Dimensions.CALENDAR_DAY_LABEL_SIZE, Dimensions.CALENDAR_DAY_LABEL_SIZE));
                stack.SetLayoutFlags(dayLabel, AbsoluteLayoutFlags.PositionProportional);

                icon = new Image();
                stack.Add(icon);
                stack.SetLayoutBounds(icon, new Rect(.5, .5, .6, .5));
                stack.SetLayoutFlags(icon, AbsoluteLayoutFlags.All);
                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += (s, e) =>
                {
                    if (this.IsVisible)
                    {
                        Click?.Invoke(this, this.Date);
                    }
                };
                GestureRecognizers.Add(tapGestureRecognizer);             
            }
            public void SetDay(DateTime dt)
            {
                this.Date = dt;
                dayLabel.Text = dt.Day.ToString();
            }

            public void SetIcon(BraceIcons icon, string color)
            {
                this.icon.Source = GuiUtils.CreateIcon(icon, Dimensions.CALENDAR_DAY_ICON_SIZE);
                ((FontImageSource)this.icon.Source).Color = Color.FromArgb(color);
                this.icon.IsVisible = true;
            }
            public void Clear()
            {
                this.icon.IsVisible = false;
            }
        }
        public CalendarViewMaui()
        {
            SemanticProperties.SetDescription(this, "Calendar");
            AutomationProperties.SetName(this, "Calendar");
            BackgroundColor = Colors.Transparent;
            VerticalStackLayout stack = new VerticalStackLayout();
            stack.Spacing = 5;
            Content = stack;


            Grid daysBar = new Grid()
            {
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { }
                },
                ColumnDefinitions = new ColumnDefinitionCollection()            
            };
            daysBar.HorizontalOptions = LayoutOptions.Fill;
            daysBar.HeightRequest = Dimensions.CALENDAR_DAYS_ROW_HEIGHT;
            stack.Add(daysBar);

            string[] days =
            {
                Localization.GetText("CalendarPage.mon"),
                Localization.GetText("CalendarPage.tue"),
                Localization.GetText("CalendarPage.wed"),
                Localization.GetText("CalendarPage.thu"),
                Localization.GetText("CalendarPage.fri"),
                Localization.GetText("CalendarPage.sat"),
                Localization.GetText("CalendarPage.sun")
            };
            int i = 0;
            foreach (string d in days)
            {
                var label = GuiUtils.CreateBaseLabel(false,false,false);
                label.HorizontalTextAlignment = TextAlignment.Center;
                label.VerticalTextAlignment = TextAlignment.Center;
                label.HorizontalOptions = LayoutOptions.Center;
                label.VerticalOptions = LayoutOptions.Center;
                label.Text = d;
                daysBar.ColumnDefinitions.Add(new ColumnDefinition { });
                daysBar.Add(label, i, 0);
                i++;
            }
            dayViews = new List<DayView>();
            for (int j = 0; j < 6; j++)
            {

                var row = new Grid
                {
                    HeightRequest = 100,
                    HorizontalOptions = LayoutOptions.Fill,
                    ColumnDefinitions = new ColumnDefinitionCollection(),
                    RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition { }
                    },
                    ColumnSpacing = 5
                };
                stack.Add(row);
                for (int k = 0; k < 7; k++)
                {
                    var day = new DayView
                    {
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Fill
                    };
                    row.AddColumnDefinition(new ColumnDefinition { });
                    dayViews.Add(day);
                    row.Add(day, k, 0);
                }
            }

        }


        public ICalendarView SelectMonth(int month, int year)
        {
            foreach (var dv in this.dayViews)
            {
                dv.IsVisible = false;
                dv.Clear();
            }
            DateTime dt = new DateTime(year, month, 1);
            int col = 0;
            switch (dt.DayOfWeek)
            {
                case DayOfWeek.Sunday:
                    col = 6;
                    break;
                default:
                    col = Convert.ToInt32(dt.DayOfWeek) - 1;
                    break;
            }
            while (dt.Month == month)
            {
                if(dt.CompareTo(AppInstance.Instance.SelectedTeam.StartDate) >= 0 && dt.CompareTo(AppInstance.Instance.SelectedTeam.StartDate.AddMonths(11)) <= 0)
                {
                    this.dayViews[col].IsVisible = true;
                    this.dayViews[col].SetDay(dt);
                } else
                {
                    this.dayViews[col].SetDay(new DateTime());
                }
                dt = dt.AddDays(1);
                col++;
            }


            return this;
        }

        public ICalendarView AddIcon(DateTime date, BraceIcons icon, string color)
        {
            foreach (var dv in this.dayViews)
            {
                if(dv.Date.Equals(date))
                {
                    dv.SetIcon(icon, color);
                }
            }
            return this;
        }

        public ICalendarView OnDaySelected(Action<DateTime> handler)
        {
            foreach (var dv in this.dayViews)
            {
                dv.Click += (s, e) =>
                {
                    if (handlersEnabled)
                    {
                        handler(e);
                    }
                };
            }
            return this;
        }
    }
}
