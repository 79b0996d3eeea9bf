/*
 * Draws a circular picture of a fixed size with an optional centered icon on top. A Border shaped
 * as a fully rounded rectangle clips a photo that fills it. A second image, added after the border
 * so it draws above, takes the middle half for the icon. The border starts with no stroke, and
 * ShowBorder and HideBorder switch the thickness given to the constructor on and off.
 */
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using BraceVisualConcept;
using Microsoft.Maui.Controls.Shapes;

namespace BraceGUI
{
    public class MyRoundImage : AbsoluteLayout
    {
        private Image iconImage;
        private Image image;
        private Border border;
        /// <summary>
        /// Kept so ShowBorder can restore the thickness after HideBorder or the initial zero
        /// stroke.
        /// </summary>
        private int strokeThickness;
        public MyRoundImage(int size, int strokeThickness, string backgroundColor = "#4d4d4d")
        {
            SemanticProperties.SetDescription(this, "Image");
            AutomationProperties.SetName(this, "Image");
            HeightRequest = size;
            WidthRequest = size;
            this.strokeThickness = strokeThickness;
            border = new Border
            {
                HeightRequest = size,
                WidthRequest = size,
                StrokeThickness = 0,
                Stroke = Color.FromArgb("#ffffff"),
                Margin = 0,
                BackgroundColor = Color.FromArgb(backgroundColor)
            };
            // A radius of half the size on every corner turns the square into a circle; size 80
            // gives radius 40, and an odd 81 also gives 40 through integer division.
            border.StrokeShape = new RoundRectangle
            {
                CornerRadius = new CornerRadius(size / 2, size / 2, size / 2, size / 2),
            };
            this.image = new Image
            {
                HeightRequest = size,
                WidthRequest = size,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFill
            };
            border.Content = image;
            this.SetLayoutBounds(border, new Rect(.5, .5, 1, 1));
            this.SetLayoutFlags(border, AbsoluteLayoutFlags.All);
            this.Add(border);
            iconImage = new Image();
            // Proportional bounds center the icon at half the width and height; for size 80 that
            // is a 40 by 40 box in the middle.
            this.SetLayoutBounds(iconImage, new Rect(.5, .5, .5, .5));
            this.SetLayoutFlags(iconImage, AbsoluteLayoutFlags.All);
            this.Add(iconImage);
        }

        public void SetImage(ImageSource source)
        {
            this.image.Source = source;
        }

        public void ClearImage()
        {
            this.image.Source = null;
        }

        public void HideBorder()
        {
            this.border.StrokeThickness = 0;
        }

        public void ShowBorder()
        {
            this.border.StrokeThickness = this.strokeThickness;
        }


        public void SetIcon(ImageSource source)
        {
            this.iconImage.Source = source;
        }
        /// <summary>
        /// Throws if the icon source is not a FontImageSource or is null, so SetIcon must come
        /// first.
        /// </summary>
        public void SetIconColor(string color)
        {
            ((FontImageSource)this.iconImage.Source).Color = Color.FromArgb(color);
        }

        public Color GetIconColor()
        {
            // A null source also fails this test, so it returns null as well.
            if (!(this.iconImage.Source is FontImageSource))
                return null;
            return ((FontImageSource)this.iconImage.Source).Color;
        }
        public void HideIcon()
        {
            this.iconImage.IsVisible = false;
        }
        public bool IconHidden()
        {
            return !this.iconImage.IsVisible;
        }
        public void ShowIcon()
        {
            this.iconImage.IsVisible = true;
        }
    }
}
