/*
 * Builds a sign-up form and submits it. DefinePage lays out email, nickname, two password inputs
 * and a terms-of-use checkbox. Each input has a PostKey that names its entry in the dictionary
 * returned by GetFormDictionary. OnBottomButtonClick passes that dictionary to UserRequestor,
 * checks for errors, waits for the server and, on success, shows a popup; closing the popup
 * returns to the previous page.
 */
using System;
using BraceServerInterface;
using BraceUtils;

namespace BraceVisualConcept
{
    public class SubscriptionPage:FormPage
    {
        /// <summary>
        /// Kept as a field because the success branch of OnBottomButtonClick shows it long after
        /// DefinePage has finished.
        /// </summary>
        IMessagePopup? popup;

        protected override string PageName => "Auth.subcription_page_title";
        protected override string BottomButtonTitle => "Auth.subcription_button_text";

        public SubscriptionPage(ViewElementCreator creator, INavigator navigator, Platforms platform):base(creator,navigator,platform)
        {

        }

        protected override void DefinePage()
        {
            base.DefinePage();

            // The browser popup stays a local variable; the terms-of-use button's click handler
            // captures it and uses it to open the terms URL.
            IBrowserPopup? browser = this.AddPopup<IBrowserPopup>();
            this.popup = this.AddPopup<IMessagePopup>()
                .AddTitle("Auth.subscription_success_title")
                .AddMessage("Auth.subscription_success");

            this.StartSection("Auth.section", BraceIcons.fa_user);
            this.AddViewElement<ITextInput>()
                .SetTitle("Auth.email")
                .SetPlaceholder("Auth.your_email_string")
                .PostKey="EMAIL";
            this.AddViewElement<ITextInput>()
                .SetTitle("Auth.nickname")
                .SetPlaceholder("Auth.nickname_hint")
                .PostKey="NAME";
            this.AddViewElement<ITextInput>()
                .SetTitle("Auth.password")
                .SetPlaceholder("Auth.your_password_string")
                .SetPasswordTyping().PostKey = "PWD";
            this.AddViewElement<ITextInput>()
                .SetTitle("Auth.password2")
                .SetPlaceholder("Auth.password2_hint")
                .SetPasswordTyping().PostKey = "PWD2";
            this.EndSection();

            this.StartSection("Auth.term_of_use_section", BraceIcons.fa_book);
            this. AddViewElement<ICheckBox>()
                .SetTitle("Auth.term_of_use")
                .PostKey = "TU";
            this.AddViewElement<IButton>()
                .SetTitle("Auth.view_term_of_use")
                .OnClick(() => { browser.ShowLink(AppConfig.TERM_OF_SERVICE_URL); });
            this.EndSection();


        }

        /// <summary>
        /// Errors are checked at two points. Right after TrySubscription, form errors or a server
        /// error stop the flow before any network wait. After FetchResponse completes, the same req
        /// is checked again for errors from the server.
        /// </summary>
        protected override async void OnBottomButtonClick()
        {
            base.OnBottomButtonClick();

            // Removes messages from an earlier attempt, so only the current submission's errors
            // are shown.
            this.ClearErrors();

            UserRequestor req = new UserRequestor().TrySubscription(this.GetFormDictionary());

            if (req.FormErrors.Count > 0)
                this.ShowErrors(req.FormErrors);
            else if (!String.IsNullOrEmpty(req.ServerError))
                this.Toast?.SetText(req.ServerError.ToString()).Show();
            else
            {
                this.EnterOnPending(1);

                await PostRequestor.Instance.FetchResponse(false);

                this.ExitFromPending();

                if(req.ServerError!=null)
                    this.Toast?.SetText(req.ServerError.ToString()).Show();
                else if(req.FormErrors.Count>0)
                    this.ShowErrors(req.FormErrors);
                else
                {
                    this.popup?.Show();
                    // Navigation waits until the user closes the success popup. Pending mode wraps
                    // the GoBack so the page shows it while the navigation runs.
                    this.popup?.OnClosed(async () => { this.EnterOnPending(2); await this.Navigator.GoBack(1);this.ExitFromPending(); });
                }
            }
        }
    }
}
