/*
 * Wraps one bold, single-line, 60-unit-tall Label on a green background as a tappable bottom
 * button, with its text looked up through Localization. The setters return the same instance so
 * calls can be chained, and ShowContent/HideContent switch the text between white and dark grey.
 */
using BraceUtils;
using BraceVisualConcept;

namespace BraceGUI
{
    public class BottomButtonMaui : ViewElementMaui, IBottomButton
    {
        Label button;
        
        public BottomButtonMaui()
        {
            SemanticProperties.SetDescription(this, "Bottom button");
            AutomationProperties.SetName(this, "Bottom button");

            button = new Label
            {
                BackgroundColor = Color.FromArgb("#004d44"),
                TextColor = Color.FromArgb("#ffffff"),
                HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                MaxLines = 1,
                FontAttributes = FontAttributes.Bold,
                FontAutoScalingEnabled = true,
                HeightRequest = 60,
                HorizontalOptions = LayoutOptions.Fill,
                Padding = new Thickness(Dimensions.BOTTOM_BUTTON_PADDING_HORIZONTAL,0)
            };
                
            Content = button;
        }

        public IBottomButton SetTitle(String title)
        {
            button.Text = Localization.GetText(title);
            
            return this;
        }
        
        /// <summary>
        /// Each call adds another recognizer, so several handlers all fire on one tap. The
        /// handlersEnabled flag is read at tap time, not at registration, so a later
        /// DisableHandlers still silences handlers that were added earlier.
        /// </summary>
        public IBottomButton OnButtonClick(Action handler)
        {
            var tapGestureRecognizer = new TapGestureRecognizer();

            tapGestureRecognizer.Tapped += (sender, e) =>
            {
                if (handlersEnabled)
                {
                    handler.Invoke();
                }
            };

            button.GestureRecognizers.Add(tapGestureRecognizer);
            
            return this;
        }

        public override void ShowContent()
        {
            base.ShowContent();
            button.TextColor = Color.FromArgb("#ffffff");
        }

        public override void HideContent()
        {
            base.HideContent();
            button.TextColor = Color.FromArgb("#333333");
        }
    }
}
