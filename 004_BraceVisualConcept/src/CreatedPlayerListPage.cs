/*
 * Shows the user's created players as a sorted list in which a left swipe asks to delete a player.
 * BasePlayerListPage gives every player list a PlayerLayout row, and CreatedPlayerListPage adds a
 * red trash swipe action on top of it. A swipe stores the row's player in
 * AppInstance.Instance.SelectedPlayer, and the delete popup's OK handler later reads that shared
 * field, so the swipe has to come before the confirmation. After a successful delete and after
 * every fetch, the shared Players collection is sorted and bound to the list again.
 */
using BraceUtils;
using BraceServerInterface;

namespace BraceVisualConcept
{
    public class BasePlayerListPage : ListPage<PlayerItem>
    {
        public BasePlayerListPage(ViewElementCreator creator, INavigator navigator, Platforms platform) : base(creator, navigator, platform) { }

        /// <summary>
        /// Every row of a derived list starts from a PlayerLayout; subclasses adjust the returned
        /// layout rather than building their own.
        /// </summary>
        protected override ItemLayout<PlayerItem> DefineLayout(PlayerItem item)
        {
            return new PlayerLayout(item);
        }

        protected override void OnItemSelected(PlayerItem item)
        {
            base.OnItemSelected(item);
        }
    }
    public class CreatedPlayerListPage : BasePlayerListPage
    {
        #region Fields
        /// <summary>
        /// Created once in DefinePage and reused for every swipe; only its OK text changes from
        /// player to player.
        /// </summary>
        private IBinaryPopup? deletePopup;
        #endregion

        #region Page Def
        protected override string PageName => "CreatedPlayerListPage.title";
        /// <summary>
        /// The text is resolved here with 50 as its argument and prefixed with '#', the marker the
        /// code puts before strings it has already built rather than keys such as PageName.
        /// </summary>
        protected override string InfoMessage => "#" + Localization.GetText("CreatedPlayerListPage.info_dialog", true, false, 50.ToString());

        public CreatedPlayerListPage(ViewElementCreator creator, INavigator navigator, Platforms platform) : base(creator, navigator, platform) { }

        protected override void DefinePage()
        {
            // The popup is registered before the base page definition runs. Its OK handler sends
            // the delete through the shared PostRequestor and keeps the page pending until the
            // response arrives.
            this.deletePopup = this.AddPopup<IBinaryPopup>().SetCancelMessage("CreatedPlayerListPage.delete_no").OnOkClicked(async () =>
            {
                // Nothing is sent when no player was swiped first.
                if (AppInstance.Instance.SelectedPlayer == null) return;
                PlayersRequestor req = new PlayersRequestor();
                req.DeletePlayer(AppInstance.Instance.SelectedPlayer);
                this.EnterOnPending(1);
                await PostRequestor.Instance.FetchResponse();
                this.ExitFromPending();

                // On failure the player stays selected and the list is left as it was.
                if (req.ServerError != null)
                {
                    this.Toast?.SetText(req.ServerError.ToString()).Show();
                }
                else
                {
                    // Clearing the selection makes any later OK return at the null check, and the
                    // Players collection is then re-sorted and rebound.
                    AppInstance.Instance.SelectedPlayer = null;
                    AppInstance.Instance.Players.Sort();
                    this.List?.SetList(AppInstance.Instance.Players);
                }
            });

            base.DefinePage();
        }

        protected override ItemLayout<PlayerItem> DefineLayout(PlayerItem item)
        {
            ItemLayout<PlayerItem> layout = base.DefineLayout(item);
            layout.WithLeftSwipe = true;
            layout.BottomBackgroudColor = "#e63900";
            layout.BottomIcon = BraceIcons.fa_trash;
            layout.BottomIconColor = "#ffffff";
            return layout;
        }
        #endregion

        #region Events
        protected override void OnItemLeftSwiped(PlayerItem item)
        {
            base.OnItemLeftSwiped(item);
            AppInstance.Instance.SelectedPlayer = item;
            // Male gets the _m wording; every other Sex value gets the _f wording.
            if (item.Sex == Sex.Male)
            {
                this.deletePopup?.SetOkMessage("CreatedPlayerListPage.delete_ok_m");
            }
            else
            {
                this.deletePopup?.SetOkMessage("CreatedPlayerListPage.delete_ok_f");
            }
            this.deletePopup?.Show();
        }
        #endregion

        #region Data
        /// <summary>
        /// Sorts AppInstance.Instance.Players after the base fetch and binds it to the list;
        /// RefetchData repeats the same two steps.
        /// </summary>
        protected override async Task FetchData()
        {
            await base.FetchData();
            AppInstance.Instance.Players.Sort();
            this.List?.SetList(AppInstance.Instance.Players);
        }

        protected override async Task RefetchData()
        {
            await base.RefetchData();
            AppInstance.Instance.Players.Sort();
            this.List?.SetList(AppInstance.Instance.Players);
        }
        #endregion
    }
}
