using BraceServerInterface;
using BraceUtils;
using System.Globalization;

namespace BraceVisualConcept
{
    public class RankingsPage : ListPage<RankingStatItem>
    {
        protected override string PageName { get { return "RankingsPage.title"; } }
        protected override string BottomButtonTitle { get { return "#"+Localization.GetEnumeratorValue(Rankings.GoalsScored); } }
        IListPopup<Rankings>? rPopup;
        public RankingsPage(ViewElementCreator creator, INavigator navigator, Platforms platform) : base(creator, navigator, platform)
        {
        }
        protected override void DefinePage()
        {
            rPopup = AddPopup<IListPopup<Rankings>>().SetList(new List<Rankings>(Enum.GetValues(typeof(Rankings)).Cast<Rankings>()), Localization.GetEnumerator<Rankings>())
                .OnItemSelected(async (item) =>
                {
                    PlayerStatsRequestor req = new PlayerStatsRequestor();
                    req.DownloadRankings(item);
                    EnterOnPending(1);
                    await PostRequestor.Instance.FetchResponse();
                    ExitFromPending();
                    if (req.ServerError != null) Toast.SetText(req.ServerError).Show();
                    else
                    {
                        List?.SetList(req.Ranks);
                        BottomButton?.SetTitle("#" + Localization.GetEnumeratorValue(item));
                    }
                });
            base.DefinePage();
        }
        protected override async Task FetchData()
        {
            await base.FetchData();
            PlayerStatsRequestor req = new PlayerStatsRequestor();
            req.DownloadRankings(Rankings.GoalsScored);
            await PostRequestor.Instance.FetchResponse();
            if (req.ServerError != null) Toast.SetText(req.ServerError).Show();
            else
            {
                List?.SetList(req.Ranks);
                BottomButton?.SetTitle("#" + Localization.GetEnumeratorValue(Rankings.GoalsScored));
            }
        }
        protected override ItemLayout<RankingStatItem> DefineLayout(RankingStatItem item)
        {
            ItemLayout<RankingStatItem> level = base.DefineLayout(item);
            level.Title = item.NameSurname;
            level.IconColor = "#ffffff";
            level.Icon = BraceIcons.fa_user;
            level.IconVisible = true;
            level.ImageVisible = false;
            level.Banners = new() { item.PercentageFormat ? (item.Value * 100.0).ToString("0.0", CultureInfo.CurrentUICulture) + "%" : item.GetStringValue() };
            level.BannerColors = new() { "#00665a" };
            return level;
        }
        protected override void OnBottomButtonClick()
        {
            base.OnBottomButtonClick();
            rPopup?.Show();
        }
    }
}
