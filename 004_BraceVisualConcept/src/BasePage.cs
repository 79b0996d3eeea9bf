/*
 * Base page that builds its view elements and popups through an injected creator, runs the load
 * and reload cycle, and tracks a loading state. The constructor creates the loading popup and
 * toast, then calls the virtual DefinePage, which subclasses extend to add elements. Every element
 * lands in ViewElements, which the load, reload and pending methods walk. OnPageLoading and
 * OnPageReloading hide all elements, await the fetch hook, re-enable and show them, then call
 * PageLoaded or PageReloaded. EnterOnPending and ExitFromPending share one static counter across
 * all pages, so an exit from any page counts toward the current wait.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BraceUtils;

namespace BraceVisualConcept
{
    public class BasePage
    {
        /// <summary>
        /// Factory the page depends on for every element and popup; AddViewElement and AddPopup are
        /// its only callers here.
        /// </summary>
        public interface ViewElementCreator
        {
            public T CreateViewElement<T>() where T : IViewElement;
            public T CreatePopup<T>() where T : IPopup;
        }

        /// <summary>
        /// Every element added through AddViewElement, in creation order; loading, reloading,
        /// pending and subclass lookups all iterate this list.
        /// </summary>
        public List<IViewElement> ViewElements { get; set; } = new();
        public List<IPopup> Popups { get; set; } = new();
        public bool IsScrollabe { get; set; } = true;
        public bool WithBackButton { get; set; } = true;

        ViewElementCreator creator;

        protected INavigator? Navigator { get; set; }
        protected IBottomButton? BottomButton { get; set; }
        protected ILoadingPopup? LoadingPopup { get; set; }
        protected IToast? Toast { get; set; }
        protected IToolbar? toolbar;

        protected virtual string PageName { get { return string.Empty; } }
        protected virtual string BottomButtonTitle { get { return string.Empty; } }
        protected virtual string InfoMessage { get { return string.Empty; } }

        public enum Platforms
        {
            Android,
            iOS,
            Windows,
            Maui,
            Desktop,
        }

        /// <summary>
        /// Static, so one count is shared by every page instance: EnterOnPending sets it, and each
        /// ExitFromPending from any page lowers it.
        /// </summary>
        private static int exitFromPendingCounter;
        protected Platforms Platform;

        public BasePage(ViewElementCreator creator, INavigator navigator, Platforms platform) 
        {
            this.creator = creator;
            this.Navigator = navigator;
            this.LoadingPopup = AddPopup<ILoadingPopup>();
            this.Toast = AddPopup<IToast>();
            this.Platform = platform;

            // DefinePage is virtual and runs inside the base constructor, so subclass overrides
            // execute before subclass constructor bodies; only the subclass field initializers
            // have been applied by then.
            DefinePage();
        }

        protected virtual T AddViewElement<T>() where T : IViewElement
        {
            T element = creator.CreateViewElement<T>();
            ViewElements.Add(element);

            return element;
        }

        protected T AddPopup<T>() where T : IPopup 
        {
            T popup = creator.CreatePopup<T>();
            Popups.Add(popup);

            return popup;
        }

        protected virtual void DefinePage()
        {
            if (!string.IsNullOrEmpty(PageName))
            {
                // toolbar stays null on pages without a PageName, which is why subclasses reach it
                // with ?.
                toolbar = AddViewElement<IToolbar>().SetTitle(PageName);

                // The back button is added when WithBackButton is true; it defaults to true, so
                // titled pages get one unless a subclass sets it to false.
                if (WithBackButton)
                {
                    toolbar.AddBackButton().OnBackButtonClicked(() =>
                    {
                        Navigator.GoBack();
                    });
                }

                if (!string.IsNullOrEmpty(InfoMessage)) 
                {
                    toolbar.AddInfoButton(AddPopup<IInfoPopup>().AddMessage(InfoMessage));
                }
            }

            if (!string.IsNullOrEmpty(BottomButtonTitle)) 
            {
                BottomButton = AddViewElement<IBottomButton>().SetTitle(BottomButtonTitle).OnButtonClick(OnBottomButtonClick);
            }
        }

        public async Task OnPageLoading()
        {
            foreach (IViewElement view in ViewElements)
            {
                view.HideContent();
            }

            // Elements stay hidden until the subclass fetch completes. The loop below then
            // re-enables handlers on every element, including ones a subclass disabled, so page
            // modes must be reapplied in PageLoaded or PageReloaded.
            await FetchData();

            foreach (IViewElement view in ViewElements)
            {
                view.EnableHandlers();
                view.ShowContent();
            }

            PageLoaded();
        }

        public async Task OnPageReloading()
        {
            foreach (IViewElement view in ViewElements)
            {
                view.HideContent();
            }

            await RefetchData();

            foreach (IViewElement view in ViewElements)
            {
                view.EnableHandlers();
                view.ShowContent();
            }

            PageReloaded();
        }

        protected virtual Task FetchData()
        {
            return Task.CompletedTask;
        }

        protected virtual Task RefetchData()
        {
            return Task.CompletedTask;
        }

        public virtual void PageLoaded()
        {
            ExitFromPending();
        }

        public virtual void PageReloaded()
        {
            ExitFromPending();
        }

        protected virtual void OnBottomButtonClick()
        {

        }

        /// <summary>
        /// The default of 2 expects two exits. For example, DebugPage.FetchData enters (2), exits
        /// at its end (1), and PageLoaded exits again (0), which hides the loading popup. A caller
        /// with only one matching exit passes 1.
        /// </summary>
        protected void EnterOnPending(int exitFromPendingCalls = 2)
        {
            BasePage.exitFromPendingCounter = exitFromPendingCalls;

            LoadingPopup?.Show();

            foreach (IViewElement view in ViewElements)
            {
                view.DisableHandlers();
            }
        }

        protected void ExitFromPending()
        {
            BasePage.exitFromPendingCounter--;

            // Uses <= so that extra exits without a matching enter still hide the popup, for
            // example PageLoaded on a page that never entered pending; those exits push the
            // counter negative, and the next EnterOnPending resets it.
            if(BasePage.exitFromPendingCounter <= 0)
            {
                LoadingPopup?.Hide();

                foreach (IViewElement view in ViewElements)
                {
                    view.EnableHandlers();
                }
            }
        }

        public virtual void Destroy()
        {

        }

        public virtual void OnDeviceBackButtonClick()
        {
            Navigator.GoBack();
        }
    }
}
