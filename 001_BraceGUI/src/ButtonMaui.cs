/*
 * Builds a rounded, tappable button as a view element. The constructor picks one of two visual
 * styles and nests a centred label inside a bordered shape. SetTitle fills the label with
 * localized text and accessibility names, and OnClick attaches tap handling. Both return the same
 * instance, so calls can be chained.
 */
using BraceUtils;
using BraceVisualConcept;
using IButton = BraceVisualConcept.IButton;
using System;

namespace BraceGUI
{
    public class ButtonMaui : ViewElementMaui, IButton
    {
        /// <summary>
        /// The visible rounded shape, which is also where taps are caught, so the outer padding of
        /// 10 around it does not trigger the action.
        /// </summary>
        private Border button;
        private Label lbl;

        /// <summary>
        /// When login is true, the button gets a darker fill, a fixed 150 minimum width, the login
        /// height constant, a margin on the top only and a 14-point label. When it is false, it
        /// uses the shared width and height constants with a margin of 10 above and below.
        /// </summary>
        public ButtonMaui(bool login)
        {
            Padding = new Thickness(10);
            BackgroundColor = Colors.Transparent;

            if (login)
            {
                this.button = new Border
                {
                    BackgroundColor = Color.FromArgb("#004d44"),
                    MinimumWidthRequest = 150,
                    HeightRequest = Dimensions.LOGIN_BUTTON_HEIGHT,
                    Margin = new Thickness(0, 10, 0, 0),
                    Padding = new Thickness(15, 0),
                    HorizontalOptions = LayoutOptions.Center,
                    StrokeShape = new RoundRectangle
                    {
                        CornerRadius = new CornerRadius(Dimensions.BUTTON_CORNER_RADIO)
                    },
                    StrokeThickness = 0,
                };

                this.lbl = GuiUtils.CreateBaseLabel();
                lbl.FontSize = 14;
                lbl.HorizontalTextAlignment = TextAlignment.Center;
                lbl.VerticalTextAlignment = TextAlignment.Center;
                button.Content = lbl;
            }
            else
            {
                this.button = new Border
                {
                    BackgroundColor = Color.FromArgb("#00665a"),
                    MinimumWidthRequest = Dimensions.BUTTON_MIN_WIDTH,
                    HeightRequest = Dimensions.BUTTON_HEIGHT,
                    Margin = new Thickness(0, 10),
                    Padding = new Thickness(15, 0),
                    HorizontalOptions = LayoutOptions.Center,
                    StrokeShape = new RoundRectangle
                    {
                        CornerRadius = new CornerRadius(Dimensions.BUTTON_CORNER_RADIO)
                    },
                    StrokeThickness = 0,
                };

                this.lbl = GuiUtils.CreateBaseLabel();
                lbl.HorizontalTextAlignment = TextAlignment.Center;
                lbl.VerticalTextAlignment = TextAlignment.Center;
                button.Content = lbl;
            }

            // Only the border goes into Content; the label reaches the screen through the border.
            Content = button;
        }

        /// <summary>
        /// The title is a localization key. It is looked up for each of its three uses, and only
        /// the screen-reader description and automation name get the " button" suffix.
        /// </summary>
        public IButton SetTitle(string title)
        {
            SemanticProperties.SetDescription(this, Localization.GetText(title) + " button");
            AutomationProperties.SetName(this, Localization.GetText(title) + " button");

            lbl.Text = Localization.GetText(title);

            return this;
        }

        /// <summary>
        /// Each call adds another recognizer, so calling OnClick twice runs both actions on one
        /// tap. handlersEnabled is read when the tap happens, so later changes to it take effect on
        /// recognizers that are already attached.
        /// </summary>
        public IButton OnClick(Action action)
        {
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (s, e) =>
            {
                if (handlersEnabled)
                    action();
            };

            button.GestureRecognizers.Add(tapGestureRecognizer);

            return this;
        }
    }
}
