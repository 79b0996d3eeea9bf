/*
 * Derives from Android's generated resource constants, exposing them as BraceGUI.Resource.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;

namespace BraceGUI
{
    public class Resource : _Microsoft.Android.Resource.Designer.ResourceConstant
    {
        public Resource() : base()
        {
        }
    }
}
