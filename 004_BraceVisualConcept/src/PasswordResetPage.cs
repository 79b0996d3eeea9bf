using BraceServerInterface;
using BraceUtils;

namespace BraceVisualConcept
{
    /// <summary>
    /// Sends a password reset request for an email, then shows a confirmation popup and goes back
    /// once it is closed.
    /// </summary>
    public class PasswordResetPage:FormPage
    {
        private IMessagePopup popup;

        protected override string PageName
        {
            get { return "Auth.password_reset"; }
        }

        protected override string BottomButtonTitle
        {
            get { return "Auth.password_reset_button"; }
        }

        public PasswordResetPage(ViewElementCreator creator, INavigator navigator, Platforms platform):
            base( creator, navigator, platform )
        {

        }

        protected override void DefinePage()
        {
            // call the base method
            base.DefinePage();

            // define the popup
            popup = AddPopup<IMessagePopup>().
                    AddTitle( "Auth.password_reset_popup" ).
                    AddMessage( "Auth.password_reset_message" );

            // start the first section
            StartSection( "Auth.password_reset_section", BraceIcons.fa_user );

            // email
            AddViewElement<ITextInput>().
                    SetTitle( "Auth.email" ).
                    SetPlaceholder( "Auth.your_email_string" ).RemoveInitialCapitalLetter().
                    PostKey = "EMAIL";
        }

        protected override async void OnBottomButtonClick()
        {
            // call the base page
            base.OnBottomButtonClick();

            // remove the previous errors
            ClearErrors();

            // define the request
            UserRequestor req = new UserRequestor().ResetPassword( GetFormDictionary() );

            // check if there are some errors
            if( req.FormErrors.Count != 0 )
            {
                // show the errors messages
                ShowErrors( req.FormErrors );
            }
            else
            {
                // send the request
                EnterOnPending( 1 );
                // Here FetchResponse gets false, unlike the other pages, which pass true.
                await PostRequestor.Instance.FetchResponse(false);
                ExitFromPending();

                // check if there is an error
                if(req.ServerError != null)
                {
                    // show a message
                    Toast?.SetText( req.ServerError.ToString() ).Show();
                    ExitFromPending();
                    return;
                }

                // show a confirm message
                popup?.Show();
                // The close handler is attached after Show, so the return to the previous page
                // depends on the popup still accepting it while it is open.
                popup?.OnClosed( async () =>
                {
                    // go back to the last page
                    EnterOnPending( 2 );
                    await Navigator.GoBack(1);
                    ExitFromPending();
                } );
            }
        }
    }
}
