// Stand-in for CommunityToolkit.Maui (not served by NuGet here), written for this project: only the members the app uses.
namespace CommunityToolkit.Maui.Views;

/// <summary>A border showing its ImageSource in an Image.</summary>
public class AvatarView : Border
{
    public double BorderWidth { get; set; }
    public Color? BorderColor { get; set; }
    public CornerRadius CornerRadius { get; set; }

    public ImageSource? ImageSource
    {
        get => (Content as Image)?.Source;
        set => Content = new Image { Source = value };
    }
}
