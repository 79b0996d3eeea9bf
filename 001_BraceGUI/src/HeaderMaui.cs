/*
 * Builds a page header as a vertical stack. At the top is a strip for left and right tap icons.
 * Below it is a padded colored block that receives the title, subtitle and round image in the
 * order the Add methods are called. An optional row of filters can be appended at the bottom. Each
 * Add method creates and stores its control, and the matching Set method only updates that stored
 * control, so a Set call before its Add throws a NullReferenceException. Every method returns the
 * header so calls can be chained.
 */
using System;
using BraceGUI;
using BraceUtils;
using BraceVisualConcept;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Media;

namespace BraceGUI
{

    public class HeaderMaui : ViewElementMaui, IHeader
    {

        /// <summary>
        /// After the constructor this holds the inner padded stack, not the outer Content stack;
        /// title, subtitle and round image are added here.
        /// </summary>
        VerticalStackLayout stack;

        Label titleLabel;
        Label subtitleLabel;
        MyRoundImage roundImage;

        AbsoluteLayout iconsLayout;

        /// <summary>
        /// Icon passed to AddRoundImage, reused by SetRoundImage when it gets no image bytes;
        /// SetRoundIcon does not change it.
        /// </summary>
        BraceIcons icon;

        AbsoluteLayout filterSpace;
        Grid filterGrid;
        /// <summary>
        /// Next free grid column for AddFilter, which equals the number of filters added so far.
        /// </summary>
        int filterNumber;

        public HeaderMaui()
        {
            // The outer stack becomes Content; the field keeps pointing at it only until the inner
            // stack is assigned below.
            base.Content = stack = new VerticalStackLayout();
            stack.Add(iconsLayout = new AbsoluteLayout() { HeightRequest = Dimensions.HEADER_ICON_LAYOUT_HEIGHT, HorizontalOptions = LayoutOptions.Fill, BackgroundColor = Color.FromArgb("#004d44") });
            // The receiver stack is evaluated before the assignment in the argument, so the new
            // padded stack is added to the outer stack and then replaces it in the field.
            stack.Add(this.stack = new VerticalStackLayout() { Padding = new Thickness(20, 0, 20, 30), BackgroundColor = Color.FromArgb("#004d44"), Spacing = 20, HorizontalOptions = LayoutOptions.Fill });
        }

        public IHeader AddTitle(string title)
        {
            this.titleLabel = GuiUtils.CreateBaseLabel(true, false, false);
            this.titleLabel.Text = Localization.GetText(title);
            this.titleLabel.HorizontalTextAlignment = TextAlignment.Center;
            this.titleLabel.VerticalTextAlignment = TextAlignment.Center;
            this.titleLabel.HorizontalOptions = LayoutOptions.Fill;
            this.titleLabel.MinimumHeightRequest = 50;
            this.titleLabel.MaxLines = 2;
            this.titleLabel.FontSize = 30;

            stack.Add(this.titleLabel);
            return this;
        }

        public IHeader SetTitle(string title)
        {
            this.titleLabel.Text = Localization.GetText(title);
            return this;
        }

        public IHeader AddSubtitle(string title)
        {
            this.subtitleLabel = GuiUtils.CreateBaseLabel(true, false, false);
            this.subtitleLabel.Text = Localization.GetText(title);
            this.subtitleLabel.HorizontalTextAlignment = TextAlignment.Center;
            this.subtitleLabel.VerticalTextAlignment = TextAlignment.Center;
            this.subtitleLabel.HorizontalOptions = LayoutOptions.Fill;
            this.subtitleLabel.MaxLines = 1;
            this.subtitleLabel.FontSize = 15;

            stack.Add(this.subtitleLabel);
            return this;
        }

        public IHeader SetSubtitle(string title)
        {
            this.subtitleLabel.Text = Localization.GetText(title);
            return this;
        }

        public IHeader AddRoundImage(byte[] image, BraceIcons icon)
        {
            this.icon = icon;

            roundImage = new MyRoundImage(Dimensions.HEADER_IMAGE_SIZE, 5, "#00665a");

            // A null or an empty array both show the stored icon with a border; any other bytes
            // show the decoded picture without a border.
            if (image == null)
            {
                roundImage.SetIcon(GuiUtils.CreateIcon(icon, Dimensions.HEADER_ICON_SIZE));
                roundImage.ShowIcon();
                roundImage.ClearImage();
                roundImage.ShowBorder();
            }
            else if (image.Length == 0)
            {
                roundImage.SetIcon(GuiUtils.CreateIcon(icon, Dimensions.HEADER_ICON_SIZE));
                roundImage.ShowIcon();
                roundImage.ClearImage();
                roundImage.ShowBorder();
            }
            else
            {
                roundImage.SetImage(GuiUtils.GetImageSourceFromByteArray(image));
                roundImage.HideIcon();
                roundImage.HideBorder();
            }

            // Centered horizontally, while the labels above fill the width.
            roundImage.HorizontalOptions = LayoutOptions.Center;

            stack.Add(roundImage);

            return this;
        }
        /// <summary>
        /// Requires AddRoundImage first, since it reuses roundImage and the icon stored there.
        /// </summary>
        public IHeader SetRoundImage(byte[] image)
        {
            if (image == null)
            {
                roundImage.SetIcon(GuiUtils.CreateIcon(icon, Dimensions.HEADER_ICON_SIZE));
                roundImage.ShowIcon();
                roundImage.ClearImage();
                roundImage.ShowBorder();
            }
            else if (image.Length == 0)
            {
                roundImage.SetIcon(GuiUtils.CreateIcon(icon, Dimensions.HEADER_ICON_SIZE));
                roundImage.ShowIcon();
                roundImage.ClearImage();
                roundImage.ShowBorder();
            }
            else
            {
                roundImage.SetImage(GuiUtils.GetImageSourceFromByteArray(image));
                roundImage.HideIcon();
                roundImage.HideBorder();
            }

            return this;
        }

