/*
 * Lists the user's teams from AppInstance.Instance.Teams, drawing each with its name, a season
 * banner and either its logo or a shield icon. Tapping a team makes it the selected team and opens
 * the team menu. A left swipe selects it and opens a delete confirmation, whose OK handler deletes
 * that team and reloads the list. The bottom button opens team creation unless the team count has
 * reached AppInstance.Instance.TeamsMaxNumber.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BraceUtils;
using BraceServerInterface;

namespace BraceVisualConcept
{
    public class TeamListPage : ListPage<TeamItem>
    {
        protected override string PageName { get { return "TeamListPage.title"; } }
        protected override string BottomButtonTitle { get { return "TeamListPage.bottom_button"; } }
        protected override string InfoMessage { get { return "#" + Localization.GetText("TeamListPage.info_dialog", true, false, 2.ToString()); } }

        private IBinaryPopup? deletePopup;

        public TeamListPage(ViewElementCreator creator, INavigator navigator, Platforms platform) : base(creator, navigator, platform) { }

        protected override void DefinePage()
        {
            // The OK handler acts on whatever SelectedTeam holds, which OnItemLeftSwiped sets just
            // before showing the popup. If it is null, nothing is sent. On a server error, a toast
            // is shown and the list is left as it was.
            deletePopup = AddPopup<IBinaryPopup>()
                .SetOkMessage("TeamListPage.delete_ok")
                .SetCancelMessage("TeamListPage.delete_no")
                .OnOkClicked(async () =>
                {
                    if (AppInstance.Instance.SelectedTeam == null) return;

                    var req = new TeamRequestor();
                    req.DeleteTeam(AppInstance.Instance.SelectedTeam);
                    EnterOnPending(1);
                    await PostRequestor.Instance.FetchResponse(true);
                    ExitFromPending();
                    if (req.ServerError != null)
                    {
                        Toast?.SetText(req.ServerError.ToString()).Show();
                        return;
                    }
                    List?.SetList(AppInstance.Instance.Teams);
                });

            base.DefinePage();
        }

        protected override ItemLayout<TeamItem> DefineLayout(TeamItem item)
        {
            ItemLayout<TeamItem> layout = base.DefineLayout(item);
            layout.Title = item.Name;
            layout.Banners = new List<string>() { item.GetSeason() };
            layout.BannerColors = new List<string>() { "#00665a" };
            // A null or empty logo falls back to the white shield icon; otherwise the logo bytes
            // are shown as the item image.
            if (item.Logo == null || item.Logo.Length == 0)
            {
                layout.IconVisible = true;
                layout.Icon = BraceIcons.fa_shield;
                layout.IconColor = "#ffffff";
            }
            else
            {
                layout.ImageVisible = true;
                layout.Image = item.Logo;
            }
            layout.WithLeftSwipe = true;
            layout.BottomBackgroudColor = "#e63900";
            layout.BottomIcon = BraceIcons.fa_trash;
            layout.BottomIconColor = "#ffffff";
            return layout;
        }

        protected override async void OnItemSelected(TeamItem item)
        {
            base.OnItemSelected(item);
            // The tapped team becomes the shared selected team before navigation, since
            // TeamMenuPage reads AppInstance.Instance.SelectedTeam for its header and data.
            AppInstance.Instance.SelectedTeam = item;

            EnterOnPending(2);
            await Navigator.GoToPage(typeof(TeamMenuPage));
            ExitFromPending();
        }

        protected override void OnItemLeftSwiped(TeamItem item)
        {
            base.OnItemLeftSwiped(item);
            AppInstance.Instance.SelectedTeam = item;
            deletePopup?.Show();
        }

        protected override async void OnBottomButtonClick()
        {
            base.OnBottomButtonClick();

            // The current count is compared with TeamsMaxNumber for equality. When they match, a
            // toast is shown and the creation page is not opened.
            if (AppInstance.Instance.Teams.Count == AppInstance.Instance.TeamsMaxNumber)
            {
                Toast?.SetText("#" + Localization.GetText("TeamListPage.toast_error", true, false, 2.ToString())).Show();
                return;
            }

            EnterOnPending(2);
            await Navigator.GoToPage(typeof(CreationTeamPage));
            ExitFromPending();
        }

        protected override async Task FetchData()
        {
            await base.FetchData();
            // Both FetchData and RefetchData reload from AppInstance.Instance.Teams, so the list
            // mirrors whatever Teams holds each time the page is fetched or refetched.
            List?.SetList(AppInstance.Instance.Teams);
        }

        protected override async Task RefetchData()
        {
            await base.RefetchData();
            List?.SetList(AppInstance.Instance.Teams);
        }
    }
}
