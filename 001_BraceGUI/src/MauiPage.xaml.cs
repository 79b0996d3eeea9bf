using Microsoft.Maui.Layouts;
using CommunityToolkit.Maui.Behaviors;
using BraceVisualConcept;
using IToolbar = BraceVisualConcept.IToolbar;
using IButton = BraceVisualConcept.IButton;
using ICheckBox = BraceVisualConcept.ICheckBox;
using ITextInput = BraceVisualConcept.ITextInput;

namespace BraceGUI
{
    public partial class MauiPage : ContentPage, BasePage.ViewElementCreator, INavigator
    {
        private BasePage page;

        private AbsoluteLayout baseLayout;
        private ScrollView scrollView;
        private VerticalStackLayout contentStack;
        private ToolbarMaui toolbar;
        private BottomButtonMaui bottomButton;

        private Type pageType;

        private bool hidden = false;

        private bool destroyed = false;

        public MauiPage(Type t)
        {
            pageType = t;
            NavigationPage.SetHasNavigationBar(this, false);

            // Create a background
            baseLayout = new AbsoluteLayout();
            BackgroundColor = Color.FromArgb("#333333");
            SemanticProperties.SetDescription(baseLayout, "Background");
            AutomationProperties.SetName(this, "Background");

            if (pageType == typeof(LoginPage))
            {
                Microsoft.Maui.Controls.Image backgroundImage = new Microsoft.Maui.Controls.Image()
                {
                    Source = ImageSource.FromFile("login_background.jpeg"),
                    Aspect = Aspect.AspectFill
                };

                baseLayout.SetLayoutBounds(backgroundImage, new Rect(0, 0, 1, 1));
                baseLayout.SetLayoutFlags(backgroundImage, AbsoluteLayoutFlags.All);
                baseLayout.Add(backgroundImage);
            }

            Content = baseLayout;

            // Create main uiElement
            contentStack = new VerticalStackLayout()
            {
                BackgroundColor = Colors.Transparent,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            SemanticProperties.SetDescription(contentStack, "Contents of the page");
            AutomationProperties.SetName(this, "Contents of the page");

            // Insert programmer's page
            BasePage.Platforms controlPlatform = BasePage.Platforms.Maui;
#if ANDROID
            controlPlatform = BasePage.Platforms.Android;
#endif
            page = Activator.CreateInstance(pageType, this, this, controlPlatform) as BasePage;

            // Create a scroll view and nest the stack in it, if the page is scrollable
            if (page.IsScrollabe)
            {
                scrollView = new ScrollView()
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };
                scrollView.Content = contentStack;
                SemanticProperties.SetDescription(scrollView, "Scroll view");
                AutomationProperties.SetName(this, "Scroll page");
            }

            // Place the inner UI Element in a container and tell it to cover the whole screen
            if (page.IsScrollabe)
            {
                baseLayout.SetLayoutBounds(scrollView, new Rect(0, 0, 1, 1));
                baseLayout.SetLayoutFlags(scrollView, AbsoluteLayoutFlags.All);
                baseLayout.Add(scrollView);
            }
            else
            {
                baseLayout.SetLayoutBounds(contentStack, new Rect(0, 0, 1, 1));
                baseLayout.SetLayoutFlags(contentStack, AbsoluteLayoutFlags.All);
                baseLayout.Add(contentStack);
            }

            // Place the toolbar and the bottombutton
            if (toolbar != null)
            {
                baseLayout.SetLayoutBounds(toolbar, new Rect(0, 0, 1, AbsoluteLayout.AutoSize));
                baseLayout.SetLayoutFlags(toolbar, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
                baseLayout.Add(toolbar);
            }
            if (bottomButton != null)
            {
                baseLayout.SetLayoutBounds(bottomButton, new Rect(0, 1, 1, AbsoluteLayout.AutoSize));
                baseLayout.SetLayoutFlags(bottomButton, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
                baseLayout.Add(bottomButton);
            }

            // Correct page padding
            double topPadding = 0;
            double bottomPadding = 0;
            if (toolbar != null)
            {
                if (toolbar.HasFilters())
                    topPadding = 150;
                else
                    topPadding = 60;
            }
            if (bottomButton != null)
                bottomPadding = 70;
            else
                bottomPadding = 10;
            contentStack.Padding = new Thickness(0, topPadding, 0, bottomPadding);

            InitializeComponent();

            // Replace entry styles
            TextInputMaui.ModifyEntryStyle();

            // Replace editor styles
            TextEditorMaui.ModifyEditorStyle();

            // Replace the calendar collection window
            DateTimePickerMaui.ModifyDatePickerStyle();
            DateTimePickerMaui.ModifyTimePickerStyle();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Update the page content
            if (hidden)
            {
                await page.OnPageReloading();
                hidden = false;
            }
            else
                await page.OnPageLoading();

            // Insert the loading popup logics into the page
            MauiLoadingPopup.Instance.SetPage(this);
        }

        protected override void OnDisappearing()
        {
            // The has disapeared from the stack, let's destroy the page
            if (destroyed)
                page.Destroy();
        }

        public T CreatePopup<T>() where T : IPopup
        {
            IPopup popup = null;

            Type interfaceType = typeof(T);

            if (interfaceType == typeof(IToast))
                popup = new MauiToast();
            else if (interfaceType == typeof(ILoadingPopup))
            {
                popup = MauiLoadingPopup.Instance;
                (popup as MauiLoadingPopup).SetPage(this);
            }
            else if (interfaceType == typeof(IMessagePopup))
                popup = new MessagePopup(baseLayout);
            else if (interfaceType == typeof(IInfoPopup))
                popup = new InfoPopup(baseLayout);
            else if (interfaceType == typeof(IBinaryPopup))
                popup = new BinaryPopup(baseLayout);
            else if (interfaceType.IsGenericType && (interfaceType.GetGenericTypeDefinition() == typeof(IListPopup<>)))
            {
                Type[] typeArguments = interfaceType.GetGenericArguments();
                popup = Activator.CreateInstance(typeof(ListPopup<>).MakeGenericType(typeArguments), baseLayout) as IPopup;
            }
            else if (interfaceType == typeof(IBrowserPopup))
                popup = new BroswerPopup();

            return (T)popup;
        }

        public T CreateViewElement<T>() where T : IViewElement
        {
            IViewElement element = null;

            Type interfaceType = typeof(T);

            // Add it in the format of stack
            if (interfaceType == typeof(IToolbar))
            {
                toolbar = new ToolbarMaui() { HorizontalOptions = LayoutOptions.Fill };
                element = toolbar;
            }

            // "Page data filter" for the toolbar
            else if (interfaceType.IsGenericType && interfaceType.GetGenericTypeDefinition() == typeof(IToolbarFilter<>))
            {
                Type[] typeArguments = interfaceType.GetGenericArguments();
                element = Activator.CreateInstance(typeof(ToolbarFilterMaui<>).MakeGenericType(typeArguments), baseLayout) as IViewElement;
            }

            // "Bottom button" for the page
            else if (interfaceType == typeof(IBottomButton))
            {
                bottomButton = new BottomButtonMaui() { HorizontalOptions = LayoutOptions.Fill };
                element = bottomButton;
            }

            // Add each element as one stack tile
            else if (interfaceType == typeof(ISectionBlock))
            {
                if (pageType == typeof(LoginPage) || pageType == typeof(DebugPage))
                    element = new LoginFormSection() { Margin = new Thickness(Dimensions.LOGIN_FORM_MARGIN, Dimensions.LOGIN_TOP_MARGIN), HorizontalOptions = LayoutOptions.Fill };
                else
                    element = new SectionBlockMaui() { Margin = new Thickness(Dimensions.PAGE_HORIZONTAL_PADDING, 0), HorizontalOptions = LayoutOptions.Fill };

                contentStack.Add(element as ViewElementMaui);
            }

            // An editable text label "Text Input" for the page
            else if (interfaceType == typeof(ITextInput))
                element = new TextInputMaui();

            // An editable text longer text "Text Editor" for the page
            else if (interfaceType == typeof(ITextEditor))
                element = new TextEditorMaui();

            // A drop-down "selector" for the page
            else if (interfaceType.IsGenericType && interfaceType.GetGenericTypeDefinition() == typeof(ISelector<>))
            {
                Type[] typeArguments = interfaceType.GetGenericArguments();
                element = Activator.CreateInstance(typeof(SelectorMaui<>).MakeGenericType(typeArguments), baseLayout) as IViewElement;
            }
            else if (interfaceType == typeof(IImagePicker))
                element = new ImagePickerMaui();

            // A date and/or clock picker "DateTime Picker" for the page
            else if (interfaceType == typeof(IDateTimePicker))
                element = new DateTimePickerMaui(baseLayout);

            // A checkbox "CheckBox" for the page
            else if (interfaceType == typeof(ICheckBox))
                element = new CheckBoxMaui();

            //A visual "text_label" for the page
            else if (interfaceType == typeof(ITextLabel))
                element = new TextLabelMaui();

            // A piece of code "button" for the page to bind OnClick to
            else if (interfaceType == typeof(IButton))
                element = new ButtonMaui(pageType == typeof(LoginPage)) { HorizontalOptions = LayoutOptions.Fill };

            // A piece of code "button" for the page to bind OnClick to
            else if (interfaceType == typeof(IMenuButton))
                element = new MenuButtonMaui();

            // (For a list to be provided for a menu, use for selectors)
            // A menu "menu grid" for the page
            else if (interfaceType == typeof(IMenuGrid))
            {
                element = new MenuGridMaui() { HorizontalOptions = LayoutOptions.Fill };

                contentStack.Add(element as ViewElementMaui);
            }

            // A piece of data you (can)/want to display "data_block" for the page
            else if (interfaceType == typeof(IDataBlock))
                element = new DataBlockMaui();

            // A collection of datablocks and line elements "data_section" for the page
            else if (interfaceType == typeof(IDataSection))
            {
                element = new DataSectionMaui() { Margin = new Thickness(Dimensions.PAGE_HORIZONTAL_PADDING, 0), HorizontalOptions = LayoutOptions.Fill };

                contentStack.Add(element as ViewElementMaui);
            }

            // A scrollable list of elements "item_list" for the page
            else if (interfaceType.IsGenericType && interfaceType.GetGenericTypeDefinition() == typeof(IItemList<>))
            {
                Type[] typeArguments = interfaceType.GetGenericArguments();
                element = Activator.CreateInstance(typeof(ItemListMaui<>).MakeGenericType(typeArguments)) as IViewElement;
                (element as ViewElementMaui).Margin = new Thickness(Dimensions.PAGE_HORIZONTAL_PADDING, 0);
                (element as ViewElementMaui).HorizontalOptions = LayoutOptions.Fill;

                contentStack.Add(element as ViewElementMaui);
            }

            // A calendar view "calendar_view"
            else if (interfaceType == typeof(ICalendarView))
            {
                element = new CalendarViewMaui() { Margin = new Thickness(Dimensions.PAGE_HORIZONTAL_PADDING, 0), HorizontalOptions = LayoutOptions.Fill };

                contentStack.Add(element as ViewElementMaui);
            }

            // The header of the page that contain logo and interface version "header"
            else if (interfaceType == typeof(IHeader))
            {
                element = new HeaderMaui() { HorizontalOptions = LayoutOptions.Fill };

                contentStack.Add(element as ViewElementMaui);
            }

            // The header block for game page with scoreboard
            else if (interfaceType == typeof(IGamePageHeader))
            {
                element = new GamePageHeaderMaui() { HorizontalOptions = LayoutOptions.Fill };

                contentStack.Add(element as ViewElementMaui);
            }

            // The field view for sports
            else if (interfaceType == typeof(IFieldView))
            {
                element = new FieldViewMaui() { HorizontalOptions = LayoutOptions.Fill };

                contentStack.Add(element as ViewElementMaui);
            }

            return (T)element;
        }

        public async Task GoToPage(Type t)
        {
            hidden = true;

            await Navigation.PushAsync(new MauiPage(t));
        }

        public async Task GoBack(uint steps = 1)
        {
            destroyed = true;

            if (steps > 1)
            {
                int navigationNumber = Navigation.NavigationStack.Count;
                List<MauiPage> pages = new List<MauiPage>();
                for (int i = navigationNumber - 2; i >= navigationNumber - steps; i--)
                    pages.Add(Navigation.NavigationStack[i] as MauiPage);
                foreach (MauiPage p in pages)
                {
                    Navigation.RemovePage(p);
                    p.page.Destroy();
                }

                await Navigation.PopAsync();
            }
            else
                await Navigation.PopAsync();
        }

        public async Task GoBackToNewPage(Type t, uint steps = 1)
        {
            destroyed = true;
            MauiPage newPage = new MauiPage(t);

            if (steps > 0)
            {
                int navigationNumber = Navigation.NavigationStack.Count;
                List<MauiPage> pages = new List<MauiPage>();
                for (int i = navigationNumber - 2; i >= navigationNumber - steps; i--)
                    pages.Add(Navigation.NavigationStack[i] as MauiPage);

                Navigation.InsertPageBefore(newPage, Navigation.NavigationStack[(int)(navigationNumber - steps)] as MauiPage);

                foreach (MauiPage p in pages)
                {
                    Navigation.RemovePage(p);
                    p.page.Destroy();
                }

                await Navigation.PopAsync();
            }
            else
            {
                Navigation.InsertPageBefore(newPage, this);

                await Navigation.PopAsync();
            }
        }

        public int PreviousPagesNumber()
        {
            return Navigation.NavigationStack.Count - 1;
        }

        public bool NoPreviousPages()
        {
            return Navigation.NavigationStack.Count < 2;
        }

        protected override bool OnBackButtonPressed()
        {
            page.OnDeviceBackButtonClick();
            return true;
        }
    }
}
