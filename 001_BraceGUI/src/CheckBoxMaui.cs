/*
 * Builds a form check box: a grid with the box in a fixed 50-wide first column and a wrapping
 * title in the second, and a thin divider line beneath. GetData reports the checked state, and
 * ClearData unchecks the box. The error and content states only recolor the title, the line and
 * the box; each override calls its base method first. HideContent dims all three parts to one dark
 * grey, and ShowContent restores white text, the green box and the grey line.
 */
using BraceUtils;
using BraceVisualConcept;
using ICheckBox = BraceVisualConcept.ICheckBox;

namespace BraceGUI
{
    public class CheckBoxMaui : FormElementMaui, ICheckBox
    {
        private Label titleLabel;
        /// <summary>
        /// This is a Label used as a 1-high bar; only its background color changes, to show error
        /// or dimmed state.
        /// </summary>
        private Label line;
        private CheckBox checkBox;

        public CheckBoxMaui()
        {
            var back = new StackLayout
            {
                Padding = new Thickness(5),
                BackgroundColor = Colors.Transparent,
                Orientation = StackOrientation.Vertical
            };

            // A single row with a minimum height of 50 keeps short titles level with the box,
            // while long titles can grow the row.
            var grid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition(new GridLength(50)),
                    new ColumnDefinition()
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition()
                },
                HorizontalOptions = LayoutOptions.Fill,
                MinimumHeightRequest = 50
            };

            back.Add(grid);

            // The bottom margin of 10 matches the bottom padding of the title, so both sit on the
            // same baseline area in the row.
            this.checkBox = new CheckBox()
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(10, 0, 10, 10),
                Color = Color.FromArgb("#00665a")
            };

            grid.Add(checkBox, 0, 0);

            this.titleLabel = GuiUtils.CreateBaseLabel();
            titleLabel.FontSize = 15;
            titleLabel.VerticalOptions = LayoutOptions.Fill;
            titleLabel.HorizontalOptions = LayoutOptions.Fill;
            titleLabel.HorizontalTextAlignment = TextAlignment.Start;
            // Up to 10 lines let long consent-style titles wrap instead of being cut after one
            // line.
            titleLabel.MaxLines = 10;
            titleLabel.Padding = new Thickness(10, 0, 10, 10);

            grid.Add(titleLabel, 1, 0);

            this.line = new Label()
            {
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.FromArgb("#4d4d4d")
            };

            back.Add(line);

            Content = back;
        }

        /// <summary>
        /// The title is a localization key. The accessibility text adds " check box", while the
        /// visible label shows only the localized text.
        /// </summary>
        public ICheckBox SetTitle(string title)
        {
            SemanticProperties.SetDescription(this, Localization.GetText(title) + " check box");
            AutomationProperties.SetName(this, Localization.GetText(title) + " check box");

            titleLabel.Text = Localization.GetText(title);
            return this;
        }

        /// <summary>
        /// The base call runs before the state is read, and the result is the checkbox state boxed
        /// as a bool.
        /// </summary>
        public override object GetData()
        {
            base.GetData();

            return checkBox.IsChecked;
        }

        /// <summary>
        /// The error state does not change the box color, only the title and line.
        /// </summary>
        public override void ShowError()
        {
            base.ShowError();

            titleLabel.TextColor = Color.FromArgb("#e63900");
            line.BackgroundColor = Color.FromArgb("#e63900");
        }

        /// <summary>
        /// This restores the same title and line colors that ShowContent uses, and leaves the box
        /// color untouched.
        /// </summary>
        public override void HideError()
        {
            base.HideError();

            titleLabel.TextColor = Color.FromArgb("#ffffff");
            line.BackgroundColor = Color.FromArgb("#4d4d4d");
        }

        public override void ClearData()
        {
            base.ClearData();

            checkBox.IsChecked = false;
        }

        public override void ShowContent()
        {
            base.ShowContent();

            titleLabel.TextColor = Color.FromArgb("#ffffff");
            checkBox.Color = Color.FromArgb("#00665a");
            line.BackgroundColor = Color.FromArgb("#4d4d4d");
        }

        /// <summary>
        /// Here dimming is done only through colors; the box's input state is not changed.
        /// </summary>
        public override void HideContent()
        {
            base.HideContent();

            titleLabel.TextColor = Color.FromArgb("#333333");
            checkBox.Color = Color.FromArgb("#333333");
            line.BackgroundColor = Color.FromArgb("#333333");
        }
    }
}
