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
            ItemLayout<GameItem> level = base.DefineLayout(item);
            level.Title = item.Title;
            if(item.Location == Locations.Home) level.Icon = BraceIcons.fa_home;
            else level.Icon = BraceIcons.fa_plane;
            level.IconColor = "#D4AF37";
            level.IconVisible = true;
            level.ImageVisible = false;
            level.Banners = new() { item.OwnTeamScore.ToString() + "-" + item.OpposingTeamScore.ToString()};
            level.BannerColors = new();
            if (item.OwnTeamScore > item.OpposingTeamScore) level.BannerColors.Add("#61b861");
            else if (item.OwnTeamScore == item.OpposingTeamScore) level.BannerColors.Add("#b79640");
            else level.BannerColors.Add("#ba4040");
            TournamentItem? tournament = AppInstance.Instance.GetTournamentById(item.TournamentID);
            if(tournament != null)
            {
                level.Banners.Add(tournament.Name);
                level.BannerColors.Add("#00665a");
            }
            level.CircleVisible = true;
            level.CircleText = item.DateTime.Day.ToString() + "/" + item.DateTime.Month.ToString();
            level.CircleColor = "#00665a";
            return level;
        }
        protected override async Task FetchData()
        {
            await base.FetchData();
            List?.SetList(AppInstance.Instance.GetPlayedCompetitiveGames(AppInstance.Instance.SelectedTournament, AppInstance.Instance.SelectedLocation));
        }
    }
}
