/*
 * Builds a tile that stacks a title, a font icon, a value and a subtitle inside a card, configured
 * through chained setters that each return the tile. Show and hide states recolour every text and
 * the icon and fade the card, so the icon colour chosen by the caller is kept in a field and put
 * back when the tile is shown again. Taps are routed through the card and only reach the caller's
 * action while the handler flag inherited from ViewElementMaui is on.
 */
using BraceUtils;
using BraceVisualConcept;

namespace BraceGUI
{
    public class DataBlockMaui : ViewElementMaui, IDataBlock
    {
        private Label titleLabel;
        private Label valueLabel;
        private Label subtitleLabel;
        private Image icon;

        /// <summary>
        /// Holds the icon colour that ShowContent restores, because HideContent paints over the
        /// icon source's own colour.
        /// </summary>
        private Color iconColor;

        public string Key { get; set; }

        public DataBlockMaui() : base()
        {
            WidthRequest = Dimensions.DATA_BLOCK_WIDTH;
            HeightRequest = Dimensions.DATA_BLOCK_HEIGHT;
            
            // Horizontal padding spaces adjacent tiles apart, since DataSectionMaui lines them up
            // side by side.
            Padding = new Thickness(5, 0);
            
            BackgroundColor = Colors.Transparent;

            Border border = GuiUtils.CreateCardView();
            border.HorizontalOptions = LayoutOptions.Fill;
            // The border is the view's Content, and OnClick, ShowContent and HideContent all rely
            // on casting Content back to Border.
            Content = border;

            // Row heights are star units, so the four rows split the fixed tile height in
            // proportion to the four dimension constants rather than taking absolute sizes.
            Grid grid = new Grid
            {
                Padding = new Thickness(5, 0),
                ColumnDefinitions =
                {
                    new ColumnDefinition(),
                },
                RowDefinitions = new RowDefinitionCollection()
                {
                    new RowDefinition(new GridLength(Dimensions.DATA_BLOCK_TITLE_HEIGHT, GridUnitType.Star)),
                    new RowDefinition(new GridLength(Dimensions.DATA_BLOCK_LOGO_HEIGHT, GridUnitType.Star)),
                    new RowDefinition(new GridLength(Dimensions.DATA_BLOCK_VALUE_HEIGHT, GridUnitType.Star)),
                    new RowDefinition(new GridLength(Dimensions.DATA_BLOCK_SUBTITLE_HEIGHT, GridUnitType.Star)),
                }
            };

            border.Content = grid;

            this.titleLabel = GuiUtils.CreateBaseLabel(true, false, false);
            this.titleLabel.FontSize = Dimensions.DATA_BLOCK_TITLE_FONT_SIZE;
            this.titleLabel.HorizontalTextAlignment = TextAlignment.Center;
            this.titleLabel.HorizontalOptions = LayoutOptions.Fill;
            this.titleLabel.VerticalOptions = LayoutOptions.Fill;
            // Titles can wrap to a second line before being cut off.
            this.titleLabel.MaxLines = 2;

            grid.Add(titleLabel, 0, 0);

            this.icon = new Image
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 15, 0, 5)
            };

            grid.Add(icon, 0, 1);

            this.valueLabel = GuiUtils.CreateBaseLabel(false, false, false);
            this.valueLabel.FontSize = Dimensions.DATA_BLOCK_VALUE_FONT_SIZE;
            this.valueLabel.HorizontalTextAlignment = TextAlignment.Center;
            this.valueLabel.HorizontalOptions = LayoutOptions.Fill;
            this.valueLabel.VerticalOptions = LayoutOptions.Fill;
            grid.Add(valueLabel, 0, 2);

            this.subtitleLabel = GuiUtils.CreateBaseLabel(false, false, false);
            this.subtitleLabel.FontSize = Dimensions.DATA_BLOCK_SUBTITLE_FONT_SIZE;
            this.subtitleLabel.HorizontalTextAlignment = TextAlignment.Center;
            this.subtitleLabel.HorizontalOptions = LayoutOptions.Fill;
            this.subtitleLabel.VerticalOptions = LayoutOptions.Fill;
            grid.Add(this.subtitleLabel, 0, 3);
        }

        public IDataBlock SetTitle(string title)
        {
            SemanticProperties.SetDescription(this, Localization.GetText(title) + " block");
            AutomationProperties.SetName(this, Localization.GetText(title) + " block");
            this.titleLabel.Text = Localization.GetText(title);
            return this;
        }

        public IDataBlock SetIcon(BraceIcons icon)
        {
            // SetIcon replaces the image source and resets iconColor, so any earlier SetIconColor
            // is lost and must be called again after it.
            this.icon.Source = GuiUtils.CreateIcon(icon, Dimensions.DATA_BLOCK_LOGO_FONT_SIZE);
            this.iconColor = Color.FromArgb("#ffffff");
            return this;
        }

        /// <summary>
        /// Must follow SetIcon: with no source the cast yields null and setting Color throws, and
        /// the source must be a FontImageSource for the cast to succeed.
        /// </summary>
        public IDataBlock SetIconColor(string color)
        {
            ((FontImageSource)this.icon.Source).Color = iconColor = Color.FromArgb(color);
            return this;
        }

        public IDataBlock SetValue(string value)
        {
            this.valueLabel.Text = value;
            return this;
        }

        /// <summary>
        /// Also shrinks the value font to 16, and that size stays for any later SetValue call on
        /// the same tile.
        /// </summary>
        public IDataBlock SetValueTiny(string value)
        {
            this.valueLabel.Text = value;
            this.valueLabel.FontSize = 16;
            return this;
        }

        public IDataBlock SetSubtitle(string subtitle)
        {
            this.subtitleLabel.Text = Localization.GetText(subtitle);
            return this;
        }

        /// <summary>
        /// Each call adds another recognizer, so calling it twice runs both actions on a tap.
        /// </summary>
        public IDataBlock OnClick(Action handler)
        {
            TapGestureRecognizer recognizer = new TapGestureRecognizer();
            recognizer.Tapped += delegate (Object obj, TappedEventArgs e)
            {
                // The flag is read when the tap happens, not when the handler is registered, so
                // toggling handlers later takes effect without re-registering.
                if (handlersEnabled) handler.Invoke();
            };
            ((Border)Content).GestureRecognizers.Add(recognizer);
            return this;
        }

        public override void ShowContent()
        {
            base.ShowContent();
            this.titleLabel.TextColor = Color.FromArgb("#ffffff");
            this.valueLabel.TextColor = Color.FromArgb("#ffffff");
            this.subtitleLabel.TextColor = Color.FromArgb("#ffffff");
            // Guards against a tile that never had SetIcon called, whose Source is still null.
            if (this.icon.Source != null)
            {
                ((FontImageSource)this.icon.Source).Color = iconColor;
            }
            ((Border)Content).Opacity = 1;
        }

        /// <summary>
        /// The dimmed text and icon colour together with 0.3 opacity on the card mark the tile as
        /// inactive.
        /// </summary>
        public override void HideContent()
        {
            base.HideContent();
            this.titleLabel.TextColor = Color.FromArgb("#333333");
            this.valueLabel.TextColor = Color.FromArgb("#333333");
            this.subtitleLabel.TextColor = Color.FromArgb("#333333");
            if(this.icon.Source != null)
            {
                ((FontImageSource)this.icon.Source).Color = Color.FromArgb("#333333");
            }
            ((Border)Content).Opacity = 0.3;
        }
    }
}
