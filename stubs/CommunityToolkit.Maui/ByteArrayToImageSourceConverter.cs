// Stand-in for CommunityToolkit.Maui (not served by NuGet here), written for this project: only the members the app uses.
using System.Globalization;

namespace CommunityToolkit.Maui.Converters;

public class ByteArrayToImageSourceConverter
{
    public ImageSource? ConvertFrom(byte[]? value, CultureInfo? culture = null)
        => value == null ? null : ImageSource.FromStream(() => new MemoryStream(value));
}
