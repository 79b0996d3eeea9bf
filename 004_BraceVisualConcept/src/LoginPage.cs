using BraceServerInterface;
using BraceUtils;
using System.Threading.Tasks;

namespace BraceVisualConcept
{
    /// <summary>
    /// The sign-in page; the device back button is ignored here, so the user cannot leave it
    /// without signing in.
    /// </summary>
    public class LoginPage:FormPage
    {
        public LoginPage(ViewElementCreator creator, INavigator navigator, Platforms platform):
            base( creator, navigator, platform )
        {

        }

        protected override void DefinePage()
        {
            // call the base page
            base.DefinePage();

            // start the section
            sectionInUse = AddViewElement<ISectionBlock>();

            // define the email, password email
            AddViewElement<ITextInput>().
                    SetTitle( "Auth.email" ).
                    SetPlaceholder( "Auth.your_email_string" ).RemoveInitialCapitalLetter().
                    PostKey = "EMAIL";
            AddViewElement<ITextInput>().
                    SetTitle( "Auth.password" ).
                    SetPlaceholder( "Auth.your_password_string" ).
                    SetPasswordTyping().
                    PostKey = "PWD";

            // add the buttons
            IButton loginBtn = AddViewElement<IButton>().SetTitle( "Auth.login" );
            IButton signupBtn = AddViewElement<IButton>().SetTitle( "Auth.subcribe" );
            IButton restoreBtn = AddViewElement<IButton>().SetTitle( "Auth.password_forgotten" );

            // bind the events
            loginBtn.OnClick( async () =>{
                // clear the errors
                ClearErrors();

                // define the request
                UserRequestor req = new UserRequestor().DownloadUserinfo( GetFormDictionary() );

                // check if there are some errors
                if( req.FormErrors.Count > 0 )
                {
                    // show the errors messages
                    ShowErrors( req.FormErrors );
                }
                else
                {
                    // define the two request
                    PlayersRequestor reqPlayers = new PlayersRequestor().DownloadPlayers();
                    // Players and teams are queued together with the user info, and all three are
                    // sent in one flush.
                    TeamRequestor reqTeams = new TeamRequestor().DownloadTeams();

                    // send the request
                    EnterOnPending( 2 );
                    await PostRequestor.Instance.FetchResponse( true );

                    // check the login
                    if(AppInstance.Instance.LoginOk)
                    {
                        // check if there is an error
                        if(req.ServerError != null)
                        {
                            // show a message
                            Toast?.SetText( req.ServerError.ToString() ).Show();
                        }
                        else if(reqPlayers.ServerError != null)
                        {
                            // show a message
                            Toast?.SetText( reqPlayers.ServerError.ToString() ).Show();
                        }
                        else if( reqTeams.ServerError != null)
                        {
                            // show a message
                            Toast?.SetText( reqTeams.ServerError.ToString() ).Show();
                        }

                        // move to the user menu page
                        await Navigator.GoToPage( typeof( UserMenuPage ) );
                        ExitFromPending();
                    }
                    else
                    {
                        // check if there is an error
                        if(req.ServerError != null)
                        {
                            // show a message
                            Toast?.SetText( req.ServerError.ToString() ).Show();
                        }

                        // The second exit runs only when sign-in fails, which leaves a different
                        // pending count from the success path.
                        ExitFromPending();
                        ExitFromPending();
                    }
                }
            } );

            signupBtn.OnClick( async () =>
            {
                // move to the subscription page
                EnterOnPending( 2 );
                await Navigator.GoToPage( typeof(SubscriptionPage) );
                ExitFromPending();
            } );

            // This navigation is not awaited, so the pending state ends before the page change is
            // done.
            restoreBtn.OnClick( () =>
            {
                // move to the password reset page
                EnterOnPending( 2 );
                Navigator.GoToPage( typeof(PasswordResetPage) );
                ExitFromPending();
            } );
        }
        
        protected override async Task FetchData()
        {
            // call the base behaviour
            await base.FetchData();
        }
        
        public override void PageLoaded()
        {
        }

        public override void OnDeviceBackButtonClick()
        {
            // avoid the back button in this page
        }
    }
}
