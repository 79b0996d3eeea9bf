/*
 * Draws a menu tile as a card showing a font icon above a title, with a round badge for alert text
 * laid over its top-right corner. The badge's requested visibility is stored separately from
 * whether it is currently shown, because HideContent always hides it and ShowContent brings it
 * back only if it was requested. Taps on the card run the caller's action while the inherited
 * handler flag is enabled, and the setters return the button for chaining.
 */
using BraceUtils;
using Microsoft.Maui.Controls.Shapes;
using BraceVisualConcept;

namespace BraceGUI
{
    public class MenuButtonMaui : ViewElementMaui, IMenuButton
    {
        /// <summary>
        /// Remembers whether ShowAlert or HideAlert was called last, independent of the badge's
        /// current IsVisible.
        /// </summary>
        private bool alertVisible;

        private Label titleLabel;
        private Image logo;

        private Border alert;
        private Label alertLabel;

        private Border cardView;


        public MenuButtonMaui()
        {
            this.alertVisible = false;

            Padding = new Thickness(10);

            this.BackgroundColor = Colors.Transparent;

            // Outer 2x2 grid whose top-right cell is a fixed 40x40 slot for the badge, with the
            // other row and column taking the remaining space.
            Grid grid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition(new GridLength(1, GridUnitType.Star)),
                    new ColumnDefinition(new GridLength(40, GridUnitType.Absolute)),
                },
                RowDefinitions = 
                {
                    new RowDefinition(new GridLength(40, GridUnitType.Absolute)),
                    new RowDefinition(new GridLength(1, GridUnitType.Star)),
                }
            };

            this.Content = grid;

            this.cardView = GuiUtils.CreateCardView();

            Grid innerGrid = new Grid()
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition()
                },
                RowDefinitions =
                {
                    new RowDefinition(),
                    new RowDefinition(),
                }
            };

            this.cardView.Content = innerGrid;

            // Spanning both rows and columns makes the card fill the whole button, so the badge in
            // cell (1,0) is drawn on top of the card's corner.
            Grid.SetRowSpan(this.cardView, 2);
            Grid.SetColumnSpan(this.cardView, 2);

            // Added before the badge, so the badge renders above it.
            grid.Add(this.cardView);

            this.logo = new Image()
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Fill,
                Margin = new Thickness(0, 10, 0, 10)
            };
            innerGrid.Add(logo, 0, 0);

            this.titleLabel = GuiUtils.CreateBaseLabel(false, false, false);
            this.titleLabel.FontSize = Dimensions.MENU_BUTTON_FONT_SIZE;
            this.titleLabel.MaxLines = 2;
            this.titleLabel.HorizontalTextAlignment = TextAlignment.Center;
            this.titleLabel.HorizontalOptions = LayoutOptions.Fill;
            this.titleLabel.VerticalOptions = LayoutOptions.Center;
            this.titleLabel.Margin = new Thickness(10, 0);
            innerGrid.Add(titleLabel, 0, 1);

            // A corner radius of 40 on a 40x40 box rounds it fully into a circle-like badge; it
            // starts hidden.
            alert = new Border()
            {
                StrokeThickness = 0,
                Background = Color.FromArgb("#4d4d4d"),
                StrokeShape = new RoundRectangle()
                {
                    CornerRadius = new CornerRadius(40, 40, 40, 40)
                },
                HeightRequest = 40,
                WidthRequest = 40,
                IsVisible = false,
            };

            alertLabel = GuiUtils.CreateBaseLabel(true, false, false);
            alertLabel.HorizontalTextAlignment = TextAlignment.Center;
            alert.Content = alertLabel;
            grid.Add(alert, 1, 0);
        }
        
        public IMenuButton SetTitle(string title)
        {
            SemanticProperties.SetDescription(this, Localization.GetText(title) + " menu button");
            AutomationProperties.SetName(this, Localization.GetText(title) + " menu button");
            this.titleLabel.Text = Localization.GetText(title);
            return this;
        }

        public IMenuButton SetIcon(BraceIcons icon)
        {
            this.logo.Source = GuiUtils.CreateIcon(icon, Dimensions.MENU_BUTTON_ICON_SIZE);
            return this;
        }

        /// <summary>
        /// Sets the badge visible immediately, even if the button is currently in its hidden state.
        /// </summary>
        public IMenuButton ShowAlert()
        {
            this.alert.IsVisible = true;
            this.alertVisible = true;
            return this;
        }

        public IMenuButton HideAlert()
        {
            this.alert.IsVisible = false;
            this.alertVisible = false;
            return this;
        }

        public IMenuButton SetAlertText(string text)
        {
            this.alertLabel.Text = text;
            return this;
        }

        /// <summary>
        /// The recognizer is attached to the card, not the badge, and each call adds another one,
        /// so repeated calls stack actions.
        /// </summary>
        public IMenuButton OnClick(Action action)
        {
            TapGestureRecognizer tapArea = new TapGestureRecognizer();
            tapArea.Tapped += delegate
            {
                if (handlersEnabled) action.Invoke();
            };

            this.cardView.GestureRecognizers.Add(tapArea);

            return this;
        }

        /// <summary>
        /// The logo cast means SetIcon must have been called before showing; the badge reappears
        /// only when an alert was requested.
        /// </summary>
        public override void ShowContent()
        {
            base.ShowContent();
            titleLabel.TextColor = Color.FromArgb("#ffffff");
            ((FontImageSource)logo.Source).Color = Color.FromArgb("#ffffff");
            if(this.alertVisible) alert.IsVisible = true;
        }

        /// <summary>
        /// Hides the badge without touching alertVisible, so the alert state survives a hide and
        /// show cycle.
        /// </summary>
        public override void HideContent()
        {
            base.HideContent();
            titleLabel.TextColor = Color.FromArgb("#333333");
            ((FontImageSource)logo.Source).Color = Color.FromArgb("#333333");
            alert.IsVisible = false;
        }
    }
}
