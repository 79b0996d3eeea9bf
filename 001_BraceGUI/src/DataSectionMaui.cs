/*
 * Lays out a titled strip: a header row with a font icon and a title that takes the leftover
 * width, above a horizontally scrolling row of data tiles. Tiles are appended in call order to a
 * stack inside the scroll view. Show and hide recolour the header only, and both cast the icon
 * source, so SetIcon has to run before either is called.
 */
using BraceUtils;
using BraceVisualConcept;
using Microsoft.Maui.Layouts;

namespace BraceGUI
{
    public class DataSectionMaui : ViewElementMaui, IDataSection
    {
        private Image icon;
        private Label title;
        private ScrollView scrollView;

        public DataSectionMaui() : base()
        {
            // Fixed total height of 290, split into a header row and a row as tall as one data
            // tile.
            Grid grid = new Grid()
            {
                HeightRequest = 290,
                ColumnDefinitions = 
                {
                    new ColumnDefinition() 
                },
                RowDefinitions = 
                {
                    new RowDefinition(new GridLength(Dimensions.SECTION_TITLE_HEIGHT)),
                    new RowDefinition(new GridLength(Dimensions.DATA_BLOCK_HEIGHT))
                }
            };

            BackgroundColor = Colors.Transparent;
            Content = grid;

            FlexLayout flexLayout = new FlexLayout
            {
                VerticalOptions = LayoutOptions.Fill,
                Margin = new Thickness(5, 10),
                Direction = FlexDirection.Row,
                HorizontalOptions = LayoutOptions.Fill
            };

            this.icon = new Image
            {
                Margin = new Thickness(0, 0, 5, 0),
            };

            title = GuiUtils.CreateBaseLabel(true, false, false);
            title.HorizontalOptions = LayoutOptions.Fill;
            flexLayout.Add(icon);
            flexLayout.Add(title);
            // Growth factor 1 on the title alone lets it take whatever width the icon leaves in
            // the row.
            flexLayout.SetGrow(title, 1);

            grid.Add(flexLayout, 0, 0);

            this.scrollView = new ScrollView() { Orientation = ScrollOrientation.Horizontal };
            scrollView.VerticalOptions = LayoutOptions.Fill;
            scrollView.HorizontalOptions = LayoutOptions.Fill;

            grid.Add(scrollView, 0, 1);

            // The stack is the scroll view's only child, and AddDataBlock casts Content back to
            // this type.
            scrollView.Content = new HorizontalStackLayout()
            {
                Padding = new Thickness(5, 0)
            };
        }

        public IDataSection SetTitle(string title)
        {
            SemanticProperties.SetDescription(this, Localization.GetText(title) + " button");
            AutomationProperties.SetName(this, Localization.GetText(title) + " button");
            this.title.Text = Localization.GetText(title);
            return this;
        }

        public IDataSection SetIcon(BraceIcons icon)
        {
            this.icon.Source = GuiUtils.CreateIcon(icon, Dimensions.SECTION_LOGO_SIZE);
            return this;
        }

        /// <summary>
        /// Only DataBlockMaui instances are accepted: any other IDataBlock makes the cast throw.
        /// </summary>
        public IDataSection AddDataBlock(IDataBlock dataBlock)
        {
            ((HorizontalStackLayout)scrollView.Content).Add((DataBlockMaui)dataBlock);
            ((DataBlockMaui)dataBlock).VerticalOptions = LayoutOptions.Center;
            return this;
        }
        
        /// <summary>
        /// Unlike DataBlockMaui there is no null check here, so a section without an icon throws
        /// when shown or hidden.
        /// </summary>
        public override void ShowContent()
        {
            base.ShowContent();
            title.TextColor = Color.FromArgb("#ffffff");
            ((FontImageSource)icon.Source).Color = Color.FromArgb("#ffffff");
        }

        public override void HideContent()
        {
            base.HideContent();
            title.TextColor = Color.FromArgb("#333333");
            ((FontImageSource)icon.Source).Color = Color.FromArgb("#333333");
        }
    }
}
