/*
 * Lists the team's tournaments from AppInstance.Instance.GetTournaments(false, false). Each is
 * drawn with a trophy icon and four coloured banners for minutes per period, number of periods,
 * extra time and the yellow-card limit. A left swipe selects a tournament and opens a delete
 * confirmation. The bottom button opens tournament creation unless the configured maximum has been
 * reached. Tapping an item only runs the base handler.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BraceUtils;
using BraceServerInterface;

namespace BraceVisualConcept
{
    public class TournamentListPage : ListPage<TournamentItem>
    {
        protected override string PageName { get { return "TournamentListPage.title"; } }
        protected override string BottomButtonTitle { get { return "TournamentListPage.bottom_button"; } }
        protected override string InfoMessage { get { return "#" + Localization.GetText("TournamentListPage.info_dialog", true, false, AppConfig.TOURC.MaxTournamentNumber.ToString()); } }

        /// <summary>
        /// Shown by OnItemLeftSwiped after it stores the swiped tournament, which the OK handler
        /// then deletes.
        /// </summary>
        private IBinaryPopup? deletePopup;

        public TournamentListPage(ViewElementCreator creator, INavigator navigator, Platforms platform)
            : base(creator, navigator, platform) { }

        protected override void DefinePage()
        {
            deletePopup = AddPopup<IBinaryPopup>()
                .SetOkMessage("TournamentListPage.delete_ok")
                .SetCancelMessage("TournamentListPage.delete_no")
                .OnOkClicked(async () =>
                {
                    // With no selected tournament, nothing is sent. After the request,
                    // SelectedTournament is cleared whether it failed or succeeded, so a later
                    // delete needs a new swipe to set it again.
                    if (AppInstance.Instance.SelectedTournament != null)
                    {
                        var req = new TournamentRequestor();
                        req.DeleteTournament(AppInstance.Instance.SelectedTournament);
                        EnterOnPending(1);
                        await PostRequestor.Instance.FetchResponse(true);
                        ExitFromPending();
                        if (req.ServerError != null)
                        {
                            AppInstance.Instance.SelectedTournament = null;
                            Toast?.SetText(req.ServerError.ToString()).Show();
                            return;
                        }
                        AppInstance.Instance.SelectedTournament = null;
                        // The list is rebuilt from GetTournaments with the same arguments that
                        // FetchData and RefetchData use, so all three show the same set.
                        List?.SetList(AppInstance.Instance.GetTournaments(false, false));
                    }
                });

            base.DefinePage();
        }

        protected override ItemLayout<TournamentItem> DefineLayout(TournamentItem item)
        {
            ItemLayout<TournamentItem> layout = base.DefineLayout(item);
            layout.Title = item.Name;
            // Banners and BannerColors both hold four entries in the same order. For example, with
            // MinutesPerTime 30 the first banner reads "M: 30'", and the first colour is listed
            // for it.
            layout.Banners = new List<string>()
            {
                "M: " + item.MinutesPerTime.ToString() + "'",
                "T: " + item.Times.ToString(),
                Localization.GetText("TournamentListPage.ET", true, false) + ": " + (item.WithET ? Localization.GetText("Common.yes", true, false) : Localization.GetText("Common.no", true, false)),
                Localization.GetText("TournamentListPage.C", true, false) + ": " + item.YellowCardsForDisq.ToString()
            };
            layout.BannerColors = new List<string>()
            {
                "#a82424",
                "#cccc00",
                "#33ccff",
                "#99cc00"
            };
            layout.ImageVisible = false;
            layout.IconVisible = true;
            layout.Icon = BraceIcons.fa_trophy;
            layout.IconColor = "#ffffff";
            layout.WithLeftSwipe = true;
            layout.BottomBackgroudColor = "#e63900";
            layout.BottomIcon = BraceIcons.fa_trash;
            layout.BottomIconColor = "#ffffff";
            return layout;
        }

        /// <summary>
        /// Only the base handler runs. Unlike TeamListPage, selecting an item neither sets a shared
        /// selection nor navigates.
        /// </summary>
        protected override void OnItemSelected(TournamentItem item)
        {
            base.OnItemSelected(item);
        }

        protected override void OnItemLeftSwiped(TournamentItem item)
        {
            base.OnItemLeftSwiped(item);
            AppInstance.Instance.SelectedTournament = item;
            deletePopup?.Show();
        }

        protected override async void OnBottomButtonClick()
        {
            base.OnBottomButtonClick();

            // The limit, AppConfig.TOURC.MaxTournamentNumber, is used here, in the info message and
            // in the toast.
            if (AppInstance.Instance.GetTournaments(false, false).Count == AppConfig.TOURC.MaxTournamentNumber)
            {
                Toast?.SetText("#" + Localization.GetText("TournamentListPage.toast_error", true, false, AppConfig.TOURC.MaxTournamentNumber.ToString())).Show();
                return;
            }

            EnterOnPending(2);
            await Navigator.GoToPage(typeof(TournamentCreationPage));
            ExitFromPending();
        }

        /// <summary>
        /// Both fetch paths reload straight from AppInstance, so the list reflects whatever
        /// GetTournaments returns at that moment.
        /// </summary>
        protected override async Task FetchData()
        {
            await base.FetchData();
            List?.SetList(AppInstance.Instance.GetTournaments(false, false));
        }

        protected override async Task RefetchData()
        {
            await base.RefetchData();
            List?.SetList(AppInstance.Instance.GetTournaments(false, false));
        }
    }
}
