/*
 * Shows the squad from AppInstance.Instance.GetSquad() as a player list with three actions.
 * Tapping a row selects the player and opens PlayerPage. Swiping left selects the player and asks
 * whether to remove them from the squad. The bottom button offers a choice between creating a new
 * player and adding existing ones. The shared SelectedPlayer hands the chosen player from these
 * handlers to the popup and the pages they open. After a successful removal and after each fetch,
 * the list is rebound to a fresh GetSquad() result.
 */
using BraceUtils;
using BraceServerInterface;

namespace BraceVisualConcept
{
    public class SquadPage : BasePlayerListPage
    {
        #region Fields
        /// <summary>
        /// Its items are the ints 1 and 2, paired by position with the create and add labels.
        /// </summary>
        private IListPopup<int>? createPopup;
        private IBinaryPopup? deletePopup;
        #endregion

        #region Page Def
        protected override string PageName => "SquadPage.title";
        protected override string BottomButtonTitle => "SquadPage.bottom_button";
        /// <summary>
        /// Built text prefixed with '#', with 2 passed as the argument of the localized info text.
        /// </summary>
        protected override string InfoMessage => "#" + Localization.GetText("SquadPage.info_dialog", true, false, 2.ToString());

        public SquadPage(ViewElementCreator creator, INavigator navigator, Platforms platform) : base(creator, navigator, platform) { }

        protected override void DefinePage()
        {
            // Both popups are registered before the base page definition runs.
            this.deletePopup = this.AddPopup<IBinaryPopup>()
                .SetOkMessage("SquadPage.delete_ok").SetCancelMessage("SquadPage.delete_no").OnOkClicked(async () =>
                {
                    // Removal is sent only when a player was swiped first; unlike the
                    // created-player list, the selection is not cleared afterwards.
                    if (AppInstance.Instance.SelectedPlayer != null)
                    {
                        PlayersRequestor req = new PlayersRequestor();
                        req.RemovePlayerFromSquad(AppInstance.Instance.SelectedPlayer);
                        this.EnterOnPending(1);
                        await PostRequestor.Instance.FetchResponse();
                        this.ExitFromPending();

                        if (req.ServerError != null)
                        {
                            this.Toast?.SetText(req.ServerError.ToString()).Show();
                        }
                        else
                        {
                            // On success the list is rebuilt from GetSquad rather than from the
                            // full Players collection.
                            this.List?.SetList(AppInstance.Instance.GetSquad());
                        }
                    }
                });
            this.createPopup = this.AddPopup<IListPopup<int>>()
                .SetList(new List<int> { 1, 2 }, new List<string>
                {
                    Localization.GetText("SquadPage.create"),
                    Localization.GetText("SquadPage.add")
                })
                .OnItemSelected(async (int item) =>
                {
                    // Item 1 means create; any other item means add.
                    if (item == 1)
                    {
                        // The toast is shown instead of navigating only when the player count
                        // equals MaxPlayerNumber.
                        if (AppInstance.Instance.Players.Count == AppInstance.Instance.MaxPlayerNumber)
                        {
                            this.Toast?.SetText("#" + Localization.GetText("SquadPage.toast_error", true, false, 50.ToString())).Show();
                        }
                        else
                        {
                            this.EnterOnPending(2);
                            await Navigator.GoToPage(typeof(PlayerCreationPage));
                            this.ExitFromPending();
                        }
                    }
                    else
                    {
                        this.EnterOnPending(2);
                        await Navigator.GoToPage(typeof(SquadSelectionPage));
                        this.ExitFromPending();
                    }
                });

            base.DefinePage();
        }

        protected override ItemLayout<PlayerItem> DefineLayout(PlayerItem item)
        {
            ItemLayout<PlayerItem> layout = base.DefineLayout(item);
            layout.WithLeftSwipe = true;
            layout.BottomBackgroudColor = "#ff9900";
            layout.BottomIcon = BraceIcons.fa_user_xmark;
            layout.BottomIconColor = "#ffffff";
            return layout;
        }
        #endregion

        #region Events
        protected override async void OnItemSelected(PlayerItem item)
        {
            base.OnItemSelected(item);
            // PlayerPage reads this selection when it builds its header and statistics, so it is
            // set before navigating.
            AppInstance.Instance.SelectedPlayer = item;
            this.EnterOnPending(2);
            await Navigator.GoToPage(typeof(PlayerPage));
            this.ExitFromPending();
        }

        protected override void OnItemLeftSwiped(PlayerItem item)
        {
            base.OnItemLeftSwiped(item);
            AppInstance.Instance.SelectedPlayer = item;
            this.deletePopup?.Show();
        }

        /// <summary>
        /// The button only opens the choice popup; the choice itself is handled in createPopup's
        /// selection handler.
        /// </summary>
        protected override void OnBottomButtonClick()
        {
            base.OnBottomButtonClick();
            this.createPopup?.Show();
        }
        #endregion

        #region Data
        /// <summary>
        /// Unlike the created-player list, the squad is bound without sorting.
        /// </summary>
        protected override async Task FetchData()
        {
            await base.FetchData();
            this.List?.SetList(AppInstance.Instance.GetSquad());
        }

        protected override async Task RefetchData()
        {
            await base.RefetchData();
            this.List?.SetList(AppInstance.Instance.GetSquad());
        }
        #endregion
    }
}
