/*
 * Lets the user pick a photo, keeps its bytes, and shows it in a round frame with a trash badge
 * for removing it. A tap on the frame runs OnClick, which opens the media picker, checks the size,
 * then stores and shows the bytes. A tap on the badge runs OnDelete, which calls ClearData.
 * SetImage sets the same state from code. GetData returns byteImg, where an empty array means no
 * image.
 */
using BraceUtils;
using BraceVisualConcept;

namespace BraceGUI
{
    public class ImagePickerMaui : FormElementMaui, IImagePicker
    {
        private MyRoundImage roundImage;
        private MyRoundImage deleteAlert;
        /// <summary>
        /// It starts as an empty array and is replaced by picked or supplied bytes. ClearData
        /// resets it to empty again.
        /// </summary>
        private byte[] byteImg;

        public ImagePickerMaui()
        {
            SemanticProperties.SetDescription(this, "Image picker");
            AutomationProperties.SetName(this, "Image picker");

            BackgroundColor = Colors.Transparent;
            Padding = new Thickness(15);

            roundImage = new MyRoundImage(150, 5, "#4d4d4d")
            {
                HorizontalOptions = LayoutOptions.Center,
            };

            Content = roundImage;

            roundImage.SetIcon(GuiUtils.CreateIcon(BraceIcons.fa_image, Dimensions.IMAGE_PICKER_ICON_SIZE));

            deleteAlert = new MyRoundImage(50, 0, "#4d4d4d");
            deleteAlert.SetIcon(GuiUtils.CreateIcon(BraceIcons.fa_trash, 25));
            deleteAlert.ShowIcon();
            deleteAlert.HideBorder();

            roundImage.Add(deleteAlert);

            // With PositionProportional, x = 1 places the badge against the right edge and y = 0
            // against the top, while the 50 by 50 size stays absolute.
            roundImage.SetLayoutBounds(deleteAlert, new Rect(1, 0, 50, 50));
            roundImage.SetLayoutFlags(deleteAlert, Microsoft.Maui.Layouts.AbsoluteLayoutFlags.PositionProportional);

            // The badge stays hidden until an image is present, so an empty picker offers nothing
            // to delete.
            deleteAlert.IsVisible = false;

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += OnClick;
            roundImage.GestureRecognizers.Add(tapGestureRecognizer);

            var deleteAlertTapGestureRecognizer = new TapGestureRecognizer();
            deleteAlertTapGestureRecognizer.Tapped += OnDelete;
            deleteAlert.GestureRecognizers.Add(deleteAlertTapGestureRecognizer);

            byteImg = new byte[0];
        }

        /// <summary>
        /// The title is ignored; the accessibility name is fixed in the constructor.
        /// </summary>
        public IImagePicker SetTitle(string title)
        {
            return this;
        }

        /// <summary>
        /// Bytes that are not empty show the image and the badge. Null or empty input shows the
        /// placeholder icon instead.
        /// </summary>
        public IImagePicker SetImage(byte[] image)
        {
            if (image != null && image.Length > 0)
            {
                roundImage.SetImage(GuiUtils.GetImageSourceFromByteArray(image));
                roundImage.HideBorder();
                roundImage.HideIcon();

                deleteAlert.IsVisible = true;
            }
            else
            {
                deleteAlert.IsVisible = false;
                roundImage.ClearImage();
                roundImage.ShowIcon();
                roundImage.HideBorder();
            }

            // The argument is stored as given, so a null passed here makes GetData return null
            // rather than an empty array.
            byteImg = image;

            return this;
        }

        private async void OnClick(object sender, EventArgs e)
        {
            if (handlersEnabled)
            {
                if (MediaPicker.Default.IsCaptureSupported)
                {
                    FileResult result = await MediaPicker.Default.PickPhotoAsync();
                    // A null result, as when the user backs out of the picker, leaves the current
                    // image unchanged.
                    if (result != null)
                    {
                        using var stream = await result.OpenReadAsync();

                        // A file over AppConfig.MAX_IMAGE_SIZE only raises a toast, and the
                        // previously held image stays.
                        if (stream.Length > AppConfig.MAX_IMAGE_SIZE)
                        {
                            new MauiToast().
                                SetText("#" + BraceUtils.Localization.GetText("Errors.image_size_error") + (4).ToString() + " MB").
                                Show();

                        }
                        else
                        {
                            // The whole stream is copied into memory, because byteImg must hold
                            // the complete image for GetData.
                            MemoryStream memoryStream = new MemoryStream();
                            stream.CopyTo(memoryStream);
                            byteImg = memoryStream.ToArray();

                            roundImage.SetImage(GuiUtils.GetImageSourceFromByteArray(byteImg));
                            roundImage.HideBorder();
                            roundImage.HideIcon();

                            deleteAlert.IsVisible = true;
                        }
                    }
                }
                else
                {
                    new MauiToast().
                        SetText("Errors.media_picker_not_supported").
                        Show();
                }
            }
        }

        /// <summary>
        /// Deletion does nothing while handlers are disabled, the same as picking.
        /// </summary>
        private void OnDelete(object sender, EventArgs e)
        {
            if (handlersEnabled)
            {
                ClearData();
            }
        }

        public override object GetData()
        {
            base.GetData();

            return byteImg;
        }

        /// <summary>
        /// Unlike the empty branch of SetImage, this does not call HideBorder, so the border keeps
        /// its last visibility.
        /// </summary>
        public override void ClearData()
        {
            base.ClearData();

            deleteAlert.IsVisible = false;
            roundImage.ClearImage();
            roundImage.ShowIcon();

            byteImg = new byte[0];
        }

        public override void ShowContent()
        {
            base.ShowContent();
        }

        public override void HideContent()
        {
            base.HideContent();
        }
    }
}
