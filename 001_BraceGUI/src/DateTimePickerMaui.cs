using BraceUtils;
using BraceVisualConcept;

namespace BraceGUI
{
    public class DateTimePickerMaui : FormElementMaui, IDateTimePicker
    {
        private Label titleLabel;
        private Label line;
        private DatePicker datePicker;
        private TimePicker timePicker;
        private Boolean datePickering;

        public DateTimePickerMaui(AbsoluteLayout pageLayout)
        {
            var back = new StackLayout()
            {
                Padding = new Thickness(5),
                BackgroundColor = Colors.Transparent,
                Orientation = StackOrientation.Vertical
            };

            this.titleLabel = GuiUtils.CreateBaseLabel();

            titleLabel.Padding = new Thickness(5, 0, 10, 0);
            titleLabel.FontSize = 12;
            titleLabel.HorizontalOptions = LayoutOptions.Fill;
            titleLabel.HorizontalTextAlignment = TextAlignment.Start;

            back.Add(titleLabel);

            var flow = new AbsoluteLayout()
            {
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.Fill,
                Padding = new Thickness(10, 0, 10, 5)
            };
            back.Add(flow);

            datePicker = new DatePicker();
            datePicker.FontSize = 16;

            flow.SetLayoutBounds(datePicker, new Rect(0, 0, 1, 1));
            flow.SetLayoutFlags(datePicker, Microsoft.Maui.Layouts.AbsoluteLayoutFlags.SizeProportional);
            flow.Add(datePicker);

            timePicker = new TimePicker();
            timePicker.FontSize = 16;

            flow.SetLayoutBounds(timePicker, new Rect(0, 0, 1, 1));
            flow.SetLayoutFlags(timePicker, Microsoft.Maui.Layouts.AbsoluteLayoutFlags.SizeProportional);
            flow.Add(timePicker);

            this.line = new Label()
            {
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.FromArgb("#4d4d4d")
            };

            back.Add(line);

            Content = back;

            datePicker.IsVisible = false;
            datePicker.InputTransparent = true;
            timePicker.IsVisible = false;
            timePicker.InputTransparent = true;
        }

        public IDateTimePicker SetTitle(string title)
        {
            SemanticProperties.SetDescription(this, Localization.GetText(title) + " date picker");
            AutomationProperties.SetName(this, Localization.GetText(title) + " date picker");

            titleLabel.Text = Localization.GetText(title);
            return this;
        }

        public IDateTimePicker SetDateTime(DateTime dateTime)
        {
            datePicker.Date = dateTime;
            timePicker.Time = new TimeSpan(dateTime.Hour, dateTime.Minute, dateTime.Second);

            return this;
        }

        public IDateTimePicker SetDatePickering()
        {
            datePickering = true;

            datePicker.IsVisible = true;
            datePicker.InputTransparent = false;
            timePicker.IsVisible = false;
            timePicker.InputTransparent = true;

            return this;
        }

        public IDateTimePicker SetTimePickering()
        {
            datePickering = false;

            datePicker.IsVisible = false;
            datePicker.InputTransparent = true;
            timePicker.IsVisible = true;
            timePicker.InputTransparent = false;

            return this;
        }

        public override object GetData()
        {
            base.GetData();

            if (datePickering)
                return this.datePicker.Date;
            else
            {
                TimeSpan timeSpan = this.timePicker.Time ?? TimeSpan.Zero;
                DateTime baseDateTime = DateTime.Today;
                baseDateTime = baseDateTime.AddHours(timeSpan.Hours);

                return baseDateTime.AddMinutes(timeSpan.Minutes);
            }
        }

        public override void ShowError()
        {
            base.ShowError();

            titleLabel.TextColor = Color.FromArgb("#e63900");
            line.BackgroundColor = Color.FromArgb("#e63900");
        }

        public override void HideError()
        {
            base.HideError();

            titleLabel.TextColor = Color.FromArgb("#ffffff");
            line.BackgroundColor = Color.FromArgb("#4d4d4d");
        }

        public override void ClearData()
        {
            base.ClearData();


        }

        public override void ShowContent()
        {
            base.ShowContent();

            titleLabel.TextColor = Color.FromArgb("#ffffff");
            datePicker.InputTransparent = false;
            timePicker.InputTransparent = false;
            line.BackgroundColor = Color.FromArgb("#4d4d4d");
        }

        public override void HideContent()
        {
            base.HideContent();

            titleLabel.TextColor = Color.FromArgb("#333333");
            datePicker.InputTransparent = true;
            timePicker.InputTransparent = true;
            line.BackgroundColor = Color.FromArgb("#333333");
        }

        public static void ModifyDatePickerStyle()
        {
            Microsoft.Maui.Handlers.DatePickerHandler.Mapper.AppendToMapping("BraceDatePicker", (handler, view) =>
            {
#if ANDROID
                handler.PlatformView.SetBackground(null);

                handler.PlatformView.SetTextColor(new Android.Graphics.Color(Android.Graphics.Color.ParseColor("#ffffff")));

#endif
            });
        }

        public static void ModifyTimePickerStyle()
        {
            Microsoft.Maui.Handlers.TimePickerHandler.Mapper.AppendToMapping("BraceDatePicker", (handler, view) =>
            {
#if ANDROID
                handler.PlatformView.SetBackground(null);

                handler.PlatformView.SetTextColor(new Android.Graphics.Color(Android.Graphics.Color.ParseColor("#ffffff")));

#endif
            });
        }
    }
}
