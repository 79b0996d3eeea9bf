/*
 * Main menu after sign-in: a header showing the user name with refresh and edit icons, and a grid
 * of buttons for teams, players, web pages, logout and account deletion. The counts on the team
 * and player buttons and the header title come from the AppInstance singleton. FetchData,
 * RefetchData and the refresh icon update them. returnFromBrowser is set whenever a web page is
 * opened and is read by PageLoaded and FetchData. The page has no back button and ignores the
 * device back button.
 */
using System;
using System.Threading.Tasks;
using BraceServerInterface;
using BraceUtils;

namespace BraceVisualConcept
{
    public class UserMenuPage:BasePage
    {
        /// <summary>
        /// These buttons are fields so the data methods and the refresh handler can update their
        /// count alerts.
        /// </summary>
        private IMenuButton? bTeams;
        private IMenuButton? bPlayers;

        private IHeader? header;

        /// <summary>
        /// Set by each link button before a web page opens; cleared again in PageLoaded and
        /// FetchData.
        /// </summary>
        private bool returnFromBrowser = false;

        public UserMenuPage(ViewElementCreator creator, INavigator navigator, Platforms platform) : base(creator, navigator, platform) { }

        protected override void DefinePage()
        {
            base.DefinePage();
            this.WithBackButton = false;

            IBrowserPopup webDialog = this.AddPopup<IBrowserPopup>();
            // On confirm, TryLogout is sent first. If this page is the only one in the stack, the
            // code waits for the server and replaces the stack with LoginPage. Otherwise it waits
            // for the server and goes back one page. Pending mode is left after either path.
            IBinaryPopup logoutPopup = this.AddPopup<IBinaryPopup>().SetOkMessage("UserMenu.logout").OnOkClicked(async () =>
                {
                    new UserRequestor().TryLogout();

                    if (this.Navigator.NoPreviousPages())
                    {
                        this.EnterOnPending(1);
                        await PostRequestor.Instance.FetchResponse();
                        await this.Navigator.GoBackToNewPage(typeof(LoginPage), 0);
                    }
                    else
                    {
                        this.EnterOnPending(2);
                        await PostRequestor.Instance.FetchResponse();
                        await this.Navigator.GoBack(1);
                    }
                    ExitFromPending();
                });

            // The title starts empty and is filled with "#" plus the user name once data arrives.
            // The edit icon opens UserEditPage.
            this.header = this.AddViewElement<IHeader>()
                    .AddSubtitle("UserMenu.welkome")
                    .AddTitle("").AddTopRightIcon(BraceIcons.fa_pen_to_square, async () => { this.EnterOnPending(2); await this.Navigator.GoToPage(typeof(UserEditPage)); ExitFromPending(); })
                    .AddTopLeftIcon(BraceIcons.fa_refresh, async () =>
                    {
                        this.EnterOnPending(1); //entro nel pending qui e non ad ogni FetchResponse perché sono uno di numerosi per come è fatta la funzione. In modo da non uscire ed entrare dal pending ad ogni FetchResponse che in questo caso sono diversi.

                        UserRequestor req = new UserRequestor().DownloadUserinfo();
                        PlayersRequestor reqPlayers = new PlayersRequestor().DownloadPlayers();
                        TeamRequestor reqTeams = new TeamRequestor().DownloadTeams();
                        await PostRequestor.Instance.FetchResponse();

                        // Only the first error is shown, checked in the order user, players,
                        // teams. The counts and title below are updated even when an error
                        // occurred, using whatever AppInstance currently holds.
                        if (req.ServerError != null)
                            Toast.SetText(req.ServerError.ToString()).Show();
                        else if (reqPlayers.ServerError != null)
                            Toast.SetText(reqPlayers.ServerError.ToString()).Show();
                        else if (reqTeams.ServerError != null)
                            Toast.SetText(reqTeams.ServerError.ToString()).Show();

                        this.bTeams?.ShowAlert().SetAlertText(BraceUtils.AppInstance.Instance.Teams.Count.ToString());
                        this.bPlayers?.ShowAlert().SetAlertText(BraceUtils.AppInstance.Instance.Players.Count.ToString());
                        header?.SetTitle("#" + BraceUtils.AppInstance.Instance.UserName);

                        this.ExitFromPending();
                    });

            // For iOS and Windows, "?device=iOS" is appended to the website, documentation and
            // about links. The donation and news links use their plain URLs.
            String linkGet = "";
            if (this.Platform == Platforms.iOS || this.Platform == Platforms.Windows)
                linkGet = "?device=iOS";

            IMenuGrid menu = this.AddViewElement<IMenuGrid>().OverlapHeader();
            this.bTeams = menu.AddButton()
                .SetTitle("UserMenu.teams")
                .SetIcon(BraceIcons.fa_shield)
                .OnClick(async () =>
                {
                    EnterOnPending(2);
                    await Navigator.GoToPage(typeof(TeamListPage));
                    ExitFromPending();

                });
            this.bPlayers = menu.AddButton()
                .SetTitle("UserMenu.players")
                .SetIcon(BraceIcons.fa_group)
                .OnClick(async () =>
                {
                    EnterOnPending(2);
                    await Navigator.GoToPage(typeof(CreatedPlayerListPage));
                    ExitFromPending();

                });
            menu.AddButton()
                .SetTitle("UserMenu.website")
                .HideAlert()
                .SetIcon(BraceIcons.fa_at)
                .OnClick(() =>
                {
                    this.returnFromBrowser = true;
                    webDialog.ShowLink(AppConfig.WEBSITE_URL + linkGet);
                });
            menu.AddButton().SetTitle("UserMenu.documentation")
                .HideAlert()
                .SetIcon(BraceIcons.fa_book)
                .OnClick(() =>
                {
                    this.returnFromBrowser = true;
                    webDialog.ShowLink(AppConfig.DOCU_URL + linkGet);
                });
            // The donation and news buttons exist only on the Desktop platform.
            if (this.Platform == Platforms.Desktop)
            {
                menu.AddButton().SetTitle("UserMenu.donate")
                .HideAlert()
                .SetIcon(BraceIcons.fa_heart)
                .OnClick(() =>
                {
                    this.returnFromBrowser = true;
                    webDialog.ShowLink(AppConfig.DONATIONS_URL);
                });
                menu.AddButton().SetTitle("UserMenu.news")
                .HideAlert()
                .SetIcon(BraceIcons.fa_newspaper_o)
                .OnClick(() =>
                {
                    this.returnFromBrowser = true;
                    webDialog.ShowLink(AppConfig.NEWS_URL);
                });
            }
            menu.AddButton().SetTitle("UserMenu.about_us")
                .HideAlert()
                .SetIcon(BraceIcons.fa_slideshare)
                .OnClick(() =>
                {
                    this.returnFromBrowser = true;
                    webDialog.ShowLink(AppConfig.ABOUT_US_URL + linkGet);
                });

            // This only opens the confirmation popup; the logout work runs in its OnOkClicked
            // handler defined above.
            menu.AddButton().SetTitle("UserMenu.logout")
                .HideAlert()
                .SetIcon(BraceIcons.fa_sign_out)
                .OnClick(() =>
                {
                    logoutPopup.Show();
                });
            menu.AddButton().SetTitle("UserMenu.delete_account")
                .HideAlert()
                .SetIcon(BraceIcons.fa_trash)
                .OnClick(async () =>
                {
                    EnterOnPending(2);
                    await Navigator.GoToPage(typeof(UserRemovalPage));
                    ExitFromPending();
                });

        }

