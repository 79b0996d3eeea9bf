/*
 * Picks the first page from the shared app instance's login state, then saves that instance
 * whenever the window stops.
 */
using BraceUtils;
using BraceVisualConcept;

namespace BraceGUI
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            // Each start page sits inside a NavigationPage so later pages can be pushed over it.
            if (AppInstance.Instance.LoginOk)
                MainPage = new NavigationPage(new MauiPage(typeof(UserMenuPage)));
            else
                MainPage = new NavigationPage(new MauiPage(typeof(LoginPage)));
        }

        protected override Window CreateWindow(IActivationState activationState)
        {
            Window window = base.CreateWindow(activationState);

            // Saving on every Stopped event stores state each time the window stops, not only when
            // it closes.
            window.Stopped += (s, e) =>
            {
                AppInstance.Instance.SaveInstance();
            };

            return window;
        }
    }
}
