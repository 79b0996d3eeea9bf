/*
 * Puts a Community Toolkit toast behind the BraceVisualConcept toast interface. SetText localizes
 * the text and builds a short toast, so it must run before Show. Hide and OnClosed do nothing and
 * only return the instance for chaining.
 */
using BraceVisualConcept;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using BraceUtils;
using IToast = BraceVisualConcept.IToast;
using IPopup = BraceVisualConcept.IPopup;

namespace BraceGUI
{
    public class MauiToast : IToast
    {
        private CommunityToolkit.Maui.Core.IToast toast;

        public IToast SetText(string text)
        {
            toast = Toast.Make(Localization.GetText(text), ToastDuration.Short, Dimensions.TOAST_FONT_SIZE);
            return this;
        }

        public IToast Show()
        {
            toast.Show();
            return this;
        }

        public IToast Hide()
        {
            return this;
        }

        public IPopup OnClosed(Action action)
        {
            return this;
        }
    }
}
