/*
 * Lists played games as rows with a home or away icon, a score banner colored by result, an
 * optional tournament banner and a day/month circle. FetchData reads the tournament and location
 * held on AppInstance, and SeasonStatsPage writes those just before it navigates here, so the list
 * follows the filters chosen on that page.
 */
using BraceServerInterface;
using BraceUtils;

namespace BraceVisualConcept
{
    public class PlayedGamesPage : ListPage<GameItem>
    {
        protected override string PageName { get { return "PlayedGamesPage.title"; } }
        public PlayedGamesPage(ViewElementCreator creator, INavigator navigator, Platforms platform) : base(creator, navigator, platform)
        {

        }
        protected override void DefinePage()
        {
            base.DefinePage();
        }
        protected override ItemLayout<GameItem> DefineLayout(GameItem item)
        {
            ItemLayout<GameItem> layout = base.DefineLayout(item);
            layout.Title = item.Title;
            // Any location other than Home, including Away or Na, gets the plane icon.
            if(item.Location == Locations.Home) layout.Icon = BraceIcons.fa_home;
            else layout.Icon = BraceIcons.fa_plane;
            layout.IconColor = "#D4AF37";
            layout.IconVisible = true;
            layout.ImageVisible = false;
            layout.Banners = new() { item.OwnTeamScore.ToString() + "-" + item.OpposingTeamScore.ToString()};
            layout.BannerColors = new();
            // The banner color depends on the own score: 3-1 gives the first color, 2-2 the second
            // and 0-1 the third. SeasonStatsPage uses the same three values for its win, draw and
            // defeat blocks.
            if (item.OwnTeamScore > item.OpposingTeamScore) layout.BannerColors.Add("#61b861");
            else if (item.OwnTeamScore == item.OpposingTeamScore) layout.BannerColors.Add("#b79640");
            else layout.BannerColors.Add("#ba4040");
            TournamentItem? tournament = AppInstance.Instance.GetTournamentById(item.TournamentID);
            // A game whose TournamentID matches no tournament keeps only the score banner, and
            // Banners and BannerColors stay the same length either way.
            if(tournament != null)
            {
                layout.Banners.Add(tournament.Name);
                layout.BannerColors.Add("#00665a");
            }
            layout.CircleVisible = true;
            // There is no zero padding and no year, so a game on 5 March shows "5/3".
            layout.CircleText = item.DateTime.Day.ToString() + "/" + item.DateTime.Month.ToString();
            layout.CircleColor = "#00665a";
            return layout;
        }
        protected override async Task FetchData()
        {
            await base.FetchData();
            List?.SetList(AppInstance.Instance.GetPlayedCompetitiveGames(AppInstance.Instance.SelectedTournament, AppInstance.Instance.SelectedLocation));
        }
    }
}