        /// <summary>
        /// Changes only the shown icon, so a later SetRoundImage with null or empty bytes brings
        /// back the icon from AddRoundImage.
        /// </summary>
        public IHeader SetRoundIcon(BraceIcons icon)
        {
            roundImage.SetIcon(GuiUtils.CreateIcon(icon, Dimensions.HEADER_ICON_SIZE));

            return this;
        }

        public IHeader AddFilter<T>(IToolbarFilter<T> filter)
        {
            // Only ToolbarFilterMaui instances are accepted; any other IToolbarFilter
            // implementation throws InvalidCastException here.
            ToolbarFilterMaui<T> filterMaui = (ToolbarFilterMaui<T>)filter;

            // The filter area is built once, on the first filter, and appended to the outer
            // Content stack below the padded block.
            if (filterSpace == null)
            {
                filterSpace = new AbsoluteLayout() { HorizontalOptions = LayoutOptions.Fill, HeightRequest = 90, InputTransparent = false };
                (Content as VerticalStackLayout).Add(filterSpace);
                var rect1 = new Label() { BackgroundColor = Color.FromArgb("#004d44") };
                // With proportional bounds, the colored band covers the top 70% of the 90-unit
                // area (63 units). The transparent band at y=1 covers the bottom 27 units, so the
                // filters straddle the lower edge of the header color.
                filterSpace.SetLayoutBounds(rect1, new Rect(0, 0, 1, 0.7));
                filterSpace.SetLayoutFlags(rect1, AbsoluteLayoutFlags.All);
                filterSpace.Add(rect1);
                var rect2 = new Label() { BackgroundColor = Colors.Transparent };
                filterSpace.SetLayoutBounds(rect2, new Rect(0, 1, 1, 0.3));
                filterSpace.SetLayoutFlags(rect2, AbsoluteLayoutFlags.All);
                filterSpace.Add(rect2);

                filterGrid = new Grid { RowDefinitions = new RowDefinitionCollection { new RowDefinition() }, ColumnDefinitions = new ColumnDefinitionCollection() };

                // The grid covers the whole area, on top of both bands.
                filterSpace.SetLayoutBounds(filterGrid, new Rect(0, 1, 1, 1));
                filterSpace.SetLayoutFlags(filterGrid, AbsoluteLayoutFlags.All);
                filterSpace.Add(filterGrid);


                filterNumber = 0;
            }

            // Each filter adds one equal star column; with three filters each gets a third of the
            // width, in columns 0, 1 and 2.
            filterGrid.ColumnDefinitions.Add(new ColumnDefinition());
            filterGrid.Add(filterMaui, filterNumber, 0);

            filterNumber++;

            return this;
        }
        
        public IHeader AddTopLeftIcon(BraceIcons icon, Action onClick)
        {
            AbsoluteLayout al = new AbsoluteLayout { HeightRequest = 60, WidthRequest = 60 };
            iconsLayout.Add(al);
            // The size is an absolute 60x60 and the position is proportional, so x=0, y=0 pins the
            // box to the top-left corner of the icon strip.
            iconsLayout.SetLayoutBounds(al, new Rect(0, 0, 60, 60));

            iconsLayout.SetLayoutFlags(al, AbsoluteLayoutFlags.PositionProportional);

            Image image = new Image();
            // Rendered at 80 but shown at 25x25, centered in the 60x60 box; the gesture sits on
            // the box, so taps anywhere in it count.
            image.Source = GuiUtils.CreateIcon(icon, 80);

            al.Add(image);
            al.SetLayoutBounds(image, new Rect(0.5, 0.5, 25, 25));
            al.SetLayoutFlags(image, AbsoluteLayoutFlags.PositionProportional);

            TapGestureRecognizer tgr = new TapGestureRecognizer();
            tgr.Tapped += (sender, e) =>
            {
                // Taps are ignored while the inherited handlersEnabled flag is false.
                if(handlersEnabled)
                    onClick();
            };
            al.GestureRecognizers.Add(tgr);

            return this;
        }

        public IHeader AddTopRightIcon(BraceIcons icon, Action onClick)
        {
            AbsoluteLayout al = new AbsoluteLayout { HeightRequest = 60, WidthRequest = 60 };
            iconsLayout.Add(al);
            // x=1 right-aligns the box; every call adds a new box, so repeated calls place icons
            // on top of each other in the same corner.
            iconsLayout.SetLayoutBounds(al, new Rect(1, 0, 60, 60));

            iconsLayout.SetLayoutFlags(al, AbsoluteLayoutFlags.PositionProportional);

            Image image = new Image();
            image.Source = GuiUtils.CreateIcon(icon, 80);

            al.Add(image);
            al.SetLayoutBounds(image, new Rect(0.5, 0.5, 25, 25));
            al.SetLayoutFlags(image, AbsoluteLayoutFlags.PositionProportional);

            TapGestureRecognizer tgr = new TapGestureRecognizer();
            // Same gating as the left icon: onClick runs only while handlersEnabled is true.
            tgr.Tapped += (sender, e) => { if (handlersEnabled) onClick(); };
            al.GestureRecognizers.Add(tgr);

            return this;
        }



    }
}
