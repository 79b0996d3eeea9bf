/*
 * Lets the user pick players who are not yet in the squad and add them to it. Tapping a row
 * toggles that item's Selected flag and refreshes the list, so its check circle appears or
 * disappears. The bottom button sends the list to the server and returns to the previous page on
 * success.
 */
using BraceServerInterface;
using BraceUtils;

namespace BraceVisualConcept
{
    public class SquadSelectionPage : BasePlayerListPage
    {
        protected override string PageName { get { return "SquadSelectionPage.title"; } } 
        protected override string BottomButtonTitle { get { return "SquadSelectionPage.bottom_button"; } }
        public SquadSelectionPage(ViewElementCreator creator, INavigator navigator, Platforms platform) : base(creator, navigator, platform)
        {
        }
        /// <summary>
        /// The circle is always set up as a check mark, and only its visibility depends on
        /// Selected. Items that are not PlayerSelectableItem keep the CircleVisible the base layout
        /// gave them.
        /// </summary>
        protected override ItemLayout<PlayerItem> DefineLayout(PlayerItem item)
        {
            ItemLayout<PlayerItem> layout = base.DefineLayout(item);
            PlayerSelectableItem? selectable = item as PlayerSelectableItem;
            layout.CircleColor = "#00ff00";
            layout.CircleText = "✓";
            if (selectable != null)
            {
                if(selectable.Selected) layout.CircleVisible = true;
                else layout.CircleVisible = false;
            }
            return layout;
        }
        protected override void OnItemSelected(PlayerItem item)
        {
            base.OnItemSelected(item);
            PlayerSelectableItem? selectable = item as PlayerSelectableItem;
            // The toggle is stored on the item itself, so the state stays with the list's items
            // across List.Update.
            if (selectable != null) selectable.Selected = !selectable.Selected;
            List?.Update();
        }
        protected override async void OnBottomButtonClick()
        {
            base.OnBottomButtonClick();
            if(List != null)
            {
                PlayersRequestor req = new PlayersRequestor();
                // The whole list is sent, selected and unselected alike, and each item still
                // carries its Selected flag.
                req.AddPlayersToSquad(List.GetList());
                EnterOnPending(2);
                await PostRequestor.Instance.FetchResponse();
                // On error the page stays open with a toast and ExitFromPending is called twice.
                // On success it is called once, after GoBack completes.
                if (req.ServerError != null)
                {
                    Toast?.SetText(req.ServerError.ToString()).Show();
                    ExitFromPending();
                    ExitFromPending();
                }
                else
                {
                    await Navigator.GoBack();
                    ExitFromPending();
                }
            }
        }
        protected override async Task FetchData()
        {
            await base.FetchData();
            // Only players outside the squad are offered for selection.
            List?.SetList(AppInstance.Instance.GetPlayerOutOfSquad());
        }
    }
}