        /// <summary>
        /// Enters pending mode only when the user is coming back from a browser link, then clears
        /// the flag and refreshes the counts and the header title.
        /// </summary>
        protected override async Task FetchData()
        {
            await base.FetchData();

            if (returnFromBrowser)
                EnterOnPending(1);
            returnFromBrowser = false;
            bTeams?.ShowAlert().SetAlertText(BraceUtils.AppInstance.Instance.Teams.Count.ToString());
            bPlayers?.ShowAlert().SetAlertText(BraceUtils.AppInstance.Instance.Players.Count.ToString());
            header?.SetTitle("#" + BraceUtils.AppInstance.Instance.UserName);
        }

        /// <summary>
        /// Makes the same updates as FetchData but synchronously, and returns a completed task.
        /// </summary>
        protected override Task RefetchData()
        {
            base.RefetchData();

            this.header?.SetTitle("#" + BraceUtils.AppInstance.Instance.UserName);
            bTeams?.ShowAlert().SetAlertText(BraceUtils.AppInstance.Instance.Teams.Count.ToString());
            bPlayers?.ShowAlert().SetAlertText(BraceUtils.AppInstance.Instance.Players.Count.ToString());

            return Task.CompletedTask;
        }


        public override void PageLoaded()
        {
            // When this page is the only one in the stack and no browser link was opened,
            // base.PageLoaded is skipped entirely. The flag is cleared before base runs.
            if (this.returnFromBrowser == true || this.Navigator.NoPreviousPages() == false)//downloda solo quando riaperta o nel caso dei web browser
            {
                this.returnFromBrowser = false;
                base.PageLoaded();
            }
        }

        public override void OnDeviceBackButtonClick()
        {
            //non deve essere implementato il back button android in questa pagina

        }
    }
}
