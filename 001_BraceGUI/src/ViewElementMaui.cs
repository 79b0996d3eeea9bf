/*
 * Base for the MAUI view elements. It hides and shows an element by toggling visibility while
 * collapsing and restoring its height, and it holds the handlersEnabled flag that subclasses check
 * before running tap handlers. FormElementMaui adds form-field defaults and turns
 * HideContent/ShowContent into dimming the field and excluding it and its handlers.
 */
using BraceVisualConcept;
using BraceUtils;

namespace BraceGUI
{
    public class ViewElementMaui : ContentView, IViewElement
    {
        protected bool handlersEnabled;
        private double shownHeight = -1;
        
        public ViewElementMaui()
        {
            // Handlers start disabled, so taps are ignored until EnableHandlers is called.
            handlersEnabled = false;
            IsVisible = true;
        }
        
        /// <summary>
        /// HeightRequest is set to zero while hidden, and Show gives back the height it had when
        /// shown.
        /// </summary>
        public void Hide()
        {
            // Saving only while visible keeps a second Hide from overwriting the stored height
            // with 0.
            if (IsVisible)
                shownHeight = HeightRequest;
            IsVisible = false;
            HeightRequest = 0;
        }
        
        public virtual void Show()
        {
            // Restores the height only when coming back from Hide; Show on a never-hidden element
            // leaves HeightRequest as it is.
            if (!IsVisible)
                HeightRequest = shownHeight;
            IsVisible = true;
        }
        
        public virtual void DisableHandlers()
        {
            handlersEnabled = false;
        }
        
        public virtual void EnableHandlers()
        {
            handlersEnabled = true;
        }
        
        public virtual void HideContent()
        {
            
        }
        
        public virtual void ShowContent()
        {

        }
    }
    
    public class FormElementMaui : ViewElementMaui, IFormElement
    {
        public bool Ignore { get; set; }
        public string PostKey { get; set; }
        
        public virtual object GetData()
        {
            return null;
        }
        
        public virtual void ShowError()
        {

        }

        public virtual void HideError()
        {

        }
        
        public virtual void ClearData()
        {

        }

        public override void HideContent()
        {
            Opacity = 0.1;
            Ignore = true;
            DisableHandlers();
        }

        public override void ShowContent()
        {
            Opacity = 1;
            Ignore = false;
            EnableHandlers();
        }
    }

}
