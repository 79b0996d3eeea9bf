/*
 * Builds a page toolbar: a green bar split into a 60-wide left area, a centred title and a 60-wide
 * right area, with optional back and info icons. An optional strip of filters can sit beneath the
 * bar. All filters added with AddFilter share one lazily created strip, whose grid gains a column
 * per filter, so filters sit side by side in call order. The back and info taps invoke their
 * actions directly and do not consult the inherited handlersEnabled flag.
 */
using BraceUtils;
using BraceVisualConcept;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Platform;
using IToolbar = BraceVisualConcept.IToolbar;

namespace BraceGUI
{
    public class ToolbarMaui : ViewElementMaui, IToolbar
    {
        Label title;

        Image backIcon;
        Image infoIcon;

        AbsoluteLayout abs;
        AbsoluteLayout filterSpace;

        AbsoluteLayout backIconArea;
        AbsoluteLayout infoIconArea;

        Grid filterGrid;
        int filterNumber;

        public ToolbarMaui()
        {
            SemanticProperties.SetDescription(this, "Toolbar");
            AutomationProperties.SetName(this, "Toolbar");

            Background = Colors.Transparent;

            // The vertical stack holds the bar first. AddFilter later appends the filter strip
            // beneath it, and relies on Content still being this stack.
            VerticalStackLayout mainLayout = new VerticalStackLayout();
            Content = mainLayout;

            this.abs = new AbsoluteLayout
            {
                BackgroundColor = Color.FromArgb("#004d44"),
                HorizontalOptions = LayoutOptions.Fill,
                HeightRequest = Dimensions.TOOLBAR_HEIGHT 
            };

            mainLayout.Add(abs);

            var container = new Grid
            {
                RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition()),
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = 60 },
                    new ColumnDefinition(),
                    new ColumnDefinition { Width = 60 },
                }
            };

            // Proportional bounds (0,0,1,1) with AbsoluteLayoutFlags.All stretch the grid over the
            // whole bar.
            abs.SetLayoutBounds(container, new Rect(0, 0, 1, 1));
            abs.SetLayoutFlags(container, AbsoluteLayoutFlags.All);
            abs.Add(container);

            title = GuiUtils.CreateBaseLabel();
            title.HorizontalOptions = LayoutOptions.Fill;
            title.VerticalOptions = LayoutOptions.Fill;
            title.HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center;
            title.MaxLines = 1;
            title.Padding = new Thickness(0,10);

            container.Add(title, 1, 0);

            backIconArea = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };

            container.Add(backIconArea, 0, 0);
            
            infoIconArea = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };

            container.Add(infoIconArea, 2, 0);
            
            double iconSize = 20;

            backIcon = new Image
            {
                Source = GuiUtils.CreateIcon(BraceIcons.fa_angle_left, 50),
                IsVisible = false
            };
            
            // Only the position is proportional, so the icon stays 20 by 20 and is centred in its
            // 60-wide area.
            backIconArea.SetLayoutBounds(backIcon, new Rect(.5, .5, iconSize, iconSize));
            backIconArea.SetLayoutFlags(backIcon, AbsoluteLayoutFlags.PositionProportional);
            backIconArea.Add(backIcon);
            SemanticProperties.SetDescription(backIcon, "Go Back");
            
            infoIcon = new Image
            {
                Source = GuiUtils.CreateIcon(BraceIcons.fa_info_circle, 50),
                IsVisible = false
            };
            
            infoIconArea.SetLayoutBounds(infoIcon, new Rect(.5, .5, iconSize, iconSize));
            infoIconArea.SetLayoutFlags(infoIcon, AbsoluteLayoutFlags.PositionProportional);
            infoIconArea.Add(infoIcon);
            
            SemanticProperties.SetDescription(infoIcon, "Read info");
        }

        public IToolbar SetTitle(string title)
        {
            this.title.Text = Localization.GetText(title);

            return this;
        }

        public IToolbar AddBackButton()
        {
            backIcon.IsVisible = true;
            
            return this;
        }

        /// <summary>
        /// The recognizer sits on the whole left area, not on the icon, so the full column is the
        /// tap target. It is registered independently of AddBackButton, which only makes the icon
        /// visible.
        /// </summary>
        public IToolbar OnBackButtonClicked(Action action)
        {
            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (obj, e) => action.Invoke();
            backIconArea.GestureRecognizers.Add(tapGestureRecognizer);
            
            return this;
        }
        
        public IToolbar AddInfoButton(IInfoPopup popup)
        {
            infoIcon.IsVisible = true;
            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (obj, e) => popup.Show();
            infoIconArea.GestureRecognizers.Add(tapGestureRecognizer);
            
            return this;
        }

        /// <summary>
        /// The filter must be a ToolbarFilterMaui&lt;T&gt;; any other IToolbarFilter implementation
        /// makes the cast throw InvalidCastException.
        /// </summary>
        public IToolbar AddFilter<T>(IToolbarFilter<T> filter) 
        {
            var toolbarFilterMaui = (ToolbarFilterMaui<T>)filter;

            // The first filter creates the strip, which is 90 tall. A green band over the top 70
            // percent (63) continues the bar, and a transparent band covers the bottom 30 percent
            // (27). A grid spanning the whole strip lies on top of both bands.
            if (filterSpace == null)
            {
                filterSpace = new AbsoluteLayout
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    HeightRequest = 90,
                    InputTransparent = false
                };
                
                (Content as VerticalStackLayout).Add(filterSpace);

                var bar = new Label
                {
                    BackgroundColor = Color.FromArgb("#004d44")
                };
                
                filterSpace.SetLayoutBounds(bar, new Rect(0, 0, 1, 0.7));
                filterSpace.SetLayoutFlags(bar, AbsoluteLayoutFlags.All);
                filterSpace.Add(bar);
                
                var space = new Label
                {
                    BackgroundColor = Colors.Transparent,
                };

                filterSpace.SetLayoutBounds(space, new Rect(0, 1, 1, 0.3));
                filterSpace.SetLayoutFlags(space, AbsoluteLayoutFlags.All);
                filterSpace.Add(space);

                filterGrid = new Grid
                {
                    RowDefinitions = new RowDefinitionCollection(
                        new RowDefinition()),
                    ColumnDefinitions = new ColumnDefinitionCollection()
                };

                // With all flags proportional, a y of 1 with a height of 1 still places the grid
                // over the full strip. A proportional position is measured against the space left
                // after the child's size, which here is zero.
                filterSpace.SetLayoutBounds(filterGrid, new Rect(0, 1, 1, 1));
                filterSpace.SetLayoutFlags(filterGrid, AbsoluteLayoutFlags.All);
                filterSpace.Add(filterGrid);
                
                filterNumber = 0;
            }
            
            // Each filter gets a new star column, so n filters split the width equally.
            // filterNumber is both the count and the next column index.
            filterGrid.ColumnDefinitions.Add(new ColumnDefinition());
            
            Grid.SetColumn(toolbarFilterMaui, filterNumber);
            Grid.SetRow(toolbarFilterMaui, 0);
            filterGrid.Children.Add(toolbarFilterMaui);
            
            filterNumber++;

            return this;
        }

        /// <summary>
        /// True once AddFilter has run at least once.
        /// </summary>
        public bool HasFilters()
        {
            return filterNumber > 0;
        }
    }
}
