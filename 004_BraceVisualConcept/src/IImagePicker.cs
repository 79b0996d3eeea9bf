/*
 * Declares a titled form field holding an image as a byte array.
 */
namespace BraceVisualConcept
{
    public interface IImagePicker : IFormElement, IViewElement
    {
        IImagePicker SetTitle(string title);
        IImagePicker SetImage(byte[] image);
    }
}
