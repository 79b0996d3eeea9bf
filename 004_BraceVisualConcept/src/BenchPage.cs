/*
 * Bench list page that loads the players from AppInstance.Bench and marks booked players with a
 * colored icon. It hands the tapped player back to the previous page through
 * AppInstance.OnBenchPlayerPicked and then navigates back.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BraceUtils;

namespace BraceVisualConcept
{
    public class BenchPage : BasePlayerListPage
    {
        protected override string PageName { get { return "BenchPage.title"; } }

        protected override void DefinePage()
        {
            base.DefinePage();
        }

        public BenchPage(ViewElementCreator creator, INavigator navigator, Platforms platform) : base(creator, navigator, platform) 
        {
        }

        protected override ItemLayout<PlayerItem> DefineLayout(PlayerItem item)
        {
            ItemLayout<PlayerItem> layout = base.DefineLayout(item);

            // Yellow is tested first, so a player flagged as both yellow and red booked gets the
            // yellow color; other items keep the base layout unchanged.
            if (item is FormationPlayerItem player)
            {
                if (player.IsYellowBooked)
                {
                    layout.ImageVisible = false;
                    layout.IconVisible = true;
                    layout.Icon = BraceIcons.fa_square_o;
                    layout.IconColor = "#cccc00";
                }
                else if (player.IsRedBooked) 
                {
                    layout.ImageVisible = false;
                    layout.IconVisible = true;
                    layout.Icon = BraceIcons.fa_square_o;
                    layout.IconColor = "#e63900";
                }
            }

            return layout;
        }

        protected override void OnItemSelected(PlayerItem item)
        {
            base.OnItemSelected(item);

            // The as-cast stores null for items that are not FormationPlayerItem.
            // FormationEditorPage.RefetchData reads this value together with OnFieldPlayerPicked
            // to perform the substitution.
            AppInstance.Instance.OnBenchPlayerPicked = item as FormationPlayerItem;
            Navigator?.GoBack();
        }

        protected override async Task FetchData()
        {
            await base.FetchData();
            List<PlayerItem> players = new List<PlayerItem>();

            foreach (var player in AppInstance.Instance.Bench)
            {
                players.Add(player);
            }

            // The players were copied into a new list, so sorting does not reorder
            // AppInstance.Bench itself; Sort uses PlayerItem's default comparison.
            players.Sort();

            List?.SetList(players);
        }
    }
}
